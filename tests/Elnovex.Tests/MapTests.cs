/*
 * Tests the map engine, its views, layers, message filter and draw arguments. All views share the
 * static NXMilmapView.m_MapEngine, which is why tests run one at a time and any test that swaps
 * the engine puts it back. ShownView gives a view a live window, and Paint forces an immediate
 * draw. Both are needed before a layer can join a view or render anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elnovex.NXDL.NGR;
using Elnovex.NXDL.NXMilmap;
using Elnovex.NXDL.NRS;
using Xunit;

// The views share one engine and Windows Forms, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elnovex.Tests
{
    public unsafe class MapTests
    {
        static NXMilmapConfig SampleScales()
        {
            NXMilmapConfig config = new NXMilmapConfig();
            config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "milmap.xml"));
            return config;
        }

        /// <summary>
        /// Showing the form and pumping messages creates the view's window handle. Layers can only
        /// be added to a view in this state.
        /// </summary>
        static NXMilmapView ShownView(out Form form)
        {
            form = new Form();
            NXMilmapView view = new NXMilmapView { Dock = DockStyle.Fill };
            form.Controls.Add(view);
            form.Show();
            Application.DoEvents();
            return view;
        }

        /// <summary>
        /// Invalidate followed by Update paints synchronously, so the render handlers have already
        /// run when Paint returns.
        /// </summary>
        static void Paint(NXMilmapView view)
        {
            view.Invalidate();
            view.Update();
            Application.DoEvents();
        }

        [Fact]
        public void ViewIsAddedAndDestroyedOnce()
        {
            using (NXMilmapEngine engine = new NXMilmapEngine())
            using (NXMilmapView view = new NXMilmapView())
            {
                // A using variable is read-only and cannot be passed by ref, so the view is copied
                // into a local first.
                NXMilmapView same = view;
                Assert.True(engine.AddView(ref same));
                // A second AddView of the same view is refused, and a second DestoryView finds
                // nothing to remove.
                Assert.False(engine.AddView(ref same));
                Assert.True(engine.DestoryView(ref same));
                Assert.False(engine.DestoryView(ref same));
            }
        }

        [Fact]
        public void EngineAnswersItsScalesFromTheScaleConfiguration()
        {
            using (NXMilmapEngine engine = new NXMilmapEngine())
            {
                Assert.Equal(0, engine.GetNumofScale());
                Assert.False(engine.IsScaleUsable(0));

                NXMilmapConfig config = SampleScales();
                config.Add(new RPFScale());
                Assert.True(engine.SetScaleSource(config));
                Assert.Equal(3, engine.GetNumofScale());
                Assert.True(engine.IsScaleUsable(0) && engine.IsScaleUsable(2));
                // IsScaleUsable is checked against the scale count: index 3 and index -1 both fall
                // outside the three scales.
                Assert.False(engine.IsScaleUsable(3) || engine.IsScaleUsable(-1));

                // An empty configuration is rejected and also clears the scales set before.
                Assert.False(engine.SetScaleSource(new NXMilmapConfig()));
                Assert.Equal(0, engine.GetNumofScale());
            }
        }

        [Fact]
        public void EngineWithoutItsNativeEngineRefusesViews()
        {
            NXMilmapEngine engine = new NXMilmapEngine();
            // Once disposed, the engine has no native engine behind it, so adding and removing
            // views and pre-translating messages all report false.
            engine.Dispose();
            using (NXMilmapView view = new NXMilmapView())
            {
                NXMilmapView same = view;
                Assert.False(engine.AddView(ref same));
                Assert.False(engine.DestoryView(ref same));
                Message m = new Message { HWnd = view.Handle, Msg = 522 };
                Assert.False(engine.PreTranslateMessage(ref m));
            }
        }

        [Fact]
        public void ShownViewDrawsItsVisibleLayersWithItsDrawArgs()
        {
            NXMilmapView view = ShownView(out Form form);
            try
            {
                NXMilmapView.m_MapEngine.SetScaleSource(SampleScales());
                NXMilmapLayer layer = new NXMilmapLayer(), hidden = new NXMilmapLayer();
                List<string> calls = new List<string>();
                // The native draw args of the view are captured so the handler can check that its
                // args wrap the same pointer.
                IntPtr viewArgs = (IntPtr)NativeMethods.XMilmapView_GetMilmapDrawArgs(view.m_pMilmapView);
                XTexture texture = new XTexture();
                texture.CreateTexture(new Bitmap(2, 2));
                layer.OnRender += (sender, args) =>
                {
                    // The default args read ratio 1, brightness 1 and scale index 0.
                    calls.Add("render " + (args.m_pNative == viewArgs) + " " + args.DrawingRatio + " " + args.Brightness + " " + args.ScaleIndex);
                    // Attached args store the ratio, whereas detached args ignore writes to it.
                    args.DrawingRatio = 2.5;
                    calls.Add("ratio " + args.DrawingRatio);
                    // Inside render, binding succeeds, puts the texture on the device and gives it
                    // a positive id.
                    calls.Add("texture " + texture.Bind() + " " + texture.InDevice + " " + (texture.GLTextureID > 0));
                    args.Graphics.glBegin(XGraphics.GL_LINES);
                    args.Graphics.xglVertex3d(new Elnovex.NXDL.XVertex3d(0, 0, 0));
                    args.Graphics.glEnd();
                    return true;
                };
                layer.OnOrthoRender += (sender, args) => { calls.Add("ortho"); return true; };
                hidden.OnRender += (sender, args) => { calls.Add("hidden"); return true; };
                view.OnRender += () => calls.Add("view");

                Assert.True(view.AddRenderLayer(layer));
                Assert.True(view.AddRenderLayer(hidden));
                hidden.LayerVisible = false;
                Paint(view);

                // Expected order: the layer's render, then its ortho render, then the view's own
                // OnRender. Only the first five entries are checked because later paints may
                // append more.
                Assert.Equal(new[] { "render True 1 1 0", "ratio 2.5", "texture True True True", "ortho", "view" }, calls.GetRange(0, 5));
                Assert.DoesNotContain("hidden", calls);
                // Outside render, freeing the texture on the device fails.
                Assert.False(texture.FreeTextureInDevice());
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void WheelMessageReachesTheLayersOfItsView()
        {
            NXMilmapView view = ShownView(out Form form);
            try
            {
                NXMilmapLayer layer = new NXMilmapLayer();
                List<int> received = new List<int>();
                layer.OnWndProc += (object sender, NXMilmapDrawArgs args, ref Message m) => { received.Add(m.Msg); return true; };
                view.AddRenderLayer(layer);

                NXMilmapMessageFilter filter = new NXMilmapMessageFilter();
                // 120 << 16 puts a wheel delta of 120 in the high word of WParam.
                Message wheel = new Message { HWnd = view.Handle, Msg = 522, WParam = new IntPtr(120 << 16) };
                Message move = new Message { HWnd = view.Handle, Msg = 512 };
                Message elsewhere = new Message { HWnd = form.Handle, Msg = 522 };
                // The filter passes the wheel message on to the view's layers but returns false,
                // so the message is not swallowed. Neither the move message nor the wheel message
                // aimed at the form reaches the layer.
                Assert.False(filter.PreFilterMessage(ref wheel));
                Assert.False(filter.PreFilterMessage(ref move));
                Assert.False(filter.PreFilterMessage(ref elsewhere));
                NXMilmapEngine engine = NXMilmapView.m_MapEngine;
                // With the shared engine set to null, the filter must still let messages through.
                // The engine is restored straight after so later tests keep it.
                NXMilmapView.m_MapEngine = null;
                Message key = new Message { HWnd = form.Handle, Msg = 256 };
                bool keySwallowed = filter.PreFilterMessage(ref key);
                NXMilmapView.m_MapEngine = engine;
                filter.Dispose();

                Assert.False(keySwallowed);
                Assert.Equal(new[] { 522 }, received);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void DestroyedViewClearsItsLayers()
        {
            NXMilmapView view = ShownView(out Form form);
            NXMilmapLayer layer = new NXMilmapLayer();
            int cleared = 0;
            layer.OnClear += l => { cleared++; return true; };
            view.AddRenderLayer(layer);

            // Disposing the form destroys the view. That clears each of its layers once, releases
            // its native pointer and removes the view from the engine's list.
            form.Dispose();
            Assert.Equal(1, cleared);
            Assert.True(view.m_pMilmapView == null);
            Assert.DoesNotContain(view, NXMilmapView.m_MapEngine.m_MapViews.ToArray());
        }

        [Fact]
        public void LayerCannotJoinAViewNotAdded()
        {
            using (NXMilmapView view = new NXMilmapView())
            using (NXMilmapLayer layer = new NXMilmapLayer())
            {
                // A view that was never shown has not joined the engine, so it refuses the layer.
                // The layer then keeps id -1 and reads as not visible.
                Assert.False(view.AddRenderLayer(layer));
                Assert.Equal(-1, layer.GetLayerID());
                Assert.False(layer.LayerVisible);
            }
            NXMilmapLayer disposed = new NXMilmapLayer();
            disposed.Dispose();
            // After Dispose, Initialize fails.
            Assert.False(disposed.Initialize());
        }

        [Fact]
        public void DetachedDrawArgsGiveNeutralValues()
        {
            using (NXMilmapDrawArgs args = new NXMilmapDrawArgs())
            {
                args.DrawingRatio = 3;
                // Detached args have no native side: the write is ignored, and reads give ratio 1,
                // index -1, null angle and graphics, and black.
                Assert.Equal(1.0, args.DrawingRatio);
                Assert.Equal(-1, args.ScaleIndex);
                Assert.Null(args.AzimuthAng);
                Assert.Null(args.Graphics);
                Assert.Equal(Color.Black.ToArgb(), args.BackColor.ToArgb());
            }
        }

        /// <summary>
        /// Every call needs the native layer, so each one fails or returns a neutral value, and
        /// setting LayerVisible has no effect.
        /// </summary>
        static void AssertNoNativeLayer(NXMilmapLayerImageProcess layer)
        {
            XDMComposite composite = new XDMComposite();
            Assert.False(layer.AddXDMComposite(ref composite));
            Assert.Null(layer.GetXDMCompManager());
            Assert.False(layer.EnableShaderAlgorithm(true));
            layer.LayerVisible = true;
            Assert.False(layer.LayerVisible);
            Assert.Equal(-1, layer.GetLayerID());
        }

        [Fact]
        public void ImageProcessLayerAnswersNothingBeforeInitializeAndAfterDispose()
        {
            NXMilmapLayerImageProcess layer = new NXMilmapLayerImageProcess();
            AssertNoNativeLayer(layer);
            // Initialize works without a view. Dispose then resets m_pLayer to zero.
            Assert.True(layer.Initialize());
            layer.Dispose();
            AssertNoNativeLayer(layer);
            Assert.Equal(IntPtr.Zero, layer.m_pLayer);
        }

        [Fact]
        public void InitializedImageProcessLayerKeepsCompositesAndJoinsAView()
        {
            NXMilmapView view = ShownView(out Form form);
            try
            {
                NXMilmapLayerImageProcess layer = new NXMilmapLayerImageProcess();
                // The layer is never initialized explicitly; adding it to the shown view is enough
                // to let the later calls succeed.
                Assert.True(view.AddRenderLayer(layer));

                XDMComposite composite = new XDMComposite();
                Assert.True(layer.AddXDMComposite(ref composite));
                Assert.Equal(1, layer.GetXDMCompManager().Count);
                // A joined layer has a positive id and is visible until hidden.
                Assert.True(layer.GetLayerID() > 0);
                Assert.True(layer.LayerVisible);
                layer.LayerVisible = false;
                Assert.False(layer.LayerVisible);
                Assert.True(layer.EnableShaderAlgorithm(true));
                Assert.True(layer.EnableShaderAlgorithm(false));

                layer.Dispose();
                // The view paints once after the layer is disposed, and the test expects that
                // paint not to throw.
                Paint(view);
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
