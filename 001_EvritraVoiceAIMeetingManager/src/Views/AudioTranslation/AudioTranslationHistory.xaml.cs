/*
 * Code-behind for the audio translation history user control; it only loads the control's XAML.
 */
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Views.AudioTranslation
{
    /// <summary>
    /// AudioTranslationHistory.xaml 的交互逻辑
    /// </summary>
    public partial class AudioTranslationHistory : UserControl
    {
        public AudioTranslationHistory()
        {
            InitializeComponent();
        }
    }
}
