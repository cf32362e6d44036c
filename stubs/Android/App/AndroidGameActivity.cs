// Stand-in for MonoGame's Android base activity (Microsoft.Xna.Framework.AndroidGameActivity in
// MonoGame.Framework.Android). On Android it hosts the game's view and feeds it the system's events. Here, once
// the game exists, it keeps the game in a window the size of the phone's screen, makes the mouse the finger (TouchPanel.EnableMouseTouchPoint, which needs the game's
// window), turns each release of Escape in the game's window into Android's Back key (OnKeyUp(Keycode.Back)),
// and attaches the host's looper: a GameComponent on the game's thread, which plays the UI thread. Each frame
// the looper runs what was posted to the UI thread (AndroidHost.Post: activity results, permission answers,
// RunOnUiThread, tests); on the first frame it first lays out the content view at the screen's size, which
// raises its LayoutChange as Android does after OnCreate.
using Android.App;
using Android.Util;
using Android.Views;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        private Game attachedGame;

        /// <summary>
        /// Connects the activity to the game that now exists (MonoGame's current Game.Instance); called when the
        /// game's view is added to the layout.
        /// </summary>
        internal void AttachToGame()
        {
            Game game = AndroidHost.CurrentGame;
            if (game == null || game == attachedGame)
            {
                return;
            }
            attachedGame = game;
            // The phone's screen is the window here, not the whole desktop that Game1's IsFullScreen would take.
            ((GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager))).IsFullScreen = false;
            TouchPanel.EnableMouseTouchPoint = true;
            game.Window.KeyUp += Window_KeyUp;
            game.Components.Add(new HostLooper(game, this));
            AndroidHost.GameCreated(game);
        }

        /// <summary>
        /// Escape released in the game's window (raised on the game's thread) is the Back key.
        /// </summary>
        private void Window_KeyUp(object sender, InputKeyEventArgs e)
        {
            if (e.Key == Keys.Escape)
            {
                OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
            }
        }

        /// <summary>
        /// The UI thread's loop, run by the game each frame before the other components.
        /// </summary>
        private sealed class HostLooper : GameComponent
        {
            private readonly AndroidGameActivity activity;
            private bool isLaidOut;

            public HostLooper(Game game, AndroidGameActivity activity)
                : base(game)
            {
                this.activity = activity;
                UpdateOrder = int.MinValue;
            }

            public override void Update(GameTime gameTime)
            {
                if (!isLaidOut)
                {
                    isLaidOut = true;
                    DisplayMetrics metrics = activity.Resources.DisplayMetrics;
                    if (activity.ContentView != null)
                    {
                        activity.ContentView.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
                    }
                    AndroidHost.FirstFrameRunning();
                }

                AndroidHost.RunPosted();
            }
        }
    }
}
