using System;
using Microsoft.Xna.Framework.Graphics;

namespace SharedClasses
{
    #region Image events

    /// <summary>
    /// A tool or menu closing back to the main screen. IsImageModified tells Game1 to back up the
    /// picture for the session and mark it changed.
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        public bool IsImageModified { get; set; }
    }

    /// <summary>
    /// The platform's answer to an open-photo request (gallery, camera or "open with"). Text2d is
    /// the decoded picture, or null when nothing was chosen; IsOpenWith marks a photo handed to the
    /// app by another app.
    /// </summary>
    public class ImageSelectedEventArgs : EventArgs
    {
        public Texture2D Text2d { get; set; }
        public bool IsOpenWith { get; set; }
    }

    /// <summary>
    /// A tool replaced the picture with one of another size; Text2dResult is the new picture.
    /// </summary>
    public class ImageSizeChangedEventArgs : EventArgs
    {
        public Texture2D Text2dResult { get; set; }
    }

    /// <summary>
    /// The picture was cropped: Text2dResult is the cropped picture, CropRect the kept area in the
    /// original's pixels and NewSize the size of the result.
    /// </summary>
    public class ImageCroppedEventArgs : EventArgs
    {
        public Texture2D Text2dResult { get; set; }
        public Rectanglef CropRect { get; set; }
        public Sizef NewSize { get; set; }
    }

    #endregion

    #region Platform events

    /// <summary>
    /// A file path: the demo photo chosen, or the folder a picture was saved to.
    /// </summary>
    public class PathEventArgs : EventArgs
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// A message for the on-screen message box: shown for Duralation seconds.
    /// </summary>
    public class ShowMessageEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public float Duralation { get; set; }
    }

    /// <summary>
    /// Android's Back key. IsForceExit asks the screen to close at once, skipping any inner step
    /// (such as closing an open quick menu first).
    /// </summary>
    public class SystemBackKeyPressed : EventArgs
    {
        public bool IsForceExit { get; set; }
    }

    #endregion

    #region Control events

    /// <summary>
    /// An item chosen in a list or switch: Index is the new item, LastIndex the one selected
    /// before, and Tag the value the control was given (the group of a quick menu column).
    /// </summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        public int Index { get; set; }
        public int LastIndex { get; set; }
        public int Tag { get; set; }
    }

    /// <summary>
    /// Events of the functions menu. FunctionsMenuComp imports it with "using static"; it
    /// carries no data of its own.
    /// </summary>
    public class FunctionsMenuEventArgs : EventArgs
    {
    }

    #endregion

    #region In-app purchase events

    /// <summary>
    /// The pro version's price from the store: PriceResult in micros (millionths of the currency
    /// unit), LocalizedPriceResult as the store formats it, and the ISO currency code. All stay 0
    /// or empty when the store could not be reached.
    /// </summary>
    public class InAppPriceResultArgs : EventArgs
    {
        public long PriceResult { get; set; }
        public string LocalizedPriceResult { get; set; }
        public string CurrencyCode { get; set; }
    }

    /// <summary>
    /// The end of a purchase or restore. IsReloadRequired is set when the user became pro, so the
    /// screens that hide pro functions are built again.
    /// </summary>
    public class InAppResultArgs : EventArgs
    {
        public bool IsReloadRequired { get; set; }
    }

    #endregion
}
