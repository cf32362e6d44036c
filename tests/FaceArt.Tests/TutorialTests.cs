/*
 * Drives the Stretch tutorial: a library photo opens, the functions menu chooses its first entry,
 * and Play adds a TouchMacroComp that replays touches. One test lets the player reach its end and
 * then cancels; the other cancels mid-play by tapping the cancel button's centre. Both expect a
 * new FunctionsMenuComp afterwards and tell it apart from the old one by reference.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    public class TutorialTests
    {
        /// <summary>The menu on Stretch, its Tutorial button tapped: the tool opens on the demo picture under the player.</summary>
        static App PlayStretchTutorial(out FunctionsMenuComp menu, out Color[] photo)
        {
            var app = new App(App.Photo(64, 48, (x, y) => new Color(x * 4, y * 5, 90)));
            app.OpenPhotoFromLibrary();
            menu = app.OpenFunctionsMenu();
            // Snapshot taken before the tutorial so the tests can check that cancelling restores
            // the user's picture.
            photo = app.Pixels(LoaddedEffects.Text2DResult);
            // Selects the first entry of the first group, which is the Stretch tool here.
            MenuTaps.Choose(app, menu, 0, 0);
            app.Tap(App.Field<UIButtonView>(menu, "BtnPlay"));
            app.WaitForComponent<TouchMacroComp>();
            return app;
        }

        [Fact]
        public void StretchTutorial_PlaysToItsEnd_AndCancelReturnsToTheMenu()
        {
            using var app = PlayStretchTutorial(out var menu, out var photo);
            var macro = app.Component<TouchMacroComp>();
            // The player sends one step per drawn frame, and the tail after the last touch is 58 frames.
            app.WaitFor(() => App.Field<bool>(macro, "IsMacroFinished"), "the tutorial's end", 90);
            Assert.False(App.Field<bool>(macro, "CancelClicked"));

            app.Tap(app.Component<StretchComp>().CancelButton);
            app.WaitFor(() => app.Game.Components.OfType<FunctionsMenuComp>().Any(m => m != menu), "the menu again");
            app.WaitFor(() => !app.Game.Components.OfType<TouchMacroComp>().Any(), "the player to leave");
            // Leaving the tutorial must clear the demo scale so later screens lay out normally.
            Assert.False(app.Run(() => PlatformSpec.IsAddDemoScale));
            // The result texture must again hold the user's photo, not the demo picture.
            Assert.Equal(photo, app.Pixels(LoaddedEffects.Text2DResult));
            // The menu is laid out as a fresh one, not at the tutorial's scale.
            var again = app.Component<FunctionsMenuComp>();
            foreach (string control in new[] { "BtnClose", "SwitchFuncButtons" })
                Assert.Equal(app.Run(() => App.Field<UIViewBase>(menu, control).GetRectf()), app.Run(() => App.Field<UIViewBase>(again, control).GetRectf()));
        }

        [Fact]
        public void CancelWhileTheTutorialPlays_StopsIt_AndReturnsToTheMenu()
        {
            using var app = PlayStretchTutorial(out var menu, out _);
            var macro = app.Component<TouchMacroComp>();
            var tool = app.Component<StretchComp>();
            // Rectangle read up front so the tap below can target its centre as a screen point
            // while the macro is running.
            var cancel = app.Run(() => tool.CancelButton.Rectf);
            // Cancelling before the macro starts would not test stopping a running tutorial.
            app.WaitFor(() => App.Field<bool>(macro, "IsMacroStarted"), "the tutorial to start");
            app.Tap(new Vector2(cancel.X + cancel.Width / 2, cancel.Y + cancel.Height / 2));

            app.WaitFor(() => app.Game.Components.OfType<FunctionsMenuComp>().Any(m => m != menu), "the menu again");
            Assert.True(App.Field<bool>(macro, "CancelClicked"));
            // Cancelling must also clear the global macro-playing flag.
            Assert.False(app.Run(() => LoaddedEffects.IsMacroPlaying));
        }
    }
}
