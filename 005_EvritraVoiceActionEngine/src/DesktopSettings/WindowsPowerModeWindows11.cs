/*
 * Singleton that sets the Windows 11 power mode by scripting the Settings app. SetPowerMode opens
 * the power settings page through the ms-settings-power: URI, waits up to three seconds for an
 * application frame window to come to the foreground, and passes that handle to the UI Automation
 * helpers in the other part of the class. A BatterySaver request turns battery saver on when
 * running on battery, but on AC power it is lowered to BetterBattery. Any other mode first turns
 * battery saver off if that is the current mode, then selects the mode in the combo box. The
 * battery saver group condition depends on the OS culture and is rebuilt whenever the culture
 * changes.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.Common.NativeHelper;
using Evritra.Voice.Localization;
using Evritra.Voice.Localization.Enums;
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Windows.System;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public partial class WindowsPowerModeWindows11
    {
        /// <summary>
        /// Used as the class argument in every log call of both parts of this class.
        /// </summary>
        private static readonly string ClassName = "WindowsPowerModeWindows11";

        #region constants
        /// <summary>
        /// Fixed automation ids of controls on the power settings page; matching by id does not
        /// depend on the display language.
        /// </summary>
        private const string PowerModeAutomationId = "SystemSettings_BatterySaver_LandingPage_PowerMode_ComboBox";
        private const string BatterySaverAutomationId = "SystemSettings_BatterySaver_LandingPage_OverrideControl2_Button";
        /// <summary>
        /// Built once when the type is initialized and shared by every call.
        /// </summary>
        private static readonly Interop.UIAutomationClient.IUIAutomationCondition conditionPowerModeButton =
                  UIAHelper.Automation.CreatePropertyCondition(
                  Interop.UIAutomationClient.UIA_PropertyIds.UIA_AutomationIdPropertyId, PowerModeAutomationId);

        private static readonly Interop.UIAutomationClient.IUIAutomationCondition conditionBatterySaverButton =
                  UIAHelper.Automation.CreatePropertyCondition(
                  Interop.UIAutomationClient.UIA_PropertyIds.UIA_AutomationIdPropertyId, BatterySaverAutomationId);

        /// <summary>
        /// Null until CurrentCulture is first assigned a new value, which SetPowerModeSaverMode
        /// does before it searches.
        /// </summary>
        Interop.UIAutomationClient.IUIAutomationCondition batterySaverGroupCondition;
        #endregion


        #region privates
        /// <summary>
        /// Replaced on each culture change; it looks up localized strings keyed by the
        /// PerformanceMode type.
        /// </summary>
        ResourceManager AutomationResource = null;
        private CultureInfo _currentCulture;
        /// <summary>
        /// The setter rebuilds the group condition only on change; == on CultureInfo compares
        /// references, so only reassigning the same instance skips the rebuild.
        /// </summary>
        private CultureInfo CurrentCulture
        {
            get
            {
                return _currentCulture;
            }
            set
            {
                if (value == _currentCulture)
                {
                    return;
                }
                _currentCulture = value;
                InitializeUsingOSLanguage();
            }
        }
        /// <summary>
        /// Builds the battery saver group condition: a case-insensitive match on the localized
        /// group name, combined with the group control type.
        /// </summary>
        private void InitializeUsingOSLanguage()
        {
            AutomationResource = new ResourceManager(typeof(Evritra.Voice.Localization.Enums.PerformanceMode));

            var coBatterySaverGroup = UIAHelper.Automation.CreatePropertyConditionEx(Interop.UIAutomationClient.UIA_PropertyIds.UIA_NamePropertyId,
                AutomationResource.GetString("BatterySaverGroup", CurrentCulture),
                Interop.UIAutomationClient.PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            batterySaverGroupCondition = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionGroup, coBatterySaverGroup);

        }
        #endregion

        #region singleton
        /// <summary>
        /// A private constructor forces every caller through Instance.
        /// </summary>
        private WindowsPowerModeWindows11() { }

        private static WindowsPowerModeWindows11 _instance;
        /// <summary>
        /// Double-checked locking: the outer null test avoids the lock once the instance exists,
        /// and the inner test stops two threads that both passed the outer test from each creating
        /// one.
        /// </summary>
        public static WindowsPowerModeWindows11 Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new WindowsPowerModeWindows11();
                        }
                    }
                }
                return _instance;
            }
        }
        private static readonly object _sLock = new object();
        #endregion

        /// <summary>
        /// Set power mode in Windows 11(and later)
        /// </summary>
        /// <param name="requestMode"></param>
        /// <returns></returns>
        public async Task<bool> SetPowerMode(PerformanceMode requestMode)
        {
            // Every failure path, including exceptions, returns false instead of throwing.
            try
            {
                Logger.Instance.Info(ClassName, "SetPowerModeWithoutSaverMode", $"Power Mode to {requestMode} on Windows11 Entry");
                // Battery saver is a separate toggle on this page, not an item in the combo box,
                // so it takes its own path.
                if (requestMode == PerformanceMode.BatterySaver)
                {
                    // On AC power, battery saver is replaced by BetterBattery, and the request
                    // falls through to the normal combo box path below.
                    if (WindowsPowerStatus.ACPowerPluggedIn())
                    {
                        Logger.Instance.Info(ClassName, "SetPowerMode", "Can't set SaverMode in AC pluggedin status, so set BatterBattery instead");
                        requestMode = PerformanceMode.BetterBattery;
                    }
                    else
                    {
                        // On battery, the page is opened and the saver toggle is invoked directly;
                        // no other mode is changed.
                        var hwndPowerBatterySettingWindow1 = await TryLaunchPowerBatterySettingWindow();
                        if (hwndPowerBatterySettingWindow1 == IntPtr.Zero)
                        {
                            Logger.Instance.Error(ClassName, "SetPowerMode", "...unable to find power & battery setting window!");
                            return false;
                        }

                        return await SetPowerModeSaverMode(true, hwndPowerBatterySettingWindow1);
                    }
                }

                // Every other mode, including a BatterySaver request lowered above, opens the page
                // here.
                var hwndPowerBatterySettingWindow = await TryLaunchPowerBatterySettingWindow();
                if (hwndPowerBatterySettingWindow == IntPtr.Zero)
                {
                    Logger.Instance.Error(ClassName, "SetPowerMode", "...unable to find power & battery setting window!");
                    return false;
                }

                //W11 needs to turn off BatterySaver first
                PerformanceMode? previousMode = WindowsPowerModeController.Instance.GetPowerManagementMode();
                // A null current mode does not equal BatterySaver, so the saver-off step is
                // skipped.
                if (previousMode == PerformanceMode.BatterySaver)
                {
                    Logger.Instance.Info(ClassName, "SetPowerMode", "...Windows 11 must turn batter saver off first.");
                    // If battery saver cannot be turned off, the mode is not changed at all.
                    if(await SetPowerModeSaverMode(false, hwndPowerBatterySettingWindow) == false)
                    {
                        Logger.Instance.Error(ClassName, "SetPowerMode", "...unable to turn off Battery saver.!");
                        return false;
                    }
                    // Gives the page time to update after the toggle before the combo box is used.
                    await Task.Delay(200);
                }

                // Uses the same window handle, so the page is not opened a second time.
                return await SetPowerModeWithoutSaverMode(requestMode, hwndPowerBatterySettingWindow);
            }
            catch (Exception ex)
            {
                // Catches anything the awaited steps throw and reports it as false.
                Logger.Instance.Error(ClassName, "SetPowerMode", "Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Try find the power setting window and move it to foreground.
        /// Returns a handle to the window which can be used later.
        /// </summary>
        /// <returns></returns>
        private async Task<IntPtr> TryLaunchPowerBatterySettingWindow()
        {
            // Returns IntPtr.Zero on an exception, and also when no foreground change was seen at
            // all.
            try
            {
                Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "Launch Power & Battery windows(Windows11) Entry");
                // Both handle variables are captured and written by the handler below, and read
                // after the wait.
                var hwndPowerModeSettings = IntPtr.Zero;
                var hwndLastForegroundWindow = IntPtr.Zero;
                // Signalled by the handler once a matching window is in the foreground; the wait
                // below ends early on that signal.
                var powerModeSettingWindowIsForeground = new ManualResetEvent(false);

                //Changed event handler to determine when Power & Battery window is in foreground
                EventHandler<IntPtr> powerModeAppIsForeground = null;
                // Declared as null first so the lambda can refer to itself and unsubscribe from
                // inside.
                powerModeAppIsForeground = new EventHandler<IntPtr>((sender, foregroundHwnd) =>
                {
                    Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", $"Power mode ForegroundWindowChanged handler, foregroundHwnd={foregroundHwnd}.");
                    try
                    {
                        // Every foreground change is recorded, so the latest window is still
                        // available as a fallback when none matches.
                        hwndLastForegroundWindow = foregroundHwnd;

                        // The wrapper's class name and window text are only logged here; the match
                        // uses the class name alone.
                        var windowWrapper = WindowManager.Instance.GetWindow(foregroundHwnd);
                        Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "WindowClassName: "+ windowWrapper?.WindowClassName);
                        if (windowWrapper != null)
                        {
                            windowWrapper.TryGetWindowText(out string windowText);
                            Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "WindowText: " + windowText);
                            
                        }
                        // Any window of class "applicationframewindow" is accepted, compared
                        // without case; the first one seen wins.
                        if (windowWrapper != null && !string.IsNullOrEmpty(windowWrapper.WindowClassName) &&
                            windowWrapper.WindowClassName.Equals("applicationframewindow", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Unsubscribes at once, so later foreground changes cannot overwrite
                            // the chosen handle.
                            WindowManager.Instance.ForegroundWindowChanged -= powerModeAppIsForeground;
                            hwndPowerModeSettings = foregroundHwnd;
                            // Releases the WaitOne below before its 3-second timeout.
                            powerModeSettingWindowIsForeground.Set();
                        }
                        else
                        {
                            // The handler stays subscribed and keeps checking later foreground
                            // changes until the wait ends.
                            Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow",
                                "Power mode settings ForegroundWindowChanged handler: not the desired window, continuing to wait...");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and swallowed, so one bad window does not break
                        // later handler calls.
                        Logger.Instance.Error(ClassName, "TryLaunchPowerBatterySettingWindow", "Exception in Power mode ForegroundWindowChanged handler!", ex);
                    }
                });

                //register foreground event handler
                WindowManager.Instance.ForegroundWindowChanged += powerModeAppIsForeground;


                // The handler is registered before the launch so that a fast foreground change is
                // not missed.
                Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "Opening power & battery setting window...");

                // Opens the power settings page through its URI scheme; the result is only logged,
                // and the wait below runs either way.
                var success = await Launcher.LaunchUriAsync(new Uri(@"ms-settings-power:", UriKind.Absolute));
                Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", $"...launched?: {success}...");

                //wait for the power mode foreground window to take foucs
                powerModeSettingWindowIsForeground.WaitOne(TimeSpan.FromSeconds(3));
                //unregister event handler
                WindowManager.Instance.ForegroundWindowChanged -= powerModeAppIsForeground;

                // With no match within 3 seconds, the last foreground window is used instead; this
                // is zero when no change event arrived.
                if (hwndPowerModeSettings == IntPtr.Zero)
                {
                    Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "...try using the last foreground window");
                    hwndPowerModeSettings = hwndLastForegroundWindow;
                }
                else
                {
                    Logger.Instance.Info(ClassName, "TryLaunchPowerBatterySettingWindow", "...power & battery setting window opened");
                }

                // Either the matched window or the fallback window.
                return hwndPowerModeSettings;
            }
            catch (Exception ex)
            {
                // Exceptions end in the IntPtr.Zero return below, which callers treat as "window
                // not found".
                Logger.Instance.Error(ClassName, "TryLaunchPowerBatterySettingWindow", string.Format("Exception={0}", ex.Message));
            }

            // Reached only after an exception.
            return IntPtr.Zero;
        }
    }
}
