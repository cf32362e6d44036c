// Stand-in for android.text as Xamarin.Android binds it (TextPaint, Layout, StaticLayout) and the Android.Text.Style
// and Android.Text.Method namespaces that PlatformSpec imports. (InputTypes and AfterTextChangedEventArgs, which the
// text field stand-in uses, are in stubs/Android/App/Text.cs.)
// StaticLayout wraps text into lines by the Paint's estimated widths (see Canvas.cs: there is no font rasteriser here).
// Only the members PlatformSpec calls.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    /// <summary>
    /// The Paint that text layouts use.
    /// </summary>
    public class TextPaint : Paint
    {
        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }

    /// <summary>
    /// Text laid out in lines.
    /// </summary>
    public abstract class Layout
    {
        public enum Alignment
        {
            AlignNormal,
            AlignOpposite,
            AlignCenter
        }

        private readonly TextPaint paint;
        private readonly int width;
        private readonly Alignment alignment;
        private readonly List<string> lines;
        private readonly int lineHeight;

        internal Layout(string text, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd)
        {
            this.paint = paint;
            this.width = width;
            this.alignment = align;
            this.lines = Wrap(text, paint, width);
            Paint.FontMetricsInt metrics = paint.GetFontMetricsInt();
            this.lineHeight = (int)Math.Round((metrics.Descent - metrics.Ascent) * spacingMult + spacingAdd);
        }

        /// <summary>
        /// Height of all the lines.
        /// </summary>
        public int Height
        {
            get { return lines.Count * lineHeight; }
        }

        /// <summary>
        /// Draws each line on canvas, aligned within the layout's width.
        /// </summary>
        public void Draw(Canvas canvas)
        {
            int ascent = paint.GetFontMetricsInt().Ascent;
            for (int i = 0; i < lines.Count; i++)
            {
                float lineWidth = paint.MeasureText(lines[i]);
                float x = 0f;
                if (alignment == Alignment.AlignCenter)
                    x = (width - lineWidth) / 2f;
                else if (alignment == Alignment.AlignOpposite)
                    x = width - lineWidth;
                canvas.DrawText(lines[i], x, i * lineHeight - ascent, paint);
            }
        }

        /// <summary>
        /// Breaks at new lines, then between words where the next word would pass width, and inside a word
        /// that is wider than width by itself.
        /// </summary>
        private static List<string> Wrap(string text, TextPaint paint, int width)
        {
            var result = new List<string>();
            foreach (string paragraph in text.Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (paint.MeasureText(candidate) <= width)
                    {
                        line = candidate;
                        continue;
                    }
                    if (line.Length > 0)
                        result.Add(line);
                    line = word;
                    while (line.Length > 1 && paint.MeasureText(line) > width)
                    {
                        int fit = 1;
                        while (fit < line.Length - 1 && paint.MeasureText(line.Substring(0, fit + 1)) <= width)
                            fit++;
                        result.Add(line.Substring(0, fit));
                        line = line.Substring(fit);
                    }
                }
                result.Add(line);
            }
            return result;
        }
    }

    /// <summary>
    /// A layout made once for fixed text.
    /// </summary>
    public class StaticLayout : Layout
    {
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
            : base(source, paint, width, align, spacingmult, spacingadd)
        {
        }
    }
}

namespace Android.Text.Style
{
    // PlatformSpec imports this namespace but uses none of its types.
}

namespace Android.Text.Method
{
    // PlatformSpec imports this namespace but uses none of its types.
}
