using System;

namespace XnaUI
{
    /// <summary>
    /// The blender tool. Only its static event is here for now, which Game1 listens to; the tool
    /// itself (a DrawableGameComponent, so its part of this partial class names the base class)
    /// comes with its issue.
    /// </summary>
    public partial class BlenderComp
    {
        /// <summary>Raised when the tool asks for the functions menu to open again.</summary>
        public static event EventHandler GotoFunctionMenu;
    }
}
