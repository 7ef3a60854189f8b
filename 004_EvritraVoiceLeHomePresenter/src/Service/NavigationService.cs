/*
 * Switches the presenter between template windows and reports page changes. NavigateTo moves onto
 * the WPF dispatcher and looks up a factory in a table keyed by window name. A request for the
 * same type as PreWindowType refreshes that window after raising a static data-updated event. Any
 * other type first closes the windows of every other type and stops audio for the audio player
 * types. Page enter and leave events from each page type are relayed through this object's own
 * events, whose built-in handlers track the last template token and send a template-switch message
 * carrying the previous and new tokens.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Directive;
using Evritra.Voice.LeHomePresenter.Template;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.LeHomePresenter.Service
{
    public class NavigationService
    {
        /// <summary>
        /// This bundle is passed to page factories and data-updated subscribers: the page's view
        /// model, the raw template bean, and the voice info built from that bean.
        /// </summary>
        public class CombinedData
        {
            public Object dataModel;
            public Object beanData;
            public XUIVcnInfo vcnObject;
        }
        public delegate void RenderFinished(string dialogID);
        /// <summary>
        /// Raised with the dialog ID when either audio player page reports that its render has
        /// finished.
        /// </summary>
        public event RenderFinished ERenderFinished;
        public delegate void EnterPage(Object vcninfo, Object bean, Type pageType);
        public event EnterPage EEnterPage;
        public delegate void LeavePage(Object vcninfo, Object bean, Type pageType);
        public event LeavePage ELeavePage;
        public delegate void List2DataUpdated(CombinedData cData);
        public delegate void AudioPlayer1DataUpdated(CombinedData cData);
        public delegate void AudioPlayer2DataUpdated(CombinedData cData);
        /// <summary>
        /// These three events are static, so subscribers need no instance; UpdateData raises them
        /// only for the matching window type.
        /// </summary>
        public static event List2DataUpdated EList2DataUpdated;
        public static event AudioPlayer1DataUpdated EAudioPlayer1DataUpdated;
        public static event AudioPlayer2DataUpdated EAudioPlayer2DataUpdated;
        private static readonly object locker = new object();

        private static NavigationService Instance;
        /// <summary>
        /// Creates the single instance lazily with double-checked locking; the second check inside
        /// the lock stops two racing first callers from each running the constructor and its event
        /// subscriptions.
        /// </summary>
        public static NavigationService GetInstance()
        {
            if (Instance == null)
            {
                lock (locker)
                {
                    if (Instance == null)
                    {
                        Instance = new NavigationService();
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// Maps a window type name to a factory returning that type's page; _NavigateTo also calls
        /// each factory with null when closing the windows of other types.
        /// </summary>
        private Dictionary<String, Func<CombinedData, Object>> _GetWindowInstance;

        /// <summary>
        /// Token of the template most recently left, starting at the home token; it becomes
        /// FromToken of the next switch message.
        /// </summary>
        String mLastToken = HOME;

        /// <summary>
        /// Subscribes to the static enter and leave events of each page type, then to this
        /// instance's own events, so every page enter ends in a template-switch message and every
        /// leave updates mLastToken.
        /// </summary>
        private NavigationService()
        {
            Body1.EEnterPage += new Body1.EnterPage(Body1_EEnterPage);
            Body1.ELeavePage += new Body1.LeavePage(Body1_ELeavePage);

            List2.EEnterPage += List2_EEnterPage;
            List2.ELeavePage += List2_ELeavePage;

            List3.EEnterPage += List3_EEnterPage;
            List3.ELeavePage += List3_ELeavePage;

            List5.EEnterPage += List5_EEnterPage;
            List5.ELeavePage += List5_ELeavePage;

            Web.EEnterPage += Web_EEnterPage;
            Web.ELeavePage += Web_ELeavePage;

            Dialog.EEnterPage += Dialog_EEnterPage;
            Dialog.ELeavePage += Dialog_ELeavePage;

            AudioPlayer1.EEnterPage += AudioPlayer1_EEnterPage;
            AudioPlayer1.ELeavePage += AudioPlayer1_ELeavePage;
            // Only the two audio player types relay render-finished notifications.
            AudioPlayer1.ERenderFinished += AudioPlayer1_ERenderFinished;
            AudioPlayer2.EEnterPage += AudioPlayer2_EEnterPage;
            AudioPlayer2.ELeavePage += AudioPlayer2_ELeavePage;
            AudioPlayer2.ERenderFinished += AudioPlayer2_ERenderFinished;

            EEnterPage += NavigationService_EEnterPage;
            ELeavePage += NavigationService_ELeavePage;

            // Keys must match the winStr values passed to NavigateTo exactly, because lookups use
            // ordinal, case-sensitive Equals.
            _GetWindowInstance = new Dictionary<string, Func<CombinedData, object>>();
            _GetWindowInstance.Add("Body1", GetInstance_Body1);
            _GetWindowInstance.Add("List2", GetInstance_List2);
            _GetWindowInstance.Add("List3", GetInstance_List3);
            _GetWindowInstance.Add("List5", GetInstance_List5);
            _GetWindowInstance.Add("Web", GetInstance_Web);
            _GetWindowInstance.Add("Dialog", GetInstance_Dialog);
            _GetWindowInstance.Add("AudioPlayer1", GetInstance_AudioPlayer1);
            _GetWindowInstance.Add("AudioPlayer2", GetInstance_AudioPlayer2);
        }

        /// <summary>
        /// Relays the dialog ID unchanged; AudioPlayer2_ERenderFinished does the same, so
        /// subscribers cannot tell which player finished.
        /// </summary>
        private void AudioPlayer1_ERenderFinished(string dialogID)
        {
            if (ERenderFinished != null)
            {
                ERenderFinished.Invoke(dialogID);
            }
        }

        private void AudioPlayer2_ERenderFinished(string dialogID)
        {
            if (ERenderFinished != null)
            {
                ERenderFinished.Invoke(dialogID);
            }
        }

        /// <summary>
        /// Each GetInstance_ wrapper adapts a page type's static GetInstance to the Func signature
        /// stored in the table.
        /// </summary>
        private Object GetInstance_Body1(CombinedData combinedData)
        {
            return Body1.GetInstance(combinedData);
        }

        private Object GetInstance_List2(CombinedData combinedData)
        {
            return List2.GetInstance(combinedData);
        }

        private Object GetInstance_List3(CombinedData combinedData)
        {
            return List3.GetInstance(combinedData);
        }

        private Object GetInstance_List5(CombinedData combinedData)
        {
            return List5.GetInstance(combinedData);
        }

        private Object GetInstance_Web(CombinedData combinedData)
        {
            return Web.GetInstance(combinedData);
        }

        private Object GetInstance_Dialog(CombinedData combinedData)
        {
            return Dialog.GetInstance(combinedData);
        }

        private Object GetInstance_AudioPlayer1(CombinedData combinedData)
        {
            return AudioPlayer1.GetInstance(combinedData);
        }

        private Object GetInstance_AudioPlayer2(CombinedData combinedData)
        {
            return AudioPlayer2.GetInstance(combinedData);
        }

        /// <summary>
        /// The last window shown by _NavigateTo; OnCurrentWindow_Closed clears it when that same
        /// window closes.
        /// </summary>
        private Window _currentWindow;
        public Window GetCurrentWindow()
        {
            return _currentWindow;
        }
        
        /// <summary>
        /// Logs and returns when no window is current; otherwise it runs synchronously on the UI
        /// thread through Dispatcher.Invoke.
        /// </summary>
        public void TryToBringCurrentWindowToForground()
        {
            if (_currentWindow == null)
            {
                Logger.Instance.Info(ClassName, nameof(TryToBringCurrentWindowToForground), "Failed, as no current window found.");
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                //WPF的窗口WindowState有NoRmal、Minimized、maximized三种。
                // 如果窗口为最小化，让其还原成之前的大小窗口
                if (_currentWindow.WindowState != WindowState.Normal)
                {
                    _currentWindow.WindowState = WindowState.Normal;
                }

                _currentWindow.Activate();
            });
        }

        /// <summary>
        /// Unknown window names are ignored without logging. For a known name, Dispatcher.Invoke
        /// blocks the caller until navigation has run on the UI thread, and because keys are unique
        /// it runs at most once.
        /// </summary>
        public void NavigateTo(String winStr, object combinedData)
        {
            foreach (String key in _GetWindowInstance.Keys)
            {
                if (winStr.Equals(key))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _NavigateTo(winStr, combinedData);
                    });

                }
            }
        }

        public void _NavigateTo(String winStr, Object combinedData)
        {
            // An argument that is not a CombinedData becomes null here and reaches both the
            // data-updated event and the factory as null.
            CombinedData _combinedData = combinedData as CombinedData;
            CurWindowType = winStr;
            // The request is a refresh when the type equals PreWindowType, which this method reads
            // but does not set; otherwise it is handled as entering a new type.
            if (CurWindowType.Equals(PreWindowType))
            {
                Logger.Instance.Info(ClassName, "_NavigateTo() ", "Refresh case");
                // Subscribers update the existing page's data before the factory is asked for the
                // window. This branch has no try/catch, so its exceptions propagate back through
                // Dispatcher.Invoke to the NavigateTo caller.
                UpdateData(CurWindowType, _combinedData);
                Window window = _GetWindowInstance[winStr].Invoke(_combinedData) as Window;
                if (window != null)
                {
                    _currentWindow = window;
                    // Removing before adding keeps exactly one Closed subscription even when the
                    // same window is shown repeatedly.
                    _currentWindow.Closed -= OnCurrentWindow_Closed;
                    _currentWindow.Closed += OnCurrentWindow_Closed;

                    // Forces the window out of a minimized or maximized state before showing and
                    // focusing it.
                    window.WindowState = WindowState.Normal;
                    window.Show();
                    window.Activate();
                }
            }
            else
            {
                Logger.Instance.Info(ClassName, "_NavigateTo() ", "Enter case");
                try
                {
                    //关闭其他类型窗口
                    foreach (String key in _GetWindowInstance.Keys)
                    {
                        if (!key.Equals(winStr))
                        {
                            // Each other type's factory is called with null, and any Window it
                            // returns is closed.
                            Window win0 = _GetWindowInstance[key].Invoke(null) as Window;
                            if (win0 != null)
                            {
                                win0.Close();
                            }
                            // Stop-audio is requested for each audio player type other than the
                            // target, whether or not a window was returned; both branches make the
                            // same call.
                            if (key.Equals("AudioPlayer1"))
                            {
                                DirMgr.Instance.OnAudioStopPlayer(null, null);
                            }
                            if (key.Equals("AudioPlayer2"))
                            {
                                DirMgr.Instance.OnAudioStopPlayer(null, null);
                            }
                        }
                    }
                    // The target window is fetched only after all other types have been closed.
                    Window win = _GetWindowInstance[winStr].Invoke(_combinedData) as Window;
                    if (win != null)
                    {
                        _currentWindow = win;

                        //处理窗口可能被关闭的情况
                        _currentWindow.Closed -= OnCurrentWindow_Closed;
                        _currentWindow.Closed += OnCurrentWindow_Closed;

                        win.WindowState = WindowState.Normal;
                        win.Show();
                        win.Activate();
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged with the HResult in hex and the stack trace, then
                    // swallowed, so NavigateTo returns normally; if the failure came before the
                    // assignment, _currentWindow keeps its previous value.
                    Logger.Instance.Error(ClassName, nameof(NavigateTo), $"Error: {e.HResult.ToString("X")} Message: {e.Message}");
                    Logger.Instance.Error(ClassName, nameof(NavigateTo), $"StackTrace: {e.StackTrace}");
                }

            }

        }

        /// <summary>
        /// Clears the reference when the user closes the window, so
        /// TryToBringCurrentWindowToForground does not act on a closed window. A window that closes
        /// after another one has become current, as the web window does, leaves the reference.
        /// </summary>
        private void OnCurrentWindow_Closed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= OnCurrentWindow_Closed;
            if (_currentWindow == sender)
            {
                _currentWindow = null;
            }
        }

        /// <summary>
        /// Only List2, AudioPlayer1 and AudioPlayer2 have data-updated events, and any other type
        /// refreshes without notification. Handlers run synchronously on the calling UI thread.
        /// </summary>
        private void UpdateData(String winType, CombinedData combinedData)
        {
            if (winType.Equals("List2"))
            {
                if (EList2DataUpdated != null)
                    EList2DataUpdated.Invoke(combinedData);
                return;
            }
            if (winType.Equals("AudioPlayer1"))
            {
                if (EAudioPlayer1DataUpdated != null)
                    EAudioPlayer1DataUpdated.Invoke(combinedData);
                return;
            }
            if (winType.Equals("AudioPlayer2"))
            {
                if (EAudioPlayer2DataUpdated != null)
                    EAudioPlayer2DataUpdated.Invoke(combinedData);
                return;
            }
        }

        /// <summary>
        /// Fallback token, used as the initial last token and for any bean whose type is not
        /// recognised.
        /// </summary>
        private static readonly String HOME = "VirtualTemplate.HomePage";

        private static readonly string ClassName = typeof(NavigationService).Name;

        /// <summary>
        /// Static and public, so shared across the process; _NavigateTo sets it to each requested
        /// type before comparing it with PreWindowType.
        /// </summary>
        public static String CurWindowType = null;

        public static String PreWindowType = null;

        /// <summary>
        /// Example: after leaving a page whose bean token is A, entering a page with token B sends
        /// FromToken A and ToToken B; before any leave, FromToken is the home token.
        /// </summary>
        private void NavigationService_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            String toToken = GetTemplateToken(bean);
            Logger.Instance.Info(ClassName, "NavigationService_EEnterPage","ToToken is " + toToken);
            SwitchTemplateRequestData data = new SwitchTemplateRequestData();
            data.FromToken = mLastToken;
            data.ToToken = toToken;
            LeHomeManager.Instance.SendMessageToService_TemplateSwitch(data);
        }

        private void NavigationService_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            // Stores the left page's token, or the home token for an unknown bean type, for use in
            // the next enter message.
            String toToken = GetTemplateToken(bean);
            Logger.Instance.Info(ClassName, "NavigationService_ELeavePage", "token is " + toToken);
            mLastToken = toToken;
        }

        /// <summary>
        /// This and each page-type handler below only relay to this instance's event, so all page
        /// types share the same token tracking.
        /// </summary>
        private void List2_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void List2_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void List3_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void List3_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Body1_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Body1_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void List5_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void List5_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Web_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Web_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Dialog_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void Dialog_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void AudioPlayer1_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void AudioPlayer1_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void AudioPlayer2_EEnterPage(Object vcninfo, Object bean, Type pageType)
        {
            if (EEnterPage != null)
            {
                EEnterPage.Invoke(vcninfo, bean, pageType);
            }
        }

        private void AudioPlayer2_ELeavePage(Object vcninfo, Object bean, Type pageType)
        {
            if (ELeavePage != null)
            {
                ELeavePage.Invoke(vcninfo, bean, pageType);
            }
        }

        /// <summary>
        /// Checks the payload against each known template bean type in turn and returns its token,
        /// which may itself be null; a null payload or any other type yields HOME.
        /// </summary>
        private String GetTemplateToken(Object payload)
        {
            if (payload is XUITmpList2)
            {
                XUITmpList2 xUITmpList2 = (XUITmpList2)payload;
                return xUITmpList2.token;
            }
            if (payload is XUITmpBody1)
            {
                XUITmpBody1 xUITmpBody1 = (XUITmpBody1)payload;
                return xUITmpBody1.token;
            }
            if (payload is XUITmpList5)
            {
                XUITmpList5 xUITmpList5 = (XUITmpList5)payload;
                return xUITmpList5.token;
            }
            if (payload is XUITmpH5)
            {
                XUITmpH5 xUITmpH5 = (XUITmpH5)payload;
                return xUITmpH5.token;
            }
            if (payload is XUITmpDialog)
            {
                XUITmpDialog xUITmpDialog = (XUITmpDialog)payload;
                return xUITmpDialog.token;
            }
            if (payload is XUITmpAudioPlayer1)
            {
                XUITmpAudioPlayer1 xUITmpAudioPlayer1 = (XUITmpAudioPlayer1)payload;
                return xUITmpAudioPlayer1.token;
            }
            if (payload is XUITmpAudioPlayer2)
            {
                XUITmpAudioPlayer2 xUITmpAudioPlayer2 = (XUITmpAudioPlayer2)payload;
                return xUITmpAudioPlayer2.token;
            }
            if (payload is XUITmpList3)
            {   
                XUITmpList3 xUITmpList3 = (XUITmpList3)payload; 
                return xUITmpList3.token;
            }
            return HOME;
        }
    }
}
