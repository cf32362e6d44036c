namespace SharedClasses
{
    /// <summary>
    /// A colour as three 0-255 channels, without alpha (a brush keeps its alpha apart).
    /// </summary>
    public struct RGBColor
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }

        public RGBColor(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }
    }
}
