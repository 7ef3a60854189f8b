/*
 * Hosts the note editor in a navigation window. It remembers the last state that was not
 * minimized, so reopening through ShowWindow restores normal or maximized size. It cancels refresh
 * navigation and resets the shared note editor view model when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Evritra.Voice.VoiceViewModel;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    /// <summary>
    /// NoteEditorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NoteEditorWindow : NavigationWindow
    {
        /// <summary>
        /// Defaults to WindowState.Normal, the enum's zero value, until StateChanged records
        /// another state.
        /// </summary>
        private WindowState _navWindowState;

        public NoteEditorWindow()
        {
            InitializeComponent();

            // Caps the size at the primary screen's maximized work area.
            this.MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        public void ShowWindow()
        {
            Show();
            // Applied after Show, so a window left minimized reopens in its last normal or
            // maximized state.
            WindowState = _navWindowState;
        }

        private void NoteEditorMainWindow_Closed(object sender, System.EventArgs e)
        {
            // The view model is a shared singleton instance, so its data is cleared here rather
            // than discarded with the window.
            ViewModelManager.Instance.NoteEditorViewModelInstance.Clear();
        }

        /// <summary>
        /// The empty override skips base.OnActivated, so the Activated event is not raised for this
        /// window.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
        }


        private void NoteEditorMainWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
            {
                // Minimized is skipped so ShowWindow never restores the window into a minimized
                // state.
                _navWindowState = WindowState;
            }
        }

        private void NoteEditorMainWindow_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.Refresh)
            {
                // Cancelling keeps the current page as it is instead of reloading it.
                e.Cancel = true;
            }
        }
    }
}
