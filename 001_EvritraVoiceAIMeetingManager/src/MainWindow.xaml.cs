using System.Windows;

namespace Evritra.Voice.AIMeetingManager
{
    /// <summary>
    /// The client's main window, "mainWindow", that the history-record control places its arrow
    /// against. The client runs without showing it.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
