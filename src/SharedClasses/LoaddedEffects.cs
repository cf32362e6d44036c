/*
 * Provides process-wide graphics resources and shared state, all created on first use. It holds
 * dozens of shader effects loaded from Content/Shaders, five sprite fonts whose asset names depend
 * on the current language, and host objects such as the content manager and sprite batch that
 * other code assigns. Every effect and font property checks its backing field for null, loads once
 * through the helper or the content manager, and then returns the cached object. Font asset names
 * come from FontLocalization, which CheckFontLocalization fills on the first font read.
 * LanguageChangedAdjustFonts can change it and drop the cached fonts so the next read reloads
 * them, while this class never clears the effect fields.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VectorsAndPhysics;

namespace SharedClasses
{
    /// <summary>
    /// Static holder, so every member is shared by the whole process and there is no instance to
    /// create or dispose. Loading on first use replaces any explicit setup step, apart from
    /// assigning Content before fonts are read.
    /// </summary>
    public static class LoaddedEffects
    {
        /// <summary>
        /// Public mutable flag with no logic here; it starts false and changes only when other code
        /// assigns it.
        /// </summary>
        public static bool IsPlatformLoadImageStarted = false;
        /// <summary>
        /// Backing fields for the effect properties below. Each stays null until its property is
        /// first read, then holds the loaded Effect for the rest of the process, because nothing in
        /// this class sets one back to null.
        /// </summary>
        static Effect _poissonBlendEffect;
        static Effect _perspectiveEffect;
        static Effect _tattooEffect;
        static Effect _bodyCurvesEffectIndicator;
        static Effect _bodyCurvesEffect;
        static Effect _polarEffect;
        static Effect _kaleidoscopeEffect;
        static Effect _lookupEffect;
        static Effect _highLightAndShadowsEffect;
        static Effect _cornerRadiusImage;
        static Effect _cornerRadius;
        static Effect _fastBlurLookup;
        static Effect _fastBlur;
        static Effect _mBlur;
        static Effect _colorPickerGradient;
        static Effect _hsbToRgb;
        static Effect _gradient;
        static Effect _transitionPixelate;
        static Effect _imageFromAlpha;
        static Effect _transitionFadeCircle;
        static Effect _transitionRipple;
        static Effect _transitionRadialBlur;
        static Effect _circleOutline;
        static Effect _rectangleOutLine;
        static Effect _hueColors;
        static Effect _lerpAlpha;
        static Effect _lerpUnion;
        static Effect _roundedRect;
        static Effect _roundedRectSmooth;
        static Effect _roundedRectSmoothColor;
        static Effect _box;
        static Effect _brush;
        static Effect _mask;
        static Effect _maskOutsideEffect;
        static Effect _paintMask;
        static Effect _blendingModes;
        static Effect _triangleBlur;
        static Effect _hue;
        static Effect _brightnessContrast;
        static Effect _burn;
        static Effect _whiten;
        static Effect _smooth;
        static Effect _invert;
        static Effect _lerp;
        static Effect _hardnessBrush;
        static Effect _textureBlend;
        static Effect _fastBlurTextureBlend;
        static Effect _tiltShift;
        static Effect _fillPixels;
        static Effect _pyramid;
        static Effect _pinch_Bloat;
        static Effect _reShape;
        static Effect _swirl;
        static Effect _maskOutline;
        static Effect _flip;
        static Effect _fluid;
        static Effect _levels;
        static Effect _sun;
        static Effect _makeUp;
        static Effect _dodgeBurn;
        static Effect _vibrance;
        static Effect _unSharpen;
        static Effect _sharpen;
        static Effect _testShader;
        static Effect _testShader2;
        static Effect _paintBrush;
        static Effect _channelMixer;
        static Effect _hdr;
        static Effect _pixellate;
        static Effect _spray;
        static Effect _bgra;
        /// <summary>
        /// Touch state kept as plain public statics with no checks in this class, so callers must
        /// keep TCollectionIndex within TCollection themselves.
        /// </summary>
        public static Microsoft.Xna.Framework.Input.Touch.TouchCollection TCollection;
        public static int TCollectionIndex;
        /// <summary>
        /// Starts at zero and is never updated inside this class.
        /// </summary>
        public static int LastTouchReleasedTimer = 0;
        /// <summary>
        /// The list is created when the type initializes, so it is not null unless someone
        /// reassigns it. LastSesionIndex starts at 0, and nothing here keeps it within the list's
        /// count.
        /// </summary>
        public static List<string> LastSesionBackupFiles = new List<string>();
        public static int LastSesionIndex = 0;
        /// <summary>
        /// Auto-properties that default to false, null and false until callers set them.
        /// </summary>
        public static bool IsCaptureTouch { get; set; }
        public static string ActiveComp { get; set; }
        public static bool IsMacroPlaying { get; set; }
        /// <summary>
        /// Pattern for every effect property that follows: read the cached field and, only when it
        /// is null, call XnaHelper.LoadEffect with the asset path, which assigns the field through
        /// its out parameter, then return the field. After a successful load, each further read
        /// costs one null check and does not load the file again.
        /// </summary>
        public static Effect PoissonBlendEffect{
            get{
                // The null check is the only guard, so if LoadEffect ever leaves the field null,
                // the next read simply tries to load again.
                if(_poissonBlendEffect == null){
                    // Paths are relative, use forward slashes and the .glx extension, and are
                    // passed unchanged to the helper; renaming a shader file means changing the
                    // string here too.
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _poissonBlendEffect, "Content/Shaders/PoissonBlend.glx");
                }
                // Every caller gets the same Effect instance, so parameters set by one user stay
                // set for the next until overwritten.
                return _poissonBlendEffect;
		    }
        }
        public static Effect PerspectiveEffect{
            get{
                if(_perspectiveEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _perspectiveEffect, "Content/Shaders/Perspective.glx");
                }
                return _perspectiveEffect;
		    }
        }
        public static Effect TattooEffect{
            get{
                if(_tattooEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _tattooEffect, "Content/Shaders/Tattoo.glx");
                }
                return _tattooEffect;
		    }
        }
        /// <summary>
        /// The indicator and the plain body-curves effect load two different files into two
        /// separate backing fields.
        /// </summary>
        public static Effect BodyCurvesEffectIndicator{
            get{
                if(_bodyCurvesEffectIndicator == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _bodyCurvesEffectIndicator, "Content/Shaders/BodyCurvesIndicator.glx");
                }
                return _bodyCurvesEffectIndicator;
		    }
        }
        public static Effect BodyCurvesEffect{
            get{
                if(_bodyCurvesEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _bodyCurvesEffect, "Content/Shaders/BodyCurves.glx");
                }
                return _bodyCurvesEffect;
		    }
        }
        public static Effect PolarEffect{
            get{
                if(_polarEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _polarEffect, "Content/Shaders/Polar.glx");
                }
                return _polarEffect;
		    }
        }
        public static Effect KaleidoscopeEffect{
            get{
                if(_kaleidoscopeEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _kaleidoscopeEffect, "Content/Shaders/Kaleidoscope.glx");
                }
                return _kaleidoscopeEffect;
		    }
        }
        public static Effect LookupEffect{
            get{
                if(_lookupEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _lookupEffect, "Content/Shaders/Lookup.glx");
                }
                return _lookupEffect;
		    }
        }
        public static Effect HighLightAndShadowsEffect{
            get{
                if(_highLightAndShadowsEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _highLightAndShadowsEffect, "Content/Shaders/HighLightAndShadows.glx");
                }
                return _highLightAndShadowsEffect;
		    }
        }
        public static Effect CornerRadiusImage{
            get{
                if(_cornerRadiusImage == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _cornerRadiusImage, "Content/Shaders/CornerRadiusImage.glx");
                }
                return _cornerRadiusImage;
		    }
        }
        public static Effect CornerRadius{
            get{
                if(_cornerRadius == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _cornerRadius, "Content/Shaders/CornerRadius.glx");
                }
                return _cornerRadius;
		    }
        }
        public static Effect FastBlurLookup{
            get{
                if(_fastBlurLookup == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _fastBlurLookup, "Content/Shaders/FastBlurLookup.glx");
                }
                return _fastBlurLookup;
		    }
        }
        /// <summary>
        /// FastBlur, FastBlurLookup and FastBlurTextureBlend load three different files into three
        /// separate fields, so reading one does not load the others.
        /// </summary>
        public static Effect FastBlur{
            get{
                if(_fastBlur == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _fastBlur, "Content/Shaders/FastBlur.glx");
                }
                return _fastBlur;
		    }
        }
        public static Effect MBlur{
            get{
                if(_mBlur == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _mBlur, "Content/Shaders/MBlur.glx");
                }
                return _mBlur;
		    }
        }
        public static Effect ColorPickerGradient{
            get{
                if(_colorPickerGradient == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _colorPickerGradient, "Content/Shaders/ColorPickerGradient.glx");
                }
                return _colorPickerGradient;
		    }
        }
        public static Effect HsbToRgb{
            get{
                if(_hsbToRgb == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _hsbToRgb, "Content/Shaders/HsbToRgb.glx");
                }
                return _hsbToRgb;
		    }
        }
        public static Effect Gradient{
            get{
                if(_gradient == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _gradient, "Content/Shaders/Gradient.glx");
                }
                return _gradient;
		    }
        }
        public static Effect TransitionPixelate{
            get{
                if(_transitionPixelate == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _transitionPixelate, "Content/Shaders/TransitionPixelate.glx");
                }
                return _transitionPixelate;
		    }
        }
        public static Effect ImageFromAlpha{
            get{
                if(_imageFromAlpha == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _imageFromAlpha, "Content/Shaders/ImageFromAlpha.glx");
                }
                return _imageFromAlpha;
		    }
        }
        public static Effect TransitionFadeCircle{
            get{
                if(_transitionFadeCircle == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _transitionFadeCircle, "Content/Shaders/TransitionFadeCircle.glx");
                }
                return _transitionFadeCircle;
		    }
        }
        public static Effect TransitionRipple{
            get{
                if(_transitionRipple == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _transitionRipple, "Content/Shaders/TransitionRipple.glx");
                }
                return _transitionRipple;
		    }
        }
        public static Effect TransitionRadialBlur{
            get{
                if(_transitionRadialBlur == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _transitionRadialBlur, "Content/Shaders/TransitionRadialBlur.glx");
                }
                return _transitionRadialBlur;
		    }
        }
        public static Effect CircleOutline{
            get{
                if(_circleOutline == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _circleOutline, "Content/Shaders/CircleOutline.glx");
                }
                return _circleOutline;
		    }
        }
        /// <summary>
        /// The property is spelled OutLine while the asset is RectangleOutline.glx; the path
        /// string, not the property name, decides which file is loaded.
        /// </summary>
        public static Effect RectangleOutLine{
            get{
                if(_rectangleOutLine == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _rectangleOutLine, "Content/Shaders/RectangleOutline.glx");
                }
                return _rectangleOutLine;
		    }
        }
        public static Effect HueColors{
            get{
                if(_hueColors == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _hueColors, "Content/Shaders/HueColors.glx");
                }
                return _hueColors;
		    }
        }
        public static Effect LerpAlpha{
            get{
                if(_lerpAlpha == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _lerpAlpha, "Content/Shaders/LerpAlpha.glx");
                }
                return _lerpAlpha;
		    }
        }
        public static Effect LerpUnion{
            get{
                if(_lerpUnion == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _lerpUnion, "Content/Shaders/LerpUnion.glx");
                }
                return _lerpUnion;
		    }
        }
        public static Effect RoundedRect{
            get{
                if(_roundedRect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _roundedRect, "Content/Shaders/RoundedRect.glx");
                }
                return _roundedRect;
		    }
        }
        public static Effect RoundedRectSmooth{
            get{
                if(_roundedRectSmooth == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _roundedRectSmooth, "Content/Shaders/RoundedRectSmooth.glx");
                }
                return _roundedRectSmooth;
		    }
        }
        public static Effect RoundedRectSmoothColor{
            get{
                if(_roundedRectSmoothColor == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _roundedRectSmoothColor, "Content/Shaders/RoundedRectSmoothColor.glx");
                }
                return _roundedRectSmoothColor;
		    }
        }
        /// <summary>
        /// Unlike the other effects, Box sets a parameter right after loading.
        /// </summary>
        public static Effect Box{
            get{
                if(_box == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _box, "Content/Shaders/Box.glx");
                    // Runs only on the first load, setting feather to 0.001. Because the instance
                    // is cached and shared, a caller that later changes feather keeps that value
                    // for all future users, and reading Box again does not restore 0.001.
                    _box.Parameters["feather"].SetValue(0.001f);
                }
                return _box;
		    }
        }
        public static Effect Brush{
            get{
                if(_brush == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _brush, "Content/Shaders/Brush.glx");
                }
                return _brush;
		    }
        }
        public static Effect Mask{
            get{
                if(_mask == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _mask, "Content/Shaders/Mask.glx");
                }
                return _mask;
		    }
        }
        /// <summary>
        /// The property carries an Effect suffix, but the asset it loads is MaskOutside.glx.
        /// </summary>
        public static Effect MaskOutsideEffect{
            get{
                if(_maskOutsideEffect == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _maskOutsideEffect, "Content/Shaders/MaskOutside.glx");
                }
                return _maskOutsideEffect;
		    }
        }
        public static Effect PaintMask{
            get{
                if(_paintMask == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _paintMask, "Content/Shaders/PaintMask.glx");
                }
                return _paintMask;
		    }
        }
        public static Effect BlendingModes{
            get{
                if(_blendingModes == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _blendingModes, "Content/Shaders/BlendingModes.glx");
                }
                return _blendingModes;
		    }
        }
        public static Effect TriangleBlur{
            get{
                if(_triangleBlur == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _triangleBlur, "Content/Shaders/TriangleBlur.glx");
                }
                return _triangleBlur;
		    }
        }
        public static Effect Hue{
            get{
                if(_hue == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _hue, "Content/Shaders/Hue.glx");
                }
                return _hue;
		    }
        }
        public static Effect BrightnessContrast{
            get{
                if(_brightnessContrast == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _brightnessContrast, "Content/Shaders/BrightnessContrast.glx");
                }
                return _brightnessContrast;
		    }
        }
        public static Effect Burn{
            get{
                if(_burn == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _burn, "Content/Shaders/Burn.glx");
                }
                return _burn;
		    }
        }
        public static Effect Whiten{
            get{
                if(_whiten == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _whiten, "Content/Shaders/Whiten.glx");
                }
                return _whiten;
		    }
        }
        public static Effect Smooth{
            get{
                if(_smooth == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _smooth, "Content/Shaders/Smooth.glx");
                }
                return _smooth;
		    }
        }
        public static Effect Invert{
            get{
                if(_invert == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _invert, "Content/Shaders/Invert.glx");
                }
                return _invert;
		    }
        }
        public static Effect Lerp{
            get{
                if(_lerp == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _lerp, "Content/Shaders/Lerp.glx");
                }
                return _lerp;
		    }
        }
        public static Effect HardnessBrush{
            get{
                if(_hardnessBrush == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _hardnessBrush, "Content/Shaders/HardnessBrush.glx");
                }
                return _hardnessBrush;
		    }
        }
        public static Effect TextureBlend{
            get{
                if(_textureBlend == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _textureBlend, "Content/Shaders/TextureBlend.glx");
                }
                return _textureBlend;
		    }
        }
        public static Effect FastBlurTextureBlend{
            get{
                if(_fastBlurTextureBlend == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _fastBlurTextureBlend, "Content/Shaders/FastBlurTextureBlend.glx");
                }
                return _fastBlurTextureBlend;
		    }
        }
        public static Effect TiltShift{
            get{
                if(_tiltShift == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _tiltShift, "Content/Shaders/TiltShift.glx");
                }
                return _tiltShift;
		    }
        }
        public static Effect FillPixels{
            get{
                if(_fillPixels == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _fillPixels, "Content/Shaders/FillPixels.glx");
                }
                return _fillPixels;
		    }
        }
        public static Effect Pyramid{
            get{
                if(_pyramid == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _pyramid, "Content/Shaders/Pyramid.glx");
                }
                return _pyramid;
		    }
        }
        public static Effect Pinch_Bloat{
            get{
                if(_pinch_Bloat == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _pinch_Bloat, "Content/Shaders/Pinch_Bloat.glx");
                }
                return _pinch_Bloat;
		    }
        }
        public static Effect ReShape{
            get{
                if(_reShape == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _reShape, "Content/Shaders/ReShape.glx");
                }
                return _reShape;
		    }
        }
        public static Effect Swirl{
            get{
                if(_swirl == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _swirl, "Content/Shaders/Swirl.glx");
                }
                return _swirl;
		    }
        }
        public static Effect MaskOutline{
            get{
                if(_maskOutline == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _maskOutline, "Content/Shaders/MaskOutline.glx");
                }
                return _maskOutline;
		    }
        }
        public static Effect Flip{
            get{
                if(_flip == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _flip, "Content/Shaders/Flip.glx");
                }
                return _flip;
		    }
        }
        public static Effect Fluid{
            get{
                if(_fluid == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _fluid, "Content/Shaders/Fluid.glx");
                }
                return _fluid;
		    }
        }
        public static Effect Levels{
            get{
                if(_levels == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _levels, "Content/Shaders/Levels.glx");
                }
                return _levels;
		    }
        }
        public static Effect Sun{
            get{
                if(_sun == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _sun, "Content/Shaders/Sun.glx");
                }
                return _sun;
		    }
        }
        public static Effect MakeUp{
            get{
                if(_makeUp == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _makeUp, "Content/Shaders/MakeUp.glx");
                }
                return _makeUp;
		    }
        }
        public static Effect DodgeBurn{
            get{
                if(_dodgeBurn == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _dodgeBurn, "Content/Shaders/DodgeBurn.glx");
                }
                return _dodgeBurn;
		    }
        }
        public static Effect Vibrance{
            get{
                if(_vibrance == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _vibrance, "Content/Shaders/Vibrance.glx");
                }
                return _vibrance;
		    }
        }
        public static Effect UnSharpen{
            get{
                if(_unSharpen == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _unSharpen, "Content/Shaders/UnSharpen.glx");
                }
                return _unSharpen;
		    }
        }
        public static Effect Sharpen{
            get{
                if(_sharpen == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _sharpen, "Content/Shaders/Sharpen.glx");
                }
                return _sharpen;
		    }
        }
        public static Effect TestShader{
            get{
                if(_testShader == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _testShader, "Content/Shaders/TestShader.glx");
                }
                return _testShader;
		    }
        }
        public static Effect TestShader2{
            get{
                if(_testShader2 == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _testShader2, "Content/Shaders/TestShader2.glx");
                }
                return _testShader2;
		    }
        }
        public static Effect PaintBrush{
            get{
                if(_paintBrush == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _paintBrush, "Content/Shaders/PaintBrush.glx");
                }
                return _paintBrush;
		    }
        }
        public static Effect ChannelMixer{
            get{
                if(_channelMixer == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _channelMixer, "Content/Shaders/ChannelMixer.glx");
                }
                return _channelMixer;
		    }
        }
        public static Effect Hdr{
            get{
                if(_hdr == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _hdr, "Content/Shaders/Hdr.glx");
                }
                return _hdr;
		    }
        }
        public static Effect Pixellate{
            get{
                if(_pixellate == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _pixellate, "Content/Shaders/Pixellate.glx");
                }
                return _pixellate;
		    }
        }
        public static Effect Spray{
            get{
                if(_spray == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _spray, "Content/Shaders/Spray.glx");
                }
                return _spray;
		    }
        }
        /// <summary>
        /// Last effect in the list. A new shader needs its own backing field plus a getter
        /// following the same null-check-then-load pattern.
        /// </summary>
        public static Effect Bgra{
            get{
                if(_bgra == null){
                    VectorsAndPhysics.XnaHelper.LoadEffect(out _bgra, "Content/Shaders/Bgra.glx");
                }
                return _bgra;
		    }
        }
        /// <summary>
        /// Starts as the zero vector; it is a public static field, so any caller can change it for
        /// everyone.
        /// </summary>
        public static Microsoft.Xna.Framework.Vector2 Text2dRoundedRectOrigin = new Microsoft.Xna.Framework.Vector2();
        /// <summary>
        /// Picks one of five fixed fonts from a requested height using ranges closed at the top: up
        /// to 12 gives Font6, above 12 up to 18 Font9, above 18 up to 24 Font12, above 24 up to 30
        /// Font16, and anything else Font20. For example, 20 fails the first two tests and lands in
        /// the Font12 branch, 12.5 gives Font9, and 31 gives Font20. Zero and negative heights fall
        /// into the first branch, while NaN fails every comparison and ends in the last. Reading
        /// the chosen property may trigger a load through Content.
        /// </summary>
        public static SpriteFont GetFont(float height)
        {
            // The upper bounds are inclusive: exactly 12 returns Font6, exactly 18 Font9, exactly
            // 24 Font12 and exactly 30 Font16.
            if(height <= 12){
                return Font6;
            }else if(height > 12 && height <= 18){
                return Font9;
            }else if(height > 18 && height <= 24){
                return Font12;
            }else if(height > 24 && height <= 30){
                return Font16;
            }else{
                return Font20;
            }
        }
        /// <summary>
        /// An empty string means the language group has not been chosen yet, and every font getter
        /// checks for it and calls CheckFontLocalization first. Non-empty values are the prefixes
        /// placed between "Fonts/" and the size suffix in asset names.
        /// </summary>
        static string FontLocalization = "";
        /// <summary>
        /// Plain texture slots with no loading logic; they are null until assigned, and disposing
        /// them is left to whoever sets them.
        /// </summary>
        public static Texture2D Text2dPoint { get; set; }
        public static Texture2D Text2dRoundedRect { get; set; }
        public static Texture2D Text2DResult { get; set; }
        public static Texture2D Text2DOrj{ get; set; }
        /// <summary>
        /// Maps the two-letter code from Strings.GetLngTwoLetter to a font group. zh, ko and ja
        /// share "Asia", el becomes "Greek", ru "Russian" and vi "Vietnamese", and any other code
        /// falls back to "En". It only sets FontLocalization and does not clear fonts that are
        /// already cached.
        /// </summary>
        static void CheckFontLocalization(){
            string lng = Strings.GetLngTwoLetter();
            if(lng == "zh" || lng == "ko" || lng == "ja"){
                FontLocalization = "Asia";
            }else if(lng == "el"){
                FontLocalization = "Greek";
            }else if(lng == "ru"){
                FontLocalization = "Russian";
            }else if(lng == "vi"){
                FontLocalization = "Vietnamese";
            } else{
                FontLocalization = "En";
            }
        }
        /// <summary>
        /// Uses the same mapping as CheckFontLocalization, but applied to the given code. When the
        /// group changes, it stores the new group and nulls all five cached fonts, so the next read
        /// of each loads assets for that group; when the group is unchanged, as when switching from
        /// zh to ja, nothing is reloaded. If this runs before any font has been read, the new group
        /// is stored and later getters skip CheckFontLocalization, so the argument wins over
        /// Strings.GetLngTwoLetter.
        /// </summary>
        public static void LanguageChangedAdjustFonts(string language)
        {
            string currentFontLocalization = "";
            if(language == "zh" || language == "ko" || language == "ja"){
                currentFontLocalization = "Asia";
            }else if(language == "el"){
                currentFontLocalization = "Greek";
            }else if(language == "ru"){
                currentFontLocalization = "Russian";
            }else if(language == "vi"){
                currentFontLocalization = "Vietnamese";
            } else{
                currentFontLocalization = "En";
            }

            // Comparing groups rather than raw codes avoids reloads between languages that share
            // fonts; for example, en and fr both map to En and keep the cached fonts.
            if(currentFontLocalization != FontLocalization){
                FontLocalization = currentFontLocalization;
                // Only the references are dropped here; the old SpriteFont objects are not
                // unloaded by this method.
                if(_Font6 != null){
                    _Font6 = null;
                }
                if(_Font9 != null){
                    _Font9 = null;
                }
                if(_Font12 != null){
                    _Font12 = null;
                }
                if(_Font16 != null){
                    _Font16 = null;
                }
                if(_Font20 != null){
                    _Font20 = null;
                }
            }
        }
        /// <summary>
        /// Smallest font, loaded on demand and shared by GetFont and direct callers.
        /// </summary>
        static SpriteFont _Font6;
        public static SpriteFont Font6{
            get{
                // Resolves the language group on first use so that asset names are never built
                // with an empty prefix.
                if(FontLocalization == ""){
                    CheckFontLocalization();
                }
                if (_Font6 == null)
                {
                    // Other groups load "Fonts/" + group + "Font6", for example
                    // "Fonts/GreekFont6". The Asia group has no size-6 load; the field is pointed
                    // at Font12 instead, so all Asia sizes share one SpriteFont and GetFont
                    // returns that font for any height.
                    if(FontLocalization != "Asia"){
                        _Font6 = Content.Load<SpriteFont>("Fonts/"+FontLocalization+"Font6");
                    }else{
                        // Reading Font12 here may itself trigger its load; whichever font is
                        // touched first after a reset, both fields end up referencing the same
                        // object.
                        _Font6 = Font12;
                    }
                }
                return _Font6;
            }
        }
        /// <summary>
        /// Same pattern as Font6, with the Font9 asset suffix and the same Asia fallback to Font12.
        /// </summary>
        static SpriteFont _Font9;
        public static SpriteFont Font9{
            get{
                if(FontLocalization == ""){
                    CheckFontLocalization();
                }
                if (_Font9 == null)
                {
                    if(FontLocalization != "Asia"){
                        _Font9 = Content.Load<SpriteFont>("Fonts/"+FontLocalization+"Font9");
                    }else{
                        _Font9 = Font12;
                    }
                }
                return _Font9;
            }
        }
        /// <summary>
        /// The base font, which every group loads from its own asset, Asia included. The other Asia
        /// sizes depend on it, so an asset such as "Fonts/AsiaFont12" or "Fonts/EnFont12" must
        /// exist for each group.
        /// </summary>
        static SpriteFont _Font12;
        public static SpriteFont Font12
        {
            get
            {
                if(FontLocalization == ""){
                    CheckFontLocalization();
                }
                if (_Font12 == null)
                {
                    // Content must already be assigned: if it is still null, this line throws a
                    // NullReferenceException, the field stays null and the next read tries again.
                    _Font12 = Content.Load<SpriteFont>("Fonts/"+FontLocalization+"Font12");
                }
                return _Font12;
            }
        }
        /// <summary>
        /// Follows the Font6 pattern with the Font16 suffix and the Asia fallback to Font12.
        /// </summary>
        static SpriteFont _Font16;
        public static SpriteFont Font16{
            get{
                if(FontLocalization == ""){
                    CheckFontLocalization();
                }
                if (_Font16 == null)
                {
                    if(FontLocalization != "Asia"){
                        _Font16 = Content.Load<SpriteFont>("Fonts/"+FontLocalization+"Font16");
                    }else{
                        _Font16 = Font12;
                    }
                }
                return _Font16;
            }
        }
        /// <summary>
        /// Largest size, returned by GetFont for heights above 30; Asia again reuses Font12.
        /// </summary>
        static SpriteFont _Font20;
        public static SpriteFont Font20{
            get{
                if(FontLocalization == ""){
                    CheckFontLocalization();
                }
                if (_Font20 == null)
                {
                    if(FontLocalization != "Asia"){
                        _Font20 = Content.Load<SpriteFont>("Fonts/"+FontLocalization+"Font20");
                    }else{
                        _Font20 = Font12;
                    }
                }
                return _Font20;
            }
        }
        /// <summary>
        /// Auto-properties filled by the host; within this class only Content is read, while
        /// GraphicsDevice, Services and SBatch are just stored for other code.
        /// </summary>
        public static GraphicsDevice GraphicsDevice {
            get;
            set;
        }

        /// <summary>
        /// Every font getter loads through this, so it must be set before any font property or
        /// GetFont is used.
        /// </summary>
        public static ContentManager Content {
            get;
            set;
        }
        public static Microsoft.Xna.Framework.GameServiceContainer Services {
            get;
            set;
        }

        public static SpriteBatch SBatch {
            get;
            set;
        }
        /// <summary>
        /// The setter is internal, so only code in the same assembly can change FileName, while
        /// anyone can read it; it is null until set.
        /// </summary>
        public static string FileName {
            get;
            internal set;
        }
    }
}
