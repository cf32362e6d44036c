namespace XnaUI
{
    // The modes of the XnaUI controls. They live in the XnaUI namespace: FunctionsMenuComp
    // names ButtonContentModes without importing SharedClasses.

    /// <summary>
    /// How a button arranges its icon and text: side by side (Horizontal, HorizontalReversed with
    /// the text first), stacked (Vertical), the icon alone (IconContent), the icon at the left edge
    /// with the text after it (IconOnLeft), or the icon with the text under it (IconWithText).
    /// </summary>
    public enum ButtonContentModes
    {
        Horizontal,
        HorizontalReversed,
        Vertical,
        IconContent,
        IconOnLeft,
        IconWithText,
    }

    /// <summary>
    /// What a button or switch shows and how it behaves when touched: None, a one-shot button
    /// (OneTime), an on/off button (Enable), or content of an image, text, icon only, or text and
    /// icon.
    /// </summary>
    public enum SwitchModes
    {
        None,
        OneTime,
        Enable,
        Image,
        Text,
        IconOnly,
        TextAndIcon,
    }

    /// <summary>
    /// Horizontal placement of a control's text. Callers set Left or Right where they want them;
    /// Center is the placement they otherwise get.
    /// </summary>
    public enum TextAlignments
    {
        Center,
        Left,
        Right,
    }

    /// <summary>
    /// Vertical placement of a panel against the Y it is given: its top at Y, centred on the given
    /// rectangle, or its bottom at Y.
    /// </summary>
    public enum AlignmentModes
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>
    /// A switch's border: Single is one border around the whole control.
    /// </summary>
    public enum BorderModes
    {
        Single,
    }

    /// <summary>
    /// A list's borders: Item draws a border around each item.
    /// </summary>
    public enum ItemBorderModes
    {
        Item,
    }

    /// <summary>
    /// Which corners are rounded: One rounds the control as one shape (its outer corners).
    /// </summary>
    public enum RoundCornerModes
    {
        One,
    }

    /// <summary>
    /// How a scrolled list picks its item when it stops: Near selects the nearest item.
    /// </summary>
    public enum SliderSelectModes
    {
        Near,
    }

    /// <summary>
    /// Where a list scrolls its selected item to: Center puts it in the middle.
    /// </summary>
    public enum SliderTransformModes
    {
        Center,
    }

    /// <summary>
    /// How a slider sizes its thumb: R2dHeight makes it as tall as the slider's render target.
    /// </summary>
    public enum ThumbPosModes
    {
        R2dHeight,
    }

    /// <summary>
    /// How a slider draws its thumb: Shader draws it with an effect.
    /// </summary>
    public enum ThumbRenderModes
    {
        Shader,
    }

    /// <summary>
    /// What a touch does on a painting view: moves the picture, paints, erases, or nothing while
    /// the settings are shown.
    /// </summary>
    public enum PaintModes
    {
        Move,
        Paint,
        Eraser,
        Settings,
    }

    /// <summary>
    /// How a brush's colour is picked: Rgb from red, green and blue values.
    /// </summary>
    public enum ColorAdjustmentModes
    {
        Rgb,
    }
}
