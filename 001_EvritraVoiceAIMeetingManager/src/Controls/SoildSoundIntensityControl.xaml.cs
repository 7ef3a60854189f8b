/*
 * Code-behind for a WPF user control; its constructor only loads the companion XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// SoildSoundIntensityControl.xaml 的交互逻辑
    /// </summary>
    public partial class SoildSoundIntensityControl : UserControl
    {
        public SoildSoundIntensityControl()
        {
            // Builds the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
