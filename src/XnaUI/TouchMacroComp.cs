/*
 * Replays a recorded touch script for a named demo inside a rectangle of the screen, while
 * covering the whole screen with a masked copy of the blurred background. The constructor picks a
 * script by name. LoadContent then builds the overlay, raises MacroStarted and starts a delayed
 * open fade, and playback waits until that fade ends. Each Update that follows a Draw takes one
 * step through HoldTimes, maps the chosen TouchCollection from script coordinates into screen
 * pixels, and publishes it through LoaddedEffects.TCollection. A real release on the cancel button
 * swaps in a synthetic tap on that button, and the end of the script clears the published touches,
 * resets the shared demo flags and raises MacroFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// Must be added to Game.Components for LoadContent to run. After that, Update and Draw
    /// alternate until the script ends or Unload removes the component and frees its GPU resources.
    /// </summary>
    public class TouchMacroComp : DrawableGameComponent
    {
        /// <summary>
        /// Target area in unscaled units; multiplied by PlatformSpec.Scale it gives screen pixels,
        /// as LoadBgClip and the playback mapping in Update both do.
        /// </summary>
        public Rectanglef Rectf { get; private set; }
        /// <summary>
        /// Factor from script coordinates to Rectf units. At 0, every replayed point lands on
        /// Rectf's top-left corner.
        /// </summary>
        public float AddScale { get; internal set; }

        SpriteBatch SBatch;

        /// <summary>
        /// Screen overlay, built once by LoadBgClip and stretched over MaskRect on every Draw.
        /// </summary>
        RenderTarget2D Rt2dBgClip;

        SpriteFont Font;
        /// <summary>
        /// 1x1 white texture; tinting it with a color and stretching it draws solid rectangles.
        /// </summary>
        Texture2D Text2dPoint;

        /// <summary>
        /// Last value read from FAnimationForFade: it runs from 1 to 0 on the open fade and from 0
        /// to 1 on the close fade.
        /// </summary>
        float Fade;
        FloatAnimation FAnimationForFade;
        Effect EffFade;

        /// <summary>
        /// Covers the whole real resolution, so the overlay fills the screen whatever size
        /// Rt2dBgClip has.
        /// </summary>
        Rectangle MaskRect;
        float TextScale;
        /// <summary>
        /// Delay passed to the open fade only; the close fade starts at once.
        /// </summary>
        float StartMacroDelay = 0.5f;
        public float FadeAnimDuralation = 0.5f;

        Color TextColor = Color.FromNonPremultiplied(0, 0, 255, 255);

        bool IsShowDemoValues;

        UIButtonView CancelButton;
        /// <summary>
        /// Read once in the constructor and tested against raw touch positions, so a later move of
        /// the button is not seen here.
        /// </summary>
        Rectanglef CancelButton_Rectf;

        /// <summary>
        /// Set by the final playback step or by CancelButton_Clicked; once true, Update returns
        /// before doing any work.
        /// </summary>
        bool IsMacroFinished;
        /// <summary>
        /// Set when a fade ends; playback steps are skipped until then, so scripted touches start
        /// only after the open fade.
        /// </summary>
        bool IsMacroStarted;

        /// <summary>
        /// Static, so a subscriber hears these events from every instance without holding a
        /// reference to one.
        /// </summary>
        public static event EventHandler MacroStarted;
        public static event EventHandler MacroFinished;

        string TouchList;
        /// <summary>
        /// Invoked only when the script runs to its end without a cancel.
        /// </summary>
        Action CleanCompAction;

        /// <summary>
        /// Recorded frames of the script in script coordinates; each entry is published as one
        /// TouchCollection.
        /// </summary>
        TouchCollection[] Touches;

        /// <summary>
        /// Schedule of indices into Touches, one read per step. A -1 entry means an idle step, and
        /// the last entry is never read because stepping stops at Length - 1.
        /// </summary>
        int[] HoldTimes;

        /// <summary>
        /// Index of the Touches frame to publish; once it equals Touches.Length, the next step ends
        /// the macro.
        /// </summary>
        int IndexTouch;

        /// <summary>
        /// When true, the last frame is followed by a run of idle steps before the macro finishes;
        /// GetTouchList clears it for some scripts.
        /// </summary>
        bool Wait1SecAfterBeforeAfter = true;
        /// <summary>
        /// True once the trailing idle run has begun; each idle step then also publishes an empty
        /// collection.
        /// </summary>
        bool Wait1SecAfterBeforeAfterFinished;

        float TopMargin;

        /// <summary>
        /// Position in HoldTimes of the next entry to read.
        /// </summary>
        int HoldIndex;

        int FrameCount;

        /// <summary>
        /// Marks that a real touch has begun, so its later release is treated as a tap.
        /// </summary>
        bool IsTouchCaptured;
        /// <summary>
        /// Stops a second cancel tap from being acted on.
        /// </summary>
        bool CancelClicked;

        /// <summary>
        /// Set by Draw and cleared by Update, so at most one script step runs per drawn frame;
        /// extra Updates between two Draws do nothing.
        /// </summary>
        bool IsDrawFinished;

        /// <summary>
        /// Subscribes to the cancel button and loads the script at once, so Touches and HoldTimes
        /// exist before LoadContent. It also clears the shared published touches and the platform's
        /// macro touch input, so playback and cancel detection both start from an empty state.
        /// </summary>
        public TouchMacroComp(Game game,
                              Rectanglef rect,
                              string touchList,
                              Action cleanCompAction,
                              UIButtonView cancelButton) : base(game)
        {
            Rectf = rect;
            TouchList = touchList;

            CancelButton = cancelButton;
            CancelButton_Rectf = CancelButton.ItemsRectf;
            CancelButton.Clicked += CancelButton_Clicked;

            CleanCompAction = cleanCompAction;

            GetTouchList(touchList);

            LoaddedEffects.TCollection = new TouchCollection();
            PlatformSpec.ResetTouchCollectionForMacro();

            // Example: a top margin of 20 at Scale 2 gives 40; LoadContent then adds the scaled
            // text height.
            TopMargin = PlatformSpec.CompMargin.Top * PlatformSpec.Scale;
        }

        /// <summary>
        /// Maps a demo name to its script by copying LstDemo and LstHold from a new instance of the
        /// matching macro class. An unknown name matches no case and leaves Touches and HoldTimes
        /// null, so the name must be one of the cases below.
        /// </summary>
        void GetTouchList(string touchList)
        {
            IMacro macro = null;

            switch (touchList)
            {
                case "Text":
                    macro = new TextMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "TextonPath":
                    macro = new TextonPathMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;

                case "Captions":
                    macro = new CaptionsMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Stretch":
                    macro = new StretchMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;

                case "Fluid":
                    macro = new FluidMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "PolarCoord":
                    macro = new PolarCoordMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Kaleidoscope":
                    macro = new KaleidoscopeMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Perspective":
                    macro = new PerspectiveMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Rotate":
                    macro = new RotateMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Straighten":
                    macro = new StraightenMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Crop":
                    macro = new CropMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "SquareFit":
                    macro = new SquareFitMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;




                case "Mozaic":
                    macro = new MozaicMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Smooth":
                    macro = new SmoothMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Whiten":
                    macro = new WhitenMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Detail":
                    macro = new DetailMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "MakeUp":
                    macro = new MakeUpMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Clone":
                    macro = new CloneMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Clone_2":
                    macro = new CloneMacro2();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Body":
                    macro = new BodyMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "BodyCurves":
                    macro = new BodyCurvesMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "BodyCurves_2":
                    macro = new BodyCurvesMacro2();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Tattoo":
                    macro = new TattooMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "DodgeBurn":
                    macro = new DodgeBurnMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Defocus":
                    macro = new DefocusMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "ReShape":
                    macro = new ReShapeMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;




                case "Vibrance":
                    macro = new VibranceMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "ColorSplash":
                    macro = new ColorSplashMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Hue":
                    macro = new HueMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Levels":
                    macro = new LevelsMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Filters":
                    macro = new FiltersMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "RedEye":
                    macro = new RedEyeMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Lighting":
                    macro = new LightingMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "ChannelMixer":
                    macro = new ChannelMixerMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "BrightnessContrast":
                    macro = new BrightnessContrastMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Sharpen":
                    macro = new SharpenMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "HighLightShadows":
                    macro = new HighLightShadowsMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Hdr":
                    macro = new HdrMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;




                case "Signature":
                    macro = new SignatureMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Paint":
                    macro = new PaintMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "FunnyBrushes":
                    macro = new FunnyBrushesMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;

                case "Weather":
                    macro = new WeatherMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "GlowLine":
                    macro = new GlowLineMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "SeaGull":
                    macro = new SeaGullMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                // Petals through Bubble clear Wait1SecAfterBeforeAfter, so these scripts finish on
                // the step after their last frame, with no idle run.
                case "Petals":
                    macro = new PetalsMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Bokeh":
                    macro = new BokehMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Confeti":
                    macro = new ConfetiMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Dandelion":
                    macro = new DandelionMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Flares":
                    macro = new FlaresMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Money":
                    macro = new MoneyMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Shapes":
                    macro = new ShapesMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Bubble":
                    macro = new BubbleMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    Wait1SecAfterBeforeAfter = false;
                    break;
                case "Blender":
                    macro = new BlenderMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "LightLeaks":
                    macro = new LightLeaksMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Grunge":
                    macro = new GrungeMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Gradient":
                    macro = new GradientMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "LensFlare":
                    macro = new LensFlareMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Vignette":
                    macro = new VignetteMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Mask":
                    macro = new MaskMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Frames":
                    macro = new FramesMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Doddle":
                    macro = new DoddleMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
                case "Borders":
                    macro = new BordersMacro();
                    this.Touches = macro.LstDemo;
                    this.HoldTimes = macro.LstHold;
                    break;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Order matters here. SBatch and Text2dPoint must exist before LoadBgClip draws with them,
        /// and FAnimationForFade must be created and hooked before FadeOpenAnimation calls Init on
        /// it.
        /// </summary>
        protected override void LoadContent()
        {
            if (PlatformSpec.IsShowDemoValues)
            {
                IsShowDemoValues = true;
            }
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            EffFade = LoaddedEffects.TransitionFadeCircle;
            this.EffFade.Parameters["FuzzyAmount"].SetValue(1.0f);

            Text2dPoint = XnaHelper.CreateTexture2d(this.GraphicsDevice, 1, 1);
            // unchecked is needed because 0xffffffff does not fit in a signed int. The bits give
            // -1 with all four bytes 255, so the pixel is opaque white in any channel order.
            Text2dPoint.SetData<int>(new int[] { unchecked((int)0xffffffff) });

            LoadBgClip();

            // Listeners hear MacroStarted during loading, well before the first scripted touch,
            // which waits for the open fade and its delay.
            MacroStarted?.Invoke(this, null);

            // IsMacroPlaying is cleared on finish or cancel; IsDemo is cleared on finish, on
            // cancel and in Unload.
            LoaddedEffects.IsMacroPlaying = true;

            PlatformSpec.IsDemo = true;

            FAnimationForFade = new FloatAnimation();
            FAnimationForFade.Finished += FAnimationForFade_Finished;
            FadeOpenAnimation();

            Font = LoaddedEffects.GetFont(PlatformSpec.OnScreenTextHeight);
            // Scale that makes the sample string's measured height equal OnScreenTextHeight; for
            // example, a height of 30 with a measured 40 gives 0.75.
            TextScale = PlatformSpec.OnScreenTextHeight / Font.MeasureString("Index -> 500 Time -> 00:00:00").Y;

            // Reserves one line of text, at the scaled size, below the platform margin.
            TopMargin += PlatformSpec.OnScreenTextHeight * TextScale;

            base.LoadContent();
        }

        /// <summary>
        /// Paints four red bands over the margins around Rectf, stretching the unit texture to each
        /// band. The left and right bands take their width from Rectf.X, and the top and bottom
        /// bands take their height from Rectf.Y, so the far bands are as thick as the near ones. It
        /// only issues Draw calls, so the caller must already have begun SBatch.
        /// </summary>
        void DrawCorners()
        {
            Color shadCol = Color.Red;
            Vector2 shadSize = new Vector2(Rectf.X, Rectf.Height) * PlatformSpec.Scale;
            Vector2 shadPosH = new Vector2(Rectf.X + Rectf.Width, Rectf.Y) * PlatformSpec.Scale;
            Vector2 shadSizeH = new Vector2(Rectf.Width, Rectf.Y) * PlatformSpec.Scale;
            Vector2 shadPosV = new Vector2(Rectf.X, Rectf.Y + Rectf.Height) * PlatformSpec.Scale;

            SBatch.Draw(Text2dPoint, Vector2.Zero, null,
                         shadCol, 0, Vector2.Zero,
                         shadSize, SpriteEffects.None, 0);

            SBatch.Draw(Text2dPoint, shadPosH, null,
                         shadCol, 0, Vector2.Zero,
                         shadSize, SpriteEffects.None, 0);

            SBatch.Draw(Text2dPoint, Vector2.Zero, null,
                         shadCol, 0, Vector2.Zero,
                         shadSizeH, SpriteEffects.None, 0);

            SBatch.Draw(Text2dPoint, shadPosV, null,
                         shadCol, 0, Vector2.Zero,
                         shadSizeH, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Builds the overlay in two passes. First it renders a full-resolution mask that is white
        /// everywhere except a black rectangle over Rectf in screen pixels. Then it draws
        /// BGComp.Text2dBlur into Rt2dBgClip through the Mask effect, with that mask as
        /// inputTexture, and frees the mask. Rt2dBgClip takes the blurred texture's size, while
        /// Draw stretches it over the whole screen.
        /// </summary>
        void LoadBgClip()
        {
            Rectanglef rect = Rectf.Scale(PlatformSpec.Scale);
            float width = PlatformSpec.RealResolution.Width;
            float height = PlatformSpec.RealResolution.Height;

            MaskRect = new Rectangle(0, 0, (int)width, (int)height);

            // Casting truncates: an x of 10.7 and a width of 9.8 become 10 and 9.
            int x = (int)rect.X;
            int y = (int)rect.Y;
            int w = (int)rect.Width;
            int h = (int)rect.Height;

            RenderTarget2D rtWhole = XnaHelper.CreateRenderTarget(this.GraphicsDevice, (int)width, (int)height, RenderTargetUsage.DiscardContents);
            this.GraphicsDevice.SetRenderTarget(rtWhole);
            // White marks the area outside Rectf; the black fill below marks Rectf itself.
            this.GraphicsDevice.Clear(Color.White);
            SBatch.Begin(SpriteSortMode.Immediate,
                 PlatformSpec.BlendState,
                 null, null, null, null);

            SBatch.Draw(Text2dPoint, new Rectangle(x, y, w, h), Color.Black);

            SBatch.End();
            // The mask must be unbound as a render target before it can be sampled as inputTexture
            // in the second pass.
            this.GraphicsDevice.SetRenderTarget(null);

            Effect EffMask = LoaddedEffects.Mask;

            Rt2dBgClip = XnaHelper.CreateRenderTarget(this.GraphicsDevice,
                                                   BGComp.Text2dBlur.Width,
                                                   BGComp.Text2dBlur.Height,
                                                   RenderTargetUsage.DiscardContents);

            this.GraphicsDevice.SetRenderTarget(Rt2dBgClip);
            this.GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Immediate,
                 PlatformSpec.BlendState,
                 null, null, null, null);

            EffMask.Parameters["inputTexture"].SetValue(rtWhole);
            // Immediate sort mode sends each draw at once, so the pass applied here is still in
            // force for the Draw that follows.
            EffMask.CurrentTechnique.Passes[0].Apply();

            SBatch.Draw(BGComp.Text2dBlur, Vector2.Zero, Color.White);

            SBatch.End();
            this.GraphicsDevice.SetRenderTarget(null);

            // Only Rt2dBgClip is kept; the mask is used once.
            rtWhole.Dispose();
            rtWhole = null;
        }

        /// <summary>
        /// Makes the component active and runs Fade from 1 to 0 after StartMacroDelay; when it
        /// ends, the Finished handler sets IsMacroStarted.
        /// </summary>
        public void FadeOpenAnimation()
        {
            Visible = true;
            Enabled = true;

            FAnimationForFade.Init(1f, 0f,
                                        new AnimationFunction(Linear.EaseNone),
                                        FadeAnimDuralation, false, false, StartMacroDelay);
        }

        /// <summary>
        /// Runs Fade from 0 to 1 with no delay; because it ends above 0.5, its Finished handler
        /// calls Unload.
        /// </summary>
        public void FadeCloseAnimation()
        {
            Enabled = true;

            FAnimationForFade.Init(0f, 1f,
                                        new AnimationFunction(Linear.EaseNone),
                                        FadeAnimDuralation, false, false, 0);
        }

        /// <summary>
        /// Handles the end of either fade. IsMacroStarted is set both times, and the 0.5 threshold
        /// tells them apart: the open fade leaves Fade near 0 and the close fade near 1, and only
        /// the close fade unloads.
        /// </summary>
        void FAnimationForFade_Finished(object sender, EventArgs e)
        {
            IsMacroStarted = true;
            if (Fade > 0.5f)
            {
                Unload();
            }
        }

        /// <summary>
        /// Stops the macro from the button's own click. It unhooks itself first, so a repeated
        /// click does nothing, and it acts only while a macro is playing. Setting IsMacroFinished
        /// makes Update return early from then on, so the end-of-script branch, its message and
        /// CleanCompAction never run on this path; MacroFinished is raised here instead.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            CancelButton.Clicked -= CancelButton_Clicked;
            if (LoaddedEffects.IsMacroPlaying)
            {
                LoaddedEffects.IsMacroPlaying = false;
                PlatformSpec.IsDemo = false;

                LoaddedEffects.TCollection = new TouchCollection();
                IsMacroFinished = true;
                CancelButton.Clicked -= CancelButton_Clicked;
                MacroFinished?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Tears the component down: it stops updates and drawing, clears the demo flags, removes
        /// itself from Game.Components, and frees the fade animation and both GPU resources. Draw
        /// and Update must not run afterwards, since both textures are then null.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;

            PlatformSpec.IsAddDemoScale = false;
            PlatformSpec.IsDemo = false;
            Game.Components.Remove(this);

            FAnimationForFade.Unload();

            Text2dPoint.Dispose();
            Text2dPoint = null;
            Rt2dBgClip.Dispose();
            Rt2dBgClip = null;
            base.Dispose();
        }

        protected override void OnVisibleChanged(object sender, EventArgs args)
        { base.OnVisibleChanged(sender, args); }

        protected override void OnEnabledChanged(object sender, EventArgs args)
        { base.OnEnabledChanged(sender, args); }

        public override void Update(GameTime gameTime)
        {
            FrameCount++;

            // While a fade runs, only Fade advances; no cancel check and no playback step happen
            // until it ends.
            if (FAnimationForFade.IsAnimation)
            {
                Fade = FAnimationForFade.Update(gameTime);
                return;
            }
            else
            {
                // Once the macro has finished, the early return below also skips base.Update.
                if (!IsMacroFinished)
                {
                    // Cancel detection reads the platform's real input, not the scripted touches
                    // this component publishes.
                    TouchCollection tcCancel = PlatformSpec.GetTouchCollectionForMacro();
                    if (tcCancel.Count > 0)
                    {
                        TouchLocation tlCancel = tcCancel[0];
                        TouchLocation tlCancelPrev;

                        bool GotPrevious = tlCancel.TryGetPreviousLocation(out tlCancelPrev);

                        // A touch first seen as a Pressed-to-Released pair is captured here, so
                        // the release in this same frame counts below.
                        if (GotPrevious && !IsTouchCaptured && tlCancelPrev.State == TouchLocationState.Pressed && tlCancel.State == TouchLocationState.Released)
                        {
                            IsTouchCaptured = true;
                        }

                        // releasedArea is taken before the no-previous case below, so a touch with
                        // no previous location is only captured now and counts on a later release.
                        bool releasedArea = tlCancel.State == TouchLocationState.Released && IsTouchCaptured;
                        if (!GotPrevious)
                        {
                            IsTouchCaptured = true;
                        }

                        if (releasedArea)
                        {
                            IsTouchCaptured = false;
                            // The real touch position and the button bounds are in the same screen
                            // units; a release elsewhere shows a hint instead.
                            if (CancelButton_Rectf.Contains(tcCancel[0].Position) && !CancelClicked)
                            {
                                if (CancelButton.Visible)
                                {
                                    CancelClicked = true;

                                    // Centre of the cancel button in screen pixels.
                                    Vector2 posCancel = new Vector2(CancelButton_Rectf.X + CancelButton_Rectf.Width / 2,
                                                           CancelButton_Rectf.Y + CancelButton_Rectf.Height / 2);
                        
                                    // Inverts the playback mapping p = (Rectf + t * AddScale) *
                                    // Scale. Example: centre x 100, Scale 2, Rectf.X 10 and
                                    // AddScale 0.5 give (50 - 10) / 0.5 = 80, and replaying 80
                                    // gives (10 + 80 * 0.5) * 2 = 100 again.
                                    Vector2 cancelpos = new Vector2((posCancel.X / PlatformSpec.Scale - Rectf.X) / AddScale,
                                                              (posCancel.Y / PlatformSpec.Scale - Rectf.Y) / AddScale);
                                    // Replaces the rest of the script with a three-frame tap on
                                    // the button: an Invalid frame, a press, and a release whose
                                    // previous location is the press.
                                    Touches = new TouchCollection[] { new TouchCollection(new TouchLocation[] { new TouchLocation(1, TouchLocationState.Invalid, Vector2.Zero) }), 
                                                                      new TouchCollection(new TouchLocation[] { new TouchLocation(1, TouchLocationState.Pressed, cancelpos) }), 
                                                                      new TouchCollection(new TouchLocation[] { new TouchLocation(1, TouchLocationState.Released, cancelpos, TouchLocationState.Pressed, cancelpos) }) ,  };

                                    HoldIndex = 0;
                                    // Steps through frames 0, 1 and 2; the trailing -1 is never
                                    // read, since stepping stops at Length - 1.
                                    HoldTimes = new int[] { 0, 1, 2, -1 };
                                    IsTouchCaptured = false;
                                }
                                else
                                {
                                    // A hidden button cannot be tapped by replay, so its click is
                                    // fired directly and this Update ends.
                                    CancelClicked = true;
                                    CancelButton.FireButtonClicked(false);
                                    IsTouchCaptured = false;
                                    return;
                                }

                            }
                            else
                            {
                                // Releases away from the cancel button only show a help message;
                                // the script keeps playing.
                                PlatformSpec.ShowMessageDialog("", Strings.GetString("HelpMacroClickMessage"), 2);
                            }
                        }
                    }
                }
                else
                {
                    return;
                }

                // Waits for a Draw since the last step; see IsDrawFinished.
                if (!IsDrawFinished)
                {
                    return;
                }

                IsDrawFinished = false;

                // Reads the next HoldTimes entry unless only the last, unread entry is left; in
                // that case IndexTouch keeps its value.
                if (HoldIndex < HoldTimes.Length - 1)
                {
                    // During the trailing idle run, every step publishes a fresh empty collection.
                    if (Wait1SecAfterBeforeAfterFinished)
                    {
                        LoaddedEffects.TCollectionIndex++;
                        LoaddedEffects.TCollection = new TouchCollection();
                    }

                    // An idle entry uses up this step without publishing a frame.
                    if (HoldTimes[HoldIndex] == -1)
                    {
                        HoldIndex++;
                        return;
                    }

                    IndexTouch = HoldTimes[HoldIndex];
                    HoldIndex++;
                }

                // IsMacroStarted is false until the first fade has ended.
                if (!IsMacroFinished && IsMacroStarted)
                {
                    if (IndexTouch < Touches.Length)
                    {
                        TouchCollection tc = Touches[IndexTouch];
                        TouchLocation[] tls = new TouchLocation[tc.Count];
                        for (int i = 0; i < tc.Count; i++)
                        {

                            // Each point goes from script coordinates into Rectf, then into screen
                            // pixels. Example: Rectf.X 20, AddScale 1.5, x 100 and Scale 2 give
                            // (20 + 150) * 2 = 340.
                            TouchLocation prevTL;
                            // A previous location is mapped the same way and kept with its state,
                            // so readers of TCollection get both points in screen pixels.
                            if (tc[i].TryGetPreviousLocation(out prevTL))
                            {
                                Vector2 p = new Vector2(Rectf.X + (tc[i].Position.X) * AddScale,
                                                        Rectf.Y + (tc[i].Position.Y) * AddScale) * PlatformSpec.Scale;

                                Vector2 pPrev = new Vector2(Rectf.X + (prevTL.Position.X) * AddScale,
                                                              Rectf.Y + (prevTL.Position.Y) * AddScale) * PlatformSpec.Scale;

                                tls[i] = new TouchLocation(tc[i].Id, tc[i].State, p, prevTL.State, pPrev);
                            }
                            else
                            {
                                Vector2 p = new Vector2(Rectf.X + (tc[i].Position.X) * AddScale,
                                                        Rectf.Y + (tc[i].Position.Y) * AddScale) * PlatformSpec.Scale;
                                tls[i] = new TouchLocation(tc[i].Id, tc[i].State, p);
                            }
                        }

                        // TCollectionIndex rises with every collection published, including the
                        // empty ones of the idle run.
                        LoaddedEffects.TCollectionIndex++;
                        LoaddedEffects.TCollection = new TouchCollection(tls);

                        // After the last frame, IndexTouch moves past the end, so a later step
                        // finishes the macro.
                        if (IndexTouch == Touches.Length - 1)
                        {
                            IndexTouch++;
                            if (this.Wait1SecAfterBeforeAfter)
                            {
                                Wait1SecAfterBeforeAfterFinished = true;
                                // There are 59 idle entries: 58 are read as idle steps and the
                                // last is never read, so the finish comes on the 59th step after
                                // the last frame. The synthetic cancel tap ends the same way.
                                HoldTimes = new int[] { -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
                                                        -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
                                                        -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
                                                        -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
                                                        -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
                                                        -1,-1,-1,-1,-1,-1,-1,-1,-1};
                                HoldIndex = 0;
                            }
                            else
                            {
                                // Moving HoldIndex past the schedule skips further reads, so the
                                // finish comes on the very next step.
                                HoldIndex = HoldTimes.Length;
                            }
                        }
                    }
                    else
                    {
                        // Last finish
                        LoaddedEffects.TCollection = new TouchCollection();

                        LoaddedEffects.IsMacroPlaying = false;

                        PlatformSpec.IsDemo = false;
                        IsMacroFinished = true;

                        // A natural end shows the finish message and runs CleanCompAction; after a
                        // synthetic cancel tap, only the cancel handler is unhooked.
                        if (!CancelClicked)
                        {
                            PlatformSpec.ShowMessageDialog("", Strings.GetString("HelpMacroFinishMessage"), 2);

                            CleanCompAction?.Invoke();
                        }
                        else
                        {
                            CancelButton.Clicked -= CancelButton_Clicked;
                        }

                        // Raised on both branches.
                        MacroFinished?.Invoke(this, null);
                    }
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Marks a drawn frame for Update's one-step-per-frame gate, then stretches the prebuilt
        /// overlay across the full screen; it draws during fades too.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            IsDrawFinished = true;
            SBatch.Begin(SpriteSortMode.Immediate,
                         PlatformSpec.BlendState,
                         null, null, null, null);

            SBatch.Draw(Rt2dBgClip, MaskRect, Color.White);

            SBatch.End();
            base.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }
    }
}
