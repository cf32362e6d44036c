/*
 * Checks startup with the App harness. It covers reaching the main menu, picking from the photo
 * library with and without a photo, repeated ReSize on the menu and the trial panel, and two
 * PlatformSpec helpers. The trial panel is added by calling a private Game1 method through
 * reflection, so renaming that method breaks the test at run time, not at compile time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_ReachesTheMainMenu_AndPhotoLibraryRunsItsHandler()
        {
            // Built without a photo, so the gallery has nothing to pick.
            using var app = new App();
            app.WaitForComponent<MainMenuComp>();
            MainMenuComp menu = app.Component<MainMenuComp>();
            Assert.NotNull(App.Field<UIButtonView>(menu, "BtnCamera"));
            UIButtonView library = App.Field<UIButtonView>(menu, "BtnLibrary");
            Assert.Equal("Photo library", app.Run(() => library.Text));

            app.Tap(library);

            // No photo in the gallery: the pick is cancelled and a new main menu shows.
            app.WaitFor(() => app.Game.Components.OfType<MainMenuComp>().Any(m => m != menu), "the main menu again");
            // The cancelled pick must not start an image load.
            Assert.False(LoaddedEffects.IsPlatformLoadImageStarted);
        }
    
        [Fact]
        public void PhotoLibrary_OpensThePhotoOnTheMainScreen()
        {
            // Channels are x%256 and y%256, so pixel (10,3) is (10,3,100), which the check below
            // reads at row-major index 3*400+10.
            string photo = App.Photo(400, 300, (x, y) => new Color(x % 256, y % 256, 100));
            using var app = new App(photo);
            app.OpenPhotoFromLibrary();

            Assert.Equal(new Point(400, 300), app.Run(() => new Point(app.Game.Text2DSource.Width, app.Game.Text2DSource.Height)));
            Color[] pixels = app.Pixels(app.Game.Text2DSource);
            Assert.Equal(new Color(10, 3, 100), pixels[3 * 400 + 10]);
        }

        [Fact]
        public void ReSize_TakesTheNewRectangle_OnTheMainMenuAndTheTrialPanel()
        {
            using var app = new App();
            app.WaitForComponent<MainMenuComp>();
            MainMenuComp menu = app.Component<MainMenuComp>();
            var rect = new Rectanglef(10, 20, 300, 500);
            // Twice: a second call must not scale again.
            app.Run(() => { menu.ReSize(rect); menu.ReSize(rect); });
            Assert.Equal(rect, app.Run(() => menu.GetRectf()));

            // Invoked on the game thread through reflection because the method is private.
            app.Run(() => typeof(Game1).GetMethod("AddTrialImageComp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app.Game, null));
            OpenImageTrialComp trial = app.Component<OpenImageTrialComp>();
            app.Run(() => { trial.ReSize(rect); trial.ReSize(rect); });
            Assert.Equal(rect, app.Run(() => trial.GetRectf()));
        }

        [Fact]
        public void GpuSize_WithoutAGlAnswer_FallsBackTo4040_AndAssetLinesLoseTheirCarriageReturns()
        {
            using var app = new App();
            app.WaitForComponent<MainMenuComp>();
            // This thread has no GL context, so the query answers nothing.
            Assert.Equal(4040, PlatformSpec.CheckGpuMaxTextureSize());

            string asset = Path.Combine("Content", "crlf-test.txt");
            // CRLF text with a blank line, written into the output Content folder; reading it must
            // drop the carriage returns and the empty line.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, asset), "A=1\r\n\r\nB=2\r\n");
            try
            {
                Assert.Equal(new[] { "A=1", "B=2" }, app.Run(() => PlatformSpec.ReadAllLines(asset)));
            }
            finally
            {
                // Removed even on failure so the file does not leak into later runs.
                File.Delete(Path.Combine(AppContext.BaseDirectory, asset));
            }
        }
    }
}
