using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ZColourAndText;

namespace XnaUI
{
    public partial class TextonPathMacro : IMacro
    {
    }
}
