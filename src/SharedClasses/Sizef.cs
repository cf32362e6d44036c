namespace SharedClasses
{
    /// <summary>
    /// A width and height in float units.
    /// </summary>
    public struct Sizef
    {
        public float Width { get; set; }
        public float Height { get; set; }

        public Sizef(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Layout units turned into pixels: both values are multiplied by scale (PlatformSpec.Scale
        /// at the callers), e.g. (40, 50) at scale 2 gives 80 x 100.
        /// </summary>
        public Sizef(float width, float height, float scale)
        {
            Width = width * scale;
            Height = height * scale;
        }

        /// <summary>
        /// "WIDTHxHEIGHT", as the feedback mail shows the screen.
        /// </summary>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}x{1}", Width, Height);
        }
    }
}
