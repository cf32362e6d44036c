/*
 * Supplies a fixed touch script: touch IDs 1 and 2 are reported as held, and three touch frames
 * are replayed in order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace XnaUI
{
    public class TextMacro : IMacro
    {
        /// <summary>
        /// 常に押され続けているタッチのIDの配列
        /// </summary>
        public int[] LstHold
        {
            // A new array is built on every read, so a caller that changes it does not change
            // later reads.
            get { return new int[] { 1, 2 }; }
        }
        /// <summary>
        /// あらかじめ定められた順にプログラム的に画面がタッチされたことにしてアプリケーションの挙動をテストする
        /// </summary>
        public TouchCollection[] LstDemo
        {
            get
            {
                // The frames are, in order: no touches; touch 10000 moving after being pressed at
                // the origin; then touch 0 released at (114.5, 135.5) together with the release of
                // touch 10000.
                return new TouchCollection[]{
                    new TouchCollection(new TouchLocation[]{}),
                    new TouchCollection(new TouchLocation[]{
                        new TouchLocation(10000, TouchLocationState.Moved, Vector2.Zero, TouchLocationState.Pressed, Vector2.Zero)
                    }),
                    new TouchCollection(new TouchLocation[]{
                        new TouchLocation(0, TouchLocationState.Released, new Vector2(114.5f, 135.5f)),
                        new TouchLocation(10000, TouchLocationState.Released, Vector2.Zero, TouchLocationState.Pressed, Vector2.Zero)
                    }),
                };
            }
        }
    }
}
