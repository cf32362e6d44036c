using Microsoft.Xna.Framework;

namespace SharedClasses
{
    /// <summary>
    /// A rectangle in float units. Layout is done in unscaled units and turned into pixels with
    /// Scale(PlatformSpec.Scale); GetRectf() on a control divides by the same factor to go back.
    /// </summary>
    public struct Rectanglef
    {
        #region Properties

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// The top-left corner.
        /// </summary>
        public Vector2 Location
        {
            get
            {
                return new Vector2(X, Y);
            }
        }

        /// <summary>
        /// All four values zero.
        /// </summary>
        public static Rectanglef Empty
        {
            get
            {
                return new Rectanglef(0, 0, 0, 0);
            }
        }

        #endregion

        public Rectanglef(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        #region Methods

        /// <summary>
        /// True when the point lies inside: the left and top edges count as inside, the right and
        /// bottom edges as outside, so two rectangles that touch never both contain a point.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.X >= X && point.X < X + Width &&
                   point.Y >= Y && point.Y < Y + Height;
        }

        /// <summary>
        /// Position and size all multiplied by scale, e.g. (10, 20, 100, 50) scaled by 2 gives
        /// (20, 40, 200, 100).
        /// </summary>
        public Rectanglef Scale(float scale)
        {
            return new Rectanglef(X * scale, Y * scale, Width * scale, Height * scale);
        }

        #endregion
    }
}
