// Stand-in for the two Android.Text (Mono.Android) names that the text field stand-in (Android.Widget.TextView)
// uses: the input type it is given and the arguments of its AfterTextChanged event.
namespace Android.Text
{
    public enum InputTypes
    {
        ClassText = 1
    }

    /// <summary>
    /// Raised after a text field's text changed.
    /// </summary>
    public class AfterTextChangedEventArgs : System.EventArgs
    {
    }
}
