/*
 * Drives the Windows 11 power settings page through UI Automation, given a window handle that
 * TryLaunchPowerBatterySettingWindow in the other part of this class supplies. One method expands
 * the power mode combo box and selects a list item by its position. The other finds the battery
 * saver group by its localized name, expands it and invokes the battery saver button. Both wrap
 * the handle in an automation element, poll up to three seconds for elements that are slow to
 * appear, and report any missing element or exception as false rather than throwing.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.Common;
using Evritra.Voice.Common.NativeHelper;
using Evritra.Voice.Localization;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public partial class WindowsPowerModeWindows11
    {
        /// <summary>
        /// Set power mode in Windows 11
        /// </summary>
        /// <param name="requestMode"></param>
        /// <param name="hwndPowerModeSettings"></param>
        /// <returns></returns>
        private async Task<bool> SetPowerModeWithoutSaverMode(PerformanceMode requestMode, IntPtr hwndPowerModeSettings)
        {
            // Covers the whole UI walk: any COM or automation exception below lands in the catch
            // and becomes false.
            try
            {
                Logger.Instance.Info(ClassName, "SetPowerModeWithoutSaverMode", "Power Mode without SaverMode Windows11 Entry");
                // A zero handle means the settings window was not found, so nothing can be
                // automated.
                if (hwndPowerModeSettings == IntPtr.Zero)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "...unable to find power & battery setting window!");
                    return false;
                }

                //find the power mode element
                Interop.UIAutomationClient.IUIAutomationElement rootElement = null;
                // Kept in its own try so that a failure to wrap the handle logs its own message
                // before the outer catch.
                try
                {
                    rootElement = UIAHelper.Automation.ElementFromHandle(hwndPowerModeSettings);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Exception getting automation element: " + ex.Message);
                    return false;
                }
                if (rootElement == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Unable to get automation element from handle");
                    return false;
                }
                Logger.Instance.Info(ClassName, "SetPowerModeWithoutSaverMode", "Process Id for the power & battery settings Window :" + rootElement.CurrentProcessId.ToString());

                // The combo box is matched by automation id through the static
                // conditionPowerModeButton, and the search covers all descendants of the window.
                Interop.UIAutomationClient.IUIAutomationElement powerModeButton = rootElement.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, conditionPowerModeButton);

                //wait up to three seconds for element
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // Busy-polls with no sleep between searches, because the page may still be
                // building its tree after launch; after 3 seconds it gives up.
                while (powerModeButton == null && stopwatch.Elapsed.TotalSeconds < 3)
                {
                    powerModeButton = rootElement.FindFirst(Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, conditionPowerModeButton);
                }
                stopwatch.Stop();

                if (powerModeButton == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Unable to find the power mode combox!");
                    return false;
                }

                // The combo box is opened through its ExpandCollapse pattern; without it the list
                // items cannot be reached.
                Interop.UIAutomationClient.IUIAutomationExpandCollapsePattern expandCollapsePattern = (Interop.UIAutomationClient.IUIAutomationExpandCollapsePattern)
                    powerModeButton.GetCurrentPattern(Interop.UIAutomationClient.UIA_PatternIds.UIA_ExpandCollapsePatternId);

                if (expandCollapsePattern == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Unable to find power mode button ExpandCollapse pattern!");
                    return false;
                }

                //click expand to open up the list
                expandCollapsePattern.Expand();


                // Gives the drop-down time to create its list items before FindAll runs; the list
                // is searched under the combo box, not the whole window.
                await Task.Delay(100);

                //request automation to find all list-items
                Interop.UIAutomationClient.IUIAutomationElementArray powerModeListItems =
                    powerModeButton.FindAll(Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, UIAHelper.conditionListItem);

                // FindAll returns an array object; an empty array is not caught here, but the loop
                // below then runs zero times and the method ends with false.
                if (powerModeListItems == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Unable to find power mode items!");
                    return false;
                }


                // Stays -1 for any mode the switch does not list, so no list item matches and the
                // method falls through to false.
                int index = -1;

                // Maps the mode to a list position: BatterySaver and BetterBattery both map to the
                // first item (0), BetterPerformance to the second (1) and BestPerformance to the
                // third (2).
                switch (requestMode)
                {
                    case PerformanceMode.BatterySaver:
                    case PerformanceMode.BetterBattery:
                        index = 0;
                        break;
                    case PerformanceMode.BetterPerformance:
                        index = 1;
                        break;
                    case PerformanceMode.BestPerformance:
                        index = 2;
                        break;
                    default:
                        break;
                }

                // Every item is logged, but only the item at the chosen index is acted on.
                for (int i = 0; i < powerModeListItems.Length; i++)
                {
                    var listItem = powerModeListItems.GetElement(i);
                    var name = listItem?.CurrentName;
                    Logger.Instance.Info(ClassName, "SetPowerModeWithoutSaverMode", $"element.CurrentName='{name}', Length={name.Length}");

                    // Selection is by position only; the item's name is logged but not compared.
                    if (i == index)
                    {
                        var selectionPattern = (Interop.UIAutomationClient.IUIAutomationSelectionItemPattern)
                            listItem.GetCurrentPattern(Interop.UIAutomationClient.UIA_PatternIds.UIA_SelectionItemPatternId);

                        // If the target item lacks the SelectionItem pattern, no other index
                        // matches, so the loop ends and the method returns false.
                        if (selectionPattern != null)
                        {
                            //if already selected, skip over
                            if (selectionPattern.CurrentIsSelected == 1)
                                return true;

                            //select the list item
                            selectionPattern.Select();

                            // Success means Select was issued; the new mode is not read back.
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when UI Automation throws anywhere above; the method then returns false
                // below.
                Logger.Instance.Error(ClassName, "SetPowerModeWithoutSaverMode", "Exception: " + ex.Message + ", UIAutomation likely failed to find an element");
            }

            // Reached after the catch, or when the loop ends without selecting anything.
            return false;
        }

        /// <summary>
        /// Turn on/off BatterySaver
        /// </summary>
        /// <param name="hwndPowerModeSettings"></param>
        /// <returns></returns>
        private async Task<bool> SetPowerModeSaverMode(bool isOn, IntPtr hwndPowerModeSettings)
        {
            // Same error policy as SetPowerModeWithoutSaverMode: each failed lookup logs and
            // returns false, and exceptions are caught.
            try
            {
                Logger.Instance.Info(ClassName, "SetPowerModeSaverMode", $"Entry, isOn={isOn}");
                // The handle comes from TryLaunchPowerBatterySettingWindow; zero means no window
                // was found.
                if (hwndPowerModeSettings == IntPtr.Zero)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "...unable to find power & battery setting window!");
                    return false;
                }

                //find the power & battery settings window element
                Interop.UIAutomationClient.IUIAutomationElement automationElementPowerModeSettingsWindow;
                // Kept separate so that failing to wrap the handle gets its own log message.
                try
                {
                    automationElementPowerModeSettingsWindow = UIAHelper.Automation.ElementFromHandle(hwndPowerModeSettings);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Exception getting automation element: " + ex.Message);
                    return false;
                }
                if (automationElementPowerModeSettingsWindow == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Unable to get automation element from handle");
                    return false;
                }
                Logger.Instance.Info(ClassName, "SetPowerModeSaverMode", "Process Id for the power & battery settings Window :" + automationElementPowerModeSettingsWindow.CurrentProcessId.ToString());

                // Must run before the group search: the CurrentCulture setter rebuilds
                // batterySaverGroupCondition from localized resources, and that field is null
                // until the culture is first set.
                CurrentCulture = GetAppLang.GetOSLanguage();

                //find the batter saver group, no matter the location
                Interop.UIAutomationClient.IUIAutomationElement batterySaverGroup = automationElementPowerModeSettingsWindow.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, batterySaverGroupCondition);

                //wait up to three seconds for element
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // Polls without sleeping for up to 3 seconds, because the group is matched by its
                // localized name, which may appear only after the page finishes loading.
                while (batterySaverGroup == null && stopwatch.Elapsed.TotalSeconds < 3)
                {
                    batterySaverGroup = automationElementPowerModeSettingsWindow.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, batterySaverGroupCondition);
                }
                stopwatch.Stop();

                // If the group's name does not match the OS-language resource string, the search
                // fails here.
                if (batterySaverGroup == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Failed to find the Battery saver group, nothing to do");
                    return false;
                }
                Logger.Instance.Debug(ClassName, "SetPowerModeSaverMode", "batterySaverGroup=" + batterySaverGroup.CurrentName + ", " + batterySaverGroup.CurrentClassName);

                //find the batter saver show all button
                Interop.UIAutomationClient.IUIAutomationElement buttonSaverShowAll = batterySaverGroup.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, UIAHelper.conditionButton);
                // Takes the first button anywhere inside the group, which is expected to expand
                // the battery saver panel.
                if (buttonSaverShowAll == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Failed to find the Battery saver show all button, nothing to do");
                    return false;
                }

                // The panel is opened through the button's ExpandCollapse pattern; without it the
                // saver button below stays hidden.
                Interop.UIAutomationClient.IUIAutomationExpandCollapsePattern expandCollapsePattern = (Interop.UIAutomationClient.IUIAutomationExpandCollapsePattern)
                    buttonSaverShowAll.GetCurrentPattern(Interop.UIAutomationClient.UIA_PatternIds.UIA_ExpandCollapsePatternId);
                if (expandCollapsePattern == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Unable to find Batter savery show all button ExpandCollapse pattern!");
                    return false;
                }

                //click expand button to show battery saver panel
                expandCollapsePattern.Expand();

                //delay to show the panel
                await Task.Delay(100);

                // Searches the whole window again, not just the group, for the saver button by its
                // fixed automation id.
                Interop.UIAutomationClient.IUIAutomationElement powerModeSaverButton =
                    automationElementPowerModeSettingsWindow.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, conditionBatterySaverButton);

                //wait up to three seconds for element
                Stopwatch stopwatch1 = new Stopwatch();
                stopwatch1.Start();
                // Same 3-second busy-poll, because the expanded panel can take longer than the 100
                // ms delay to create the button.
                while (powerModeSaverButton == null && stopwatch1.Elapsed.TotalSeconds < 3)
                {
                    powerModeSaverButton = automationElementPowerModeSettingsWindow.FindFirst(
                        Interop.UIAutomationClient.TreeScope.TreeScope_Descendants, conditionBatterySaverButton);
                }
                stopwatch1.Stop();


                // Reached when the panel never exposed a button with that automation id.
                if (powerModeSaverButton == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Unable to find the battery saver button!");
                    return false;
                }

                // The button is pressed through its Invoke pattern, which acts like a click.
                Interop.UIAutomationClient.IUIAutomationInvokePattern invokePattern =
                    (Interop.UIAutomationClient.IUIAutomationInvokePattern)
                    powerModeSaverButton.GetCurrentPattern(Interop.UIAutomationClient.UIA_PatternIds.UIA_InvokePatternId);

                // A button without the Invoke pattern cannot be pressed through automation, so the
                // method gives up.
                if (invokePattern == null)
                {
                    Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Unable to find Battery saver button Invoke pattern!");
                    return false;
                }

                // The button is invoked once, whatever its current state.
                invokePattern.Invoke();

                // True means the button was invoked; the resulting saver state is not checked.
                return true;
            }
            catch (Exception ex)
            {
                // Any automation exception above becomes a false result.
                Logger.Instance.Error(ClassName, "SetPowerModeSaverMode", "Exception: " + ex.Message + ", UIAutomation likely failed to find an element");
            }

            return false;
        }
    }
}
