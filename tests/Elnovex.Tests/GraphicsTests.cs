/*
 * Tests the OpenGL wrapper types: the GL constant values, how XTexture turns a bitmap into pixel
 * data, and that XGraphics calls reach OpenGL. The texture tests run with no drawing under way, so
 * any step that needs the device is expected to fail. Only the bitmap-side state (loaded flag,
 * size, format) is expected to be set.
 */
using System;
using System.Drawing;
using Elnovex.NXDL;
using Elnovex.NXDL.NGR;
using Xunit;

namespace Elnovex.Tests
{
    public unsafe class GraphicsTests
    {
        /// <summary>
        /// Passes both xglVertex3d overloads straight to glVertex3d, so the test drives the plain
        /// vertex path through a concrete XGraphics.
        /// </summary>
        class PlainGraphics : XGraphics
        {
            public override void xglVertex3d(double x, double y, double z) { glVertex3d(x, y, z); }
            public override void xglVertex3d(XVertex3d v) { glVertex3d(v); }
        }

        /// <summary>
        /// Builds a bitmap 3 wide and 2 high with two set pixels. The magenta one lets the alpha
        /// test use magenta as its transparent colour.
        /// </summary>
        static Bitmap TwoByThree()
        {
            Bitmap bitmap = new Bitmap(3, 2);
            bitmap.SetPixel(0, 0, Color.Red);
            bitmap.SetPixel(1, 0, Color.Magenta);
            return bitmap;
        }

        [Fact]
        public void GlConstantsHaveTheirOpenGlValues()
        {
            Assert.Equal(16384, XGraphics.GL_COLOR_BUFFER_BIT);
            Assert.Equal(0x0DE1, XGraphics.GL_TEXTURE_2D);
            Assert.Equal(0x0003, XGraphics.GL_LINE_STRIP);
        }

        [Fact]
        public void TextureFromBitmapReportsItsSizeAndStaysOffTheDeviceWhileNothingIsDrawn()
        {
            XTexture texture = new XTexture();
            Assert.True(texture.CreateTexture(TwoByThree()));

            Assert.True(texture.Loaded);
            // RGB data takes 3 bytes per pixel, so 3 × 2 × 3 = 18. 0x1907 is GL_RGB.
            Assert.Equal(new[] { 3, 2, 18, 0x1907 }, new[] { texture.Width, texture.Height, texture.DataSize, texture.Pixelformat });
            // Nothing is being drawn here, so uploading and binding fail and the texture stays off
            // the device. Freeing succeeds because there is nothing to release.
            Assert.False(texture.SendTextureToDevice());
            Assert.False(texture.Bind());
            Assert.False(texture.InDevice);
            Assert.True(texture.FreeTextureInDevice());

            texture.Dispose();
            Assert.False(texture.Loaded);
            // Dispose drops the pixel data and resets the texture id to -1.
            Assert.Equal(-1, texture.GLTextureID);
        }

        [Fact]
        public void TextureWithAlphaIsRgba()
        {
            using (XTexture texture = new XTexture { ApplyAlpha = true, TransparentColor = Color.Magenta })
            {
                Assert.True(texture.CreateTexture(TwoByThree()));
                // With ApplyAlpha each pixel gains an alpha byte: 3 × 2 × 4 = 24 bytes. 0x1908 is
                // GL_RGBA.
                Assert.Equal(new[] { 24, 0x1908 }, new[] { texture.DataSize, texture.Pixelformat });
            }
        }

        [Fact]
        public void TextureWithoutBitmapHasNothingToDo()
        {
            XTexture texture = new XTexture();
            Assert.False(texture.CreateTexture(null));
            Assert.False(texture.Loaded);
            Assert.False(texture.SendTextureToDevice() || texture.FreeTextureInDevice() || texture.Bind());
            // A failed CreateTexture leaves every size at zero and the id at -1.
            Assert.Equal(new[] { 0, 0, 0, -1 }, new[] { texture.Width, texture.DataSize, texture.Pixelformat, texture.GLTextureID });
        }

        [Fact]
        public void GraphicsCallsRunThroughToOpenGl()
        {
            using (XGraphics graphics = new PlainGraphics())
            {
                graphics.glPushMatrix();
                graphics.glColor(Color.FromArgb(128, 255, 0, 0));
                graphics.glRotated(XAngle.FromDegree(30), new XVertex3d(0, 0, 1));
                graphics.glBegin(XGraphics.GL_LINE_STRIP);
                graphics.glVertex2d(new XVertex2d(0, 0));
                // Null vertices passed to glVertex2d and glVertex3d are accepted without throwing.
                // glTexCoord2d(null) is expected to throw instead.
                graphics.glVertex2d(null);
                graphics.xglVertex3d(new XVertex3d(1, 1, 0));
                graphics.glVertex3d((XVertex3d)null);
                graphics.glEnd();
                graphics.glPopMatrix();

                Assert.Equal(0, graphics.glGetError());
                Assert.Throws<NullReferenceException>(() => graphics.glTexCoord2d(null));
            }
        }
    }
}
