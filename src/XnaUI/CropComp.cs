using System;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The crop tool. Only its static event is here for now, which Game1 listens to; the tool
    /// itself (a DrawableGameComponent, so its part of this partial class names the base class)
    /// comes with its issue.
    /// </summary>
    public partial class CropComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;
    }
}
