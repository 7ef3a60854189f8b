/*
 * Turns Windows 10 airplane mode on or off by driving the network flyout through UI Automation,
 * and returns a result code with a localized spoken reply. ToggleAirplaneResponse loads the
 * localized window title and subscribes a local handler to foreground-window changes. It then
 * launches ms-availablenetworks: and blocks until the handler recognizes the window or three
 * seconds pass. Next it searches that window's direct children for the airplane button, reads its
 * toggle state and presses it only when the state differs from the request. The handler and the
 * method share the window handle and the wait event through closure capture.
 */
using Interop.UIAutomationClient;
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Evritra.Voice.Localization.Skills;
using Evritra.Voice.Localization.UIAutomation;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Windows.System;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public static class AirplaneMode
    {
        private static readonly string ClassName = nameof(AirplaneMode);

        /// <summary>
        /// Seconds the button search loop keeps retrying; the window wait uses its own literal
        /// three seconds.
        /// </summary>
        private const int TIMEOUT = 3;

        /// <summary>
        /// Built once when the class initializes and reused for every search; it matches the
        /// element whose automation id equals AirplaneModeAutomationId, which as a const is already
        /// set at that point.
        /// </summary>
        private static readonly IUIAutomationCondition conditionAirplaneButton = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, AirplaneModeAutomationId);

        private static CultureInfo _currentCulture = null;
        private static CultureInfo CurrentCulture 
        {
            get
            {
                return _currentCulture;
            }
            // == compares references here because CultureInfo does not overload it, so a different
            // instance for the same language still reloads the strings.
            set
            {
                // If the new culture is the same as the current culture, no need to update anything
                if (value == _currentCulture)
                {
                    return;
                }

                _currentCulture = value;

                // Update all resource strings for the new language
                InitializeUsingOSLanguage();
            }
        }

        /// <summary>
        /// Microsoft.QuickAction.AirplaneMode
        /// </summary>
        private const string AirplaneModeAutomationId = "Microsoft.QuickAction.AirplaneMode";

        /// <summary>
        /// Localized title that the foreground handler compares window text against; it is null
        /// until InitializeUsingOSLanguage runs, and a null value never matches.
        /// </summary>
        private static string NetworkConnectionsName;

        private static void InitializeUsingOSLanguage()
        {
            NetworkConnectionsName = Localization.UIAutomation.Taskbar.ResourceManager.GetString("NetworkConnections", CurrentCulture);           
        }

        /// <summary>
        /// Returns Failure with a reason string when the window, element, button or toggle pattern
        /// can't be reached, and otherwise Success with an already-in-state or changed reply. The
        /// calling thread can block for about six seconds: three waiting for the window and three
        /// searching for the button.
        /// </summary>
        public async static Task<Tuple<ProcessResult, string>> ToggleAirplaneResponse(bool requestedState)
        {
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane Mode Entry");

            // Assigned on every call, so a change of OS language between calls refreshes
            // NetworkConnectionsName before the handler needs it.
            CurrentCulture = GetAppLang.GetOSLanguage();
            
            nint hwndNetworkConnections = IntPtr.Zero;
            ManualResetEvent networkWindowIsForeground = new ManualResetEvent(false);

            // Subscribing before the launch means a window raised right away is still observed.
            WindowManager.Instance.ForegroundWindowChanged += ForegroundWindowChanged;

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Opening network connections window...");

            // Open network connections window
            bool success = await Launcher.LaunchUriAsync(new Uri("ms-availablenetworks:", UriKind.Absolute));

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"...launched?: {success}...");

            // The wait result is ignored, and whether the handler fired is judged from the handle
            // instead. Example: if the window never appears, the handle is still zero after three
            // seconds and the method returns NetworkWindowNotAvailable.
            networkWindowIsForeground.WaitOne(TimeSpan.FromSeconds(3));
            // Covers the timeout path; on a match the handler has already removed itself.
            WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChanged;

            if (hwndNetworkConnections == IntPtr.Zero)
            {
                // Could not find window, failure
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"...unable to find network connections window!");

                // return Localized string: sorry, I wasn't able to get at the Windows Network Settings to Change Airplane Mode Setting
                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_NetworkWindowNotAvailable);
            }
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"...network connections window opened");

            IUIAutomationElement windows = null;
            try
            {
                // If this call throws, for example because the window has closed since it was
                // seen, the method returns the generic error reply, and it does the same for a
                // null result.
                windows = UIAHelper.Automation.ElementFromHandle(hwndNetworkConnections);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Exception getting automation element: " + ex.Message);

                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.ErrorResponse);
            }

            if (windows == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to get automation element from handle");

                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.ErrorResponse);
            }
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Process Id for the Network Connections Window :" + windows.CurrentProcessId.ToString());

            // Retries FindFirst back to back, with no pause and among direct children only, until
            // the button appears or TIMEOUT seconds elapse; a hit on the first try exits at once.
            IUIAutomationElement airplaneButton = null;
            Stopwatch findTimer = new Stopwatch();
            findTimer.Start();
            while (airplaneButton == null && (findTimer.Elapsed.TotalSeconds < TIMEOUT))
            {
                airplaneButton = windows.FindFirst(TreeScope.TreeScope_Children, conditionAirplaneButton);
            }
            findTimer.Stop();

            if (airplaneButton == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to find the airplane mode button!");

                // return Localized string: sorry, I wasn't able to get at the airplane mode button
                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_ButtonNotAvailable);
            }

            // Check if airplane mode is currently on/off
            IUIAutomationTogglePattern tp = (IUIAutomationTogglePattern)airplaneButton.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);

            // The toggle state is needed to decide whether to act, so a button without this
            // pattern is reported unavailable.
            if (tp == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to find airplane button Toggle pattern!");

                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_ButtonNotAvailable);
            }

            // Example: requestedState true with state On returns AlreadyEnabled without touching
            // the button, while requestedState true with state Off falls through and presses it.
            // An Indeterminate state matches neither early return, so the button is pressed.
            ToggleState state = tp.CurrentToggleState;

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Current Toggle Status: " + state);

            if (!requestedState && state == ToggleState.ToggleState_Off)
            {
                Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Requested off and already off. Do nothing.");
                return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.AirplaneMode_AlreadyDisabled);
            }
            else if (requestedState && state == ToggleState.ToggleState_On)
            {
                Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Requested on and already on. Do nothing.");
                return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.AirplaneMode_AlreadyEnabled);
            }

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Toggling airplane mode ");

            // Invoke is tried first, and the toggle pattern already obtained is the fallback.
            IUIAutomationInvokePattern invokePattern = (IUIAutomationInvokePattern)airplaneButton.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);

            if (invokePattern != null)
            {
                invokePattern.Invoke();
            }
            else if (tp != null)
            {
                tp.Toggle();
            }
            else
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to find airplane button Invoke pattern!");

                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.ErrorResponse);
            }

            // The reply follows the request; the toggle state is not read again after pressing.
            if (requestedState)
            {
                return new Tuple<ProcessResult , string>(ProcessResult.Success, SpeechStrings.AirplaneMode_Enabled);
            }

            return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.AirplaneMode_Disabled);

            // Runs on each foreground change while subscribed. It accepts only a window whose text
            // equals the localized network connections title, ignoring case under the invariant
            // culture.
            void ForegroundWindowChanged(object sender, IntPtr foregroundHwnd)
            {
                Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane mode ForegroundWindowChanged handler, foregroundHwnd={foregroundHwnd}.");

                try
                {
                    // A window unknown to WindowManager, or one whose text can't be read, ends up
                    // with empty text and is rejected.
                    WindowWrapper w = WindowManager.Instance.GetWindow(foregroundHwnd);
                    string WindowText = string.Empty;
                    if (w != null && !w.TryGetWindowText(out WindowText))
                    {
                        WindowText = string.Empty;
                    }

                    if ((w == null || string.IsNullOrEmpty(WindowText) || !(WindowText.Equals(NetworkConnectionsName, StringComparison.InvariantCultureIgnoreCase))))
                    {
                        Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane mode ForegroundWindowChanged handler: not the desired window, continuing to wait...");
                        Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"w.WindowClassName=" + w?.WindowClassName + ", w.WindowText=" + WindowText + ".");
                        return;
                    }

                    // This is it, remove the event, save the hwnd
                    WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChanged;
                    // Unsubscribing just before this keeps later foreground changes from
                    // overwriting the captured handle.
                    hwndNetworkConnections = foregroundHwnd;
                    // Wakes the WaitOne in the method, which then continues with the captured
                    // handle.
                    networkWindowIsForeground.Set();
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed so they don't reach the event's raiser,
                    // and the method then waits out its timeout.
                    Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Exception in Airplane mode ForegroundWindowChanged handler!", ex);
                }
            }
        }


    }
}
