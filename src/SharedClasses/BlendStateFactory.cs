/*
 * Holds shared BlendState objects for different compositing modes, where the GPU computes each
 * result as source*SourceFactor combined with destination*DestinationFactor. Each field is a
 * static instance built once and handed out directly, so assigning to a field changes what every
 * later reader gets. Alpha reuses the framework's built-in alpha blending.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace SharedClasses
{
    internal static class BlendStateFactory
    {
        public static BlendState Alpha = BlendState.AlphaBlend;


        /// <summary>
        /// Adds alpha-weighted source onto the destination: source 0.4 with alpha 0.5 over
        /// destination 0.6 gives 0.4*0.5 + 0.6 = 0.8, so overlapping draws only brighten.
        /// </summary>
        public static BlendState Add = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.SourceAlpha,
            ColorBlendFunction = BlendFunction.Add,
            ColorDestinationBlend = Blend.One,
            ColorSourceBlend = Blend.SourceAlpha
        };

        /// <summary>
        /// Color is source*(1 - destination) + destination, so 0.5 over 0.5 gives 0.25 + 0.5 =
        /// 0.75.
        /// </summary>
        public static BlendState Screen = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaSourceBlend = Blend.SourceAlpha,
            AlphaDestinationBlend = Blend.InverseSourceAlpha,
            ColorBlendFunction = BlendFunction.Add,
            ColorSourceBlend = Blend.InverseDestinationColor,
            ColorDestinationBlend = Blend.One
        };

        /// <summary>
        /// ReverseSubtract computes destination - source*alpha: destination 0.8 minus source 0.5 at
        /// alpha 1 gives 0.3, darkening where the source is drawn.
        /// </summary>
        public static BlendState Subtract = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaSourceBlend = Blend.SourceAlpha,
            AlphaDestinationBlend =Blend.InverseSourceAlpha,
            ColorBlendFunction = BlendFunction.ReverseSubtract,
            ColorSourceBlend = Blend.SourceAlpha,
            ColorDestinationBlend = Blend.One
        };

        /// <summary>
        /// Max keeps the larger of source and destination in each color channel.
        /// </summary>
        public static BlendState Compare = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaSourceBlend = Blend.SourceAlpha,
            AlphaDestinationBlend = Blend.InverseSourceAlpha,
            ColorBlendFunction = BlendFunction.Max,
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One
          
        };

        /// <summary>
        /// Color is source*destination + destination, i.e. destination*(1 + source): a destination
        /// of 0.5 under a source of 0.5 becomes 0.75.
        /// </summary>
        public static BlendState Contrast = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaSourceBlend = Blend.SourceAlpha,
            AlphaDestinationBlend = Blend.InverseSourceAlpha,
            ColorBlendFunction = BlendFunction.Add,
            ColorSourceBlend = Blend.DestinationColor,
            ColorDestinationBlend = Blend.One

        };

        /// <summary>
        /// Color is source*destination, so 0.5 times 0.5 gives 0.25; the alpha fields keep the
        /// BlendState constructor defaults.
        /// </summary>
        public static BlendState Multiply = new BlendState
        {
              ColorBlendFunction = BlendFunction.Add,
              ColorSourceBlend = Blend.DestinationColor,
              ColorDestinationBlend = Blend.Zero
        };

    }
}
