using System;
using System.Linq;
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
            using var app = new App();
            app.WaitForComponent<MainMenuComp>();
            MainMenuComp menu = app.Component<MainMenuComp>();
            Assert.NotNull(App.Field<UIButtonView>(menu, "BtnCamera"));
            UIButtonView library = App.Field<UIButtonView>(menu, "BtnLibrary");
            Assert.Equal("Photo library", app.Run(() => library.Text));

            app.Tap(library);

            // No photo in the gallery: the pick is cancelled and a new main menu shows.
            app.WaitFor(() => app.Game.Components.OfType<MainMenuComp>().Any(m => m != menu), "the main menu again");
            Assert.False(LoaddedEffects.IsPlatformLoadImageStarted);
        }
    
        [Fact]
        public void PhotoLibrary_OpensThePhotoOnTheMainScreen()
        {
            string photo = App.Photo(400, 300, (x, y) => new Color(x % 256, y % 256, 100));
            using var app = new App(photo);
            app.OpenPhotoFromLibrary();

            Assert.Equal(new Point(400, 300), app.Run(() => new Point(app.Game.Text2DSource.Width, app.Game.Text2DSource.Height)));
            Color[] pixels = app.Pixels(app.Game.Text2DSource);
            Assert.Equal(new Color(10, 3, 100), pixels[3 * 400 + 10]);
        }
    }
}
