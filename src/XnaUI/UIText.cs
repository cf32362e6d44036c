using Microsoft.Xna.Framework;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A text (with an optional icon) laid out and drawn like a UIButtonView, which takes no touches.
    /// </summary>
    public class UIText : UIButtonView
    {
        /// <summary>
        /// True puts the text at the left of its area; false centres it.
        /// </summary>
        public bool IsLeftAligned
        {
            get { return TextAlignment == TextAlignments.Left; }
            set { TextAlignment = value ? TextAlignments.Left : TextAlignments.Center; }
        }

        /// <summary>
        /// rect is in unscaled units; iconPath is a Content/... image path or null.
        /// </summary>
        public UIText(Game game, Rectanglef rect, SwitchModes switchMode, string iconPath,
            ButtonContentModes buttonContentMode, string text)
            : base(game, rect, switchMode, iconPath, null, buttonContentMode, text)
        {
            IsTouchEnabled = false;
        }
    }
}
