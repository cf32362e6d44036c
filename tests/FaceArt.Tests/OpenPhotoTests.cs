/*
 * Drives the app through the App test host to check how photos come in and go out: from the
 * camera, sent at start or to the running app, and reopened from the last session. It also checks
 * the close-image button, message boxes and Back. Each test builds its input photo, starts the
 * host, waits for a screen component and acts by tap or by a call inside app.Run. It then reads
 * texture pixels or files under the host's Storage folder. Printed captures console output such as
 * intents and toasts while it lives, and Flows supplies the session-list path and a JPEG carrying
 * an Exif block.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Microsoft.Xna.Framework;
using SharedClasses;
using XnaUI;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// Issue 3: a photo from the camera and by "open with" (at the start and while running), Exif orientation,
    /// MaxImageSize, close image, messages, Back and the last session. (Library and cancel: StartTests.)
    /// </summary>
    public class OpenPhotoTests
    {
        /// <summary>
        /// Widely separated colours, so App.Near can still tell them apart after JPEG compression
        /// and scaling.
        /// </summary>
        static readonly Color Red = new Color(220, 30, 30), Blue = new Color(30, 30, 220), Green = new Color(30, 200, 30);

        [Fact]
        public void Camera_WritesIntoExtraOutput_AndALargerPhotoIsScaledToMaxImageSize()
        {
            // A 2:1 photo with a red left half, given to the host and delivered by the camera tap
            // below.
            string photo = App.Photo(2400, 1200, (x, y) => x < 1200 ? Red : Blue);
            using var app = new App(photo);
            app.WaitForComponent<MainMenuComp>();
            app.Tap(App.Field<UIButtonView>(app.Component<MainMenuComp>(), "BtnCamera"));
            app.WaitForComponent<MainComp>();

            // The camera wrote the photo into the MediaStore row under Pictures/Fotogenic that EXTRA_OUTPUT named.
            string shot = Directory.GetFiles(Path.Combine(app.Storage, "Pictures", "Fotogenic")).Single();
            // The saved shot must match the input byte for byte, so scaling applies only to the
            // loaded texture, not to the stored file.
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(shot));

            int max = PlatformSpec.MaxImageSize;
            // Width is capped at max and the 2:1 ratio is kept, so 2400x1200 becomes max by max/2.
            Assert.Equal(new Point(max, max / 2), app.Run(() => new Point(app.Game.Text2DSource.Width, app.Game.Text2DSource.Height)));
            Color[] pixels = app.Pixels(app.Game.Text2DSource);
            // Pixels are row-major (y * width + x): row max/4 lies inside the max/2-tall picture,
            // column 10 is near the red left edge and max - 10 near the blue right edge.
            App.Near(Red, pixels[max / 4 * max + 10]);
            App.Near(Blue, pixels[max / 4 * max + max - 10]);
        }

        [Fact]
        public void OpenWith_AtStart_TurnsAJpegUprightFromItsExifOrientation()
        {
            // Stored 300x200, left half red; Exif 6 says "turn 90 clockwise", so upright it is 200x300, red on top.
            string jpeg = Flows.JpegWithOrientation6(300, 200, (x, y) => x < 150 ? Red : Blue);
            // No host photo; the JPEG path follows "--send" in the launch arguments, which is how
            // open-with at start is driven.
            using var app = new App(null, null, "--send", jpeg);
            app.WaitForComponent<MainComp>();

            // Width and height come out swapped from the stored 300x200, which shows the
            // orientation was applied.
            Assert.Equal(new Point(200, 300), app.Run(() => new Point(app.Game.Text2DSource.Width, app.Game.Text2DSource.Height)));
            Color[] pixels = app.Pixels(app.Game.Text2DSource);
            // The upright picture is 200 wide, so (100, 50) is in the top half (red) and (100,
            // 250) in the bottom half (blue).
            App.Near(Red, pixels[50 * 200 + 100]);
            App.Near(Blue, pixels[250 * 200 + 100]);
        }

        [Fact]
        public void OpenWith_WhileRunning_ReplacesThePictureOnANewMainScreen()
        {
            using var app = new App(App.Photo(300, 300, (x, y) => Green));
            // Kept so the waits below can tell a new MainComp from this one.
            MainComp first = app.OpenPhotoFromLibrary();

            Launcher.SendToRunningApp(App.Photo(250, 220, (x, y) => Blue));

            // Width 250 identifies the sent photo, since the first one is 300 wide.
            app.WaitFor(() => app.Game.Text2DSource.Width == 250 && app.Game.Components.OfType<MainComp>().Any(m => m != first), "the sent photo on a new main screen");
            app.WaitFor(() => !app.Game.Components.Contains(first), "the first main screen closed");
            // Pixel (125, 110) is the centre of the 250x220 sent photo.
            App.Near(Blue, app.Pixels(app.Game.Text2DSource)[110 * 250 + 125]);
        }

        [Fact]
        public void CloseThisImage_ReturnsToTheMainMenuWithoutAPhoto()
        {
            using var app = new App(App.Photo(300, 300, (x, y) => Green));
            // The main-menu button on the main screen leads to a menu that offers a close-image
            // button while a photo is open.
            app.Tap(App.Field<UIButtonView>(app.OpenPhotoFromLibrary(), "BtnMainMenu"));
            app.WaitForComponent<MainMenuComp>();
            MainMenuComp menu = app.Component<MainMenuComp>();

            app.Tap(App.Field<UIButtonView>(menu, "BtnCloseImage"));

            // The old menu may still be in Components while it disposes, so the wait needs a
            // different menu that is not disposing.
            app.WaitFor(() => app.Game.Components.OfType<MainMenuComp>().Any(m => m != menu && !m.IsDisposing), "a new main menu");
            Assert.False(Game1.IsImageOppenned);
            // Null here means the new menu has no close-image field set.
            Assert.Null(App.Field<UIButtonView>(app.Component<MainMenuComp>(), "BtnCloseImage"));
            // Closing the image also empties the last-session list file.
            Assert.Empty(File.ReadAllLines(Flows.SessionList(app)));
        }

        [Fact]
        public void Messages_ShowOneAtATime_TheSecondAfterTheFirst()
        {
            using var app = new App();
            app.WaitForComponent<MainMenuComp>();
            // The empty Run between the two calls spends a pass on the game thread, so the first
            // box is up before the second is asked for.
            app.Run(() => PlatformSpec.ShowMessageDialog("", "first", 0.3f));
            app.Run(() => 0);
            app.Run(() => PlatformSpec.ShowMessageDialog("Title", "second", 0.3f));

            // Only one box exists at a time, and it is the first one.
            Assert.Equal("first", app.Run(() => app.Game.Components.OfType<UIMessageBox>().Single().Text));
            // A titled message shows its title and text joined by a blank line; the first had an
            // empty title, so only its text appeared.
            app.WaitFor(() => app.Game.Components.OfType<UIMessageBox>().SingleOrDefault()?.Text == "Title\n\nsecond", "the second message");
            app.WaitFor(() => !app.Game.Components.OfType<UIMessageBox>().Any(), "no message left");
        }

        [Fact]
        public void Back_WithNoScreenHandlingIt_ToastsAndASecondPressExits()
        {
            using var app = new App();
            using var printed = new Printed();
            app.WaitForComponent<MainMenuComp>();
            try
            {
                // With only the main menu open, the first Back shows a toast and the game keeps
                // running.
                app.Back();
                app.WaitFor(() => printed.Text.Contains("Toast: Press Back again to exit"), "the toast");
                Assert.NotNull(AndroidHost.Game);

                app.Back();
                // SpinUntil polls for up to 20 seconds until the second Back has ended the game
                // and cleared AndroidHost.Game.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => AndroidHost.Game == null, TimeSpan.FromSeconds(20)), "the app did not end");
                Assert.Contains("Intent: action=android.intent.action.MAIN", printed.Text);
            }
            finally
            {
                // The two-second window is static: a later app in this process must not inherit it.
                UIMouse2.FAnimationForTimer = new XNAAnimation.FloatAnimation();
            }
        }

        [Fact]
        public void LastSession_AnEditedPhotoReopensAfterARestart()
        {
            // Declared outside the first using block so the second host can start on the same
            // storage folder.
            string storage;
            using (var app = new App(App.Photo(300, 200, (x, y) => Green)))
            {
                storage = app.Storage;
                app.OpenPhotoFromLibrary();
                // Opening the photo writes the first session entry.
                app.WaitFor(() => File.ReadAllLines(Flows.SessionList(app)).Length == 1, "LastSesion_0.jpg written");

                // An edit: the left half turns red, and Game1 backs the result up as a tool's OK does.
                app.Run(() =>
                {
                    LoaddedEffects.Text2DResult.SetData(0, new Rectangle(0, 0, 150, 200), Enumerable.Repeat(Red, 150 * 200).ToArray(), 0, 150 * 200);
                    typeof(Game1).GetMethod("SaveLastSesionBackup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(app.Game, null);
                });
                // The backup adds a second file after the first in the list.
                app.WaitFor(() => File.ReadAllLines(Flows.SessionList(app)).SequenceEqual(new[] { "LastSesion_0.jpg", "LastSesion_1.jpg" }), "LastSesion_1.jpg listed");
            }

            // No photo, same storage: the host must start from the saved session alone.
            using (var again = new App(null, storage))
            {
                again.WaitForComponent<MainComp>();
                Color[] result = again.Pixels(again.Game.Text2DSource);
                // The source carries the edit (red left, green right), Text2DOrj keeps the
                // unedited green, and the modified flag is restored.
                App.Near(Red, result[100 * 300 + 50]);
                App.Near(Green, result[100 * 300 + 250]);
                App.Near(Green, again.Pixels(again.Game.Text2DOrj)[100 * 300 + 50]);
                Assert.True(Game1.IsImageModified);
            }
        }
    }

    /// <summary>What the stand-in prints (intents, toasts) while this lives. Read Text on the game thread (app.WaitFor).</summary>
    sealed class Printed : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the writer that was in place before.
        /// </summary>
        readonly TextWriter old = Console.Out;
        readonly StringWriter text = new StringWriter();

        /// <summary>
        /// Redirects all Console output into the string writer until Dispose.
        /// </summary>
        public Printed() => Console.SetOut(text);

        public string Text => text.ToString();

        public void Dispose() => Console.SetOut(old);
    }

    static class Flows
    {
        public static string SessionList(App app) => Path.Combine(app.Storage, "Android", "data", "com.zalvotix.fotogenic", "files", "LastSesion_V1");

        /// <summary>A JPEG with an APP1 Exif block whose IFD0 holds Orientation = 6, right after its SOI marker.</summary>
        public static string JpegWithOrientation6(int width, int height, Func<int, int, Color> colorAt)
        {
            // Four bytes per pixel, row-major; i % width and i / width give x and y, and alpha is
            // always 255.
            var rgba = new byte[width * height * 4];
            for (int i = 0; i < width * height; i++)
            {
                Color c = colorAt(i % width, i / width);
                rgba[i * 4] = c.R; rgba[i * 4 + 1] = c.G; rgba[i * 4 + 2] = c.B; rgba[i * 4 + 3] = 255;
            }
            var jpeg = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, jpeg, 95);
            byte[] app1 =
            {
                0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,   // TIFF header, IFD0 at 8
                1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, // one entry: 0x0112 SHORT x1 = 6
                0, 0, 0, 0,                                  // no next IFD
            };
            byte[] data = jpeg.ToArray();
            // A fresh temporary directory per call, so tests never share the file.
            string path = Path.Combine(Directory.CreateTempSubdirectory("faceart-photo-").FullName, "rotated.jpg");
            // The first two bytes of the encoded JPEG come first, then the block, then the rest of
            // the data unchanged.
            File.WriteAllBytes(path, data.Take(2).Concat(app1).Concat(data.Skip(2)).ToArray());
            return path;
        }
    }
}
