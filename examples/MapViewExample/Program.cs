/*
 * Builds a form holding a map view that fills it. It loads milmap.xml from the program's folder
 * into a scale configuration and gives it to the view's shared engine. It then attaches a layer
 * whose OnRender handler logs its draw arguments and draws a yellow 2-pixel line from (0, 0) to
 * (100, 100).
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elnovex.NXDL.NGR;
using Elnovex.NXDL.NXMilmap;

namespace MapViewExample
{
    /// <summary>
    /// A form with a map view on the shared engine, given the sample scale configuration, and one
    /// custom layer that prints the draw args it receives and draws a line.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            Form form = new Form { Text = "NXMilmapView example", Width = 640, Height = 480 };
            NXMilmapView view = new NXMilmapView { Dock = DockStyle.Fill };
            form.Controls.Add(view);

            NXMilmapConfig config = new NXMilmapConfig();
            config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "milmap.xml"));
            // The NXMilmapView constructor creates this static engine if none exists, so it is set
            // once the view above is constructed.
            NXMilmapEngine engine = NXMilmapView.m_MapEngine;
            engine.SetScaleSource(config);
            Console.WriteLine("scales: " + engine.GetNumofScale() + ", scale 0 usable: " + engine.IsScaleUsable(0));

            NXMilmapLayer layer = new NXMilmapLayer();
            layer.OnRender += (sender, args) =>
            {
                Console.WriteLine("OnRender: drawing ratio " + args.DrawingRatio + ", brightness " + args.Brightness
                    + ", saturation " + args.Saturation + ", contrast " + args.Contrast + ", scale index " + args.ScaleIndex
                    + ", pixel size " + args.PixelSizeCur.x + " x " + args.PixelSizeCur.y + ", back colour " + args.BackColor);
                XGraphics g = args.Graphics;
                g.glColor(Color.Yellow);
                g.glLineWidth(2.0);
                g.glBegin(XGraphics.GL_LINES);
                g.glVertex2d(0, 0);
                g.glVertex2d(100, 100);
                g.glEnd();
                return true;
            };
            // AddRenderLayer returns false while the view's m_pMilmapView is null. The layer is
            // added on Shown, after the window handle exists and OnHandleCreated has passed the
            // view to the engine.
            form.Shown += (s, e) =>
            {
                Console.WriteLine("layer added: " + view.AddRenderLayer(layer) + ", layer ID " + layer.GetLayerID());
                // The repaint runs OnPaint, which raises the view's OnRender event.
                view.Invalidate();
            };
            Application.Run(form);
        }
    }
}
