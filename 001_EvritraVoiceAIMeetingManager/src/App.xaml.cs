/*
 * Starts the client and then lets the view models drive its windows. OnStartup loads the logger
 * configuration and creates the named client-sign event. It then starts the voice client module
 * and the card presenter, creates the main window without showing it and loads the theme. Only
 * after subscribing to the view-model manager's events does it create and initialize the view
 * models, so events raised during that work already reach this class. Afterwards, view requests
 * open or raise one window per kind, dialog requests return a nullable bool, and close requests
 * end in Shutdown. OnExit uninitializes the view models and the module in the reverse of their
 * start order and releases the event handle.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Evritra.Voice.AIMeetingManager.Views.EasyTranslator;
using Evritra.Voice.AIMeetingManager.Views.NoteEditor;
using Evritra.Voice.AIMeetingManager.Views.Translator;
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter;
using Evritra.Voice.VoiceClientModule;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using LeHomeEventArgs = Evritra.Voice.LeHomePresenter.DataModels.MainWindowEventArgs;
using LeHomeEventType = Evritra.Voice.LeHomePresenter.DataModels.MainWindowEventType;

namespace Evritra.Voice.AIMeetingManager
{
    /// <summary>
    /// The client's start: sets up the libraries and the view models, then opens and closes the
    /// windows of this program as the view models ask.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Passed as the class field of every log line written from this class.
        /// </summary>
        private const string ClassName = "App";

        /// <summary>
        /// Held while the client runs; the service starts the client only when it is absent.
        /// </summary>
        private EventWaitHandle _clientSign;

        #region Start and exit

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Logger.Instance.LoadConfig("WELVORO", "AIMeetingManager", "AIMeetingManager", "OFF");
            Logger.Instance.Info(ClassName, "OnStartup", "Begin, args={0}", string.Join(" ", e.Args));

            ClientConfigManager.Instance.Init();
            try
            {
                // Manual-reset and created unsignaled; the Global\ prefix puts the name in the
                // global kernel namespace, so it is visible across sessions. If creation throws,
                // the error is only logged and startup goes on with _clientSign null, which
                // OnExit's null check covers.
                _clientSign = new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\WELVORO_client_sign");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnStartup", "Client sign failed for {0}", ex.Message);
            }

            VoiceClientModuleController.Instance.Initial(Dispatcher);
            // Subscribed before Start, so a close request raised as soon as the presenter runs is
            // not missed.
            LeHomeManager.Instance.MainWindowEvent += OnLeHomeMainWindowEvent;
            LeHomeManager.Instance.Start();

            // Created but never shown here; its constructor makes the handle that receives
            // WM_COPYDATA and power messages.
            MainWindow = new MainWindow();
            ThemeManager.LoadThemeResources();
            // A static event that fires for every system parameter change; the handler reacts only
            // to HighContrast.
            SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;

            ViewModelManager.Instance.ChangeViewEvent += OnChangeView;
            ViewModelManager.Instance.ShowMessageDialogEvent += OnShowMessageDialog;
            ViewModelManager.Instance.MainWindowEvent += OnMainWindowEvent;
            ViewModelManager.Instance.CreateViewModelInstances();
            // FirstOrDefault gives null when the client starts without arguments, so Initial
            // receives null in that case.
            ViewModelManager.Instance.Initial(e.Args.FirstOrDefault());

            Logger.Instance.Info(ClassName, "OnStartup", "End");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnExit", "Begin");
            // Uninitialized in the reverse of startup: view models first, then the voice client
            // module.
            ViewModelManager.Instance.UnInitial();
            VoiceClientModuleController.Instance.UnInitial();
            _clientSign?.Dispose();
            Logger.Instance.Info(ClassName, "OnExit", "End");
            base.OnExit(e);
        }

        private void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HighContrast")
            {
                ThemeManager.OnHighContrastChanged();
            }
        }

        /// <summary>
        /// CloseClient ends the client; with its argument true, only when every feature agrees
        /// (the note editor first asks to save an edited note).
        /// </summary>
        private void OnMainWindowEvent(object sender, MainWindowEventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnMainWindowEvent", "Type={0}", e.Type);
            if (e.Type != MainWindowEventType.CloseClient)
            {
                return;
            }
            // Queued on the UI thread instead of run inline, so the raising code returns at once
            // while the check below may await user prompts.
            Dispatcher.InvokeAsync(async () =>
            {
                Logger.Instance.Info(ClassName, "OnMainWindowEvent", "CloseClient, check={0}", e.Args);
                // Only a boolean true in Args runs the check; false, null or a non-bool value
                // shuts down directly. If any feature declines, the method returns and the client
                // keeps running.
                if (e.Args is bool checkBeforeExit && checkBeforeExit && !await ViewModelManager.Instance.CheckFeaturesBeforeExit())
                {
                    return;
                }
                Shutdown();
            });
        }

        /// <summary>
        /// The card presenter's close request ends the client the same way.
        /// </summary>
        private void OnLeHomeMainWindowEvent(object sender, LeHomeEventArgs e)
        {
            if (e.Type == LeHomeEventType.CloseClient)
            {
                // Goes through the view-model manager instead of calling Shutdown here; every
                // other presenter event type is ignored.
                ViewModelManager.Instance.ExitApplication();
            }
        }

        #endregion

        #region Views

        private void OnChangeView(ChangeViewEventArgs e)
        {
            // Invoke is synchronous, so the raiser waits until the window is shown.
            Dispatcher.Invoke(() =>
            {
                Logger.Instance.Info(ClassName, "OnChangeView", "Begin, ToView={0}", e.ToView);
                switch (e.ToView)
                {
                    // These four view types share one translator window, so a later request brings
                    // the open one forward.
                    case ViewType.TranscribeMain:
                    case ViewType.TranscribeMainFromTaskbar:
                    case ViewType.Translator:
                    case ViewType.TranslateNormalWindow:
                        ShowWindow<TranslatorWindow>(() => new TranslatorWindow());
                        break;
                    case ViewType.EasyTranslatorWindow:
                        ShowWindow<EasyTranslatorWindow>(() => new EasyTranslatorWindow());
                        break;
                    case ViewType.NoteEditor:
                    case ViewType.NoteEditorWindow:
                    case ViewType.NoteEditorListWindow:
                        // Not routed through ShowWindow because a new note editor must first
                        // navigate to the list page; an open one keeps whatever page it is
                        // showing.
                        NoteEditorWindow noteEditor = Windows.OfType<NoteEditorWindow>().FirstOrDefault();
                        if (noteEditor == null)
                        {
                            noteEditor = new NoteEditorWindow();
                            noteEditor.Navigate(new NoteEditorListPage());
                        }
                        noteEditor.ShowWindow();
                        noteEditor.Activate();
                        break;
                }
                Logger.Instance.Info(ClassName, "OnChangeView", "End");
            });
        }

        /// <summary>
        /// One window of a kind: an open one comes to the front, else a new one opens.
        /// </summary>
        private void ShowWindow<T>(Func<T> create) where T : Window
        {
            // FirstOrDefault over Application.Windows finds an open window of type T, and create
            // runs only when none exists, so this path never opens a second window of the same
            // type.
            T window = Windows.OfType<T>().FirstOrDefault() ?? create();
            window.Show();
            window.Activate();
        }

        /// <summary>
        /// Asks the user: Yes gives true and No false; the note editor's save prompt can also be
        /// cancelled, which gives null.
        /// </summary>
        private bool? OnShowMessageDialog(ChangeViewEventArgs e)
        {
            return Dispatcher.Invoke(() =>
            {
                Logger.Instance.Info(ClassName, "OnShowMessageDialog", "Begin, ToView={0}", e.ToView);
                // Only the save-note prompt gets a Cancel button; every other dialog type is
                // Yes/No.
                MessageBoxButton buttons = e.MessageDialogType == Dialog_Type.WELVOROSaveNote ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo;
                // The title falls back to the sender window's title, then to an empty string.
                string title = e.Title ?? (e.Sender as Window)?.Title ?? string.Empty;
                // When the sender is a Window, the box is owned by it and stays above it.
                MessageBoxResult result = e.Sender is Window owner
                    ? MessageBox.Show(owner, e.MainMessage, title, buttons)
                    : MessageBox.Show(e.MainMessage, title, buttons);
                Logger.Instance.Info(ClassName, "OnShowMessageDialog", "End, result={0}", result);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        return true;
                    case MessageBoxResult.No:
                        return false;
                    // Cancel and any other result give null.
                    default:
                        return (bool?)null;
                }
            });
        }

        #endregion
    }
}
