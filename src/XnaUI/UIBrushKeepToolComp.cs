using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A painting tool the other way round: the edit covers the whole picture and the finger
    /// paints the picture back as it was (Wipe lays the edit on again). Defocus keeps the painted
    /// subject sharp, ColorSplash keeps its colour.
    /// </summary>
    public abstract class UIBrushKeepToolComp : UIBrushToolComp
    {
        protected UIBrushKeepToolComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>The edit, then the picture through the mask.</summary>
        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Rt2dEffect, Vector2.Zero, Tint);
            SBatch.End();
            Effect mask = LoaddedEffects.Mask;
            mask.Parameters["inputTexture"].SetValue(Rt2dMask);
            Begin(matrix, mask);
            SBatch.Draw(Text2dWork, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
