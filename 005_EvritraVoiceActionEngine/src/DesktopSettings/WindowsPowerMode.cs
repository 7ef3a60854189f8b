/*
 * Switches the Windows 10 power mode by driving the taskbar through UI Automation rather than
 * calling a power API. SetPowerManagementMode first checks the tray icon registry data for a
 * visible battery icon, then finds the taskbar pane and looks for the battery button there. If the
 * button isn't there, it opens the notification overflow pane with the chevron and searches that
 * pane instead. It then invokes the battery button, waits on WindowManager window events until the
 * battery flyout appears, gets the flyout's automation element from the captured handle, and moves
 * the AC or DC power slider to a value computed from the slider's range. The name-based search
 * conditions live in static fields that are rebuilt when the OS culture changes, and two
 * ManualResetEvents pass results from the window-event handlers back to the waiting call.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using Interop.UIAutomationClient;
using static Evritra.Voice.ActionEngine.UIAutomation.UIAHelper;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    /// <summary>
    /// Singleton reached through Instance. All of the work happens inside SetPowerManagementMode,
    /// which can block its caller for up to about nine seconds across its three-second waits.
    /// </summary>
    public class WindowsPowerMode
    {
        /// <summary>
        /// Window class of the overflow pane. It is used both in the UIA overflow condition and in
        /// the window-event check, so a window matching either this class or the localized pane
        /// name is taken as the pane.
        /// </summary>
        const string NotifyIconOverflowPaneClassName = "NotifyIconOverflowWindow";
        /// <summary>
        /// The battery button id is searched for on the taskbar first and then again inside the
        /// overflow pane.
        /// </summary>
        const string BatteryButtonAutomationId = "{7820AE75-23E3-4229-82C1-E41CB67D5B9C}";
        const string ChevronButtonAutomationId = "1502";
        /// <summary>
        /// Automation ids of the two power sliders inside the battery flyout. The AC slider is
        /// tried first.
        /// </summary>
        const string ACPowerOverlayAutomationId = "ACPowerOverlaySlider";
        const string DCPowerOverlayAutomationId = "DCPowerOverlaySlider";

        /// <summary>
        /// These conditions don't depend on language, so they are built once when the type
        /// initializes. Each one pairs a control-type condition from UIAHelper with an automation
        /// id.
        /// </summary>
        static IUIAutomationCondition batteryButtonAutomationIdCondition = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, BatteryButtonAutomationId);
        static IUIAutomationCondition batteryButtonCondition = Automation.CreateAndCondition(conditionButton, batteryButtonAutomationIdCondition);

        static IUIAutomationCondition notificationChevronAutomationIdCondition = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, ChevronButtonAutomationId);
        static IUIAutomationCondition notificationChevronButtonCondition = Automation.CreateAndCondition(conditionButton, notificationChevronAutomationIdCondition);

        static IUIAutomationCondition powerSliderACAutomationIdCondition = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, ACPowerOverlayAutomationId);
        static IUIAutomationCondition powerSliderACCondition = Automation.CreateAndCondition(conditionSliderItem, powerSliderACAutomationIdCondition);
        static IUIAutomationCondition powerSliderDCAutomationIdCondition = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_AutomationIdPropertyId, DCPowerOverlayAutomationId);
        static IUIAutomationCondition powerSliderDCCondition = Automation.CreateAndCondition(conditionSliderItem, powerSliderDCAutomationIdCondition);

        /// <summary>
        /// Conditions that match by localized name. They stay null until InitializeUsingOSLanguage
        /// runs, which happens only through the CurrentCulture setter at the start of
        /// SetPowerManagementMode.
        /// </summary>
        static IUIAutomationCondition taskbarPaneCondition;
        static IUIAutomationCondition overflowPaneCondition;
        static IUIAutomationCondition batteryInformationWindowCondition;

        /// <summary>
        /// Loaded in InitializeUsingOSLanguage. Both window-event handlers read it later to get the
        /// localized names they compare window text against.
        /// </summary>
        static ResourceManager AutomationResource;
        CultureInfo _currentCulture;
        /// <summary>
        /// Setting a different culture rebuilds every name-based condition. The equality check
        /// compares references, so only the very same CultureInfo instance skips the rebuild.
        /// </summary>
        private CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                if (value == _currentCulture)
                    return;

                _currentCulture = value;
                InitializeUsingOSLanguage();
            }
        }

        /// <summary>
        /// Looks up the localized names of the taskbar, the overflow pane and the battery flyout
        /// for CurrentCulture and turns them into case-insensitive name conditions. The overflow
        /// pane matches on name or class name, so it is still found by class when its name doesn't
        /// match. The taskbar and flyout conditions depend on the name alone.
        /// </summary>
        private void InitializeUsingOSLanguage()
        {
            AutomationResource = new ResourceManager(typeof(Localization.UIAutomation.WindowsPowerModeController));

            IUIAutomationCondition taskbarCondition = Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, AutomationResource.GetString("WindowsPowerMode_Taskbar", CurrentCulture), PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
            taskbarPaneCondition = Automation.CreateAndCondition(conditionPane, taskbarCondition);

            IUIAutomationCondition overflowPaneNameCondition = Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, AutomationResource.GetString("WindowsPowerMode_OverflowPane", CurrentCulture), PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
            IUIAutomationCondition overflowPaneClassNameCondition = Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_ClassNamePropertyId, NotifyIconOverflowPaneClassName, PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
            IUIAutomationCondition overflowPaneCompoundCondition = Automation.CreateOrCondition(overflowPaneNameCondition, overflowPaneClassNameCondition);
            overflowPaneCondition = Automation.CreateAndCondition(conditionPane, overflowPaneCompoundCondition);

            IUIAutomationCondition batteryInformationWindowNameCondition = Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, AutomationResource.GetString("WindowsPowerMode_BatteryInformation", CurrentCulture), PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
            batteryInformationWindowCondition = Automation.CreateAndCondition(conditionWindow, batteryInformationWindowNameCondition);
        }

        /// <summary>
        /// Name passed to every Logger call in this class.
        /// </summary>
        readonly string className = nameof(WindowsPowerMode);
        /// <summary>
        /// Manual-reset events signalled by the handlers in SetPowerManagementMode. Each is Reset
        /// right before its button is invoked, so a signal left over from an earlier run can't end
        /// the wait early.
        /// </summary>
        private readonly ManualResetEvent overflowWindowOpenEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent batteryWindowOpenEvent = new ManualResetEvent(false);

        /// <summary>
        /// Private so that Instance is the only way to get an object.
        /// </summary>
        WindowsPowerMode()
        {
        }

        private static WindowsPowerMode _instance;
        private static readonly object _sLock = new object();
        /// <summary>
        /// Double-checked lock. The outer null test skips locking once the instance exists, and the
        /// inner test stops two threads that both saw null from each creating one.
        /// </summary>
        public static WindowsPowerMode Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new WindowsPowerMode();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns true only when a slider was found and SetValue was called. Every failure is
        /// logged and returns false, and a NullReferenceException anywhere inside the outer try
        /// also becomes false; other exceptions reach the caller.
        /// </summary>
        public bool SetPowerManagementMode(PerformanceMode requestMode)
        {
            // Shared with OnBatteryWindowOpen through the closure. The handler writes the flyout
            // handle here before setting batteryWindowOpenEvent, and the method reads it only
            // after the wait.
            IntPtr hwndBatteryWindow = IntPtr.Zero;

            // Called for each foreground window change while it is subscribed. It accepts the
            // window if its text equals the localized overflow pane name or its class is
            // NotifyIconOverflowWindow, then sets overflowWindowOpenEvent; any other window is
            // logged and ignored so the wait goes on.
            void OnOverflowWindowOpen(object sender, IntPtr hwnd)
            {
                // Windows UI Automation sometimes just doesn't populate the WindowText correctly on the first
                // detect of a foreground window change event, so adding a delay to give WUIA time to catch
                // up solves the problem. It seems like this occurs on a fairly consistent basis on a VM
                // that was suspended for a long time, but I have not reproduced it on actual test laptops.
                // A delay of 20ms was originally the default 5000ms timeout, which resulted in the App spinning
                // for 5 seconds. 20 ms also seemed to work in testing.
                Thread.Sleep(20);

                WindowWrapper windowWrapper = WindowManager.Instance.GetWindow(hwnd);

                // A null wrapper yields an empty class name and empty text, so neither test in the
                // check below can match.
                string windowClassName = windowWrapper?.WindowClassName ?? string.Empty;

                string windowText = string.Empty;

                // On a failed read the out value is replaced with empty, so the window is treated
                // as having no text.
                if ((null != windowWrapper) && !windowWrapper.TryGetWindowText(out windowText))
                {
                    windowText = string.Empty;
                }

                if ((!string.IsNullOrEmpty(windowText) &&
                     windowText.Equals(AutomationResource.GetString("WindowsPowerMode_OverflowPane", CurrentCulture), StringComparison.InvariantCultureIgnoreCase))
                     || windowClassName.Equals(NotifyIconOverflowPaneClassName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Instance.Debug(className, nameof(OnOverflowWindowOpen), "Determined overflow information window opened. Setting event.");
                    WindowManager.Instance.NewWindowOpened -= OnOverflowWindowOpen;
                    overflowWindowOpenEvent.Set();
                }
                else
                {
                    Logger.Instance.Debug(className, nameof(OnOverflowWindowOpen), "Determined this is not the overflow information window (ClassName=" + windowClassName + ", WindowText=" + windowText + "). Ignoring.");
                }
            }

            // Called for each new window while it is subscribed. It accepts only a window whose
            // class is Windows.UI.Core.CoreWindow and whose text equals the localized battery
            // information name. On a match it detaches, stores the handle in hwndBatteryWindow and
            // only then sets the event, so the waiting code always sees the handle once its wait
            // succeeds.
            void OnBatteryWindowOpen(object sender, IntPtr hwnd)
            {
                WindowWrapper windowWrapper = WindowManager.Instance.GetWindow(hwnd);

                string windowText = string.Empty;

                if ((null != windowWrapper) && !windowWrapper.TryGetWindowText(out windowText))
                {
                    windowText = string.Empty;
                }

                if ((null != windowWrapper) && (null != windowWrapper.WindowClassName) &&
                    (!string.IsNullOrEmpty(windowText)) &&
                    (windowWrapper.WindowClassName.Equals("Windows.UI.Core.CoreWindow", StringComparison.InvariantCultureIgnoreCase)) &&
                    (windowText.Equals(AutomationResource.GetString("WindowsPowerMode_BatteryInformation", CurrentCulture), StringComparison.InvariantCultureIgnoreCase)))
                {
                    Logger.Instance.Debug(className, nameof(OnBatteryWindowOpen), "Determined battery information window opened. Setting event.");
                    WindowManager.Instance.NewWindowOpened -= OnBatteryWindowOpen;
                    hwndBatteryWindow = hwnd;
                    batteryWindowOpenEvent.Set();
                }
                else
                {
                    Logger.Instance.Debug(className, nameof(OnBatteryWindowOpen), "Determined this is not the battery information window (" + windowWrapper?.WindowClassName + " - " + windowText + "). Ignoring.");
                }
            }

            try
            {
                // This must come first: setting the culture builds the name-based conditions that
                // every search below uses.
                CurrentCulture = GetAppLang.GetOSLanguage();

                // Reads the tray icon registry data and stops early when the battery icon is not
                // shown, because there is then no battery button to invoke.
                IconStreamDecoder.decodeIconStreams();
                if (!IconStreamDecoder.isBatteryIconEnabled())
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "The Battery icon is not enabled, nothing to do");
                    return false;
                }

                //
                // I'm specifically not using the Battery.PowerCaption controller which would require calling into the
                // share area for the XAML stuff and would be much more complex due to the fact that we would need to
                // load the XAML area from its own context. The battery caption controller will also display the overlay
                // on something other than this app, so any process that we kill may result in the overlay going
                // away abruptly and I prefer to keep things more contained. This code actually uses existing UI
                // functionality to access the worse-case behavior through automation, which is a bit cleaner and
                // safer. Realistically this is the same stuff that ultimately gets called anyway...
                //

                // 
                // Find the taskbar so that we iterate the right area, as opposed to overflow, etc.
                // 
                IUIAutomationElement taskbarElement = Automation.GetRootElement().FindFirst(TreeScope.TreeScope_Children, taskbarPaneCondition);
                // Only direct children of the desktop root are searched, so the taskbar must be a
                // top-level pane whose name matches the localized taskbar name.
                if (null == taskbarElement)
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find the Taskbar, nothing to do");
                    return false;
                }

                // Zero means no flyout has been recorded yet, and the check after the battery wait
                // relies on it.
                hwndBatteryWindow = IntPtr.Zero;

                // 
                // Try to find the battery button. It might not be visible if it is in the overflow section
                // such that we may need to open the overflow section to get to it. Otherwise, we're practically
                // already there.
                // 
                IUIAutomationElement batteryButtonElement = taskbarElement.FindFirst(TreeScope.TreeScope_Descendants, batteryButtonCondition);
                // The button is not on the visible taskbar, so it is looked for in the overflow
                // area, reached by invoking the chevron and searching the pane that opens.
                if (batteryButtonElement == null)
                {
                    Logger.Instance.Debug(className, nameof(SetPowerManagementMode), "Failed to find the battery button, trying the overflow area...");
                    IUIAutomationElement chevron = taskbarElement.FindFirst(TreeScope.TreeScope_Descendants, notificationChevronButtonCondition);
                    if (null == chevron)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find the chevron button, nothing to do");
                        return false;
                    }

                    // A chevron that doesn't support the Invoke pattern gives null here and ends
                    // the attempt.
                    IUIAutomationInvokePattern invokePatternChevron = (IUIAutomationInvokePattern)chevron.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
                    if (null == invokePatternChevron)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find the chevron button invoke pattern, nothing to do");
                        return false;
                    }

                    // 
                    // Register for a window-open event, then invoke the pattern and wait.
                    // 
                    overflowWindowOpenEvent.Reset();
                    // The handler is attached before Invoke, so a pane that appears immediately
                    // still raises it.
                    WindowManager.Instance.ForegroundWindowChanged += OnOverflowWindowOpen;
                    Logger.Instance.Debug(className, nameof(SetPowerManagementMode), "Opening overflow window...");
                    invokePatternChevron.Invoke();
                    // Three seconds without a matching foreground window counts as failure. Both
                    // events are detached before returning so the local handler doesn't stay
                    // attached after the method ends.
                    if (!overflowWindowOpenEvent.WaitOne(TimeSpan.FromSeconds(3)))
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Timeout waiting for overflow window to open, nothing to do");
                        WindowManager.Instance.NewWindowOpened -= OnOverflowWindowOpen;
                        WindowManager.Instance.ForegroundWindowChanged -= OnOverflowWindowOpen;
                        return false;
                    }

                    WindowManager.Instance.NewWindowOpened -= OnOverflowWindowOpen;
                    WindowManager.Instance.ForegroundWindowChanged -= OnOverflowWindowOpen;

                    // 
                    // Find the overflow pane
                    // 
                    IUIAutomationElement overflowPaneElement = Automation.GetRootElement().FindFirst(TreeScope.TreeScope_Children, overflowPaneCondition);
                    // The overflow pane is searched from the desktop root rather than from the
                    // taskbar, and the condition matches its localized name or its class.
                    if (null == overflowPaneElement)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find the notification overflow pane, nothing to do");
                        return false;
                    }
                    // Same battery condition as on the taskbar, now limited to the overflow pane's
                    // descendants.
                    batteryButtonElement = overflowPaneElement.FindFirst(TreeScope.TreeScope_Descendants, batteryButtonCondition);
                    if (null == batteryButtonElement)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find battery button in the overflow pane, giving up...");
                        return false;
                    }
                }

                // Here batteryButtonElement comes from either the taskbar or the overflow pane.
                IUIAutomationInvokePattern invokePatternBatteryButton = (IUIAutomationInvokePattern)batteryButtonElement.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
                if (null == invokePatternBatteryButton)
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find the battery button invoke pattern, nothing to do");
                    return false;
                }

                // 
                // Register for a window-open event, then invoke the pattern and wait.
                // 
                batteryWindowOpenEvent.Reset();
                // This subscription uses NewWindowOpened rather than ForegroundWindowChanged.
                // OnBatteryWindowOpen writes hwndBatteryWindow before it sets the event.
                WindowManager.Instance.NewWindowOpened += OnBatteryWindowOpen;
                Logger.Instance.Debug(className, nameof(SetPowerManagementMode), "Opening battery information window...");
                invokePatternBatteryButton.Invoke();
                // One retry: if no flyout appears within three seconds, the event is reset and the
                // button invoked again. If the first wait succeeded, the manual-reset event stays
                // set, so the second WaitOne below returns at once.
                if (!batteryWindowOpenEvent.WaitOne(TimeSpan.FromSeconds(3)))
                {
                    Logger.Instance.Debug(className, nameof(SetPowerManagementMode), "Timeout waiting for battery window to open. Retrying...");
                    batteryWindowOpenEvent.Reset();
                    invokePatternBatteryButton.Invoke();
                }

                // The total battery wait is at most six seconds. On failure the handler is
                // detached so later windows no longer reach this call's captured state.
                if (!batteryWindowOpenEvent.WaitOne(TimeSpan.FromSeconds(3)))
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Timeout waiting for battery window to open (again).");
                    WindowManager.Instance.NewWindowOpened -= OnBatteryWindowOpen;
                    return false;
                }

                WindowManager.Instance.NewWindowOpened -= OnBatteryWindowOpen;
                // The handler stores a handle in the same step that sets the event, so zero here
                // means no flyout was recorded.
                if (hwndBatteryWindow == IntPtr.Zero)
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "...unable to find battery information window!");
                    return false;
                }
                // 
                // Now find it again in the CoreWindow  
                // I'm not fully sure why, but this seems to be the trick to be able to control it. I think 
                // there might be another message loop in CoreWindows which causes the WindowText to not be 
                // populated the same was as a normal window, so our new window notification looks odd.
                // 
                IUIAutomationElement automationElement = null;

                try
                {
                    // Getting the element from the captured handle can throw. Any exception is
                    // logged and treated as failure.
                    automationElement = Automation.ElementFromHandle(hwndBatteryWindow);
                }
                catch (Exception exception)
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Exception getting automation element: " + exception.Message);
                    return false;
                }

                if (automationElement == null)
                {
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Unable to get automation element from handle");
                    return false;
                }
                // Both sliders are looked up. The AC slider is used when present, and the DC
                // slider only when no AC slider is found.
                IUIAutomationElement ACSliderElement = automationElement.FindFirst(TreeScope.TreeScope_Descendants, powerSliderACCondition);
                IUIAutomationElement DCSliderElement = automationElement.FindFirst(TreeScope.TreeScope_Descendants, powerSliderDCCondition);
                if (null != ACSliderElement)
                {
                    IUIAutomationRangeValuePattern rangeValuePatternSlider = (IUIAutomationRangeValuePattern)ACSliderElement.GetCurrentPattern(UIA_PatternIds.UIA_RangeValuePatternId);
                    if (null == rangeValuePatternSlider)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to get the range value pattern, nothing to do");
                        return false;
                    }
                    // Slider positions are taken from the live range rather than fixed numbers.
                    double maxValue = rangeValuePatternSlider.CurrentMaximum;
                    double minValue = rangeValuePatternSlider.CurrentMinimum;
                    // Middle position is half the span, plus 50 when that half is exactly 50
                    // modulo 100. For min 0 and max 200 the half is 100, 100 % 100 is 0, so medium
                    // is 100. For min 0 and max 100 the half is 50, 50 % 100 is 50, so medium
                    // becomes 100. Only the span is used; min is not added back.
                    double mediumValue = (((maxValue - minValue) / 2) % 100) != 50 ? ((maxValue - minValue) / 2) : ((maxValue - minValue) / 2) + 50;
                    switch (requestMode)
                    {
                        case PerformanceMode.BatterySaver:
                            //pluggedIn, batterySaver value is 0; needs to set the value to 34 to set "better battery" mode
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), "Requested battery saver. Mode is not valid for AC... Going with BetterBattery.");
                            // The goto case makes BatterySaver on the AC slider behave exactly
                            // like BetterBattery, which sets the minimum.
                            goto case PerformanceMode.BetterBattery;
                        case PerformanceMode.BetterBattery:
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to better battery mode ({minValue})");
                            rangeValuePatternSlider.SetValue(minValue);
                            break;
                        case PerformanceMode.BetterPerformance:
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to better performance ({mediumValue})");
                            rangeValuePatternSlider.SetValue(mediumValue);
                            break;
                        case PerformanceMode.BestPerformance:
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to best performance ({maxValue})");
                            rangeValuePatternSlider.SetValue(maxValue);
                            break;
                        default:
                            Logger.Instance.Error(className, nameof(SetPowerManagementMode), $"Unexpected mode requested: {requestMode}");
                            return false;
                    }

                    // True means SetValue returned without throwing; the resulting power mode is
                    // not read back here.
                    return true;
                }
                else if (null != DCSliderElement)
                {
                    IUIAutomationRangeValuePattern rangeValuePatternSlider = (IUIAutomationRangeValuePattern)DCSliderElement.GetCurrentPattern(UIA_PatternIds.UIA_RangeValuePatternId);
                    if (null == rangeValuePatternSlider)
                    {
                        Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to get the range value pattern, nothing to do");
                        return false;
                    }
                    double maxValue = rangeValuePatternSlider.CurrentMaximum;
                    double minValue = rangeValuePatternSlider.CurrentMinimum;
                    // Same middle-position rule as for the AC slider.
                    double mediumValue = (((maxValue - minValue) / 2) % 100) != 50 ? ((maxValue - minValue) / 2) : ((maxValue - minValue) / 2) + 50;
                    switch (requestMode)
                    {
                        case PerformanceMode.BatterySaver:
                            //Battery mode, BatterySaver value is 100; needs to set the value to 133 to set "better battery" mode
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to battery saver ({minValue})");
                            rangeValuePatternSlider.SetValue(minValue);
                            break;
                        case PerformanceMode.BetterBattery:
                            // Better battery on the DC slider is the middle position minus 100.
                            // With min 0 and max 200, medium is 100, so this sets 100 - 100 = 0,
                            // the same value as the minimum.
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to better battery mode ({mediumValue - 100})");
                            rangeValuePatternSlider.SetValue(mediumValue - 100);
                            break;
                        case PerformanceMode.BetterPerformance:
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to better performance ({mediumValue})");
                            rangeValuePatternSlider.SetValue(mediumValue);
                            break;
                        case PerformanceMode.BestPerformance:
                            Logger.Instance.Info(className, nameof(SetPowerManagementMode), $"Setting to best performance ({maxValue})");
                            rangeValuePatternSlider.SetValue(maxValue);
                            break;
                        default:
                            Logger.Instance.Error(className, nameof(SetPowerManagementMode), $"Unexpected mode requested: {requestMode}");
                            return false;
                    }

                    return true;
                }
                else
                {
                    //the default return
                    Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find a slider, nothing to do");
                    // Neither slider was found among the flyout's descendants.
                    return false;
                }
            }
            catch (NullReferenceException e)
            {
                // Only NullReferenceException is turned into false here. COM and other exceptions
                // from the UIA calls propagate to the caller.
                Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Exception: " + e.Message + ", UIAutomation likely failed to find an element");
                return false;
            }
        }
    }
}
