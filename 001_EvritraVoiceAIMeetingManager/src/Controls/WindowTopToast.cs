using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// The toast strip at the top of a note editor page. It has no content until a page gives it
    /// some.
    /// </summary>
    public class WindowTopToast : UserControl
    {
    }
}
