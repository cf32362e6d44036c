/*
 * Maps each quick-menu function name to its icon's rectangle in one atlas picture, through the
 * XnaUI.ITextureMap contract that TexturesMap reads. The names are the dictionary's keys, so a
 * lookup must use the exact spelling listed here, including odd ones such as "Mozaic", "Confeti"
 * and "Doddle". All rectangles are in pixels of the atlas picture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SharedClasses
{
    /// <summary>
    /// The quick menu's icon atlas: one 128 x 128 icon per function, named as the functions
    /// menu lists them (spaces removed), in rows of 8 in Content/Textures/QuickMenu.png.
    /// </summary>
    public class TextureMap_QMenu : XnaUI.ITextureMap
    {
        /// <summary>
        /// A path relative to the app's content, not an absolute file path; the atlas it names must
        /// hold the grid laid out in map below.
        /// </summary>
        public string TexturePath
        {
            get
            {
                return "Content/Textures/QuickMenu.png";
            }
        }

        /// <summary>
        /// Returns the instance's own dictionary each time, not a copy, so a caller that adds to or
        /// changes it changes it for every later reader of this instance.
        /// </summary>
        public Dictionary<string, Rectangle> Map
        {
            get
            {
                return map;
            }
        }

        /// <summary>
        /// The icon at position n in this list (counting from 0) lies at x = (n % 8) * 128 and y =
        /// (n / 8) * 128. For example, "Hue" is at n = 23, which gives x = 7 * 128 = 896 and y = 2
        /// * 128 = 256. Every width here is positive, so no icon is stored turned. The grid fills
        /// 1024 x 1024 pixels, with "Borders" alone in the last row. A duplicate key in this
        /// initializer would throw when the class is constructed.
        /// </summary>
        private readonly Dictionary<string, Rectangle> map = new Dictionary<string, Rectangle>
        {
            { "Stretch", new Rectangle(0, 0, 128, 128) },
            { "Fluid", new Rectangle(128, 0, 128, 128) },
            { "Crop", new Rectangle(256, 0, 128, 128) },
            { "Perspective", new Rectangle(384, 0, 128, 128) },
            { "Rotate", new Rectangle(512, 0, 128, 128) },
            { "PolarCoord", new Rectangle(640, 0, 128, 128) },
            { "Kaleidoscope", new Rectangle(768, 0, 128, 128) },
            { "Straighten", new Rectangle(896, 0, 128, 128) },
            { "SquareFit", new Rectangle(0, 128, 128, 128) },
            { "Mozaic", new Rectangle(128, 128, 128, 128) },
            { "Smooth", new Rectangle(256, 128, 128, 128) },
            { "Whiten", new Rectangle(384, 128, 128, 128) },
            { "Detail", new Rectangle(512, 128, 128, 128) },
            { "MakeUp", new Rectangle(640, 128, 128, 128) },
            { "Clone", new Rectangle(768, 128, 128, 128) },
            { "Body", new Rectangle(896, 128, 128, 128) },
            { "BodyCurves", new Rectangle(0, 256, 128, 128) },
            { "Tattoo", new Rectangle(128, 256, 128, 128) },
            { "DodgeBurn", new Rectangle(256, 256, 128, 128) },
            { "Defocus", new Rectangle(384, 256, 128, 128) },
            { "ReShape", new Rectangle(512, 256, 128, 128) },
            { "Vibrance", new Rectangle(640, 256, 128, 128) },
            { "ColorSplash", new Rectangle(768, 256, 128, 128) },
            { "Hue", new Rectangle(896, 256, 128, 128) },
            { "Levels", new Rectangle(0, 384, 128, 128) },
            { "Filters", new Rectangle(128, 384, 128, 128) },
            { "RedEye", new Rectangle(256, 384, 128, 128) },
            { "Lighting", new Rectangle(384, 384, 128, 128) },
            { "ChannelMixer", new Rectangle(512, 384, 128, 128) },
            { "BrightnessContrast", new Rectangle(640, 384, 128, 128) },
            { "Sharpen", new Rectangle(768, 384, 128, 128) },
            { "HighLightShadows", new Rectangle(896, 384, 128, 128) },
            { "Hdr", new Rectangle(0, 512, 128, 128) },
            { "Signature", new Rectangle(128, 512, 128, 128) },
            { "Paint", new Rectangle(256, 512, 128, 128) },
            { "FunnyBrushes", new Rectangle(384, 512, 128, 128) },
            { "GlowLine", new Rectangle(512, 512, 128, 128) },
            { "Weather", new Rectangle(640, 512, 128, 128) },
            { "SeaGull", new Rectangle(768, 512, 128, 128) },
            { "Petals", new Rectangle(896, 512, 128, 128) },
            { "Bokeh", new Rectangle(0, 640, 128, 128) },
            { "Confeti", new Rectangle(128, 640, 128, 128) },
            { "Dandelion", new Rectangle(256, 640, 128, 128) },
            { "Flares", new Rectangle(384, 640, 128, 128) },
            { "Money", new Rectangle(512, 640, 128, 128) },
            { "Shapes", new Rectangle(640, 640, 128, 128) },
            { "Bubble", new Rectangle(768, 640, 128, 128) },
            { "Blender", new Rectangle(896, 640, 128, 128) },
            { "LightLeaks", new Rectangle(0, 768, 128, 128) },
            { "Grunge", new Rectangle(128, 768, 128, 128) },
            { "Gradient", new Rectangle(256, 768, 128, 128) },
            { "LensFlare", new Rectangle(384, 768, 128, 128) },
            { "Vignette", new Rectangle(512, 768, 128, 128) },
            { "Mask", new Rectangle(640, 768, 128, 128) },
            { "Frames", new Rectangle(768, 768, 128, 128) },
            { "Doddle", new Rectangle(896, 768, 128, 128) },
            { "Borders", new Rectangle(0, 896, 128, 128) },
        };
    }
}
