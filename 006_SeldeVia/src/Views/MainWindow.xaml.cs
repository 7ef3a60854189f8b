/*
 * Each button sets the mode and texts of one UpdateWindowViewModel directly, with fixed values,
 * instead of going through CheckPackageUpdates or UpdateCore events. That lets UpdateWindow be
 * shown in each of its states on demand. The first button opens the UpdateWindow and binds it to
 * this view model. The others then switch that same view model to Downloading, Installing or
 * Completed.
 */
using System.Windows;
using System.Windows.Controls;
using SeldeVia.Common;
using SeldeVia.ViewModel;

namespace SeldeVia.Views
{
    /// <summary>
    /// MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly string ClassName = typeof(MainWindow).Name;
        /// <summary>
        /// Its constructor subscribes it to UpdateCore, and that subscription lasts until another
        /// UpdateWindowViewModel is constructed.
        /// </summary>
        private UpdateWindowViewModel _viewModel = new UpdateWindowViewModel();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void btnFindPackage_Click(object sender, RoutedEventArgs e)
        {
            var window = new UpdateWindow();
            // UpdateWindow's constructor made its own view model, which now holds the UpdateCore
            // subscription and is the one its Loaded check updates; assigning DataContext makes
            // the window display this one instead.
            window.DataContext = _viewModel;
            _viewModel.UIData = new UpdateWindowInfoData
            {
                MainContent = Properties.StringResources.Text_NewPackageFound,
                SubContent = string.Format(Properties.StringResources.Text_NewVersion,"3.3.53.10031"),
                UpdateDetails = "更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容更新内容"
            };
            _viewModel.CurrentMode = UpdateWindowMode.ReadyToUpdate;
            window.Show();
        }

        private void btnDownloading_Click(object sender, RoutedEventArgs e)
        {
            // UIData is edited in place; it is never null because the view model's constructor
            // assigns it.
            _viewModel.UIData.MainContent = Properties.StringResources.Text_Downloading;
            _viewModel.UIData.SubContent = "QUATAVIK 1.45";
            _viewModel.UIData.DownloadSize = 15;
            _viewModel.UIData.TotalSize = 30;
            _viewModel.CurrentMode = UpdateWindowMode.Downloading;
        }

        private void btnInstalling_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.UIData.MainContent = Properties.StringResources.Text_Installing;
            _viewModel.UIData.SubContent = "QUATAVIK 1.45";
            _viewModel.CurrentMode = UpdateWindowMode.Installing;
        }

        private void btnComplete_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.UIData.MainContent = Properties.StringResources.Text_Install_Succeed;
            _viewModel.UIData.SubContent = "QUATAVIK 1.45";
            _viewModel.CurrentMode = UpdateWindowMode.Completed;
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
