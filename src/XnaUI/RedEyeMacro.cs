/*
 * Declares part of RedEyeMacro, an IMacro, with a parameterless constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnaUI
{
    public partial class RedEyeMacro : IMacro
    {
        /// <summary>
        /// Takes no arguments and sets no state.
        /// </summary>
        public RedEyeMacro()
        {
        }
    }
}
