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
    }
}
