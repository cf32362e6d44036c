/*
 * Drives each colour and brush tool end to end: a test builds an App around a generated photo,
 * opens the tool with a FunctionsMenuComp start call, works it with taps and drags, and reads back
 * the pixels that OK leaves in the main picture. Slide is the shared step for sliders: it reads
 * the track's rectangle through app.Run, taps a point along it and waits for the thumb's animation
 * to end. Pixel arrays are row-major, so pixel (x, y) of a w-wide photo sits at y * w + x. Exact
 * colours are asserted where a tool must leave pixels alone, and App.Near with a tolerance where
 * its arithmetic rounds.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// The tools of FunctionsMenuComp.ColorAndBrushTools.cs (Colors and Brushes: lighting, filters, levels, hue,
    /// brightness/contrast, signature, paint brushes; Overlays: blender), each opened by its Start
    /// method on a photo of the gallery, worked by touch, and OK'd back to the main screen.
    /// </summary>
    public class ColorToolsTests
    {
        #region Helpers

        // Photos are at least 199 pixels on a side, so the app keeps their size.
        static readonly Color Grey = new Color(100, 100, 100), Red = new Color(255, 0, 0);

        /// <summary>Taps the slider at a part of its track (0 left end, 1 right end) and waits for the thumb.</summary>
        static void Slide(App app, UIToolComp tool, string slider, float at)
        {
            var s = App.Field<UISliderView>(tool, slider);
            Rectanglef r = app.Run(() => s.Rectf);
            // Half of 95% of the track's height is taken as the thumb's radius, and travel runs
            // between the thumb centres at each end; a 400 by 40 track gives thumb 19, so at 0.5
            // the tap lands at X + 19 + 0.5 × 362 = X + 200.
            float thumb = r.Height * 0.95f / 2;
            app.Tap(new Vector2(r.X + thumb + at * (r.Width - 2 * thumb), r.Y + r.Height / 2));
            // Without this wait the tool could read or apply a value the animation has not reached
            // yet.
            app.WaitFor(() => !s.TAnimation.IsAnimation, "the slider");
        }

        #endregion

        [Fact]
        public void Lighting_TheLightGoesWhereTheFingerIs()
        {
            using var app = new App(App.Photo(200, 100, (x, y) => Grey));
            LightingComp tool = app.Open<LightingComp>(m => m.StarLightingComp(), 1500);
            // Equal start and end points make a single touch at (40, 50).
            app.Drag(tool, new Vector2(40, 50), new Vector2(40, 50));

            Color[] pixels = app.Ok(tool);

            // Index 50 * 200 + 40 is pixel (40, 50), under the touch; pixels[199] below is (199,
            // 0), the far top-right corner, expected untouched.
            Color lit = pixels[50 * 200 + 40];
            Assert.True(lit.R > 240 && lit.B < lit.R, "lit " + lit);
            Assert.Equal(Grey, pixels[199]);
        }

        [Fact]
        public void Filters_StartOnIdentity_TappingMonoGreysThePhoto()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Red));
            LookUpsComp tool = app.Open<LookUpsComp>(m => m.StartLookUpsComp(), 1500);
            var list = App.Field<UIListView_TextureList>(tool, "ListFilters");
            string[] names = app.Run(() => App.Field<System.Collections.Generic.List<string>>(list, "LstTexts").ToArray());
            // The filter list must start on Identity, so a tool that opened with a filter already
            // applied fails here.
            Assert.Equal("Identity", names[app.Run(() => list.SelectedIndex)]);

            // ItemRectf is non-public, so it is reached by reflection and invoked on the game's
            // thread to get the screen rectangle of the Mono item.
            MethodInfo itemRect = typeof(UIListView_TextureList).GetMethod("ItemRectf", BindingFlags.Instance | BindingFlags.NonPublic);
            Rectanglef mono = app.Run(() => (Rectanglef)itemRect.Invoke(list, new object[] { Array.IndexOf(names, "Mono") }));
            app.Tap(new Vector2(mono.X + mono.Width / 2, mono.Y + mono.Height / 2));
            // No condition is polled here, so a fixed pause gives the tap time to take effect
            // before OK.
            Thread.Sleep(700);

            // Red's luma, 0.299.
            App.Near(new Color(76, 76, 76), app.Ok(tool)[0], 2);
        }

        [Fact]
        public void Levels_BlackPointAtHalfBlackensTheDarkerHalf()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => x < 100 ? Grey : new Color(200, 200, 200)));
            LevelsComp tool = app.Open<LevelsComp>(m => m.StartLevelsComp(), 1500);
            Slide(app, tool, "SliderBlack", 0.5f);

            Color[] pixels = app.Ok(tool);

            // Pixel (5, 20) is in the 100 half, below the black point, so it clips to 0; pixel
            // (150, 20) in the 200 half stretches to 72 / 127 × 255 ≈ 145.
            Assert.Equal(new Color(0, 0, 0), pixels[20 * 200 + 5]);
            // (200 - 128) / (255 - 128) of the range.
            App.Near(new Color(145, 145, 145), pixels[20 * 200 + 150], 8);
        }

        [Fact]
        public void Hue_ATurnOf120DegreesMakesRedGreen()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Red));
            ReColorComp tool = app.Open<ReColorComp>(m => m.StartHueComp(), 1500);
            Slide(app, tool, "SliderHue", 300 / 360f);

            App.Near(new Color(0, 255, 0), app.Ok(tool)[0], 10);
        }

        [Fact]
        public void BrightnessContrast_FullBrightnessAddsHalfTheRange()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            BrightnessContrastComp tool = app.Open<BrightnessContrastComp>(m => m.StartBrightnessContrastComp(), 1500);
            Slide(app, tool, "SliderBrightness", 1);

            // Grey 100 plus half of 256 gives 228, with 2 of slack for rounding.
            App.Near(new Color(228, 228, 228), app.Ok(tool)[0], 2);
        }

        [Fact]
        public void Signature_WrittenThenPlacedAndMovedElsewhere()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            SignatureComp tool = app.Open<SignatureComp>(m => m.StartSignatureComp(), 1500);
            Slide(app, tool, "SliderSize", 1);
            // A stroke is written along row 40 from x 40 to 80.
            app.Drag(tool, App.Line(new Vector2(40, 40), new Vector2(80, 40), 5));
            // The place button is found by its localized text; Single throws unless exactly one
            // button matches.
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == Strings.GetString("SignaturePlace"))));
            app.Drag(tool, App.Line(new Vector2(60, 40), new Vector2(120, 140), 5));

            Color[] pixels = app.Ok(tool);

            // The second drag started on the stroke at (60, 40) and ended at (120, 140): blue ink
            // at the end and white at the start show the signature moved rather than being copied.
            Color ink = pixels[140 * 200 + 120];
            Assert.True(ink.B > 200 && ink.R < 100, "ink " + ink);
            Assert.Equal(Color.White, pixels[40 * 200 + 60]);
        }

        [Fact]
        public void Paint_TheStrokeIsPaintedInTheBrushColour()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            PaintBrushComp tool = app.Open<PaintBrushComp>(m => m.StartPaintBrushComp(
                new System.Collections.Generic.Dictionary<string, string[]> { { "Round", new[] { "Content/Brushes/Paint/Round.png" } } },
                true, true, true, true, true, true, false), 1500);
            app.Drag(tool, App.Line(new Vector2(20, 100), new Vector2(180, 100), 8));

            Color[] pixels = app.Ok(tool);

            // The stroke runs along row 100, so its middle (100, 100) must be Red within 10, and
            // (100, 20), well above it, must stay white.
            App.Near(Red, pixels[100 * 200 + 100], 10);
            Assert.Equal(Color.White, pixels[20 * 200 + 100]);
        }

        [Fact]
        public void FunnyBrushes_EachBrushKeepsItsOwnSizeWhenNotTheSameForAll()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            PaintBrushComp tool = app.Open<PaintBrushComp>(m => m.StartPaintBrushComp(
                new System.Collections.Generic.Dictionary<string, string[]> { { "Hearts", new[] { "Content/Brushes/FunnyBrushes/Heart1.png" } }, { "Stars", new[] { "Content/Brushes/FunnyBrushes/Star1.png" } } },
                true, false, false, false, true, true, false), 1500);
            var size = App.Field<UISliderView>(tool, "SliderSize");
            float first = app.Run(() => size.Value);
            Slide(app, tool, "SliderSize", 1);
            // A single dab at (100, 100) with the heart at full size.
            app.Drag(tool, new Vector2(100, 100), new Vector2(100, 100));
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == "Stars")));

            // Back on Stars the slider shows the earlier value, so the size set for Hearts did not
            // carry over.
            Assert.Equal(first, app.Run(() => size.Value));
            // The heart keeps its own colour.
            App.Near(new Color(230, 40, 70), app.Ok(tool)[100 * 200 + 100], 8);
        }

        [Fact]
        public void Blender_TheSamePhotoInDifferenceModeGivesBlack()
        {
            // R follows x and G follows y * 6, so a blend that shifts or mismatches the two layers
            // leaves colour behind.
            using var app = new App(App.Photo(200, 40, (x, y) => new Color(x, y * 6, 90)));
            BlenderComp tool = app.Open<BlenderComp>(m => App.StartComponent(m, "Blender"), 1500);
            // The second photo loads on its own; the mode is changed only once its texture exists.
            app.WaitFor(() => App.Field<Texture2D>(tool, "Text2dSecond") != null, "the second photo");
            Rectanglef mode = app.Run(() => App.Field<UIButtonView>(tool, "BtnMode").Rectf);
            for (int i = 0; i < 6; i++)
                app.Tap(new Vector2(mode.X + mode.Width / 2, mode.Y + mode.Height / 2));

            // With the same photo on both layers, difference gives |a − a| = 0 in every channel,
            // so every pixel is black within 2.
            Assert.All(app.Ok(tool), p => App.Near(Color.Black, p, 2));
        }

        [Fact]
        public void Blender_NoSecondPhotoGoesBackToTheFunctionsMenu()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            app.OpenPhotoFromLibrary();
            FunctionsMenuComp menu = app.OpenFunctionsMenu();
            // With no photo path there is no second photo for the blender to load.
            AndroidHost.PhotoPath = null;
            app.Run(() => App.StartComponent(menu, "Blender"));

            // Going back must create a new FunctionsMenuComp, one other than menu, while no
            // BlenderComp remains.
            app.WaitFor(() => !app.Game.Components.OfType<BlenderComp>().Any() && app.Game.Components.OfType<FunctionsMenuComp>().Any(m => m != menu), "the functions menu again");
        }

        [Fact]
        public void Cancel_LeavesThePictureAsItWas()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            BrightnessContrastComp tool = app.Open<BrightnessContrastComp>(m => m.StartBrightnessContrastComp(), 1500);
            Slide(app, tool, "SliderBrightness", 1);
            // Cancel comes after full brightness; every pixel must still be exactly the original
            // grey.
            app.Tap(tool.CancelButton);
            app.WaitForComponent<MainComp>();

            Assert.All(app.Picture(), p => Assert.Equal(Grey, p));
        }
    }
}

