namespace SharedClasses
{
    /// <summary>
    /// How the full version is sold: InApp is a pro purchase inside the app.
    /// </summary>
    public enum MarketingModes
    {
        InApp,
    }

    /// <summary>
    /// The pointing device: Touch is a finger on the screen.
    /// </summary>
    public enum TouchTypes
    {
        Touch,
    }

    /// <summary>
    /// The shape of a frame drawn around a tool's working area.
    /// </summary>
    public enum FrameTypes
    {
        Rectangle,
    }
}
