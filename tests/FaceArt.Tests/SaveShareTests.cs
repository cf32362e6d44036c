/*
 * Runs the save-and-share flow end to end through the App harness. Each test loads a generated
 * photo, taps the main screen's save button and waits for the share result screen. Android intents
 * are seen only as text captured by Printed, so each check polls that text with WaitFor instead of
 * reading it at once. Two tests change static PlatformSpec flags before building the App and put
 * them back in finally blocks, because static values outlive each App and would change what later
 * tests see.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// Issue 4: save, the share screen and its panels, share, rate, and the main menu's rate, feedback and more apps.
    /// </summary>
    public class SaveShareTests
    {
        /// <summary>
        /// Gradient photo with red growing left to right, green growing top to bottom and blue
        /// fixed at 90, so sampled pixels differ by position. For example, pixel (150,100) is
        /// 150*255/300 = 127 and 100*255/200 = 127, giving (127,127,90).
        /// </summary>
        static string Photo() => App.Photo(300, 200, (x, y) => new Color(x * 255 / 300, y * 255 / 200, 90));

        /// <summary>
        /// Taps save on the given main screen, blocks until a ShareResultComp has been added and
        /// returns that instance.
        /// </summary>
        static ShareResultComp Save(App app, MainComp main)
        {
            app.Tap(App.Field<UIButtonView>(main, "BtnSave"));
            app.WaitForComponent<ShareResultComp>();
            return app.Component<ShareResultComp>();
        }

        [Fact]
        public void Save_WritesAJpegOfThePicture_AndShareHandsOnItsUri()
        {
            using var app = new App(Photo());
            using var printed = new Printed();
            ShareResultComp share = Save(app, app.OpenPhotoFromLibrary());

            // Single() fails the test if the save folder holds no jpg or more than one, so this
            // depends on the folder starting empty.
            string saved = Directory.GetFiles(Path.Combine(app.Storage, "Pictures", "Fotogenic"), "*.jpg").Single();
            // Decoding to four components per pixel puts pixel i's red, green and blue at
            // Data[i*4], Data[i*4+1] and Data[i*4+2].
            var jpeg = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(saved), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Color[] picture = app.Pixels(LoaddedEffects.Text2DResult);
            Assert.Equal((300, 200), (jpeg.Width, jpeg.Height));
            // Indices are row*300+col: (0,0), (20,150), (150,100) and the last pixel (299,199). A
            // tolerance of 6 absorbs JPEG loss.
            foreach (int i in new[] { 0, 150 * 300 + 20, 100 * 300 + 150, 199 * 300 + 299 })
                App.Near(picture[i], new Color(jpeg.Data[i * 4], jpeg.Data[i * 4 + 1], jpeg.Data[i * 4 + 2]), 6);

            app.Tap(App.Field<UIButtonView>(share, "BtnShare"));
            app.WaitFor(() => printed.Text.Contains("action=android.intent.action.SEND"), "the share intent");
            // Captures the STREAM extra up to the next comma or brace, which is the Uri the
            // image/jpeg share intent carries.
            string uri = Regex.Match(app.Run(() => printed.Text), @"type=image/jpeg extras=\{android\.intent\.extra\.STREAM=([^,}]+)").Groups[1].Value;
            // Querying the _data column resolves that Uri to a file path, which must be the file
            // found above.
            var cursor = Android.App.Application.Context.ContentResolver.Query(Android.Net.Uri.Parse(uri), new[] { "_data" }, null, null, null);
            Assert.True(cursor.MoveToFirst(), "no media row for " + uri);
            Assert.Equal(saved, cursor.GetString(0));

            // The saved message is drawn where ReSize puts it; the screen takes the new rectangle, twice alike.
            App.Near(PlatformSpec.UIItemsBgColor, app.DrawnAfterReSize(App.Field<UISavedMessageComp>(share, "SaveMessageComp")), 2);
            var rect = new Rectanglef(10, 20, 300, 500);
            // The second ReSize with the same rectangle must not change the result.
            app.Run(() => { share.ReSize(rect); share.ReSize(rect); });
            Assert.Equal(rect, app.Run(() => share.GetRectf()));
        }

        [Fact]
        public void Rate_MarksTheAppRated_BackGoesHome_AndTheRatePanelIsGoneNextTime()
        {
            using var app = new App(Photo());
            using var printed = new Printed();
            ShareResultComp share = Save(app, app.OpenPhotoFromLibrary());
            // Precondition: nothing has been rated yet, so the share screen builds its rate panel.
            Assert.False(PlatformSpec.IsRated);

            app.Tap(App.Field<UIButtonView>(App.Field<UIRateComp>(share, "RateComp"), "BtnRate"));
            app.WaitFor(() => printed.Text.Contains("data=market://details?id=com.zalvotix.fotogenic"), "the store intent");
            Assert.True(PlatformSpec.IsRated);

            // Back from the share screen must remove it and return to a MainComp.
            app.Back();
            app.WaitFor(() => !app.Game.Components.Contains(share) && app.Game.Components.OfType<MainComp>().Any(), "home: the main screen");

            // A second save after rating builds a share screen with no rate panel. The promo panel
            // is also absent while the promo flag keeps its default false.
            ShareResultComp again = Save(app, app.Component<MainComp>());
            Assert.Null(App.Field<UIRateComp>(again, "RateComp"));
            Assert.Null(App.Field<UIPromoAppComp>(again, "PromoAppComp"));
        }

        [Fact]
        public void PromoPanel_ShowsWhenAvailable_DownloadOpensTheStore_AndHomeReturns()
        {
            // Set before the App is built so the share screen creates its promo panel.
            PlatformSpec.IsPromoAppAvailable = true;
            try
            {
                using var app = new App(Photo());
                using var printed = new Printed();
                ShareResultComp share = Save(app, app.OpenPhotoFromLibrary());
                App.Near(PlatformSpec.UIItemsBgColor, app.DrawnAfterReSize(App.Field<UIPromoAppComp>(share, "PromoAppComp")), 2);

                app.Tap(App.Field<UIButtonView>(App.Field<UIPromoAppComp>(share, "PromoAppComp"), "BtnDownload"));
                app.WaitFor(() => printed.Text.Contains("action=android.intent.action.VIEW data=market://details?id="), "the promo app's store intent");

                app.Tap(App.Field<UIButtonView>(share, "BtnHome"));
                app.WaitFor(() => !app.Game.Components.Contains(share) && app.Game.Components.OfType<MainComp>().Any(), "the main screen");
            }
            finally
            {
                PlatformSpec.IsPromoAppAvailable = false;
            }
        }

        [Fact]
        public void MainMenu_RateFeedbackAndMoreApps_PrintTheirIntents()
        {
            // With default settings the menu shows only feedback: rate needs a built-in or no share, more apps a store.
            PlatformSpec.IsShareSupported = false;
            // Share off and more apps on make the rate and more-apps buttons appear next to
            // feedback.
            PlatformSpec.IsMoreAppsAvailable = true;
            try
            {
                using var app = new App(Photo());
                using var printed = new Printed();
                app.Tap(App.Field<UIButtonView>(app.OpenPhotoFromLibrary(), "BtnMainMenu"));
                app.WaitForComponent<MainMenuComp>();
                MainMenuComp menu = app.Component<MainMenuComp>();

                app.Tap(App.Field<UIButtonView>(menu, "BtnRate"));
                app.Tap(App.Field<UIButtonView>(menu, "BtnFeedBack"));
                app.Tap(App.Field<UIButtonView>(menu, "BtnMoreApps"));

                // The text is captured inside the wait so the asserts below check the same
                // snapshot that held the last intent.
                string text = null;
                app.WaitFor(() => (text = printed.Text).Contains("play.google.com/store/apps/dev?id="), "the more apps intent");
                Assert.Contains("data=market://details?id=com.zalvotix.fotogenic", text);
                // The feedback mail must be a SEND intent with an rfc822 type, the feedback
                // subject and the screen details string.
                Assert.Matches(@"action=android\.intent\.action\.SEND .*type=message/rfc822 .*SUBJECT=Fotogenic Feedback.*360x640 2x", text);
                Assert.True(PlatformSpec.IsRated);
            }
            finally
            {
                PlatformSpec.IsShareSupported = true;
                PlatformSpec.IsMoreAppsAvailable = false;
            }
        }
    }
}
