/*
 * Turns Windows 11 airplane mode on or off by opening the Settings airplane page and operating its
 * toggle switch through UI Automation, and returns a result code with a localized spoken reply.
 * ToggleAirplaneResponse subscribes a local handler to foreground-window changes, launches
 * ms-settings-airplanemode: and blocks until the handler accepts a window or three seconds pass.
 * It then searches every descendant of that window for the switch and presses it only when the
 * switch's state differs from the request. The window is recognized by class name, so no localized
 * title is loaded.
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
using System.Threading;
using System.Threading.Tasks;
using Windows.System;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public static class AirplaneModeWindows11
    {
        private static readonly string ClassName = nameof(AirplaneModeWindows11);

        private const int TIMEOUT = 3;

        /// <summary>
        /// Built once at type initialization; it matches the Settings toggle switch by its
        /// automation id.
        /// </summary>
        private static readonly IUIAutomationCondition conditionAirplaneButton = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, AirplaneModeAutomationId);

        /// <summary>
        /// SystemSettings_Radio_IsAirplaneModeEnabled_SettingsApp_ToggleSwitch
        /// </summary>
        private const string AirplaneModeAutomationId = "SystemSettings_Radio_IsAirplaneModeEnabled_SettingsApp_ToggleSwitch";

        /// <summary>
        /// Fails with a reason string when the window, element, switch or toggle pattern is
        /// unreachable, and otherwise succeeds with an already-in-state or changed reply. The
        /// calling thread can block for about six seconds: three waiting for the window and three
        /// searching.
        /// </summary>
        public async static Task<Tuple<ProcessResult, string>> ToggleAirplaneResponse(bool requestedState)
        {
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane Mode Windows11 Entry");

            // Captured by the handler and set only on a match, so a zero value after the wait
            // means no accepted window was seen.
            nint hwndAirplaneSettings = IntPtr.Zero;

            ManualResetEvent airplaneSettingWindowIsForeground = new ManualResetEvent(false);

            // Subscribed before launching so that a window raised immediately is still observed.
            WindowManager.Instance.ForegroundWindowChanged += ForegroundWindowChanged;

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Opening airplane setting window...");

            // Open Airplane setting window
            bool success = await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:", UriKind.Absolute));

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"...launched?: {success}...");

            // The wait result is ignored, and success is judged from the handle below.
            airplaneSettingWindowIsForeground.WaitOne(TimeSpan.FromSeconds(3));
            // Covers the timeout path; a matching handler has already unsubscribed itself.
            WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChanged;

            if (hwndAirplaneSettings == IntPtr.Zero)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"...unable to find airplane setting window!");

                // return Localized string: sorry, I wasn't able to get at the airplane setting window
                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_NetworkWindowNotAvailable);
            }
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"...airplane setting window opened");

            IUIAutomationElement windows = null;
            try
            {
                // If this call throws, for example for a window that has since closed, the method
                // returns the generic error reply, and it does the same for a null result.
                windows = UIAHelper.Automation.ElementFromHandle(hwndAirplaneSettings);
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
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Process Id for the Airplane settings Window :" + windows.CurrentProcessId.ToString());

            // The first search runs before the timer starts, so the loop runs only after a miss.
            // Descendants scope searches the whole subtree, not only the direct children that the
            // Windows 10 route searches.
            IUIAutomationElement airplaneButton = windows.FindFirst(TreeScope.TreeScope_Descendants, conditionAirplaneButton);

            Stopwatch elapsedTimer = new Stopwatch();
            elapsedTimer.Start();
            // Retries back to back, with no pause, until the switch appears or TIMEOUT seconds
            // pass.
            while (airplaneButton == null && (elapsedTimer.Elapsed.TotalSeconds < TIMEOUT))
            {
                airplaneButton = windows.FindFirst(TreeScope.TreeScope_Descendants, conditionAirplaneButton);
            }
            elapsedTimer.Stop();

            if (airplaneButton == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to find the airplane mode button!");

                // return Localized string: sorry, I wasn't able to get at the airplane mode button
                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_ButtonNotAvailable);
            }

            // Check if airplane mode is currently on/off
            IUIAutomationTogglePattern tp = (IUIAutomationTogglePattern)airplaneButton.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);

            // Without this pattern the current state can't be read, so the switch is reported
            // unavailable.
            if (tp == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Unable to find airplane button Toggle pattern!");

                // return Localized string: sorry, I wasn't able to get at the airplane mode button
                return new Tuple<ProcessResult, string>(ProcessResult.Failure, SpeechStrings.AirplaneMode_ButtonNotAvailable);
            }

            ToggleState state = tp.CurrentToggleState;

            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), "Current Toggle Status: " + state);

            // Example: requesting off while the state is Off returns AlreadyDisabled without
            // touching the switch, while requesting off while the state is On presses it and
            // replies Disabled. An Indeterminate state matches neither check, so the switch is
            // pressed.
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

            // The reply follows the request; the switch state is not read again after pressing.
            if (requestedState)
            {
                return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.AirplaneMode_Enabled);
            }

            return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.AirplaneMode_Disabled);

            // Accepts the first foreground window whose class name is applicationframewindow,
            // ignoring case, without checking its title.
            void ForegroundWindowChanged(object sender, IntPtr foregroundHwnd)
            {
                Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane mode ForegroundWindowChanged handler, foregroundHwnd={foregroundHwnd}.");
                try
                {
                    WindowWrapper w = WindowManager.Instance.GetWindow(foregroundHwnd);

                    Logger.Instance.Debug(ClassName, nameof(ToggleAirplaneResponse), $"WindowClassName: " + w?.WindowClassName);

                    if ((w == null || !(w.WindowClassName.Equals("applicationframewindow", StringComparison.InvariantCultureIgnoreCase))))
                    {
                        Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane settings ForegroundWindowChanged handler: not the desired window, continuing to wait...");

                        return;
                    }

                    // This is it, remove the event, save the hwnd
                    WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChanged;
                    // Unsubscribing just before this keeps later foreground changes from replacing
                    // the handle.
                    hwndAirplaneSettings = foregroundHwnd;

                    // Wakes the WaitOne in the method.
                    airplaneSettingWindowIsForeground.Set();
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed so the event raiser is unaffected, and the
                    // method then waits out its timeout.
                    Logger.Instance.Error(ClassName, nameof(ToggleAirplaneResponse), $"Exception in Airplane mode ForegroundWindowChanged handler!", ex);
                }
            }
        }
    }
}
