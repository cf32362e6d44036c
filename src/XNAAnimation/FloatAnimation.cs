/*
 * Float version of Animation: from 0 to 10 at amount 0.25 gives 2.5.
 */
namespace XNAAnimation
{
    /// <summary>
    /// Animates a float.
    /// </summary>
    public class FloatAnimation : Animation<float>
    {
        protected override float Lerp(float from, float to, float amount)
        {
            return from + (to - from) * amount;
        }
    }
}
