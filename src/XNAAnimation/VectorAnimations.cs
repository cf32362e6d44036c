/*
 * Vector versions of Animation. Each Lerp scales the whole difference by one amount, so every
 * component follows the same eased curve along a straight line.
 */
using Microsoft.Xna.Framework;

namespace XNAAnimation
{
    /// <summary>
    /// Animates a Vector2.
    /// </summary>
    public class Vector2Animation : Animation<Vector2>
    {
        protected override Vector2 Lerp(Vector2 from, Vector2 to, float amount)
        {
            // Example: from (0,0) to (4,2) at 0.5 gives (2,1); an overshooting easing at 1.1 gives
            // (4.4,2.2).
            return from + (to - from) * amount;
        }
    }

    /// <summary>
    /// Animates a Vector3.
    /// </summary>
    public class Vector3Animation : Animation<Vector3>
    {
        protected override Vector3 Lerp(Vector3 from, Vector3 to, float amount)
        {
            return from + (to - from) * amount;
        }
    }

    /// <summary>
    /// Animates a Vector4.
    /// </summary>
    public class Vector4Animation : Animation<Vector4>
    {
        protected override Vector4 Lerp(Vector4 from, Vector4 to, float amount)
        {
            return from + (to - from) * amount;
        }
    }
}
