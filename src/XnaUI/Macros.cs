using Microsoft.Xna.Framework.Input.Touch;

// TextonPathMacro.cs names ZColourAndText (the author's colour and text library) for what its lost recording
// used; the tutorial needs nothing of it.
namespace ZColourAndText
{
}

namespace XnaUI
{
    /// <summary>
    /// A tutorial's recorded gestures, which TouchMacroComp replays over the demo area.
    /// </summary>
    public interface IMacro
    {
        /// <summary>
        /// The playback script: indices into LstDemo, one per drawn frame; -1 holds a frame. The last entry is not
        /// read.
        /// </summary>
        int[] LstHold { get; }

        /// <summary>The touch frames, in PlatformSpec.HelpMacroSize units from the demo area's corner.</summary>
        TouchCollection[] LstDemo { get; }
    }

    /// <summary>
    /// A tutorial whose recorded gestures are lost: it plays TextMacro's three frames once each.
    /// </summary>
    public class LostMacro : IMacro
    {
        public int[] LstHold
        {
            get { return new int[] { 0, 1, 2, -1 }; }
        }

        public TouchCollection[] LstDemo
        {
            get { return new TextMacro().LstDemo; }
        }
    }

    #region The tutorials whose gestures are lost
    public class CaptionsMacro : LostMacro { }
    public class StretchMacro : LostMacro { }
    public class FluidMacro : LostMacro { }
    public class PerspectiveMacro : LostMacro { }
    public class RotateMacro : LostMacro { }
    public class StraightenMacro : LostMacro { }
    public class CropMacro : LostMacro { }
    public class SquareFitMacro : LostMacro { }
    public class MozaicMacro : LostMacro { }
    public class SmoothMacro : LostMacro { }
    public class WhitenMacro : LostMacro { }
    public class DetailMacro : LostMacro { }
    public class MakeUpMacro : LostMacro { }
    public class CloneMacro : LostMacro { }
    public class CloneMacro2 : LostMacro { }
    public class BodyMacro : LostMacro { }
    public class BodyCurvesMacro : LostMacro { }
    public class BodyCurvesMacro2 : LostMacro { }
    public class TattooMacro : LostMacro { }
    public class DodgeBurnMacro : LostMacro { }
    public class DefocusMacro : LostMacro { }
    public class ReShapeMacro : LostMacro { }
    public class VibranceMacro : LostMacro { }
    public class ColorSplashMacro : LostMacro { }
    public class HueMacro : LostMacro { }
    public class LevelsMacro : LostMacro { }
    public class FiltersMacro : LostMacro { }
    public class LightingMacro : LostMacro { }
    public class ChannelMixerMacro : LostMacro { }
    public class BrightnessContrastMacro : LostMacro { }
    public class SharpenMacro : LostMacro { }
    public class HighLightShadowsMacro : LostMacro { }
    public class HdrMacro : LostMacro { }
    public class SignatureMacro : LostMacro { }
    public class PaintMacro : LostMacro { }
    public class FunnyBrushesMacro : LostMacro { }
    public class WeatherMacro : LostMacro { }
    public class GlowLineMacro : LostMacro { }
    public class SeaGullMacro : LostMacro { }
    public class PetalsMacro : LostMacro { }
    public class BokehMacro : LostMacro { }
    public class ConfetiMacro : LostMacro { }
    public class DandelionMacro : LostMacro { }
    public class FlaresMacro : LostMacro { }
    public class MoneyMacro : LostMacro { }
    public class ShapesMacro : LostMacro { }
    public class BubbleMacro : LostMacro { }
    public class BlenderMacro : LostMacro { }
    public class LightLeaksMacro : LostMacro { }
    public class GrungeMacro : LostMacro { }
    public class GradientMacro : LostMacro { }
    public class LensFlareMacro : LostMacro { }
    public class VignetteMacro : LostMacro { }
    public class MaskMacro : LostMacro { }
    public class FramesMacro : LostMacro { }
    public class DoddleMacro : LostMacro { }
    public class BordersMacro : LostMacro { }
    public partial class RedEyeMacro : LostMacro { }
    public partial class TextonPathMacro : LostMacro { }
    #endregion
}
