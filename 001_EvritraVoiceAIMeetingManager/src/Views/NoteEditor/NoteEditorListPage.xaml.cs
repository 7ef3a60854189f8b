/*
 * Code-behind for the note list page, hosted in a NavigationWindow and bound to the shared
 * note-editor view model. On load it reports the display, matches the maximize button and header
 * clip to the current window state, clears the selection and loads list data. When the view model
 * raises NavigateDetailEvent, the page navigates to the detail page. The mouse wheel first
 * collapses or expands the header in 20-unit steps, with the list's top margin kept between 0 and
 * 180, before the list itself scrolls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evritra.Voice.Common.LUDP;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.NoteEditor;
using Navigation = System.Windows.Navigation;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    /// <summary>
    /// NoteEditorListPage.xaml 的交互逻辑
    /// </summary>
    public partial class NoteEditorListPage : Page
    {
        private NoteEditorViewModelPartial _viewModel;

        public NoteEditorListPage()
        {
            InitializeComponent();
            _viewModel = ViewModelManager.Instance.NoteEditorViewModelInstance;
            this.DataContext = _viewModel;
            // Subscribed once per page instance, in the constructor.
            _viewModel.NavigateDetailEvent += _viewModel_NavigateDetailEvent;
        }

        private void _viewModel_NavigateDetailEvent(object sender, EventArgs e)
        {
            // The list page toast is hidden before leaving for the detail page.
            _viewModel.IsShowListPageToast = false;
            // NavigationService is null when the page is not hosted in a navigator; in that case
            // no navigation happens.
            NavigationService?.Navigate(new Uri("pack://application:,,,/AIMeetingManager;component/Views/NoteEditor/NoteEditorDetailPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            WELVOROLudp.Instance.Ludp_NoteEditor_Display("List");
            // Applies only when the direct parent is a NavigationWindow. The state is set to its
            // current value, and the button glyph, tooltip and header clip are updated to match
            // it.
            if (this.Parent is System.Windows.Navigation.NavigationWindow window)
            {
                if (window.WindowState == WindowState.Normal)
                {
                    SwitchNormalWindowStatus(window);
                }
                else
                {
                    SwitchMaximizeWindowStatus(window);
                }
            }
            // -1 means no item is selected, so the list opens with nothing highlighted.
            InfoListView.SelectedIndex = -1;
            _viewModel.LoadListPageData();
        }

        private void SettingBtn_Click(object sender, RoutedEventArgs e)
        {
            VoiceViewModel.ViewModelManager.Instance.ActivateSetting(VoiceViewModel.ViewType.NoteEditorListWindow, VoiceViewModel.ViewType.NoteEditorWindow);
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Navigation.NavigationWindow).WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Toggles between maximized and normal. The header clip is rebuilt as a rounded rectangle
        /// of height 245 and corner radius 10. It spans the full primary screen width when
        /// maximized and 600 wide when normal, the same as in the two Switch methods.
        /// </summary>
        private void MaxBtn_Click(object sender, RoutedEventArgs e)
        {
            Navigation.NavigationWindow window = this.Parent as Navigation.NavigationWindow;
            if (window.WindowState == WindowState.Normal)
            {
                window.WindowState = WindowState.Maximized;
                MaxBtn.Content = "\xE64F";
                MaxBtn.ToolTip = Localization.PresenterDisplay.StringResources.NormalWindow;
                RectangleGeometry headerPath = new RectangleGeometry();
                headerPath.Rect = new Rect() { X = 0, Y = 0, Width = SystemParameters.FullPrimaryScreenWidth, Height = 245 };
                headerPath.RadiusX = 10;
                headerPath.RadiusY = 10;
                HeaderImg.Clip = headerPath;
            }
            else
            {
                window.WindowState = WindowState.Normal;
                MaxBtn.Content = "\xE64E";
                MaxBtn.ToolTip = Localization.PresenterDisplay.StringResources.MaxSizeWindow;
                RectangleGeometry headerPath = new RectangleGeometry();
                headerPath.Rect = new Rect() { X = 0, Y = 0, Width = 600, Height = 245 };
                headerPath.RadiusX = 10;
                headerPath.RadiusY = 10;
                HeaderImg.Clip = headerPath;
            }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Navigation.NavigationWindow).Close();
        }

        /// <summary>
        /// Sets the window to normal and uses the 600-wide header clip, in line with the normal
        /// branch of MaxBtn_Click.
        /// </summary>
        private void SwitchNormalWindowStatus(Window window)
        {
            window.WindowState = WindowState.Normal;
            MaxBtn.Content = "\xE64E";
            MaxBtn.ToolTip = Localization.PresenterDisplay.StringResources.MaxSizeWindow;
            
            RectangleGeometry headerPath = new RectangleGeometry();
            headerPath.Rect = new Rect() { X = 0, Y = 0, Width = 600, Height = 245 };
            headerPath.RadiusX = 10;
            headerPath.RadiusY = 10;
            HeaderImg.Clip = headerPath;
        }

        /// <summary>
        /// Sets the window to maximized and uses the full-screen-width header clip, in line with
        /// the maximized branch of MaxBtn_Click.
        /// </summary>
        private void SwitchMaximizeWindowStatus(Window window)
        {
            window.WindowState = WindowState.Maximized;
            MaxBtn.Content = "\xE64F";
            MaxBtn.ToolTip = Localization.PresenterDisplay.StringResources.NormalWindow;
            RectangleGeometry headerPath = new RectangleGeometry();
            headerPath.Rect = new Rect() { X = 0, Y = 0, Width = SystemParameters.FullPrimaryScreenWidth, Height = 245 };
            headerPath.RadiusX = 10;
            headerPath.RadiusY = 10;
            HeaderImg.Clip = headerPath;
        }

        /// <summary>
        /// Delta &lt; 0 means the wheel turned down, which collapses the header while the list's
        /// top margin is above 0; turning up expands it while the margin is below 180. Marking the
        /// event handled keeps the list from scrolling during these steps. From a margin of 180,
        /// nine downward notches reach 0, because 180 / 20 = 9; after that the list scrolls
        /// normally.
        /// </summary>
        private void InfoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                if (InfoListView.Margin.Top > 0)
                {
                    e.Handled = true;
                    ScrollBottomToTop();
                }
            }
            else
            {
                if (InfoListView.Margin.Top < 180)
                {
                    e.Handled = true;
                    ScrollTopToBottom();
                }
            }
        }

        /// <summary>
        /// Moves the header, logo, title, tab box and list together by one step. It is the exact
        /// inverse of ScrollTopToBottom, so one step each way returns every value to where it
        /// started.
        /// </summary>
        private void ScrollBottomToTop()
        {
            HeaderImg.Height -= 20;
            HeaderImg.Opacity -= 0.12;
            LogoImg.Opacity -= 0.2;
            TitleTBK.Opacity -= 0.2;
            EditorTabCBX.Margin = new Thickness(EditorTabCBX.Margin.Left, EditorTabCBX.Margin.Top - 20, EditorTabCBX.Margin.Right, EditorTabCBX.Margin.Bottom);
            InfoListView.Margin = new Thickness(InfoListView.Margin.Left, InfoListView.Margin.Top - 20, InfoListView.Margin.Right, InfoListView.Margin.Bottom);
        }

        private void ScrollTopToBottom()
        {
            HeaderImg.Height += 20;
            HeaderImg.Opacity += 0.12;
            LogoImg.Opacity += 0.2;
            TitleTBK.Opacity += 0.2;
            EditorTabCBX.Margin = new Thickness(EditorTabCBX.Margin.Left, EditorTabCBX.Margin.Top + 20, EditorTabCBX.Margin.Right, EditorTabCBX.Margin.Bottom);
            InfoListView.Margin = new Thickness(InfoListView.Margin.Left, InfoListView.Margin.Top + 20, InfoListView.Margin.Right, InfoListView.Margin.Bottom);
        }
    }
}
