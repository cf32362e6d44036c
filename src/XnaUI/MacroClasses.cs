/*
 * Supplies two IMacro implementations whose properties return identical scripted touch data: a
 * fixed pair of integers and a three-frame sequence of TouchCollection snapshots. Each getter
 * builds new arrays on every read, so a caller that changes a returned array does not affect later
 * reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace XnaUI
{
    public class PolarCoordMacro : IMacro
    {
        public int[] LstHold
        {
            get { return new [] {1, 2}; }
        }

        public TouchCollection[] LstDemo
        {
            get 
            {
                // Frames in order: no touches; touch 10000 reported Moved at the origin with
                // previous state Pressed; then touch 0 Released at (114.5, 135.5) alongside touch
                // 10000 Released at the origin.
                return new[]
                {
                    new TouchCollection(new TouchLocation[0]),
                    new TouchCollection(new TouchLocation[]
                    {
                        new TouchLocation(10000, TouchLocationState.Moved, new Vector2(0,0)
                            , TouchLocationState.Pressed, new Vector2(0,0))
                    }),
                    new TouchCollection(new TouchLocation[]
                    {
                        new TouchLocation(0, TouchLocationState.Released, new Vector2(114.50f, 135.50f)),
                        new TouchLocation(10000, TouchLocationState.Released, new Vector2(0,0)
                            , TouchLocationState.Pressed, new Vector2(0,0))
                    })
                };
            }
        }
    }

    /// <summary>
    /// Returns the same values as PolarCoordMacro but shares no code with it, so editing one
    /// class's data leaves the other unchanged.
    /// </summary>
    public class KaleidoscopeMacro : IMacro
    {
        public int[] LstHold
        {
            get { return new [] {1, 2}; }
        }

        public TouchCollection[] LstDemo
        {
            get 
            {
                return new[]
                {
                    new TouchCollection(new TouchLocation[0]),
                    new TouchCollection(new TouchLocation[]
                    {
                        new TouchLocation(10000, TouchLocationState.Moved, new Vector2(0,0)
                            , TouchLocationState.Pressed, new Vector2(0,0))
                    }),
                    new TouchCollection(new TouchLocation[]
                    {
                        new TouchLocation(0, TouchLocationState.Released, new Vector2(114.50f, 135.50f)),
                        new TouchLocation(10000, TouchLocationState.Released, new Vector2(0,0)
                            , TouchLocationState.Pressed, new Vector2(0,0))
                    })
                };
            }
        }
    }
}
