/*
 * Each test opens one retouch tool on its own 200x100 synthetic photo, the way the functions menu
 * opens it, then works it with taps or with finger strokes queued through TouchPanelFork. It then
 * presses OK (or Cancel) and reads the main screen's picture back as pixels. Screen maps picture
 * points to window pixels through the tool's View matrix, so strokes and taps land where the test
 * means on the photo. Each App is disposed at the end of its test, which stops the game.
 */
using System;
using System.Threading;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>The tools of FunctionsMenuComp.RetouchAndColorTools.cs, opened as the menu opens them, on 200x100 photos.</summary>
    public class AdjustToolsTests
    {
        /// <summary>
        /// The photo size every test uses; At takes W as the row length, so it only fits pictures W
        /// pixels wide.
        /// </summary>
        const int W = 200, H = 100;

        /// <summary>
        /// Pixels are row by row: for example (99, 50) is index 50 * 200 + 99 = 10099.
        /// </summary>
        static Color At(Color[] pixels, int x, int y) => pixels[y * W + x];

        /// <summary>A picture point on screen.</summary>
        static Vector2 Screen(App app, UIToolComp tool, float x, float y) =>
            app.Run(() => Vector2.Transform(new Vector2(x, y), App.Field<Matrix>(tool, "View")));

        /// <summary>A tap at the right end of a slider: its maximum.</summary>
        static void SliderMax(App app, UISliderView slider)
        {
            // Reads the slider's rectangle on the game thread, since the control belongs to that
            // thread.
            var r = app.Run(() => slider.Rectf);
            // One pixel in from the right edge, at mid-height, keeps the tap inside the slider yet
            // at its far end.
            app.Tap(new Vector2(r.X + r.Width - 1, r.Y + r.Height / 2));
            Thread.Sleep(400);
        }

        /// <summary>A finger drawn across the picture from one picture point to another.</summary>
        static void Drag(App app, UIToolComp tool, Vector2 from, Vector2 to)
        {
            // Both ends go through the tool's View, so the stroke follows picture pixels whatever
            // the zoom.
            Vector2 a = Screen(app, tool, from.X, from.Y), b = Screen(app, tool, to.X, to.Y);
            // The queue hands the engine one event per frame, so this stroke's seven events
            // (Pressed, five Moved, Released) take seven frames.
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Pressed, a);
            // i / 5 gives points at 20%, 40% and so on up to 100% of the way, so the last Moved is
            // already at b.
            for (int i = 1; i <= 5; i++)
                TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Moved, Vector2.Lerp(a, b, i / 5f));
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Released, b);
            // Each Run waits for the start of a frame; ten of them outlast the seven frames the
            // stroke needs.
            for (int i = 0; i < 10; i++)
                app.Run(() => 0);
        }

        /// <summary>
        /// The photo file becomes what the gallery answers with, so OpenPhotoFromLibrary loads it.
        /// </summary>
        static App Start(Func<int, int, Color> photoAt) => new App(App.Photo(W, H, photoAt));

        [Fact]
        public void Sharpen_RaisesTheContrastAtAnEdgeOnly()
        {
            // The edge lies between x = 99 and x = 100, and x = 20 is far from it.
            using var app = Start((x, y) => x < 100 ? new Color(100, 100, 100) : new Color(150, 150, 150));
            // Open waits 1200 ms after the tool appears, so its opening has settled before OK is
            // tapped.
            Color[] p = app.Ok(app.Open<SharpenCompModMix>(m => m.StartSharpenComp(), 1200));
            Assert.True(At(p, 99, 50).R < 95 && At(p, 100, 50).R > 155, "the edge is steeper");
            Assert.Equal(new Color(100, 100, 100), At(p, 20, 50));
        }

        [Fact]
        public void Hdr_DarkensTheDarkSideAndBrightensTheBrightSideOfAnEdge()
        {
            using var app = Start((x, y) => x < 100 ? new Color(80, 80, 80) : new Color(160, 160, 160));
            Color[] p = app.Ok(app.Open<HdrComp>(m => m.StartHDRComp(), 1200));
            // The pixels 4 to either side of the edge must move apart, while x = 30 keeps its
            // value.
            Assert.True(At(p, 96, 50).R < 75 && At(p, 104, 50).R > 165, "local contrast is up");
            Assert.Equal(80, At(p, 30, 50).R);
        }

        [Fact]
        public void Vibrance_EnrichesADullColourAndLeavesGreyAlone()
        {
            // The left half starts with R - B = 40; the assertion wants more than 45.
            using var app = Start((x, y) => x < 100 ? new Color(150, 120, 110) : new Color(128, 128, 128));
            Color[] p = app.Ok(app.Open<VibranceComp>(m => m.StartVibranceComponent(), 1200));
            Color dull = At(p, 50, 50);
            Assert.True(dull.R - dull.B > 45, "more saturated: " + dull);
            Assert.Equal(new Color(128, 128, 128), At(p, 150, 50));
        }

        [Fact]
        public void HighlightsShadows_LiftsTheDarkAndLowersTheBright()
        {
            using var app = Start((x, y) => x < 100 ? new Color(30, 30, 30) : new Color(230, 230, 230));
            Color[] p = app.Ok(app.Open<HighlightsShadowsComp>(m => m.StartHighLightShadowsComp(), 1200));
            Assert.True(At(p, 50, 50).R > 60, "shadows lifted: " + At(p, 50, 50));
            Assert.True(At(p, 150, 50).R < 200, "highlights lowered: " + At(p, 150, 50));
        }

        [Fact]
        public void ChannelMixer_RedSliderAtMaxTakesRedFromGreen()
        {
            // Red 200 and green 50: with the red slider at its end, R must come out near 50 while
            // G and B stay.
            using var app = Start((x, y) => new Color(200, 50, 10));
            var tool = app.Open<ChannelMixerComp>(m => m.StarChannelMixerComp(), 1200);
            SliderMax(app, App.Field<UISliderView[]>(tool, "Sliders")[0]);
            Color c = At(app.Ok(tool), 100, 50);
            Assert.True(Math.Abs(c.R - 50) <= 2 && c.G == 50 && c.B == 10, c.ToString());
        }

        [Fact]
        public void ReShape_ADragPushesALineAlongWithTheFinger()
        {
            // A black line four pixels wide, x = 98 to 101, on white.
            using var app = Start((x, y) => x >= 98 && x < 102 ? Color.Black : Color.White);
            var tool = app.Open<ReShapeComp>(m => m.StartReShapeComp(), 1200);
            Drag(app, tool, new Vector2(100, 50), new Vector2(115, 50));
            Color[] p = app.Ok(tool);
            // The column with the lowest red in a row; OrderBy keeps ties in order, so the
            // leftmost of equally dark pixels wins.
            Func<int, int> darkest = y => Enumerable.Range(0, W).OrderBy(x => At(p, x, y).R).First();
            Assert.InRange(darkest(50), 110, 116);
            Assert.InRange(darkest(2), 98, 101);
        }

        [Fact]
        public void RedEye_ATapTakesTheRedOutOfThatPupilOnly()
        {
            // Two red pupils of radius 6, at (50, 50) and (150, 50).
            using var app = Start((x, y) => new Vector2(x - 50, y - 50).Length() < 6 || new Vector2(x - 150, y - 50).Length() < 6
                ? new Color(220, 40, 30) : new Color(200, 180, 170));
            var tool = app.Open<RedEyeComp>(m => m.StartRedEyeComp(), 1200);
            app.Tap(Screen(app, tool, 50, 50));
            Color[] p = app.Ok(tool);
            Assert.True(At(p, 50, 50).R < 50, "the tapped pupil is dark: " + At(p, 50, 50));
            Assert.Equal(220, At(p, 150, 50).R);
            // (50, 60) is 10 pixels from the tapped centre, outside the pupil.
            Assert.Equal(new Color(200, 180, 170), At(p, 50, 60));
        }

        [Fact]
        public void DodgeBurn_DodgedStrokeIsKeptWhenBurnPaintsAnother()
        {
            using var app = Start((x, y) => new Color(100, 100, 100));
            var tool = app.Open<DodgeBurnComp>(m => m.StartDodgeBurnComp(), 1200);
            Drag(app, tool, new Vector2(30, 50), new Vector2(60, 50));
            // Single throws unless exactly one button reads Burn.
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == "Burn")));
            Drag(app, tool, new Vector2(140, 50), new Vector2(170, 50));
            Color[] p = app.Ok(tool);
            // The dodged stroke (x 30 to 60) brightens 100 to about 131, the burned one (x 140 to
            // 170) darkens it to about 68, and x = 100 between them stays.
            Assert.InRange(At(p, 45, 50).R, 125, 137);
            Assert.InRange(At(p, 155, 50).R, 62, 74);
            Assert.Equal(100, At(p, 100, 50).R);
        }

        [Fact]
        public void Defocus_BlursAllButThePaintedSubject()
        {
            // A checkerboard of 2x2 cells: (20, 20) gives 10 + 10, even, so black; (101, 50) gives
            // 50 + 25, odd, so white.
            using var app = Start((x, y) => (x / 2 + y / 2) % 2 == 0 ? Color.Black : Color.White);
            var tool = app.Open<DefocusComp>(m => m.StartDefocusComp(), 1200);
            Drag(app, tool, new Vector2(90, 50), new Vector2(110, 50));
            Color[] p = app.Ok(tool);
            Assert.InRange(At(p, 20, 20).R, 60, 195);
            Assert.Equal(Color.White, At(p, 101, 50));
        }

        [Fact]
        public void ColorSplash_GreyButWherePainted()
        {
            using var app = Start((x, y) => new Color(200, 40, 40));
            var tool = app.Open<ColorSplashComp>(m => m.StartColorSplashComponent(), 1200);
            Drag(app, tool, new Vector2(90, 50), new Vector2(110, 50));
            Color[] p = app.Ok(tool);
            Color grey = At(p, 10, 10);
            // 88 agrees with Rec. 601 luma: 0.299 * 200 + 0.587 * 40 + 0.114 * 40 ≈ 88.
            Assert.True(grey.R == grey.G && grey.G == grey.B && Math.Abs(grey.R - 88) <= 2, grey.ToString());
            Assert.Equal(new Color(200, 40, 40), At(p, 100, 50));
        }

        [Fact]
        public void Cancel_LeavesThePicture()
        {
            // Each pixel encodes its own place, so (150, 70) must read (150, 70, 100) if nothing
            // was changed.
            using var app = Start((x, y) => new Color(x, y, 100));
            var tool = app.Open<VibranceComp>(m => m.StartVibranceComponent(), 1200);
            app.Tap(tool.CancelButton);
            app.WaitForComponent<MainComp>();
            Color[] p = app.Picture();
            Assert.Equal(new Color(150, 70, 100), At(p, 150, 70));
        }
    }
}
