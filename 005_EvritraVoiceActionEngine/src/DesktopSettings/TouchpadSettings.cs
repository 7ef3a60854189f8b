/*
 * Turns the touchpad on or off by opening the Windows touchpad settings page and driving its
 * toggle switch through UI Automation. A temporary foreground-window handler, subscribed before
 * the page is launched, captures the handle of the first foreground window with the application
 * frame window class; the method waits up to three seconds for it. From that window it finds the
 * switch by automation id, selecting the touchpad list item first when the switch is not yet
 * shown. It then toggles only if the current state differs from the one requested. The result
 * pairs a success flag with a localized speech string for the reply.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.Localization.Skills;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Interop.UIAutomationClient;
using Windows.System;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public static class TouchpadSettings
    {
        /// <summary>
        /// Automation ids of the enable switch, and of the touchpad list item that is selected when
        /// the switch is not found.
        /// </summary>
        private const String TouchpadButtonAutomationId = "SystemSettings_Input_Touch_EnableTouchPad_ToggleSwitch";
        private const String TouchpadListItemAutomationId = "SettingsPageDevicesTouchpad";

        private static readonly String ClassName = "TouchpadSettings";
        /// <summary>
        /// Conditions are built once, when the class is first used, and shared by every call.
        /// </summary>
        private static readonly IUIAutomationCondition conditionTouchpadButton = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, TouchpadButtonAutomationId);
        private static readonly IUIAutomationCondition conditionTouchpadListItem = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, TouchpadListItemAutomationId);

        /// <summary>
        /// Item1 is true when the touchpad ends in the requested state, including when it was
        /// already there. It is false whenever the window or a control can't be found, and no
        /// toggle happens on those paths. Item2 is the speech text to say.
        /// </summary>
        public static async Task<Tuple<Boolean, String?>> ToggleTouchpadResponse(Boolean requestedState)
        {
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Touchpad setting Entry");

            IntPtr hwndTouchSettings = IntPtr.Zero;
            ManualResetEvent touchpadSettingsWindowIsForeground = new ManualResetEvent(false);

            EventHandler<IntPtr>? foregroundWindowChangedHandler = null;
            // The handler is declared first and assigned afterwards so the lambda can refer to
            // itself to unsubscribe. It ignores windows that are null or not of class
            // applicationframewindow (compared case-insensitively). On a match it unsubscribes,
            // stores the handle in the captured local and signals the event the method waits on.
            foregroundWindowChangedHandler = (object? sender, IntPtr foregroundHwnd) =>
            {
                Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Touchpad settings ForegroundWindowChanged handler");
                try
                {
                    var window = WindowManager.Instance.GetWindow(foregroundHwnd);
                    Logger.Instance.Debug(ClassName, nameof(ToggleTouchpadResponse), $"WindowClassName: {window?.WindowClassName}");
                    if ((window == null) || !window.WindowClassName.Equals("applicationframewindow", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Touchpad settings ForegroundWindowChanged handler: not the desired window, continuing to wait...");
                        return;
                    }

                    WindowManager.Instance.ForegroundWindowChanged -= foregroundWindowChangedHandler;
                    hwndTouchSettings = foregroundHwnd;
                    touchpadSettingsWindowIsForeground.Set();
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Exception in Touchpad settings ForegroundWindowChanged handler!", e);
                }
            };

            // Subscribing before the launch ensures the foreground change caused by the launch is
            // not missed.
            WindowManager.Instance.ForegroundWindowChanged += foregroundWindowChangedHandler;
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Opening Touchpad settings window...");
            Boolean result = await Launcher.LaunchUriAsync(new Uri("ms-settings:devices-touchpad", UriKind.Absolute));
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), $"...launched?: {result}...");
            // The wait result is not checked; a timeout is detected instead by the handle still
            // being IntPtr.Zero below. Unsubscribing again covers the case where no matching
            // window appeared, and removing a handler that is already gone has no effect.
            touchpadSettingsWindowIsForeground.WaitOne(TimeSpan.FromSeconds(3));
            WindowManager.Instance.ForegroundWindowChanged -= foregroundWindowChangedHandler;

            if (hwndTouchSettings == IntPtr.Zero)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "...unable to find Touchpad settings window!");
                return new Tuple<bool, string?>(false, SpeechStrings.Touchpad_SettingsWindowNotAvailable);
            }
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "...mouse & touchpad window opened");

            IUIAutomationElement? uiSettings = null;

            try
            {
                uiSettings = UIAHelper.Automation.ElementFromHandle(hwndTouchSettings);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), $"Exception getting automation element: {e.Message}");
                return new Tuple<bool, string?>(false, SpeechStrings.ErrorResponse);
            }

            if (uiSettings == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Unable to get automation element from handle");
                return new Tuple<bool, string?>(false, SpeechStrings.ErrorResponse);
            }

            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Process Id for the Touchpad settings Window :" + uiSettings.CurrentProcessId);
            IUIAutomationElement? cButton = uiSettings.FindFirst(TreeScope.TreeScope_Subtree, conditionTouchpadButton);
            // When the switch is not present yet, the touchpad list item is selected to bring up
            // the touchpad page, and the 100 ms delay gives it time to appear.
            if (cButton == null)
            {
                var li = uiSettings.FindFirst(TreeScope.TreeScope_Subtree, conditionTouchpadListItem);
                if (li == null)
                {
                    Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Unable to find the touchpad listitem!");
                    return new Tuple<bool, string?>(false, SpeechStrings.Touchpad_ButtonNotAvailable);
                }
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), $"CurrentName: {li.CurrentName}");
                var sip = (IUIAutomationSelectionItemPattern)li.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);
                if (sip == null)
                {
                    Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Unable to find touchpad selectionitem pattern!");
                    return new Tuple<bool, string?>(false, SpeechStrings.Touchpad_ButtonNotAvailable);
                }
                sip.Select();
                await Task.Delay(100);
            }

            var sw = new Stopwatch();
            sw.Start();
            // Searches repeatedly, with no pause, until the switch is found or three seconds pass.
            // When the switch was found on the first try, the loop does not run.
            while (cButton == null && sw.Elapsed.TotalSeconds < 3)
            {
                cButton = uiSettings.FindFirst(TreeScope.TreeScope_Subtree, conditionTouchpadButton);
            }
            sw.Stop();
            if (cButton == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Unable to find the touchpad button!");
                return new Tuple<bool, string?>(false, SpeechStrings.Touchpad_ButtonNotAvailable);
            }

            var patternToggle = (IUIAutomationTogglePattern)cButton.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);
            if (patternToggle == null)
            {
                Logger.Instance.Error(ClassName, nameof(ToggleTouchpadResponse), "Unable to find touchpad button Toggle pattern!");
                return new Tuple<bool, string?>(false, SpeechStrings.Touchpad_ButtonNotAvailable);
            }

            var toggleState = patternToggle.CurrentToggleState;
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), $"Current Toggle Status: {toggleState}");
            // Only a state equal to the request short-circuits. Any other state leads to a single
            // Toggle call: Off when On is requested, On when Off is requested, or indeterminate.
            if (requestedState == false && toggleState == ToggleState.ToggleState_Off)
            {
                Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Requested off and already off. Do nothing.");
                return new Tuple<bool, string?>(true, SpeechStrings.Touchpad_AlreadyDisabled);
            }
            if (requestedState == true && toggleState == ToggleState.ToggleState_On)
            {

                Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Requested on and already on. Do nothing.");
                return new Tuple<bool, string?>(true, SpeechStrings.Touchpad_AlreadyEnabled);
            }
            Logger.Instance.Info(ClassName, nameof(ToggleTouchpadResponse), "Toggling touchpad mode ");
            patternToggle.Toggle();
            // The reply is picked from the requested state; the toggle state is not read again
            // after Toggle.
            if (requestedState)
            {
                return new Tuple<bool, string?>(true, SpeechStrings.Touchpad_Enabled);
            }
            return new Tuple<bool, string?>(true, SpeechStrings.Touchpad_Disabled);
        }
    }
}
