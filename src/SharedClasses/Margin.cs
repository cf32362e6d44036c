namespace SharedClasses
{
    /// <summary>
    /// Space kept free on each side of a rectangle (a component's Padding, PlatformSpec.CompMargin).
    /// The constructors take the sides in the order left, right, top, bottom, as MainActivity
    /// passes the display cutout's insets.
    /// </summary>
    public struct Margin
    {
        #region Properties

        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }

        /// <summary>
        /// No space on any side.
        /// </summary>
        public static Margin Empty
        {
            get
            {
                return new Margin(0);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The same space on all four sides.
        /// </summary>
        public Margin(float all)
            : this(all, all, all, all)
        {
        }

        public Margin(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        /// Layout units turned into pixels: every side is multiplied by scale (PlatformSpec.Scale at
        /// the callers).
        /// </summary>
        public Margin(float left, float right, float top, float bottom, float scale)
            : this(left * scale, right * scale, top * scale, bottom * scale)
        {
        }

        #endregion
    }
}
