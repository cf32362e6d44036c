/*
 * Checks the Transform group's tools on photos whose colours make the result easy to locate:
 * halves, bands, or gradients that encode each pixel's position. Tools are worked with drags and
 * taps at picture coordinates. The local Ok helper returns the main picture's new size together
 * with its pixels, so width, height and positions can be asserted together. AssertNear compares
 * only red and blue within 40, enough to tell the two halves apart after resampling. Two tests
 * read the drawn screen instead, for the crop's dimming and the straighten slider's text.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// The Transform group's tools (FunctionsMenuComp.TransformTools.cs), each opened by its Start method on a
    /// photo of the gallery, worked by touch, and OK'd back to the main screen.
    /// </summary>
    public class GeometryToolsTests
    {
        #region Helpers

        static readonly Color Red = new Color(255, 0, 0), Blue = new Color(0, 0, 255);

        // Opened photos are at least PlatformSpec.MinSize (199) a side, so the photos are 200 and more.

        /// <summary>A photo red on the left half and blue on the right.</summary>
        static string Halves(int w, int h) => App.Photo(w, h, (x, y) => x < w / 2 ? Red : Blue);

        /// <summary>Taps OK and returns the main screen's picture: its size and pixels.</summary>
        static (Point size, Color[] pixels) Ok(App app, UIToolComp tool)
        {
            Color[] pixels = app.Ok(tool);
            // The size is read after OK, so it is the result's size, not the source's.
            return (app.Run(() => new Point(app.Game.Text2DSource.Width, app.Game.Text2DSource.Height)), pixels);
        }

        /// <summary>
        /// Green is ignored and the bounds are exclusive, so a difference of exactly 40 fails.
        /// </summary>
        static void AssertNear(Color expected, Color actual) =>
            Assert.True(Math.Abs(expected.R - actual.R) < 40 && Math.Abs(expected.B - actual.B) < 40, $"expected {expected}, got {actual}");

        #endregion

        [Fact]
        public void Stretch_DraggingBelowTheBandStretchesIt_ThePictureGrowsTaller()
        {
            using var app = new App(App.Photo(200, 300, (x, y) => y < 100 ? Red : y < 200 ? new Color(0, 255, 0) : Blue));
            StretchComp tool = app.Open<StretchComp>(m => m.StartStretchComp());
            // The drag starts at y 220, just below the green band, and pulls down to 295.
            app.Drag(tool, App.Line(new Vector2(100, 220), new Vector2(100, 295), 5));

            var (size, pixels) = Ok(app, tool);

            Assert.Equal(200, size.X);
            Assert.True(size.Y > 350, "height " + size.Y);
            int green = Enumerable.Range(0, size.Y).Count(y => pixels[y * 200 + 100].G > 200);
            // Red and blue keep 100 rows each, so all the growth must be green: a 380-high result
            // should count 180 green rows, give or take 2.
            Assert.InRange(green, size.Y - 202, size.Y - 198);
            // Row 99 is the last red row of the source and must still be red; the bottom-left
            // pixel must still be blue.
            Assert.Equal(Red, pixels[99 * 200]);
            Assert.Equal(Blue, pixels[(size.Y - 1) * 200]);
        }

        [Fact]
        public void Fluid_DragPushesThePixelsAlong()
        {
            using var app = new App(Halves(200, 200));
            FluidComp tool = app.Open<FluidComp>(m => m.StartFluidComp());
            app.Drag(tool, App.Line(new Vector2(60, 100), new Vector2(140, 100), 16));

            var (_, pixels) = Ok(app, tool);

            // (120, 100) was blue and lies on the stroke, so pushed red makes red stronger than
            // blue there; (120, 10), far from the stroke, stays exactly blue.
            Color pushed = pixels[100 * 200 + 120];
            Assert.True(pushed.R > pushed.B, "pushed " + pushed);
            Assert.Equal(Blue, pixels[10 * 200 + 120]);
        }

        [Fact]
        public void Crop_CornerHandleCutsThePicture()
        {
            // R is x % 256 and G is y % 256, so a pixel's colour tells where in the source it came
            // from.
            using var app = new App(App.Photo(400, 300, (x, y) => new Color(x % 256, y % 256, 100)));
            CropComp tool = app.Open<CropComp>(m => m.StartCropComp());
            // The top-left handle moves 100 across and 50 down.
            app.Drag(tool, App.Line(new Vector2(3, 3), new Vector2(103, 53), 5));

            var (size, pixels) = Ok(app, tool);

            Assert.InRange(size.X, 298, 302);
            Assert.InRange(size.Y, 248, 252);
            // The new top-left comes from source (400 − width, 300 − height), about (100, 50), so
            // the cut starts where the handle stopped.
            Assert.Equal(new Color(400 - size.X, 300 - size.Y, 100), pixels[0]);
        }

        [Fact]
        public void Crop_DimsThePictureAllAroundTheFrame_WithNoUndimmedLine()
        {
            using var app = new App(App.Photo(503, 437, (x, y) => Color.White));
            CropComp tool = app.Open<CropComp>(m => m.StartCropComp(), 1500);
            int width = app.ScreenWidth;
            // A band of the panel height at screen scale around the frame is skipped, since lines
            // and handles are drawn bright there.
            float band = app.Run(() => SharedClasses.PlatformSpec.PanelHeight * SharedClasses.PlatformSpec.Scale);
            Vector2 corner = new Vector2(503, 437);
            // The bottom-right corner dragged up and left, three times, to frames at uneven screen positions.
            foreach (Vector2 to in new[] { new Vector2(431.3f, 371.7f), new Vector2(387.6f, 318.2f), new Vector2(340.9f, 296.4f) })
            {
                // The drag grabs 3 px inside the corner and stops 3 px short of the target,
                // keeping the finger's offset, so Max should land on the target itself.
                app.Drag(tool, App.Line(corner - new Vector2(3), to - new Vector2(3), 5));
                corner = app.Run(() => App.Field<Vector2>(tool, "Max"));
                Assert.True(Vector2.Distance(to, corner) < 1, "corner " + corner);
                Matrix view = app.Run(() => App.Field<Matrix>(tool, "View"));
                // View maps picture to screen: a and b are the picture's screen corners, and max
                // is the frame's bottom-right.
                Vector2 a = Vector2.Transform(Vector2.Zero, view), b = Vector2.Transform(new Vector2(503, 437), view), max = Vector2.Transform(corner, view);
                Color[] screen = app.Screen(tool);

                // Every pixel whose centre is on the picture, away from the frame's lines and handles, is dimmed.
                for (int y = (int)a.Y; y <= (int)b.Y; y++)
                    for (int x = (int)a.X; x <= (int)b.X; x++)
                    {
                        Vector2 c = new Vector2(x + 0.5f, y + 0.5f);
                        bool onPicture = c.X > a.X && c.X < b.X && c.Y > a.Y && c.Y < b.Y;
                        // The frame runs from the picture's top-left to max, so this leaves out
                        // its inside plus the band; only the strip right of and below it is
                        // checked, where white must have dropped below 160.
                        bool nearFrame = c.X < max.X + band && c.Y < max.Y + band;
                        if (onPicture && !nearFrame)
                            Assert.True(screen[y * width + x].R < 160, $"undimmed ({x}, {y}): {screen[y * width + x]}");
                    }
            }
        }

        [Fact]
        public void Straighten_SliderTextShowsOverTheKnob()
        {
            using var app = new App(Halves(200, 200));
            StraightenComp tool = app.Open<StraightenComp>(m => m.StartStraightenComp(), 1500);
            UISliderView slider = App.Field<UISliderView>(tool, "SliderAngle");
            var rect = app.Run(() => slider.Rectf);
            int width = app.ScreenWidth;
            Color[] screen = app.Screen(slider);

            // At 0 the knob (PlatformSpec.UIThumbColor, R 122) sits in the middle, over the middle of "Angle 0".
            var knob = from y in Enumerable.Range((int)(rect.Y + rect.Height * 0.3f), (int)(rect.Height * 0.4f))
                       from x in Enumerable.Range((int)(rect.X + rect.Width / 2 - rect.Height * 0.3f), (int)(rect.Height * 0.6f))
                       select screen[y * width + x];
            // Any pixel darker than 90 is darker than the knob, so text drawn over the knob shows
            // up here.
            Assert.Contains(knob, c => c.R < 90);
        }

        [Fact]
        public void Crop_FrameStopsAtMinCropSize()
        {
            using var app = new App(App.Photo(400, 300, (x, y) => Red));
            CropComp tool = app.Open<CropComp>(m => m.StartCropComp());
            // As in the corner test, the handle ends 3 px short of the finger, at (387, 287),
            // which asks for 13 by 13; 199 is the least the frame allows.
            app.Drag(tool, App.Line(new Vector2(3, 3), new Vector2(390, 290), 5));

            var (size, _) = Ok(app, tool);

            Assert.Equal(new Point(199, 199), size);
        }

        [Fact]
        public void Perspective_QuadrilateralIsStraightened()
        {
            using var app = new App(Halves(200, 200));
            PerspectiveComp tool = app.Open<PerspectiveComp>(m => m.StartPerspectiveComp());
            app.Drag(tool, App.Line(new Vector2(3, 3), new Vector2(103, 3), 4));

            var (size, pixels) = Ok(app, tool);

            // Top-left (103, 3): (97 + 200) / 2 wide, (223 + 200) / 2 high.
            Assert.True(PerspectiveComp.IsSuccess);
            Assert.InRange(size.X, 146, 151);
            Assert.InRange(size.Y, 209, 213);
            // The moved top edge now starts at x 103, in the blue half, so the top row is blue
            // apart from its end pixels; the bottom edge is unchanged, so its left end stays red.
            Assert.All(Enumerable.Range(1, size.X - 2), x => AssertNear(Blue, pixels[x]));
            AssertNear(Red, pixels[(size.Y - 1) * size.X + 1]);
        }

        [Fact]
        public void Perspective_OkOnAQuadrilateralThatIsNotConvex_KeepsTheToolOpen()
        {
            using var app = new App(Halves(200, 200));
            PerspectiveComp tool = app.Open<PerspectiveComp>(m => m.StartPerspectiveComp());
            // With the other corners left where they were, (150, 150) crosses the diagonal x + y =
            // 200 between top-right and bottom-left, so the quadrilateral is no longer convex.
            app.Drag(tool, App.Line(new Vector2(3, 3), new Vector2(150, 150), 4));

            app.Tap(tool.OkButton);

            app.WaitFor(() => !PerspectiveComp.IsSuccess, "OK refused");
            // A few more game-thread calls pass before the check, so a close that acted late would
            // still show.
            for (int i = 0; i < 5; i++)
                app.Run(() => 0);
            Assert.True(app.Run(() => app.Game.Components.Contains(tool) && !tool.IsDisposing));
        }

        [Fact]
        public void Rotate_RightTurnsAQuarterClockwise()
        {
            using var app = new App(App.Photo(300, 200, (x, y) => new Color(x % 256, y, 50)));
            RotateComp tool = app.Open<RotateComp>(m => m.StartRotateComp());
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == "Right")));

            var (size, pixels) = Ok(app, tool);

            Assert.Equal(new Point(200, 300), size);
            // Output (x, y) shows the source's (y, 199 - x).
            Assert.Equal(new Color(0, 199, 50), pixels[0]);
            Assert.Equal(new Color(299 % 256, 0, 50), pixels[299 * 200 + 199]);
            // (199, 299) shows source (299, 0), and (5, 7) shows source (7, 194); (5, 7) is off
            // the diagonal, so a transpose or a left turn would give another colour.
            Assert.Equal(new Color(7, 194, 50), pixels[7 * 200 + 5]);
        }

        [Fact]
        public void PolarCoord_WrapsThePictureAroundTheTouchedCentre()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => y < 100 ? Red : Blue));
            PolarCoordComp tool = app.Open<PolarCoordComp>(m => m.StartPolarCoordComp());
            app.Drag(tool, new Vector2(10, 10), new Vector2(10, 10));

            var (_, pixels) = Ok(app, tool);

            // Near the centre the top row shows, far from it the bottom row.
            AssertNear(Red, pixels[10 * 200 + 10]);
            AssertNear(Blue, pixels[190 * 200 + 190]);
            AssertNear(Blue, pixels[10 * 200 + 190]);
        }

        [Fact]
        public void Kaleidoscope_EverySliceShowsTheFirst()
        {
            using var app = new App(Halves(200, 200));
            KaleidoscopeComp tool = app.Open<KaleidoscopeComp>(m => m.StartKaleidoscopeComp());

            var (_, pixels) = Ok(app, tool);

            // The first slice lies right of the centre, in the blue half.
            AssertNear(Blue, pixels[100 * 200 + 20]);
            // (20, 100) is red in the source, so blue there comes from a copy of the first slice;
            // (100, 20), above the centre, lies in another slice.
            AssertNear(Blue, pixels[20 * 200 + 100]);
        }

        [Fact]
        public void Straighten_TurnsByTheSliderAngle_WithNoEmptyCorner()
        {
            using var app = new App(Halves(200, 200));
            StraightenComp tool = app.Open<StraightenComp>(m => m.StartStraightenComp());
            UISliderView slider = App.Field<UISliderView>(tool, "SliderAngle");
            var rect = app.Run(() => slider.Rectf);
            // A tap at 95% of the track turns well past zero; the value is read once the thumb
            // settles.
            app.Tap(new Vector2(rect.X + rect.Width * 0.95f, rect.Y + rect.Height / 2));
            app.WaitFor(() => !slider.TAnimation.IsAnimation, "the slider");
            float angle = MathHelper.ToRadians(app.Run(() => slider.Value));

            var (size, pixels) = Ok(app, tool);

            Assert.True(angle > 0.2f);
            Assert.Equal(new Point(200, 200), size);
            // Turning a square by θ needs a zoom of cos θ + sin θ for it to still cover the whole
            // frame, which leaves no empty corner.
            float scale = (float)(Math.Cos(angle) + Math.Sin(angle));
            foreach (var (x, y) in new[] { (100, 10), (99, 189), (0, 0), (199, 199) })
            {
                // The source column that output pixel (x, y) shows.
                float sx = 100 + ((x + 0.5f - 100) * (float)Math.Cos(angle) + (y + 0.5f - 100) * (float)Math.Sin(angle)) / scale;
                // For (0, 0) both offsets are −99.5, so sx = 100 − 99.5 (cos + sin) / scale = 0.5,
                // which is red; (199, 199) gives 199.5, which is blue.
                AssertNear(sx < 100 ? Red : Blue, pixels[y * 200 + x]);
                // Full alpha at the corners shows none of them was left empty.
                Assert.Equal(255, pixels[y * 200 + x].A);
            }
        }

        [Fact]
        public void SquareFit_CentresThePictureOnItsBlurredCopy()
        {
            using var app = new App(Halves(300, 200));
            SquareFitComp tool = app.Open<SquareFitComp>(m => m.StartSquareFitComp());

            var (size, pixels) = Ok(app, tool);

            // The square's side is the longer side, 300; the picture fills rows 50 to 249, so (25,
            // 150) shows source (25, 100), which is red.
            Assert.Equal(new Point(300, 300), size);
            Assert.Equal(Red, pixels[150 * 300 + 25]);
            Color background = pixels[10 * 300 + 150];
            // (150, 10) is above the picture, on the blurred copy where the red and blue halves
            // meet, so both channels are mixed in.
            Assert.True(background.R > 60 && background.B > 60, "blurred edge " + background);
        }

        [Fact]
        public void Cancel_LeavesThePictureAsItWas()
        {
            using var app = new App(Halves(200, 200));
            FluidComp tool = app.Open<FluidComp>(m => m.StartFluidComp());
            // The pixels before the drag, compared exactly once Cancel has returned to the main
            // screen.
            Color[] before = app.Picture();
            app.Drag(tool, App.Line(new Vector2(60, 100), new Vector2(140, 100), 8));

            app.Tap(tool.CancelButton);
            app.WaitForComponent<MainComp>();

            Assert.Equal(before, app.Picture());
        }
    }
}
