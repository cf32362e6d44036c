// Stand-in for the android.graphics drawing types as Xamarin.Android binds them (Canvas, Paint, PaintFlags, Typeface,
// TypefaceStyle, Color, Rect, PorterDuff, Format) and the Android.Graphics.Drawables namespace that PlatformSpec
// imports. They serve PlatformSpec's text-to-texture helpers (DrawText, PaintBrushFromString), which no job reaches yet.
// There is no font rasteriser here: text is measured from its length (TextWidthPerChar, AscentPerSize and
// DescentPerSize of the text size) and DrawText leaves the pixels as they are. Only the members PlatformSpec calls.
using System;

namespace Android.Graphics
{
    #region Colour and geometry

    /// <summary>
    /// A colour as alpha, red, green and blue bytes.
    /// </summary>
    public struct Color
    {
        public Color(int a, int r, int g, int b)
        {
            A = (byte)a;
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(alpha, red, green, blue);
        }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Transparent { get { return new Color(0, 0, 0, 0); } }
    }

    /// <summary>
    /// A rectangle of whole pixels: Left and Top inside, Right and Bottom just outside.
    /// </summary>
    public class Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width()
        {
            return Right - Left;
        }

        public int Height()
        {
            return Bottom - Top;
        }
    }

    /// <summary>
    /// Pixel formats of a window surface.
    /// </summary>
    public enum Format
    {
        Rgba8888 = 1
    }

    public static class PorterDuff
    {
        /// <summary>
        /// How a colour is combined with the pixels already there.
        /// </summary>
        public enum Mode
        {
            /// <summary>Each channel (alpha too) of the pixel times the colour's, premultiplied.</summary>
            Multiply
        }
    }

    #endregion

    #region Paint and typeface

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        LinearText = 64
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }

    /// <summary>
    /// A font by name (a family name, or an asset path for a font file).
    /// </summary>
    public class Typeface
    {
        private Typeface(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        public static Typeface Default { get; } = new Typeface("sans-serif");

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName);
        }

        /// <summary>
        /// The font file at path among the app's assets; throws when there is no such asset.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            using (mgr.Open(path))
            {
            }
            return new Typeface(path);
        }
    }

    /// <summary>
    /// How text and shapes are drawn: colour, style, text size and font.
    /// </summary>
    public class Paint : IDisposable
    {
        /// <summary>
        /// Estimated advance of one character, as a part of the text size.
        /// </summary>
        internal const float TextWidthPerChar = 0.55f;
        /// <summary>
        /// Estimated font ascent (above the baseline) and descent (below it), as parts of the text size.
        /// </summary>
        internal const float AscentPerSize = 0.93f;
        internal const float DescentPerSize = 0.24f;
        /// <summary>
        /// Estimated height of a capital letter, as a part of the text size.
        /// </summary>
        internal const float CapHeightPerSize = 0.7f;

        public enum Style
        {
            Fill,
            Stroke
        }

        public class FontMetricsInt
        {
            /// <summary>Distance from the baseline up to the top of the glyphs (negative).</summary>
            public int Ascent;
            /// <summary>Distance from the baseline down to the bottom of the glyphs.</summary>
            public int Descent;
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        internal PaintFlags Flags { get; }
        internal Style PaintStyle { get; private set; } = Style.Fill;
        internal Typeface Typeface { get; private set; } = Typeface.Default;

        public Color Color { get; set; } = new Color(255, 0, 0, 0);

        /// <summary>
        /// Text size in pixels (12 at first, as on Android).
        /// </summary>
        public float TextSize { get; set; } = 12f;

        public float StrokeWidth { get; set; }

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        /// <summary>
        /// The width of text at this size (estimated from its length).
        /// </summary>
        public float MeasureText(string text)
        {
            return text.Length * TextSize * TextWidthPerChar;
        }

        /// <summary>
        /// The box around text[start..end] drawn at (0, 0) on the baseline (estimated: capital height, measured width).
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            bounds.Top = -(int)Math.Ceiling(TextSize * CapHeightPerSize);
            bounds.Right = (int)Math.Ceiling(MeasureText(text.Substring(start, end - start)));
            bounds.Bottom = 0;
        }

        public FontMetricsInt GetFontMetricsInt()
        {
            return new FontMetricsInt
            {
                Ascent = -(int)Math.Ceiling(TextSize * AscentPerSize),
                Descent = (int)Math.Ceiling(TextSize * DescentPerSize)
            };
        }

        public void Dispose()
        {
        }
    }

    #endregion

    #region Canvas

    /// <summary>
    /// Draws into a bitmap.
    /// </summary>
    public class Canvas : IDisposable
    {
        private readonly Bitmap bitmap;
        private float translateX;
        private float translateY;

        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        /// <summary>
        /// Moves the origin of what is drawn after this by (dx, dy).
        /// </summary>
        public void Translate(float dx, float dy)
        {
            translateX += dx;
            translateY += dy;
        }

        /// <summary>
        /// Combines every pixel with color by mode.
        /// </summary>
        public void DrawColor(Color color, PorterDuff.Mode mode)
        {
            byte[] pixels = bitmap.Pixels;
            // The colour premultiplied, as the pixels are.
            int r = color.R * color.A / 255;
            int g = color.G * color.A / 255;
            int b = color.B * color.A / 255;
            int a = color.A;
            for (int i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = (byte)(pixels[i] * r / 255);
                pixels[i + 1] = (byte)(pixels[i + 1] * g / 255);
                pixels[i + 2] = (byte)(pixels[i + 2] * b / 255);
                pixels[i + 3] = (byte)(pixels[i + 3] * a / 255);
            }
        }

        /// <summary>
        /// Would draw text with its baseline starting at (x, y) moved by the translation. There is no font
        /// rasteriser in this stand-in, so the pixels stay as they are.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
        }

        public void Dispose()
        {
        }
    }

    #endregion
}

namespace Android.Graphics.Drawables
{
    // PlatformSpec imports this namespace but uses none of its types.
}
