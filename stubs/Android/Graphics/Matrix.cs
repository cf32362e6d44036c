// Stand-in for android.graphics.Matrix as Xamarin.Android binds it (Android.Graphics.Matrix): the 2D affine
// transform that Bitmap.CreateBitmap draws through. Only the members PlatformSpec calls, and what Bitmap needs.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// x' = ScaleX * x + SkewX * y + TransX, y' = SkewY * x + ScaleY * y + TransY (y grows downwards, so a
    /// positive angle turns clockwise on screen).
    /// </summary>
    public class Matrix
    {
        #region Fields

        private float scaleX = 1f;
        private float skewX;
        private float transX;
        private float skewY;
        private float scaleY = 1f;
        private float transY;

        #endregion

        /// <summary>
        /// The identity.
        /// </summary>
        public Matrix()
        {
        }

        #region Post operations

        /// <summary>
        /// Scales by (sx, sy) about the origin after the present transform.
        /// </summary>
        public bool PostScale(float sx, float sy)
        {
            scaleX *= sx;
            skewX *= sx;
            transX *= sx;
            skewY *= sy;
            scaleY *= sy;
            transY *= sy;
            return true;
        }

        /// <summary>
        /// Turns by degrees about the origin after the present transform (clockwise on screen for positive degrees).
        /// </summary>
        public bool PostRotate(float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = Snap((float)Math.Cos(radians));
            float sin = Snap((float)Math.Sin(radians));
            float a = cos * scaleX - sin * skewY;
            float b = cos * skewX - sin * scaleY;
            float c = cos * transX - sin * transY;
            float d = sin * scaleX + cos * skewY;
            float e = sin * skewX + cos * scaleY;
            float f = sin * transX + cos * transY;
            scaleX = a;
            skewX = b;
            transX = c;
            skewY = d;
            scaleY = e;
            transY = f;
            return true;
        }

        // Whole quarter turns give exact 0 and 1, not 6e-17.
        private static float Snap(float value)
        {
            return Math.Abs(value) < 1e-6f ? 0f : value;
        }

        #endregion

        #region Used by Bitmap

        internal bool IsIdentity
        {
            get { return scaleX == 1f && skewX == 0f && transX == 0f && skewY == 0f && scaleY == 1f && transY == 0f; }
        }

        internal void Map(float x, float y, out float mappedX, out float mappedY)
        {
            mappedX = scaleX * x + skewX * y + transX;
            mappedY = skewY * x + scaleY * y + transY;
        }

        /// <summary>
        /// The transform that undoes this one (the matrix must be invertible).
        /// </summary>
        internal Matrix Inverted()
        {
            float det = scaleX * scaleY - skewX * skewY;
            if (det == 0f)
                throw new ArgumentException("The matrix can't be inverted");
            var inverse = new Matrix();
            inverse.scaleX = scaleY / det;
            inverse.skewX = -skewX / det;
            inverse.skewY = -skewY / det;
            inverse.scaleY = scaleX / det;
            inverse.transX = -(inverse.scaleX * transX + inverse.skewX * transY);
            inverse.transY = -(inverse.skewY * transX + inverse.scaleY * transY);
            return inverse;
        }

        #endregion
    }
}
