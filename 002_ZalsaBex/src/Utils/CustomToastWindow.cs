using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalsaBex.Utils
{
    /// <summary>
    /// The small topmost notice the AutoUpdate run shows at the bottom right of the work area, as
    /// MainWindow places itself; the process exits a few seconds after it opens.
    /// </summary>
    public class CustomToastWindow : Window
    {
        private readonly TextBlock _message = new TextBlock
        {
            Margin = new Thickness(16),
            FontSize = 14,
            TextWrapping = TextWrapping.Wrap
        };

        public CustomToastWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Width = 300;
            SizeToContent = SizeToContent.Height;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Content = _message;
        }

        public void ShowMessage(string message)
        {
            _message.Text = message;
            Show();
            Left = SystemParameters.WorkArea.Right - ActualWidth - 15;
            Top = SystemParameters.WorkArea.Bottom - ActualHeight - 15;
        }
    }
}
