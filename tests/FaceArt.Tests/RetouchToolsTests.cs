/*
 * Checks each retouch tool by opening it through its Start method with app.Open, painting or
 * dragging by touch, and closing with OK or Cancel through app.Close, which returns the picture's
 * pixels. The striped photo gives neighbouring pixels a fixed green difference of 40. Roughness
 * and change counts use this to tell blurred, blocky or sharpened rows from untouched ones. Most
 * tests also check that a pixel away from the stroke is left unchanged. Arrows reads a tool's
 * private handle positions by reflection for the drag tests.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// The Retouch group's tools (FunctionsMenuComp.RetouchTools.cs), each opened by its Start method on a
    /// 200x200 photo (the app enlarges smaller ones), worked by touch, and OK'd back to the main screen.
    /// </summary>
    public class RetouchToolsTests
    {
        #region Helpers

        /// <summary>
        /// Photo side, also used as the row stride in At.
        /// </summary>
        const int N = 200;
        static readonly Color White = Color.White, Red = new Color(255, 0, 0), Blue = new Color(0, 0, 255);

        /// <summary>A stroke across the middle row, x 40 to 160.</summary>
        static void PaintMiddle(App app, UIToolComp tool) =>
            app.Drag(tool, Enumerable.Range(0, 7).Select(i => new Vector2(40 + i * 20, 100)).ToArray());

        /// <summary>
        /// Reflection on the tool's runtime type; the Body tests take entry 1 as the right-hand
        /// arrow.
        /// </summary>
        static Vector2[] Arrows(UIToolComp tool) =>
            (Vector2[])tool.GetType().GetMethod("Arrows", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, null);

        /// <summary>
        /// Row-major index: for example, (100, 5) is 5 * 200 + 100 = 1100.
        /// </summary>
        static Color At(Color[] pixels, int x, int y) => pixels[y * N + x];

        /// <summary>How much neighbouring pixels of row y, x 80..120, differ on average.</summary>
        static double Roughness(Color[] pixels, int y) =>
            Enumerable.Range(80, 40).Average(x => Math.Abs(At(pixels, x, y).G - At(pixels, x + 1, y).G));

        /// <summary>Grey stripes one pixel wide, 110 and 150.</summary>
        static string Stripes() => App.Photo(N, N, (x, y) => x % 2 == 0 ? new Color(110, 110, 110) : new Color(150, 150, 150));

        #endregion

        [Fact]
        public void Mozaic_PaintedRowTurnsIntoBlocks_RestKeepsItsStripes()
        {
            using var app = new App(Stripes());
            // The lambda runs the menu's Start method for the tool under test.
            PixellateComp tool = app.Open<PixellateComp>(m => m.StartMozaicComp());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            //             // Blocks of 6 pixels: at most one change in 6 instead of one every pixel.
            int changes = Enumerable.Range(80, 40).Count(x => At(pixels, x, 100) != At(pixels, x + 1, 100));
            // Blocks 6 wide give about 40 / 6, or 6 to 7, boundaries over the 40 pairs, so 8 is
            // the bound.
            Assert.True(changes <= 8, changes + " changes");
            // The unpainted row 5 still changes at every one of the 40 neighbour pairs.
            Assert.Equal(40, Enumerable.Range(80, 40).Count(x => At(pixels, x, 5) != At(pixels, x + 1, 5)));
        }

        [Fact]
        public void Smooth_PaintedStripesBlurTogether()
        {
            using var app = new App(Stripes());
            SmoothComp tool = app.Open<SmoothComp>(m => m.StartSmoothComponent());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            // The blur pulls the 110 and 150 stripes together, so neighbours differ by less than
            // 20 instead of 40.
            Assert.True(Roughness(pixels, 100) < 20, "painted row " + Roughness(pixels, 100));
            // Precision 0 rounds both values to whole numbers; every untouched pair differs by
            // exactly 150 - 110 = 40 in green.
            Assert.Equal(40, Roughness(pixels, 5), 0);
        }

        [Fact]
        public void Detail_PaintedStripesGainContrast()
        {
            using var app = new App(Stripes());
            DetailComp tool = app.Open<DetailComp>(m => m.StartDetailComponent());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            // Above 55 means the two stripe levels were pushed further apart than 40.
            Assert.True(Roughness(pixels, 100) > 55, "painted row " + Roughness(pixels, 100));
            Assert.Equal(40, Roughness(pixels, 5), 0);
        }

        [Fact]
        public void Whiten_PaintedYellowLosesItsColourAndBrightens()
        {
            Color yellow = new Color(200, 180, 60);
            using var app = new App(App.Photo(N, N, (x, y) => yellow));
            WhitenComp tool = app.Open<WhitenComp>(m => m.StartWhitenComponent());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            Color c = At(pixels, 100, 100);
            // Blue rises from 60 past 120, the red-blue gap drops below 80 from 140, and green
            // goes above 180.
            Assert.True(c.B > 120 && c.R - c.B < 80 && c.G > yellow.G, "painted " + c);
            Assert.Equal(yellow, At(pixels, 100, 5));
        }

        [Fact]
        public void Wipe_RubsOutWhatWasPainted()
        {
            Color yellow = new Color(200, 180, 60);
            using var app = new App(App.Photo(N, N, (x, y) => yellow));
            WhitenComp tool = app.Open<WhitenComp>(m => m.StartWhitenComponent());
            PaintMiddle(app, tool);
            // BtnModes is a private field of UIBrushToolComp; entry 1 switches to wiping, so the
            // second stroke rubs out the first.
            app.Tap(((UIButtonView[])typeof(UIBrushToolComp).GetField("BtnModes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool))[1]);
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            // Wiping the whole stroke returns the middle to exactly the photo's yellow.
            Assert.Equal(yellow, At(pixels, 100, 100));
        }

        [Fact]
        public void MakeUp_PaintsTheChosenRedOverTheSkinsShading()
        {
            using var app = new App(App.Photo(N, N, (x, y) => new Color(150, 150, 150)));
            MakeUpComp tool = app.Open<MakeUpComp>(m => m.StartMakeUpComp());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.OkButton);

            Color c = At(pixels, 100, 100);
            // Red must exceed green by over 40 while the integer mean stays within 40 of the
            // grey's 150, so the shading is kept.
            Assert.True(c.R - c.G > 40 && Math.Abs((c.R + c.G + c.B) / 3 - 150) < 40, "painted " + c);
            Assert.Equal(new Color(150, 150, 150), At(pixels, 100, 5));
        }

        [Fact]
        public void Clone_CopiesFromTheSourcePointToWhereTheFingerPaints()
        {
            using var app = new App(App.Photo(N, N, (x, y) => x < N / 2 ? Red : Blue));
            CloneComp tool = app.Open<CloneComp>(m => m.StartCloneComp());
            // A single-point touch in the red half at (40, 100) sets the source; the next drag
            // paints in the blue half.
            app.Drag(tool, new Vector2(40, 100), new Vector2(40, 100));
            app.Drag(tool, new Vector2(150, 100), new Vector2(160, 100), new Vector2(170, 100));
            Color[] pixels = app.Close(tool, tool.OkButton);

            // The painted point shows red copied across, while (160, 10) in the same blue half
            // stays blue.
            Assert.True(At(pixels, 160, 100).R > 200 && At(pixels, 160, 100).B < 60, "painted " + At(pixels, 160, 100));
            Assert.Equal(Blue, At(pixels, 160, 10));
        }

        [Fact]
        public void Body_DraggingAnArrowOutEnlargesTheDotInside()
        {
            // |x - 100| < 10 covers x 91 to 109, so the black square is 19 by 19, or 361 dark
            // pixels, before the drag.
            using var app = new App(App.Photo(N, N, (x, y) => Math.Abs(x - 100) < 10 && Math.Abs(y - 100) < 10 ? Color.Black : White));
            BodyComp tool = app.Open<BodyComp>(m => m.StartBodyComp());
            Vector2 right = app.Run(() => Arrows(tool)[1]);
            app.Drag(tool, right, right + new Vector2(10, 0), right + new Vector2(30, 0));
            Color[] pixels = app.Close(tool, tool.OkButton);

            // Above 600 dark pixels can only come from enlarging the 361-pixel square.
            int dark = pixels.Count(c => c.R < 128);
            Assert.True(dark > 600, "dark pixels " + dark);
            Assert.Equal(White, At(pixels, 5, 5));
        }

        [Fact]
        public void BodyCurves_DraggingTheRightArrowOutWidensTheBandAtMidHeightOnly()
        {
            // The black band covers x 70 to 129, so (140, 100) starts out white.
            using var app = new App(App.Photo(N, N, (x, y) => x >= 70 && x < 130 ? Color.Black : White));
            BodyCurvesComp tool = app.Open<BodyCurvesComp>(m => m.StartBodyCurvesComp());
            Vector2 right = app.Run(() => Arrows(tool)[1]);
            app.Drag(tool, right, right + new Vector2(10, 0), right + new Vector2(30, 0));
            Color[] pixels = app.Close(tool, tool.OkButton);

            // The band reaches column 140 at mid-height, the top row stays white and the left edge
            // at 60 does not move.
            Assert.True(At(pixels, 140, 100).R < 128, "mid-height " + At(pixels, 140, 100));
            Assert.Equal(White, At(pixels, 140, 5));
            Assert.Equal(White, At(pixels, 60, 100));
        }

        [Fact]
        public void Tattoo_InkIsMultipliedIntoTheSkinInTheMiddle()
        {
            using var app = new App(App.Photo(N, N, (x, y) => new Color(200, 160, 140)));
            TattooComp tool = app.Open<TattooComp>(m => m.StartTattooComp());
            // OK straight away, with no painting: the tool lays its ink in the middle on its own.
            Color[] pixels = app.Close(tool, tool.OkButton);

            Color c = At(pixels, 100, 100);
            Assert.True(c.R < 80 && c.R > c.B, "tattooed " + c);
            Assert.Equal(new Color(200, 160, 140), At(pixels, 2, 2));
        }

        [Fact]
        public void Cancel_LeavesThePictureAsItWas()
        {
            using var app = new App(Stripes());
            SmoothComp tool = app.Open<SmoothComp>(m => m.StartSmoothComponent());
            PaintMiddle(app, tool);
            Color[] pixels = app.Close(tool, tool.CancelButton);

            // After Cancel the painted row still has the untouched roughness of 40.
            Assert.Equal(40, Roughness(pixels, 100), 0);
        }
    }
}
