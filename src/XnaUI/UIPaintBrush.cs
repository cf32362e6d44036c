using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A paint brush: its colour, alpha, size, the stamp textures it paints with and the map of
    /// which stamp comes next, and what the user may adjust. PlatformSpec.PaintBrushFromString
    /// builds one from text. The painting itself (PaintBrushComp) comes with the paint-brush tool
    /// issue, which writes the rest of this class as that tool uses it.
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
