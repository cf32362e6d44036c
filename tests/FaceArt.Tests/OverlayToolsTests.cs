using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// The Overlays group's tools (FunctionsMenuComp.OverlayTools.cs), each opened as the menu opens it
    /// (StartComponent), worked by touch and OK'd back to the main screen. The placeholder content
    /// they lay on is made by build/Overlays/make_overlays.py: shape n is the n-th of disc, square,
    /// diamond, star, heart, ring, in colour n of its palette. Photos are 200 pixels wide, which the
    /// app opens as they are (a smaller one would be scaled up to PlatformSpec.MinSize).
    /// </summary>
    public class OverlayToolsTests
    {
        #region Helpers

        static readonly Color Grey = new Color(100, 100, 100), Red = new Color(255, 0, 0), Yellow = new Color(255, 200, 60), Orange = new Color(255, 90, 40);

        static T Open<T>(App app, string function) where T : UIToolComp => app.Open<T>(m => App.StartComponent(m, function));

        /// <summary>Taps cell index of the tool's open grid.</summary>
        static void TapCell(App app, UIOverlayToolComp tool, int index)
        {
            Rectangle cell = app.Run(() => (Rectangle)typeof(UIOverlayToolComp).GetMethod("MenuCell", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, new object[] { index }));
            app.Tap(new Vector2(cell.Center.X, cell.Center.Y));
        }

        /// <summary>The tool's control number index: Cancel, OK, then its own in the order it adds them.</summary>
        static T Control<T>(UIToolComp tool, int index) where T : class =>
            ((System.Collections.Generic.List<UIViewBase>)typeof(UIToolComp).GetField("Controls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool))[index] as T;

        #endregion

        [Fact]
        public void Gradient_FirstOverlayIsLaidOverThePhoto()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Grey));
            TextureBlendComp tool = Open<TextureBlendComp>(app, "Gradient");

            Color[] pixels = app.Close(tool, tool.OkButton);

            // GR1: a disc 0.45 round about (0.4, 0) of the -1..1 square: 45 pixels round (140, 100).
            App.Near(Yellow, pixels[100 * 200 + 140], 29);
            Assert.Equal(Grey, pixels[30 * 200 + 30]);
        }

        [Fact]
        public void Vignette_DarkensAwayFromTheTouchedCentre()
        {
            using var app = new App(App.Photo(200, 150, (x, y) => new Color(200, 200, 200)));
            VignetteComp tool = Open<VignetteComp>(app, "Vignette");
            app.Drag(tool, new Vector2(25, 75), new Vector2(25, 75));

            Color[] pixels = app.Close(tool, tool.OkButton);

            // Full dark at half the diagonal (125 pixels) from (25, 75), at Amount 70%.
            App.Near(new Color(200, 200, 200), pixels[75 * 200 + 25], 29);
            App.Near(new Color(60, 60, 60), pixels[75 * 200 + 199], 29);
        }

        [Fact]
        public void Mask_KeepsThePhotoInsideTheMovedShape_WhiteOutside()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Red));
            MaskComp tool = Open<MaskComp>(app, "Mask");
            app.Drag(tool, new Vector2(100, 100), new Vector2(125, 100), new Vector2(150, 100));

            Color[] pixels = app.Close(tool, tool.OkButton);

            // The disc, 108 pixels across, now round (150, 100).
            Assert.Equal(Red, pixels[100 * 200 + 150]);
            Assert.Equal(Color.White, pixels[100 * 200 + 50]);
            Assert.Equal(Color.White, pixels[0]);
        }

        [Fact]
        public void Frames_ChosenFrameIsLaidAroundThePhoto()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Red));
            FramesComp tool = Open<FramesComp>(app, "Frames");
            app.Tap(Control<UIButtonView>(tool, 2));
            TapCell(app, tool, 5);

            Color[] pixels = app.Close(tool, tool.OkButton);

            // Frame6: a white band 0.23 of the side (46 pixels) wide.
            Assert.Equal(Color.White, pixels[0]);
            Assert.Equal(Color.White, pixels[30 * 200 + 170]);
            Assert.Equal(Red, pixels[100 * 200 + 100]);
        }

        [Fact]
        public void Borders_FullRadiusRoundsThePhotoInsideAWhiteBorder()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Red));
            BordersComp tool = Open<BordersComp>(app, "Borders");
            UISliderView radius = Control<UISliderView>(tool, 3);
            Thread.Sleep(1500);
            var rect = app.Run(() => radius.Rectf);
            app.Tap(new Vector2(rect.X + rect.Width - 2, rect.Y + rect.Height / 2));
            app.WaitFor(() => radius.Value == 100, "the radius slider at its end");

            Color[] pixels = app.Close(tool, tool.OkButton);

            // A 10-pixel white border (5% of 200); the photo inside is a disc 180 pixels across.
            Assert.Equal(Color.White, pixels[100 * 200 + 5]);
            Assert.Equal(Color.White, pixels[20 * 200 + 20]);
            Assert.Equal(Red, pixels[12 * 200 + 100]);
            Assert.Equal(Red, pixels[100 * 200 + 100]);
        }

        [Fact]
        public void Doddle_StickersStayWhereTheyWerePut()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => Grey));
            DoddleComicComp tool = Open<DoddleComicComp>(app, "Doddle");
            TapCell(app, tool, 0);
            app.Drag(tool, new Vector2(100, 100), new Vector2(70, 100), new Vector2(40, 100));
            app.Tap(Control<UIButtonView>(tool, 2));
            TapCell(app, tool, 1);

            Color[] pixels = app.Close(tool, tool.OkButton);

            // A yellow disc 63 pixels across moved to (40, 100), then an orange square 56 pixels across in the middle.
            App.Near(Yellow, pixels[100 * 200 + 40], 29);
            App.Near(Orange, pixels[100 * 200 + 100], 29);
            Assert.Equal(Grey, pixels[170 * 200 + 170]);
        }

        [Fact]
        public void Cancel_LeavesThePictureAsItWas()
        {
            using var app = new App(App.Photo(200, 200, (x, y) => new Color(x, y, 100)));
            VignetteComp tool = Open<VignetteComp>(app, "Vignette");

            Color[] pixels = app.Close(tool, tool.CancelButton);

            Assert.Equal(new Color(0, 0, 100), pixels[0]);
            Assert.Equal(new Color(199, 199, 100), pixels[199 * 200 + 199]);
        }
    }
}
