using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XnaUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FaceArt.Tests
{
    /// <summary>
    /// Starts the whole app as the launcher does (AndroidHost.StartOnThread) with its own storage folder, runs code
    /// on its game thread, taps as a finger does, and stops it. Each start is a fresh app process as far as the
    /// app's own statics go (Android starts one per launch), but the test process keeps one: Fresh() resets them.
    /// </summary>
    public sealed class App : IDisposable
    {
        public string Storage { get; }

        public App(string photo = null, string storage = null, params string[] args)
        {
            Storage = storage ?? Directory.CreateTempSubdirectory("faceart-").FullName;
            Fresh();
            AndroidHost.StoragePath = Storage;
            AndroidHost.PhotoPath = photo;
            AndroidHost.StartOnThread(args);
        }

        public Game1 Game => (Game1)AndroidHost.Game;

        /// <summary>Runs f on the game thread at the start of the next frame and returns its result.</summary>
        public T Run<T>(Func<T> f)
        {
            T result = default;
            Exception error = null;
            var done = new ManualResetEventSlim();
            AndroidHost.Post(() =>
            {
                try { result = f(); } catch (Exception e) { error = e; } finally { done.Set(); }
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the game thread did not run the action");
            if (error != null)
                throw new InvalidOperationException("failed on the game thread", error);
            return result;
        }

        public void Run(Action a) => Run(() => { a(); return 0; });

        /// <summary>Waits, frame by frame, until the condition (read on the game thread) holds.</summary>
        public void WaitFor(Func<bool> condition, string what, double seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!Run(condition))
            {
                Assert.True(DateTime.UtcNow < until, "timed out waiting for: " + what);
                Thread.Sleep(20);
            }
        }

        public T Component<T>() where T : class => Run(() => Game.Components.OfType<T>().LastOrDefault());

        public void WaitForComponent<T>() where T : class =>
            WaitFor(() => Game.Components.OfType<T>().Any(c => !(bool)(c.GetType().GetProperty("IsDisposing")?.GetValue(c) ?? false)), typeof(T).Name);

        /// <summary>A finger's press and release at a point in window pixels.</summary>
        public void Tap(Vector2 at)
        {
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Pressed, at);
            TouchPanelFork.InjectTouchForTest(1, TouchLocationState.Released, at);
            Run(() => 0); Run(() => 0); Run(() => 0);
        }

        /// <summary>Taps the middle of a control that has Rectf (window pixels), once its opening animation is over.</summary>
        public void Tap(object control)
        {
            Thread.Sleep(1500);
            var rect = Run(() => (SharedClasses.Rectanglef)control.GetType().GetProperty("Rectf").GetValue(control));
            Tap(new Vector2(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
        }

        /// <summary>Main menu → Photo library → the gallery answers with the app's photo → the main screen.</summary>
        public MainComp OpenPhotoFromLibrary()
        {
            WaitForComponent<MainMenuComp>();
            Tap(Field<UIButtonView>(Component<MainMenuComp>(), "BtnLibrary"));
            WaitForComponent<MainComp>();
            return Component<MainComp>();
        }

        /// <summary>Main screen → the functions menu.</summary>
        public FunctionsMenuComp OpenFunctionsMenu()
        {
            Tap(Field<UIButtonView>(Component<MainComp>(), "BtnFuncsMenu"));
            WaitForComponent<FunctionsMenuComp>();
            return Component<FunctionsMenuComp>();
        }

        /// <summary>The texture's pixels, read on the game thread.</summary>
        public Color[] Pixels(Texture2D texture) => Run(() =>
        {
            var data = new Color[texture.Width * texture.Height];
            texture.GetData(data);
            return data;
        });

        /// <summary>What the component draws, alone, on a transparent target the window's size: its pixels, row by row.</summary>
        public Color[] Screen(DrawableGameComponent component) => Run(() =>
        {
            GraphicsDevice device = Game.GraphicsDevice;
            using var target = new RenderTarget2D(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
            device.SetRenderTarget(target);
            device.Clear(Color.Transparent);
            component.Draw(new GameTime());
            device.SetRenderTarget(null);
            var data = new Color[target.Width * target.Height];
            target.GetData(data);
            return data;
        });

        public int ScreenWidth => Run(() => Game.GraphicsDevice.PresentationParameters.BackBufferWidth);

        /// <summary>
        /// ReSizes a loaded panel, once its opening animation is over, to a strip 40 units high clear of where it was, checks
        /// that GetRectf gives the strip back, draws the panel alone and returns its pixel 3 units in from the strip's right
        /// end, half way down.
        /// </summary>
        public Color DrawnAfterReSize(DrawableGameComponent panel)
        {
            Thread.Sleep(1500);
            dynamic p = panel;
            Rectanglef strip = Run(() =>
            {
                Rectanglef old = p.GetRectf();
                Rectanglef moved = old.Y > 60 ? new Rectanglef(old.X, old.Y - 50, old.Width, 40) : new Rectanglef(old.X, old.Y + old.Height + 10, old.Width, 40);
                p.ReSize(moved);
                return moved;
            });
            Assert.Equal(strip, Run(() => (Rectanglef)p.GetRectf()));
            Color[] screen = Screen(panel);
            return screen[(int)((strip.Y + strip.Height / 2) * PlatformSpec.Scale) * ScreenWidth + (int)((strip.X + strip.Width - 3) * PlatformSpec.Scale)];
        }

        /// <summary>The main screen's picture: its pixels, read on the game thread.</summary>
        public Color[] Picture() => Pixels(Run(() => Game.Text2DSource));

        /// <summary>Opens the photo, the functions menu and then the tool through start, and waits settleMs for its opening.</summary>
        public T Open<T>(Action<FunctionsMenuComp> start, int settleMs = 0) where T : UIToolComp
        {
            OpenPhotoFromLibrary();
            FunctionsMenuComp menu = OpenFunctionsMenu();
            Run(() => start(menu));
            WaitForComponent<T>();
            Thread.Sleep(settleMs);
            return Component<T>();
        }

        /// <summary>What a tap on the function in the functions menu does.</summary>
        public static void StartComponent(FunctionsMenuComp menu, string function) =>
            typeof(FunctionsMenuComp).GetMethod("StartComponent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { function, false });

        /// <summary>Taps the tool's button, waits for the main screen with the tool gone and returns its picture.</summary>
        public Color[] Close(UIToolComp tool, UIButtonView button)
        {
            Tap(button);
            WaitFor(() => Game.Components.OfType<MainComp>().Any() && !Game.Components.Contains(tool), "the main screen");
            return Picture();
        }

        /// <summary>Taps the tool's OK and returns the main screen's picture.</summary>
        public Color[] Ok(UIToolComp tool) => Close(tool, tool.OkButton);

        /// <summary>A finger pressed at the first picture point (through the tool's View), moved through the others, lifted at the last.</summary>
        public void Drag(UIToolComp tool, params Vector2[] image)
        {
            Matrix view = Run(() => Field<Matrix>(tool, "View"));
            for (int i = 0; i < image.Length; i++)
                TouchPanelFork.InjectTouchForTest(1, i == 0 ? TouchLocationState.Pressed : i == image.Length - 1 ? TouchLocationState.Released : TouchLocationState.Moved, Vector2.Transform(image[i], view));
            for (int i = 0; i < image.Length + 2; i++)
                Run(() => 0);
        }

        /// <summary>steps + 1 points evenly from one point to another.</summary>
        public static Vector2[] Line(Vector2 from, Vector2 to, int steps) =>
            Enumerable.Range(0, steps + 1).Select(i => Vector2.Lerp(from, to, i / (float)steps)).ToArray();

        /// <summary>Asserts each of R, G and B is within tolerance of the expected colour's.</summary>
        public static void Near(Color expected, Color actual, int tolerance = 16) =>
            Assert.True(Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance && Math.Abs(expected.B - actual.B) <= tolerance,
                $"expected about {expected}, got {actual}");

        /// <summary>Android's Back key, once no finger has been down for the 25 frames MainActivity.OnKeyUp asks.</summary>
        public void Back()
        {
            WaitFor(() => LoaddedEffects.LastTouchReleasedTimer > 25, "no touch for 25 frames");
            Run(() => AndroidHost.Activity.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back)));
        }

        /// <summary>Writes a PNG photo of the given size and colours to a temporary file and returns its path.</summary>
        public static string Photo(int width, int height, Func<int, int, Color> colorAt)
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = colorAt(x, y);
                    int i = (y * width + x) * 4;
                    bytes[i] = c.R; bytes[i + 1] = c.G; bytes[i + 2] = c.B; bytes[i + 3] = c.A;
                }
            string path = Path.Combine(Directory.CreateTempSubdirectory("faceart-photo-").FullName, "photo.png");
            using (var stream = File.Create(path))
                new StbImageWriteSharp.ImageWriter().WritePng(bytes, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return path;
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        public void Dispose()
        {
            Retired.Add(AndroidHost.Game);
            AndroidHost.Stop();
        }

        /// <summary>Graphics objects of earlier games' devices, kept from the finalizer, whose GL calls on a
        /// device that is gone would crash the driver under the running game.</summary>
        static readonly System.Collections.Generic.List<object> Retired = new System.Collections.Generic.List<object>();

        /// <summary>
        /// What a new process gives the app: no handlers of the previous game on static events, no effects, fonts
        /// or textures of its device, no open picture and no session list in memory.
        /// </summary>
        static void Fresh()
        {
            var own = new[] { "SharedClasses", "XnaUI", "FaceArt", "FaceArt.Shared" };
            foreach (Type type in typeof(Game1).Assembly.GetTypes().Where(t => own.Contains(t.Namespace) && !t.IsGenericTypeDefinition))
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                        continue;
                    object value = field.GetValue(null);
                    Retired.Add(value);
                    // A blend state is bound to the first device it is used on: the new game gets an unbound copy.
                    if (value is BlendState state)
                    {
                        if (!(bool)typeof(BlendState).GetField("_defaultStateObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(state))
                            field.SetValue(null, typeof(BlendState).GetMethod("Clone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(state, null));
                    }
                    else if (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(GraphicsResource).IsAssignableFrom(field.FieldType)
                        || field.FieldType == typeof(SpriteFont))
                        field.SetValue(null, null);
                }
            Game1.IsImageOppenned = false;
            Game1.IsImageModified = false;
            LoaddedEffects.LastSesionBackupFiles.Clear();
            LoaddedEffects.LastSesionIndex = 0;
            LoaddedEffects.IsPlatformLoadImageStarted = false;
        }
    }
}

namespace FaceArt.Tests
{
    /// <summary>One app for a whole test class.</summary>
    public sealed class AppFixture : IDisposable
    {
        readonly App app = new App();

        public static implicit operator App(AppFixture fixture) => fixture.app;

        public void Dispose() => app.Dispose();
    }
}
