using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A switch whose items act as separate buttons (brush thumbs, a page indicator): the thumb
    /// jumps to the item under the finger instead of following it, icons can be drawn smaller than
    /// their slot, and the selection can be let go once the touch ends.
    /// </summary>
    public class UISwitchButtonView : UISwitchView
    {
        #region Property Region

        public BorderModes BorderMode;
        /// <summary>The icon's largest size as a part of its slot.</summary>
        public float MaxIconScale = 1f;
        /// <summary>With true, no item stays selected once the touch that chose it has ended.</summary>
        public bool UnselectItemAfterMouseCaptureFinished;

        #endregion

        public UISwitchButtonView(Game game, Rectanglef rect, List<string> texts, List<string> iconPaths, int selectedIndex)
            : base(game, rect, texts, iconPaths, selectedIndex)
        {
        }

        protected override bool IsThumbFollowsTouch
        {
            get { return false; }
        }

        protected override bool IsSetSelectedIndexSilent
        {
            get { return true; }
        }

        protected override float ItemIconScale
        {
            get { return MaxIconScale; }
        }

        protected override void OnItemSelected(ItemSelectedEventArgs e)
        {
            base.OnItemSelected(e);
            if (UnselectItemAfterMouseCaptureFinished)
                SelectedIndex = -1;
        }
    }
}
