using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// The note editor's loading indicator; the page shows it inside its mask border. It has no
    /// content until a page gives it some.
    /// </summary>
    public class LoadingProgress : UserControl
    {
    }
}
