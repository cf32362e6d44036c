using System.IO;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace VectorsAndPhysics
{
    /// <summary>
    /// Loading helpers of the author's VectorsAndPhysics library that the app uses.
    /// </summary>
    public static class XnaHelper
    {
        /// <summary>
        /// Loads a compiled effect (a .glx file in the app's assets) through the platform layer:
        /// PlatformSpec.ReadFile gives its bytes and PlatformSpec.LoadEffectFromStream builds the
        /// Effect on LoaddedEffects.GraphicsDevice.
        /// </summary>
        public static void LoadEffect(out Effect effect, string path)
        {
            using (Stream stream = PlatformSpec.ReadFile(path))
            {
                effect = PlatformSpec.LoadEffectFromStream(stream);
            }
        }
    }
}
