using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A paint brush: its colour, alpha, size, the stamp textures it paints with and the map of
    /// which stamp comes next, and what the user may adjust. PlatformSpec.PaintBrushFromString
    /// builds one from text; PaintBrushComp from its brush pictures. A stroke is a row of stamps
    /// (Begin, DrawLine, End) drawn into a begun batch: Size picture pixels wide, Flow times that
    /// apart (at least MinimumBrushFlow), in Color at Alpha.
    /// </summary>
    public class UIPaintBrush
    {
        #region Brush

        public RGBColor Color;
        public int Alpha;
        public float Scale;
        public float Flow;
        public float Rotation;
        public float Hardness;
        public int Size;
        public int MinSize;
        public int MaxSize;
        public int[] TextureMap;
        public Texture2D[] Textures;

        public float MinimumBrushFlow;
        public BlendState BlendState;
        public bool IsColorSpaceHsv;
        public bool IsSizeAdjustmentSupported;
        public bool IsHardnessAdjustmentSupported;
        public bool IsColorAdjustmentSupported;
        public bool IsBrushAlphaAdjustmentSupported;
        public ColorAdjustmentModes ColorAdjustmentMode;
        public bool IsResetTextureMapIndexAfterTouchUp;
        public float SizeAdjustmentStart;
        public float SizeAdjustmentEnd;
        public float BrushAlphaAdjustmentStart;
        public float BrushAlphaAdjustmentEnd;
        public bool IsCalcSummingDistance;

        #endregion

        #region Stamp settings

        public SpriteEffects SpriteEffects { get; private set; }
        public bool IsPointToPointRotation { get; private set; }
        public float? StaticScale { get; private set; }
        public int? StaticAlpha { get; private set; }
        public int RandomColorMin { get; private set; }
        public int RandomColorMax { get; private set; }
        public bool IsRandomRGBColor { get; private set; }

        #endregion

        #region Stroke

        static readonly Random Rand = new Random();
        int TextureMapIndex;
        /// <summary>How far the stroke has gone since its last stamp.</summary>
        float Distance;

        #endregion

        public UIPaintBrush(RGBColor color, int alpha, float scale, float flow, float rotation, float hardness, int size, int minSize, int maxSize, int[] textureMap, Texture2D[] textures)
        {
            Color = color;
            Alpha = alpha;
            Scale = scale;
            Flow = flow;
            Rotation = rotation;
            Hardness = hardness;
            Size = size;
            MinSize = minSize;
            MaxSize = maxSize;
            TextureMap = textureMap;
            Textures = textures;
        }

        #region Painting

        /// <summary>Starts a stroke with a stamp at point (picture pixels).</summary>
        public void Begin(SpriteBatch sBatch, Vector2 point)
        {
            Distance = 0;
            Stamp(sBatch, point, 0);
        }

        /// <summary>Stamps along the stroke from from to to, keeping the spacing across calls.</summary>
        public void DrawLine(SpriteBatch sBatch, Vector2 from, Vector2 to)
        {
            float length = Vector2.Distance(from, to);
            float step = Math.Max(MinimumBrushFlow, Flow * Size * (StaticScale ?? Scale));
            float angle = (float)Math.Atan2(to.Y - from.Y, to.X - from.X);
            float d = step - Distance;
            for (; d <= length; d += step)
                Stamp(sBatch, Vector2.Lerp(from, to, d / length), angle);
            Distance = length - (d - step);
        }

        /// <summary>Ends the stroke.</summary>
        public void End()
        {
            if (IsResetTextureMapIndexAfterTouchUp)
                TextureMapIndex = 0;
        }

        /// <summary>
        /// One stamp: the next picture of TextureMap, Size wide, turned along the stroke or by
        /// Rotation, in Color (a random one with SetRandomRGBColor; the picture's own colours when
        /// the colour is not adjustable) at Alpha.
        /// </summary>
        void Stamp(SpriteBatch sBatch, Vector2 at, float angle)
        {
            Texture2D texture = Textures[TextureMap[TextureMapIndex++ % TextureMap.Length]];
            Color color = IsRandomRGBColor ? new Color(Rand.Next(RandomColorMin, RandomColorMax + 1), Rand.Next(RandomColorMin, RandomColorMax + 1), Rand.Next(RandomColorMin, RandomColorMax + 1))
                : IsColorAdjustmentSupported ? new Color(Color.R, Color.G, Color.B) : Microsoft.Xna.Framework.Color.White;
            float scale = Size * (StaticScale ?? Scale) / Math.Max(texture.Width, texture.Height);
            sBatch.Draw(texture, at, null, color * ((StaticAlpha ?? Alpha) / 255f), IsPointToPointRotation ? angle : Rotation,
                new Vector2(texture.Width, texture.Height) / 2, scale, SpriteEffects, 0);
        }

        #endregion

        /// <summary>Each stamp is drawn with these sprite effects.</summary>
        public void SetSpriteEffects(SpriteEffects spriteEffects)
        {
            SpriteEffects = spriteEffects;
        }

        /// <summary>Each stamp is turned along the stroke, from the previous point to the next.</summary>
        public void SetPointToPointRotation()
        {
            IsPointToPointRotation = true;
        }

        /// <summary>Each stamp keeps this scale instead of a varying one.</summary>
        public void SetStaticScale(float scale)
        {
            StaticScale = scale;
        }

        /// <summary>Each stamp keeps this alpha instead of a varying one.</summary>
        public void SetStaticAlpha(int alpha)
        {
            StaticAlpha = alpha;
        }

        /// <summary>Each stamp takes a random colour whose channels lie between min and max.</summary>
        public void SetRandomRGBColor(int min, int max)
        {
            IsRandomRGBColor = true;
            RandomColorMin = min;
            RandomColorMax = max;
        }
    }
}
