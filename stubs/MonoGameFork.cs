// Stand-in for the members that the author's MonoGame fork added to TouchPanel and that MonoGame DesktopGL 3.8.3
// lacks (IsTouchStatusChanged, TouchesCount, NativeTouchesCount, ResetAllTouches), and for XNA's GamerServices
// namespace, which Game1 names in a using directive but MonoGame does not have.
//
// How MonoGame 3.8.3 DesktopGL handles touch (read from its assembly): the TouchPanelState of the window keeps the
// touches in a list; its internal AddEvent(id, state, position, isMouse) puts an event into that list, and the public
// GetState() returns the list and then ages it (Pressed becomes Moved, Released is dropped), so each call can change
// what the next one returns. Nothing in DesktopGL calls AddEvent: the SDL loop never turns the mouse into touches,
// whatever TouchPanel.EnableMouseTouchPoint says. So here the mouse's left button is fed to AddEvent as one finger
// (isMouse = true, which the engine applies only while EnableMouseTouchPoint is set), once per frame, from
// IsTouchStatusChanged, which Game1.Update reads every frame before it calls GetState.
// The mouse is read with SDL_GetMouseState (through MonoGame's own SDL binding), the window's mouse as SDL's event
// pump keeps it, and not with Mouse.GetState: that one asks SDL for the global pointer, which SDL's X11 backend caches
// and renews only on button events (seen under Xvfb), so a drag would show no moves.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Xna.Framework.Input.Touch
{
    /// <summary>
    /// The engine fork's TouchPanel members, and the mouse as a finger.
    /// </summary>
    public static class TouchPanelFork
    {
        #region Engine internals

        /// <summary>
        /// TouchPanelState.AddEvent(int id, TouchLocationState state, Vector2 position, bool isMouse): the way a platform
        /// hands the engine a touch event; the position is in window pixels and the engine scales it to the display.
        /// </summary>
        static readonly MethodInfo AddEventMethod = typeof(TouchPanelState).GetMethod("AddEvent", BindingFlags.Instance | BindingFlags.NonPublic,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) });

        static readonly MethodInfo ReleaseAllTouchesMethod = typeof(TouchPanelState).GetMethod("ReleaseAllTouches", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// The list GetState returns (and ages).
        /// </summary>
        static readonly FieldInfo TouchStateField = typeof(TouchPanelState).GetField("_touchState", BindingFlags.Instance | BindingFlags.NonPublic);

        static readonly FieldInfo PrimaryWindowField = typeof(TouchPanel).GetField("PrimaryWindow", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Set by Game after every Update to the game time; the engine stamps touches with it, and here it tells one
        /// frame from the next.
        /// </summary>
        static readonly PropertyInfo CurrentTimestampProperty = typeof(TouchPanelState).GetProperty("CurrentTimestamp", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// MonoGame's binding of SDL_GetMouseState(out int x, out int y): the buttons down (bit 0 the left one) and
        /// the position in the window that has the mouse.
        /// </summary>
        static readonly Delegate SdlGetMouseState = (Delegate)typeof(Game).Assembly.GetType("Sdl+Mouse")
            .GetField("GetState", BindingFlags.Static | BindingFlags.Public).GetValue(null);

        static TouchPanelState State
        {
            get { return TouchPanel.GetState((GameWindow)PrimaryWindowField.GetValue(null)); }
        }

        static List<TouchLocation> EngineTouches
        {
            get { return (List<TouchLocation>)TouchStateField.GetValue(State); }
        }

        #endregion

        #region Frame state

        /// <summary>
        /// The native id the mouse's events carry (the engine itself gives a mouse touch the touch id 1); test fingers use 0 or more.
        /// </summary>
        const int MouseId = -1;

        static TimeSpan? lastFrame;
        static bool isChanged;

        static bool isMouseDown;
        static Vector2 mousePosition;

        /// <summary>
        /// Native ids of the fingers (the mouse included) that are down now.
        /// </summary>
        static readonly HashSet<int> fingersDown = new HashSet<int>();

        static readonly ConcurrentQueue<(int Id, TouchLocationState State, Vector2 Position)> testTouches = new ConcurrentQueue<(int, TouchLocationState, Vector2)>();

        /// <summary>
        /// The touches as they stood at the last frame: id, position and whether released. Pressed and Moved count
        /// the same, so the ageing that GetState does is not taken for a change.
        /// </summary>
        static List<(int Id, Vector2 Position, bool IsReleased)> lastTouches = new List<(int, Vector2, bool)>();

        /// <summary>
        /// Runs once per frame: feeds a waiting test touch and the mouse to the engine, then compares the engine's
        /// touches with the last frame's.
        /// </summary>
        static void UpdateFrame()
        {
            TimeSpan frame = (TimeSpan)CurrentTimestampProperty.GetValue(null);
            if (lastFrame == frame)
                return;
            lastFrame = frame;

            if (testTouches.TryDequeue(out var touch))
                AddEvent(touch.Id, touch.State, touch.Position, false);

            if (TouchPanel.EnableMouseTouchPoint)
            {
                object[] xy = { 0, 0 };
                bool isDown = (Convert.ToInt32(SdlGetMouseState.DynamicInvoke(xy)) & 1) != 0;
                Vector2 position = new Vector2((int)xy[0], (int)xy[1]);

                if (isDown && !isMouseDown)
                    AddEvent(MouseId, TouchLocationState.Pressed, position, true);
                else if (!isDown && isMouseDown)
                    AddEvent(MouseId, TouchLocationState.Released, position, true);
                else if (isDown && position != mousePosition)
                    AddEvent(MouseId, TouchLocationState.Moved, position, true);

                isMouseDown = isDown;
                mousePosition = position;
            }

            var touches = EngineTouches.Select(t => (t.Id, t.Position, t.State == TouchLocationState.Released)).ToList();
            isChanged = !touches.SequenceEqual(lastTouches);
            lastTouches = touches;
        }

        static void AddEvent(int id, TouchLocationState state, Vector2 position, bool isMouse)
        {
            if (state == TouchLocationState.Pressed)
                fingersDown.Add(id);
            else if (state == TouchLocationState.Released)
                fingersDown.Remove(id);

            AddEventMethod.Invoke(State, new object[] { id, state, position, isMouse });
        }

        #endregion

        #region Fork members

        extension(TouchPanel)
        {
            /// <summary>
            /// True on a frame where the touches changed since the last frame: one was pressed, moved or released,
            /// or a released one has gone. The same answer all through one frame.
            /// </summary>
            public static bool IsTouchStatusChanged
            {
                get
                {
                    UpdateFrame();
                    return isChanged;
                }
            }

            /// <summary>
            /// Touches the engine holds.
            /// </summary>
            public static int TouchesCount
            {
                get { return EngineTouches.Count; }
            }

            /// <summary>
            /// Fingers really down.
            /// </summary>
            public static int NativeTouchesCount
            {
                get { return fingersDown.Count; }
            }

            /// <summary>
            /// Releases every touch the engine holds; the next GetState returns them as Released.
            /// </summary>
            public static void ResetAllTouches()
            {
                ReleaseAllTouchesMethod.Invoke(State, null);
            }
        }

        #endregion

        #region For tests

        /// <summary>
        /// For tests only; the app never calls it. Queues one touch event of a finger (id 0 or more; the mouse is a
        /// finger of its own) at a position in window pixels. Callable from any thread: the game thread hands one
        /// queued event per frame to the engine, by the path the mouse takes, where Game1.Update picks it up through
        /// TouchPanel.GetState into LoaddedEffects.TCollection. A finger is Pressed, then Moved any number of times,
        /// then Released.
        /// </summary>
        public static void InjectTouchForTest(int id, TouchLocationState state, Vector2 position)
        {
            testTouches.Enqueue((id, state, position));
        }

        #endregion
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Placeholder so that Game1's <c>using Microsoft.Xna.Framework.GamerServices;</c> names a namespace: XNA had
    /// it, MonoGame has not, and the app uses nothing from it.
    /// </summary>
    internal static class GamerServicesPlaceholder
    {
    }
}
