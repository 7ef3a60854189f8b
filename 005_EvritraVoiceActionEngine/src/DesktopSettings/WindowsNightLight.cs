/*
 * Turns Windows night light on or off by opening its Settings page and invoking the manual on or
 * off button through UI Automation. SetNightLight subscribes a foreground-window handler, launches
 * the settings URI through the shell and blocks up to eight seconds until the handler sees a
 * window whose app user model id matches the Settings app. The handler stores that window in a
 * static field and signals a static event. The method then looks for the on and off buttons,
 * retrying briefly while neither is present, and reports the outcome as a SetNightLightResult
 * value.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Microsoft.Win32;
using System;
using System.Threading;
using static Evritra.Voice.ActionEngine.DesktopSettings.WindowsNightLight;
using Interop.UIAutomationClient;
using System.Diagnostics;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public static class WindowsNightLight
    {
        /// <summary>
        /// Unknown is only the starting value before the first attempt; the Already... values mean
        /// no button was invoked.
        /// </summary>
        public enum SetNightLightResult
        {
            Unknown,
            Success,

            AlreadyEnabled,
            AlreadyDisabled,

            UnableToFindSettingsWindow,
            UnableToFindEnableButton,
            UnableToFindDisableButton,
            UnableToInvokeEnableButton,
            UnableToInvokeDisableButton,
        }

        private static readonly String ClassName = "WindowsNightLight";
        private const String WindowsSettingsAUMID = "windows.immersivecontrolpanel_cw5n1h2txyewy!microsoft.windows.immersivecontrolpanel";
        private const String NightLightOffButtonAutomationId = "SystemSettings_Display_BlueLight_ManualToggleOff_Button";
        private const String NightLightOnButtonAutomationId = "SystemSettings_Display_BlueLight_ManualToggleOn_Button";

        private static readonly IUIAutomationCondition conditionAutomationIdNightLightOff = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, NightLightOffButtonAutomationId);
        private static readonly IUIAutomationCondition conditionAutomationIdNightLightOn = UIAHelper.Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, NightLightOnButtonAutomationId);
        private static readonly IUIAutomationCondition DisableButtonCondition = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionButton, conditionAutomationIdNightLightOff);
        private static readonly IUIAutomationCondition EnableButtonCondition = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionButton, conditionAutomationIdNightLightOn);

        /// <summary>
        /// Static state shared by every call: cleared at the start of SetNightLight and written by
        /// the foreground handler.
        /// </summary>
        private static WindowWrapper? SettingsWindowWrapper = null;
        /// <summary>
        /// Auto-reset, so a successful WaitOne also clears the signal.
        /// </summary>
        private static readonly AutoResetEvent SettingsWindowOpenEvent = new AutoResetEvent(false);

        public static SetNightLightResult SetNightLight(Boolean enable)
        {
            SettingsWindowWrapper = null;
            SettingsWindowOpenEvent.Reset();

            WindowManager.Instance.ForegroundWindowChanged += ForegroundWindowChangedHandler;
            Process.Start(new ProcessStartInfo("ms-settings:nightlight") { UseShellExecute = true });

            // On timeout the handler is removed here, since it removes itself only after a match.
            if (!SettingsWindowOpenEvent.WaitOne(TimeSpan.FromSeconds(8)))
            {
                Logger.Instance.Error(ClassName, nameof(SetNightLight), "Timed out waiting for Settings window to get focus");
                WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChangedHandler;
                return SetNightLightResult.UnableToFindSettingsWindow;
            }

            WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChangedHandler;

            // The wrapper is set at this point because the event is signalled only after the
            // handler stores it.
            var settingsWindow = UIAHelper.Automation.ElementFromHandle(SettingsWindowWrapper!.WindowHandle);

            // Finds both buttons on each attempt. When only the opposite button is found, night
            // light is taken to be already in the requested state. When neither is found, the page
            // may not have loaded yet, and the caller retries. Otherwise the matching button is
            // clicked through its invoke pattern, and a missing pattern is reported as unable to
            // invoke.
            Func<SetNightLightResult> tryToInvokeButton = () =>
            {
                var enableButton = settingsWindow.FindFirst(TreeScope.TreeScope_Subtree, EnableButtonCondition);
                var disableButton = settingsWindow.FindFirst(TreeScope.TreeScope_Subtree, DisableButtonCondition);

                if (enable)
                {
                    if (enableButton == null && disableButton == null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Unable to find Enable button");
                        return SetNightLightResult.UnableToFindEnableButton;
                    }
                    else if (enableButton == null && disableButton != null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Already enabled");
                        return SetNightLightResult.AlreadyEnabled;
                    }

                    var pInvoke = (IUIAutomationInvokePattern)enableButton.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
                    if (pInvoke == null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Unable to invoke Enable button");
                        return SetNightLightResult.UnableToInvokeEnableButton;
                    }

                    pInvoke.Invoke();
                    Logger.Instance.Info(ClassName, nameof(SetNightLight), $"NightLight mode enabled");
                    return SetNightLightResult.Success;
                }
                else
                {
                    if (disableButton == null && enableButton == null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Unable to find Disable button");
                        return SetNightLightResult.UnableToFindDisableButton;
                    }
                    else if (disableButton == null && enableButton != null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Already disabled");
                        return SetNightLightResult.AlreadyDisabled;
                    }

                    var pInvoke = (IUIAutomationInvokePattern)disableButton.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
                    if (pInvoke == null)
                    {
                        Logger.Instance.Error(ClassName, nameof(SetNightLight), "Unable to invoke Disable button");
                        return SetNightLightResult.UnableToInvokeDisableButton;
                    }

                    pInvoke.Invoke();
                    Logger.Instance.Info(ClassName, nameof(SetNightLight), $"NightLight mode disabled");
                    return SetNightLightResult.Success;
                }
            };

            if (settingsWindow == null)
            {
                Logger.Instance.Error(ClassName, nameof(SetNightLight), $"Unable to find Settings window");
                return SetNightLightResult.UnableToFindSettingsWindow;
            }

            SetNightLightResult result = SetNightLightResult.Unknown;

            // Only the two not-found results are retried. tries starts at 10 and is decremented
            // before each test, so the loop runs with 9 down to 0: at most ten attempts, with a
            // 100 ms sleep after each miss, about one second in all. The last attempt's result is
            // returned.
            var tries = 10;
            while (--tries >= 0)
            {
                result = tryToInvokeButton();

                if (result != SetNightLightResult.UnableToFindDisableButton && result != SetNightLightResult.UnableToFindEnableButton)
                {
                    break;
                }
                Logger.Instance.Debug(ClassName, nameof(SetNightLight), $"Unable to find button but going to sleep and try again...");
                Thread.Sleep(100);
            }
            return result;
        }

        private static void ForegroundWindowChangedHandler(object? sender, IntPtr hwnd)
        {
            var wrapper = WindowManager.Instance.GetWindow(hwnd);
            // The comparison is ordinal and case-sensitive. A null wrapper or id yields null,
            // which does not equal true, so such windows are skipped.
            if (wrapper?.AppUserModeId?.Equals(WindowsSettingsAUMID) == true)
            {
                Logger.Instance.Debug(ClassName, nameof(ForegroundWindowChangedHandler), "Determined it is Windows Settings!");
                WindowManager.Instance.ForegroundWindowChanged -= ForegroundWindowChangedHandler;

                SettingsWindowWrapper = wrapper;
                SettingsWindowOpenEvent.Set();
                return;
            }

            Logger.Instance.Info(ClassName, nameof(ForegroundWindowChangedHandler), "Looking for Windows Settings, not it");
        }
    }
}
