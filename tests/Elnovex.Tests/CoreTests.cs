/*
 * Exercises the managed value and utility types of Elnovex.NXDL by checking worked numbers. These
 * cover angle and vertex arithmetic, geographic points in degrees and in the two Cartesian frames
 * ecr and eec, GCP copies, colour tables, hit flags, grid reshaping, a rotation warp, the worker
 * thread's events and the GC maps of Xfn. Many tests read the native parts behind these types
 * through pointers, which is why the class is unsafe.
 */
using System;
using System.Drawing;
using System.Threading;
using Elnovex.NXDL;
using Xunit;
using Native = Elnovex.XDL;

namespace Elnovex.Tests
{
    public unsafe class CoreTests
    {
        [Fact]
        public void AngleFromDmsGivesDegreesAndSignedDmsString()
        {
            // 30 + 30/60 + 45/3600 = 30.5125 degrees. The negated angle prints its sign before the
            // degrees. At -0.5 degrees the sign stays even though the degree part is 0. GetDms
            // gives the magnitudes 30, 30 and 45 for the negative angle.
            XAngle angle = XAngle.FromDms(30, 30, 45);
            Assert.Equal(30.5125, angle.deg, 9);
            Assert.Equal("-30ﾟ30'45.000\"", new XAngle(-angle.rad).GetDmsString());
            Assert.Equal("-0ﾟ30'0.000\"", XAngle.FromDegree(-0.5).GetDmsString());
            int deg = 0, min = 0; double sec = 0;
            new XAngle(-angle.rad).GetDms(ref deg, ref min, ref sec);
            Assert.Equal(new[] { 30, 30 }, new[] { deg, min });
            Assert.Equal(45.0, sec, 6);
        }

        [Fact]
        public void VertexMaths()
        {
            // x cross y is z, and the angle between them is pi/2. The length of (2,3,6) is
            // sqrt(4+9+36) = 7, and (1,2) + (3,4)*2 = (7,10).
            XVertex3d x = new XVertex3d(1, 0, 0), y = new XVertex3d(0, 1, 0);
            Assert.True(XVertex3d.crossProduct(x, y).IsEqual(new XVertex3d(0, 0, 1)));
            Assert.True(x.crossProduct(y).IsEqual(XVertex3d.crossProduct(x, y)));
            Assert.Equal(Math.PI / 2, XVertex3d.GetAngle(x, y).rad, 12);
            Assert.Equal(7.0, new XVertex3d(2, 3, 6).Length);
            Assert.True((new XVertex2d(1, 2) + new XVertex2d(3, 4) * 2).IsEqual(new XVertex2d(7, 10)));
        }

        [Fact]
        public void GeoPointFromDegreesGivesEcefMetresAndConvertsBack()
        {
            // Longitude 127, latitude 37.5 and height 100 m give the expected ecr metres to three
            // decimals. eec is expected to lie at EarthR1 plus the height from the origin. A round
            // trip from either frame must give back the degrees and the height, and the z of the
            // other frame.
            XGeoPoint point = XGeoPoint.FromDegree(127, 37.5, 100);
            Assert.Equal(-3049086.238, point.ecr.x, 3);
            Assert.Equal(4046274.102, point.ecr.y, 3);
            Assert.Equal(3861624.975, point.ecr.z, 3);
            double r = XConstants.EarthR1 + 100;
            Assert.Equal(r, point.eec.Length, 6);

            XGeoPoint fromEcr = XGeoPoint.FromEcr(point.ecr.x, point.ecr.y, point.ecr.z);
            XGeoPoint fromEec = XGeoPoint.FromEec(point.eec.x, point.eec.y, point.eec.z);
            foreach (XGeoPoint back in new[] { fromEcr, fromEec })
            {
                Assert.Equal(127.0, back.lond, 9);
                Assert.Equal(37.5, back.latd, 9);
                Assert.Equal(100.0, back.hgt, 6);
            }
            Assert.Equal(point.eec.z, fromEcr.eec.z, 6);
            Assert.Equal(point.ecr.z, fromEec.ecr.z, 6);
        }

        [Fact]
        public void GeoPointAtThePoleAndCentre()
        {
            // A point on the z axis at EarthR2 gives latitude 90 and the expected height of -0.314
            // m. The origin is expected to give latitude 0 and a height of minus EarthR1.
            XGeoPoint pole = XGeoPoint.FromEcr(0, 0, XConstants.EarthR2);
            Assert.Equal(90.0, pole.latd, 9);
            Assert.Equal(-0.314, pole.hgt, 3);
            XGeoPoint centre = XGeoPoint.FromEec(0, 0, 0);
            Assert.Equal(0.0, centre.latd);
            Assert.Equal(-XConstants.EarthR1, centre.hgt);
        }

        [Fact]
        public void GeoPointCopyConstructorCopies()
        {
            XGeoPoint point = XGeoPoint.FromDegree(127, 37.5, 100);
            // The by-ref copy constructor must give an independent point: setting the copy's hgt
            // leaves the original at 100.
            XGeoPoint copy = new XGeoPoint(ref point);
            Assert.Equal(127.0, copy.lond, 12);
            Assert.Equal(100.0, copy.hgt);
            Assert.True(copy.IsEqual(point));
            copy.hgt = 5;
            Assert.Equal(100.0, point.hgt);
        }

        [Fact]
        public void GcpCopyAndAssign()
        {
            XGCP gcp = new XGCP { ID = 7, Used = false, imgCoord = new XVertex2d(1, 2), refCoord = new XVertex3d(3, 4, 5) };
            XGCP copy = new XGCP(gcp);
            XGCP assigned = new XGCP().op_Assign(gcp);
            // Both the copy constructor and op_Assign must give their own vertices: setting x to
            // 99 on them leaves gcp unchanged.
            foreach (XGCP other in new[] { copy, assigned })
            {
                Assert.Equal(7, other.ID);
                Assert.False(other.Used);
                Assert.True(other.imgCoord.IsEqual(new XVertex2d(1, 2)));
                Assert.True(other.refCoord.IsEqual(new XVertex3d(3, 4, 5)));
                other.imgCoord.x = other.refCoord.x = 99;
            }
            Assert.True(gcp.imgCoord.IsEqual(new XVertex2d(1, 2)) && gcp.refCoord.IsEqual(new XVertex3d(3, 4, 5)));
            // A native tagXGCP with used = 1 must read as Used true, and its ID and refCoord.z
            // must carry over.
            Native.tagXGCP native = new Native.tagXGCP { ID = 3, used = 1 };
            native.refCoord.z = 9;
            XGCP fromNative = new XGCP(&native);
            Assert.Equal(new[] { 3.0, 9.0 }, new[] { fromNative.ID, fromNative.refCoord.z });
            Assert.True(fromNative.Used);
        }

        [Fact]
        public void ColorTableKeepsRgbAndRejectsBadIndex()
        {
            XColorTable table = new XColorTable();
            // Only RGB is read back, so the alpha of 7 is not checked. Index 255 works and 256
            // throws IndexOutOfRangeException.
            table.SetCLT(255, Color.FromArgb(7, 10, 20, 30));
            byte r = 0, g = 0, b = 0;
            table.GetCLT(255, ref r, ref g, ref b);
            Assert.Equal(new byte[] { 10, 20, 30 }, new[] { r, g, b });
            Assert.Throws<IndexOutOfRangeException>(() => table.SetCLT(256, 1, 2, 3));
        }

        [Fact]
        public void HitFlagStartsEmptyAndKeepsWhatIsSet()
        {
            using (XHitFlag hit = new XHitFlag())
            {
                // A new hit flag starts at None with index -1.
                Assert.Equal(eHitFlag.None, hit.Flag);
                Assert.Equal(-1, hit.Index);
                hit.Flag = eHitFlag.Hit;
                hit.Index = 4;
                Assert.Equal(eHitFlag.Hit, hit.Flag);
                Assert.Equal(4, hit.Index);
            }
        }

        /// <summary>
        /// A 10-row by 20-column PINT16 grid in which each cell holds its row-major index,
        /// row*20+col. Cell reads with the same CSize stride, so a cell's value gives back its
        /// original position.
        /// </summary>
        static XGrid NumberedGrid()
        {
            XGrid grid = new XGrid(10, 20, eDataType.PINT16);
            ushort* cells = (ushort*)grid.m_pGrid->Data;
            for (int i = 0; i < 200; i++)
                cells[i] = (ushort)i;
            return grid;
        }

        static ushort Cell(XGrid grid, int row, int col)
        {
            return ((ushort*)grid.m_pGrid->Data)[row * grid.CSize + col];
        }

        [Fact]
        public void GridSubsetFlipsAndVectors()
        {
            using (XGrid grid = NumberedGrid())
            {
                Assert.Equal(new[] { 10, 20 }, new[] { grid.RSize, grid.CSize });
                Assert.Equal(eDataType.PINT16, grid.DataType);

                // Bounds are first row, last row, first column, last column, all inclusive. Rows
                // 2..4 and columns 5..9 give 3x5; (0,0) = 2*20+5 = 45 and (2,4) = 4*20+9 = 89.
                Assert.True(grid.Subset(out XGrid sub, 2, 4, 5, 9));
                Assert.Equal(new[] { 3, 5 }, new[] { sub.RSize, sub.CSize });
                Assert.Equal(new[] { 45, 89 }, new int[] { Cell(sub, 0, 0), Cell(sub, 2, 4) });

                // A vertical flip moves row 9 to the top: (0,0) = 180 and (9,19) = 19. A
                // horizontal flip mirrors the columns: (0,0) = 19 and (9,19) = 180.
                Assert.True(grid.FlipVert(out XGrid vert));
                Assert.Equal(new[] { 180, 19 }, new int[] { Cell(vert, 0, 0), Cell(vert, 9, 19) });
                Assert.True(grid.FlipHorz(out XGrid horz));
                Assert.Equal(new[] { 19, 180 }, new int[] { Cell(horz, 0, 0), Cell(horz, 9, 19) });

                // Row 3 is a 1x20 grid holding 60..79. Column 3 is a 10x1 grid holding 3..9*20+3 =
                // 183.
                Assert.True(grid.GetRowVector(out XGrid row, 3));
                Assert.Equal(new[] { 1, 20, 60, 79 }, new int[] { row.RSize, row.CSize, Cell(row, 0, 0), Cell(row, 0, 19) });
                Assert.True(grid.GetColVector(out XGrid col, 3));
                Assert.Equal(new[] { 10, 1, 3, 183 }, new int[] { col.RSize, col.CSize, Cell(col, 0, 0), Cell(col, 9, 0) });

                // Each of these is refused: a last row of 10 in a 10-row grid, a first row past
                // the last, and row 10.
                Assert.False(grid.Subset(out XGrid outside, 0, 10, 0, 19));
                Assert.False(grid.Subset(out XGrid reversed, 4, 2, 0, 1));
                Assert.False(grid.GetRowVector(out XGrid noRow, 10));
            }
        }

        [Fact]
        public void GridReformKeepsOverlapAndFillSetsEveryCell()
        {
            using (XGrid grid = NumberedGrid())
            {
                // Reshaping to 5x25 keeps cells by row and column, not by flat index. Row 1 keeps
                // 20..39, and the new column 20 is 0. A negative size is refused.
                Assert.True(grid.Reform(5, 25));
                Assert.Equal(new[] { 5, 25 }, new[] { grid.RSize, grid.CSize });
                Assert.Equal(new[] { 0, 39, 0 }, new int[] { Cell(grid, 1, 0) - 20, Cell(grid, 1, 19), Cell(grid, 1, 20) });
                Assert.False(grid.Reform(-1, 2));

                grid.FillValue(7);
                Assert.Equal(new[] { 7, 7 }, new int[] { Cell(grid, 0, 0), Cell(grid, 4, 24) });
            }
            // An RGB 2x2 grid takes 12 bytes, and byte 11 is its last, so the fill must reach
            // every byte of every cell.
            using (XGrid rgb = new XGrid(2, 2, eDataType.RGB))
            {
                rgb.FillValue(200);
                Assert.Equal(200, rgb.m_pGrid->Data[11]);
            }
        }

        [Fact]
        public void GridDisposeFreesOnce()
        {
            // Dispose nulls m_pGrid, and a second Dispose must not throw.
            XGrid grid = NumberedGrid();
            grid.Dispose();
            Assert.True(grid.m_pGrid == null);
            grid.Dispose();
        }

        [Fact]
        public void WarpRotationMapsAboutTheCentre()
        {
            using (XWarpCoeff warp = new XWarpCoeff())
            {
                // The coefficients are read as x' = a0 + a1*x + a2*y, and the same with b for y'.
                // The point (11,0) is 1 right of the centre (10,0); a quarter turn about the
                // centre sends it to (10,1).
                warp.CreateRotation(Math.PI / 2, 10, 0);
                double* a = warp.m_pWC->a, b = warp.m_pWC->b;
                double x = 11, y = 0;
                Assert.Equal(10.0, a[0] + a[1] * x + a[2] * y, 12);
                Assert.Equal(1.0, b[0] + b[1] * x + b[2] * y, 12);
            }
        }

        /// <summary>
        /// The thread that calls OnPercent is kept so the test can Join it. Joining waits for the
        /// report of 100 to be added to Percents before the string is read.
        /// </summary>
        class PercentThread : XThread
        {
            public string Percents = "";
            public Thread Checker;
            public readonly ManualResetEvent Reported = new ManualResetEvent(false);

            public PercentThread()
            {
                OnPercent += (s, p) => { Percents += p + " "; Checker = Thread.CurrentThread; Reported.Set(); };
                // 50 right after Resume; 100 once 50 is reported, and OnProcess returns at once.
                OnProcess += s => { m_nPercent = 50; Reported.WaitOne(30000); m_nPercent = 100; return true; };
            }
        }

        /// <summary>
        /// Resume starts the work. Terminated is then polled for up to 30 seconds, so a hung thread
        /// fails the test instead of blocking it.
        /// </summary>
        static void RunToEnd(XThread thread)
        {
            thread.Resume();
            Assert.True(SpinWait.SpinUntil(() => thread.Terminated, 30000));
        }

        [Fact]
        public void ThreadRaisesSuccessFailAndPercent()
        {
            // The threads run one after another, so the result is success for the handler
            // returning true and then fail for the one returning false.
            string result = "";
            XThread good = new XThread(), bad = new XThread();
            good.OnProcess += s => true;
            bad.OnProcess += s => false;
            foreach (XThread t in new[] { good, bad })
            {
                t.OnSuccess += s => result += "success ";
                t.OnFail += s => result += "fail ";
                RunToEnd(t);
            }
            Assert.Equal("success fail ", result);

            PercentThread counting = new PercentThread();
            RunToEnd(counting);
            Assert.True(counting.Checker.Join(30000));
            Assert.Equal("50 100 ", counting.Percents);
        }

        [Fact]
        public void ThreadNativePartAndItsRelease()
        {
            XThread thread = new XThread();
            Assert.True(thread.IsValid());
            Assert.Equal(eThreadPriority.Normal, thread.Priority);
            thread.Priority = eThreadPriority.Highest;
            Assert.Equal(eThreadPriority.Highest, thread.Priority);
            // With a range of 5 to 50, the upper value 50 is expected at byte offset 24 of the
            // native percent thread.
            thread.SetPercentRange(5, 50);
            Assert.Equal(50, *(int*)((byte*)thread.GetPercentThread() + 24));

            // After Dispose the native part is gone: IsValid and Terminate answer false, and
            // GetThreadID throws NullReferenceException.
            thread.Dispose();
            Assert.False(thread.IsValid());
            Assert.False(thread.Terminate());
            Assert.Throws<NullReferenceException>(() => thread.GetThreadID());
        }

        /// <summary>
        /// A 4-byte native object whose nLock starts at 1, so the test can see AddToGCMapVC set it
        /// to 0.
        /// </summary>
        static Native.XObject* NewObject()
        {
            Native.XObject* obj = (Native.XObject*)Module1.@new(4);
            obj->nLock = 1;
            return obj;
        }

        [Fact]
        public void GcMapsAddLookUpRemoveCleanAndClose()
        {
            try
            {
                // Lookups in empty maps are false, and cleaning an empty SC map must not throw.
                Native.XObject* layer = NewObject(), other = NewObject(), feature = NewObject(), unknown = NewObject();
                Assert.False(Xfn.LookupGCMapSC(layer));
                Assert.False(Xfn.LookupGCMapGeneric(layer));
                Xfn.CleanGCMapSC();

                // The VC map takes a known type and also 99. The FT and generic maps are kept
                // apart: unknown is not in VC and layer is not in FT.
                Xfn.AddToGCMapVC(layer, (int)Native.eVCType.VC_DISPLAYLAYER);
                Xfn.AddToGCMapVC(other, 99);
                Xfn.AddToGCMapFTFeature(feature);
                Xfn.AddToGCMapGeneric(unknown);
                Assert.Equal(0, layer->nLock);
                Assert.True(Xfn.LookupGCMapVC(layer) && Xfn.LookupGCMapVC(other) && Xfn.LookupGCMapFT(feature));
                Assert.False(Xfn.LookupGCMapVC(unknown) || Xfn.LookupGCMapFT(layer));

                // Removing an object that was never in VC must leave the others there.
                Xfn.RemoveFromGCMapVC(other);
                Xfn.RemoveFromGCMapVC(unknown);
                Assert.False(Xfn.LookupGCMapVC(other));
                Assert.True(Xfn.LookupGCMapVC(layer));

                // The VC and FT cleans must leave the generic map alone. The test frees the two
                // objects it removed by itself.
                Xfn.CleanGCMapVC();
                Xfn.CleanGCMapFT();
                Assert.False(Xfn.LookupGCMapVC(layer) || Xfn.LookupGCMapFT(feature));
                Assert.True(Xfn.LookupGCMapGeneric(unknown));
                Xfn.RemoveFromGCMapGeneric(unknown);
                Assert.False(Xfn.LookupGCMapGeneric(unknown));
                Module1.delete(other);
                Module1.delete(unknown);
            }
            finally
            {
                // Close is in the finally block so the static maps are closed even if an assertion
                // fails. Reflection then checks that the private m_GCMapVCThread field is null.
                Xfn.Close();
            }
            Assert.Null(typeof(Xfn).GetField("m_GCMapVCThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
        }
    }
}
