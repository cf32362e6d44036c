using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// The tools of FunctionsMenuComp.5.cs (Colors and Brushes: lighting, filters, levels, hue,
    /// brightness/contrast, signature, paint brushes; Overlays: blender), each opened by its Start
    /// method on a photo of the gallery, worked by touch, and OK'd back to the main screen.
    /// </summary>
    public class ColorToolsTests
    {
        #region Helpers

        // Photos are at least 199 pixels on a side, so the app keeps their size.
        static readonly Color Grey = new Color(100, 100, 100), Red = new Color(255, 0, 0);

        static T Open<T>(App app, Action<FunctionsMenuComp> start) where T : UIToolComp
        {
            app.OpenPhotoFromLibrary();
            FunctionsMenuComp menu = app.OpenFunctionsMenu();
            app.Run(() => start(menu));
            app.WaitForComponent<T>();
            Thread.Sleep(1500);
            return app.Component<T>();
        }

        /// <summary>Taps OK and returns the main screen's picture.</summary>
        static Color[] Ok(App app, UIToolComp tool)
        {
            app.Tap(tool.OkButton);
            app.WaitFor(() => app.Game.Components.OfType<MainComp>().Any() && !app.Game.Components.Contains(tool), "the main screen");
            return app.Pixels(app.Run(() => app.Game.Text2DSource));
        }

        /// <summary>Taps the slider at a part of its track (0 left end, 1 right end) and waits for the thumb.</summary>
        static void Slide(App app, UIToolComp tool, string slider, float at)
        {
            var s = App.Field<UISliderView>(tool, slider);
            Rectanglef r = app.Run(() => s.Rectf);
            float thumb = r.Height * 0.95f / 2;
            app.Tap(new Vector2(r.X + thumb + at * (r.Width - 2 * thumb), r.Y + r.Height / 2));
            app.WaitFor(() => !s.TAnimation.IsAnimation, "the slider");
        }

        /// <summary>A finger through the picture points, pressed at the first and lifted at the last.</summary>
        static void Drag(App app, UIToolComp tool, params Vector2[] image)
        {
            Matrix view = app.Run(() => App.Field<Matrix>(tool, "View"));
            for (int i = 0; i < image.Length; i++)
                TouchPanelFork.InjectTouchForTest(1, i == 0 ? TouchLocationState.Pressed : i == image.Length - 1 ? TouchLocationState.Released : TouchLocationState.Moved, Vector2.Transform(image[i], view));
            for (int i = 0; i < image.Length + 2; i++)
                app.Run(() => 0);
        }

        static Vector2[] Line(Vector2 from, Vector2 to, int steps) =>
            Enumerable.Range(0, steps + 1).Select(i => Vector2.Lerp(from, to, i / (float)steps)).ToArray();

        /// <summary>What a tap on the function in the menu does.</summary>
        static void StartComponent(FunctionsMenuComp menu, string function) =>
            typeof(FunctionsMenuComp).GetMethod("StartComponent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { function, false });

        static void AssertNear(Color expected, Color actual, int tolerance = 8) =>
            Assert.True(Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance && Math.Abs(expected.B - actual.B) <= tolerance, $"expected {expected}, got {actual}");

        #endregion

        [Fact]
        public void Lighting_TheLightGoesWhereTheFingerIs()
        {
            using var app = new App(App.Photo(200, 100, (x, y) => Grey));
            LightingComp tool = Open<LightingComp>(app, m => m.StarLightingComp());
            Drag(app, tool, new Vector2(40, 50), new Vector2(40, 50));

            Color[] pixels = Ok(app, tool);

            Color lit = pixels[50 * 200 + 40];
            Assert.True(lit.R > 240 && lit.B < lit.R, "lit " + lit);
            Assert.Equal(Grey, pixels[199]);
        }

        [Fact]
        public void Filters_StartOnIdentity_TappingMonoGreysThePhoto()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Red));
            LookUpsComp tool = Open<LookUpsComp>(app, m => m.StartLookUpsComp());
            var list = App.Field<UIListView_TextureList>(tool, "ListFilters");
            string[] names = app.Run(() => App.Field<System.Collections.Generic.List<string>>(list, "LstTexts").ToArray());
            Assert.Equal("Identity", names[app.Run(() => list.SelectedIndex)]);

            MethodInfo itemRect = typeof(UIListView_TextureList).GetMethod("ItemRectf", BindingFlags.Instance | BindingFlags.NonPublic);
            Rectanglef mono = app.Run(() => (Rectanglef)itemRect.Invoke(list, new object[] { Array.IndexOf(names, "Mono") }));
            app.Tap(new Vector2(mono.X + mono.Width / 2, mono.Y + mono.Height / 2));
            Thread.Sleep(700);

            // Red's luma, 0.299.
            AssertNear(new Color(76, 76, 76), Ok(app, tool)[0], 2);
        }

        [Fact]
        public void Levels_BlackPointAtHalfBlackensTheDarkerHalf()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => x < 100 ? Grey : new Color(200, 200, 200)));
            LevelsComp tool = Open<LevelsComp>(app, m => m.StartLevelsComp());
            Slide(app, tool, "SliderBlack", 0.5f);

            Color[] pixels = Ok(app, tool);

            Assert.Equal(new Color(0, 0, 0), pixels[20 * 200 + 5]);
            // (200 - 128) / (255 - 128) of the range.
            AssertNear(new Color(145, 145, 145), pixels[20 * 200 + 150]);
        }

        [Fact]
        public void Hue_ATurnOf120DegreesMakesRedGreen()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Red));
            ReColorComp tool = Open<ReColorComp>(app, m => m.StartHueComp());
            Slide(app, tool, "SliderHue", 300 / 360f);

            AssertNear(new Color(0, 255, 0), Ok(app, tool)[0], 10);
        }

        [Fact]
        public void BrightnessContrast_FullBrightnessAddsHalfTheRange()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            BrightnessContrastComp tool = Open<BrightnessContrastComp>(app, m => m.StartBrightnessContrastComp());
            Slide(app, tool, "SliderBrightness", 1);

            AssertNear(new Color(228, 228, 228), Ok(app, tool)[0], 2);
        }

        [Fact]
        public void Signature_WrittenThenPlacedAndMovedElsewhere()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            SignatureComp tool = Open<SignatureComp>(app, m => m.StartSignatureComp());
            Slide(app, tool, "SliderSize", 1);
            Drag(app, tool, Line(new Vector2(40, 40), new Vector2(80, 40), 5));
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == Strings.GetString("SignaturePlace"))));
            Drag(app, tool, Line(new Vector2(60, 40), new Vector2(120, 140), 5));

            Color[] pixels = Ok(app, tool);

            Color ink = pixels[140 * 200 + 120];
            Assert.True(ink.B > 200 && ink.R < 100, "ink " + ink);
            Assert.Equal(Color.White, pixels[40 * 200 + 60]);
        }

        [Fact]
        public void Paint_TheStrokeIsPaintedInTheBrushColour()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            PaintBrushComp tool = Open<PaintBrushComp>(app, m => m.StartPaintBrushComp(
                new System.Collections.Generic.Dictionary<string, string[]> { { "Round", new[] { "Content/Brushes/Paint/Round.png" } } },
                true, true, true, true, true, true, false));
            Drag(app, tool, Line(new Vector2(20, 100), new Vector2(180, 100), 8));

            Color[] pixels = Ok(app, tool);

            AssertNear(Red, pixels[100 * 200 + 100], 10);
            Assert.Equal(Color.White, pixels[20 * 200 + 100]);
        }

        [Fact]
        public void FunnyBrushes_EachBrushKeepsItsOwnSizeWhenNotTheSameForAll()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Color.White));
            PaintBrushComp tool = Open<PaintBrushComp>(app, m => m.StartPaintBrushComp(
                new System.Collections.Generic.Dictionary<string, string[]> { { "Hearts", new[] { "Content/Brushes/FunnyBrushes/Heart1.png" } }, { "Stars", new[] { "Content/Brushes/FunnyBrushes/Star1.png" } } },
                true, false, false, false, true, true, false));
            var size = App.Field<UISliderView>(tool, "SliderSize");
            float first = app.Run(() => size.Value);
            Slide(app, tool, "SliderSize", 1);
            Drag(app, tool, new Vector2(100, 100), new Vector2(100, 100));
            app.Tap(app.Run(() => app.Game.Components.OfType<UIButtonView>().Single(b => b.Text == "Stars")));

            Assert.Equal(first, app.Run(() => size.Value));
            // The heart keeps its own colour.
            AssertNear(new Color(230, 40, 70), Ok(app, tool)[100 * 200 + 100]);
        }

        [Fact]
        public void Blender_TheSamePhotoInDifferenceModeGivesBlack()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => new Color(x, y * 6, 90)));
            BlenderComp tool = Open<BlenderComp>(app, m => StartComponent(m, "Blender"));
            app.WaitFor(() => App.Field<Texture2D>(tool, "Text2dSecond") != null, "the second photo");
            Rectanglef mode = app.Run(() => App.Field<UIButtonView>(tool, "BtnMode").Rectf);
            for (int i = 0; i < 6; i++)
                app.Tap(new Vector2(mode.X + mode.Width / 2, mode.Y + mode.Height / 2));

            Assert.All(Ok(app, tool), p => AssertNear(Color.Black, p, 2));
        }

        [Fact]
        public void Blender_NoSecondPhotoGoesBackToTheFunctionsMenu()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            app.OpenPhotoFromLibrary();
            FunctionsMenuComp menu = app.OpenFunctionsMenu();
            AndroidHost.PhotoPath = null;
            app.Run(() => StartComponent(menu, "Blender"));

            app.WaitFor(() => !app.Game.Components.OfType<BlenderComp>().Any() && app.Game.Components.OfType<FunctionsMenuComp>().Any(m => m != menu), "the functions menu again");
        }

        [Fact]
        public void Cancel_LeavesThePictureAsItWas()
        {
            using var app = new App(App.Photo(200, 40, (x, y) => Grey));
            BrightnessContrastComp tool = Open<BrightnessContrastComp>(app, m => m.StartBrightnessContrastComp());
            Slide(app, tool, "SliderBrightness", 1);
            app.Tap(tool.CancelButton);
            app.WaitForComponent<MainComp>();

            Assert.All(app.Pixels(app.Run(() => app.Game.Text2DSource)), p => Assert.Equal(Grey, p));
        }
    }
}

