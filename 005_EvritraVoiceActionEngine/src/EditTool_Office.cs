/*
 * Switches the active inking tool in an Office application window through UI Automation, given a
 * list of requested tool options and the window's wrapper. SetEditTool loads the Office UI
 * language, which rebuilds the localized name conditions and the pen-name regex, then expands an
 * auto-hidden ribbon if one is found, selects the Draw or Pens tab and passes the request to
 * SelectRequestedTool. That method parses each ribbon control's name into a localized color and
 * tool through ParseElementName and PenColorManager, selects the best match through the
 * SelectionItem, Toggle or Invoke pattern, and falls back to alternate color shades. The static
 * _windowHandle field acts as a busy flag that a finished request clears, with a one-shot
 * ten-second timer as a backstop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using Interop.UIAutomationClient;
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.Localization.UIAutomation;
using Evritra.Voice.Utilities.Helpers;

namespace Evritra.Voice.ActionEngine
{
    /// <summary>
    /// All state is static, so the busy check in SetEditTool limits the whole process to one
    /// edit-tool request at a time.
    /// </summary>
    public static class EditTool_Office
    {
        private const string ClassName = "EditTool_Office";

        /// <summary>
        /// Stays null until SetEditTool first assigns CurrentCulture, so every culture-dependent
        /// condition below is also null until then.
        /// </summary>
        private static CultureInfo _currentCulture;

        internal static CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                // CultureInfo does not overload ==, so this is a reference comparison: a different
                // CultureInfo object for the same culture still rebuilds all conditions.
                if (value == _currentCulture) return;
                _currentCulture = value;
                InitializeUsingAppLanguage();
            }
        }

        #region init

        /// <summary>
        /// Recreated on every culture change and read both here and in SetEditTool's tab-name
        /// matching.
        /// </summary>
        private static ResourceManager AutomationResource;

        /// <summary>
        /// The only name condition that is not localized, so it is built once in the static
        /// constructor rather than on each culture change.
        /// </summary>
        private static readonly IUIAutomationCondition conditionNameMsoDockTop;
        private static IUIAutomationCondition conditionNameDraw;
        private static IUIAutomationCondition conditionNameDrawWithTouch;
        private static IUIAutomationCondition conditionNameLowerRibbon;
        private static IUIAutomationCondition conditionNamePen;
        private static IUIAutomationCondition conditionNamePens;
        private static IUIAutomationCondition conditionNameShowTheRibbon;

        /// <summary>
        /// These names are kept as plain strings because they are also used in direct string
        /// comparisons and in the resized-pen regex, not only inside conditions.
        /// </summary>
        private static string localizedPenName;
        private static string localizedShowTheRibbonName;
        private static string localizedLassoAlternateName;
        private static string localizedEraserAlternateName;

        /// <summary>
        /// Compound conditions assembled from the single-name conditions each time the culture
        /// changes.
        /// </summary>
        private static IUIAutomationCondition conditionPensOrDrawMenuItem;
        private static IUIAutomationCondition conditionPenOrDrawButton;
        private static IUIAutomationCondition conditionNameRibbonTabsOrRibbon;

        /// <summary>
        /// Holds the window being processed. A non-null value means a request is in flight, and a
        /// new SetEditTool call returns AlreadyBusy.
        /// </summary>
        private static WindowWrapper _windowHandle;
        /// <summary>
        /// One-shot timer that clears _windowHandle if a request leaves it set for longer than ten
        /// seconds.
        /// </summary>
        private static readonly Timer _windowHandleClearTimer;

        private static void InitializeUsingAppLanguage()
        {
            //This method should be called only when the culture is different from the one previously set.
            
            AutomationResource = new ResourceManager(typeof(EditTool));

            // Used both for the name condition below and for the direct name comparison in
            // SetEditTool's walk down from MsoDockTop.
            localizedShowTheRibbonName = AutomationResource.GetString("Show_the_Ribbon", CurrentCulture);

            localizedPenName = AutomationResource.GetString("Pen", CurrentCulture);
            localizedLassoAlternateName = AutomationResource.GetString("Lasso_AlternateName", CurrentCulture);
            localizedEraserAlternateName = AutomationResource.GetString("Eraser_AlternateName", CurrentCulture);

            #region Conditions

            // Every name condition built here ignores case, so a resource string and the control
            // name may differ in letter case.
            conditionNameDraw = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Draw", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            conditionNameLowerRibbon = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Lower_Ribbon", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            conditionNamePens = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Pens", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            conditionNamePen = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: localizedPenName,
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            conditionNameShowTheRibbon = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: localizedShowTheRibbonName,
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            conditionNameDrawWithTouch = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Draw_Touch", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            // pens-or-draw-menu-item
            IUIAutomationCondition penMenu = UIAHelper.Automation.CreateAndCondition(conditionNamePens, UIAHelper.conditionMenuItem);
            // Each half pairs a name with the menu-item control type, so the OR matches a menu
            // item named either Pens or Draw.
            IUIAutomationCondition drawMenu = UIAHelper.Automation.CreateAndCondition(conditionNameDraw, UIAHelper.conditionMenuItem);
            conditionPensOrDrawMenuItem = UIAHelper.Automation.CreateOrCondition(penMenu, drawMenu);

            IUIAutomationCondition conditionNameRibbon = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Ribbon", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            IUIAutomationCondition conditionNameRibbonTabs = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: AutomationResource.GetString("Ribbon_Tabs", CurrentCulture),
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            // SetEditTool searches for the first element named either Ribbon Tabs or Ribbon, and
            // then for tab items beneath it.
            conditionNameRibbonTabsOrRibbon = UIAHelper.Automation.CreateOrCondition(conditionNameRibbonTabs, conditionNameRibbon);

            // pen-or-draw-button
            IUIAutomationCondition penButton = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionButton, conditionNamePen);
            IUIAutomationCondition drawButton = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionButton, conditionNameDraw);
            IUIAutomationCondition drawTouchButton = UIAHelper.Automation.CreateAndCondition(UIAHelper.conditionButton, conditionNameDrawWithTouch);
            IUIAutomationCondition pens_or_draw = UIAHelper.Automation.CreateOrCondition(penButton, drawButton);
            // Matches a button named Pen, Draw or the touch-drawing name.
            // SelectElementAndEnsureDrawButton uses it to find the drawing toggle.
            conditionPenOrDrawButton = UIAHelper.Automation.CreateOrCondition(pens_or_draw, drawTouchButton);

            #endregion

            // PenColorManager reads CurrentCulture when it builds its lookups, so it must be
            // rebuilt after the culture changes.
            PenColorManager.Instance.Reinitialize();
        }

        /// <summary>
        /// Builds only the parts that do not depend on the culture. The localized conditions wait
        /// until CurrentCulture is first assigned.
        /// </summary>
        static EditTool_Office()
        {
            conditionNameMsoDockTop = UIAHelper.Automation.CreatePropertyConditionEx(
                propertyId: UIA_PropertyIds.UIA_NamePropertyId,
                value: "MsoDockTop",
                flags: PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

            _windowHandle = null;
            // With AutoReset false, each Start arms a single Elapsed event 10,000 ms later.
            _windowHandleClearTimer = new Timer
            {
                AutoReset = false,
                Interval = TimeSpan.FromSeconds(10).TotalMilliseconds,
            };
            // System.Timers.Timer raises Elapsed on a thread-pool thread. If a request never
            // reached its cleanup, clearing the field here stops later calls from being refused as
            // AlreadyBusy indefinitely.
            _windowHandleClearTimer.Elapsed += (s, e) =>
            {
                if (_windowHandle is null) return;
                Logger.Instance.Debug(ClassName, "_windowHandleClearTimer.Elapsed", "Window handle stuck not null, resetting for future use...");
                _windowHandle = null;
            };
        }

        #endregion

        /// <summary>
        /// Outcome codes that SetEditTool reports instead of throwing. The only exception that
        /// reaches the caller is the one for a missing window handle.
        /// </summary>
        public enum SetEditToolResult
        {
            ApplicationHasNoTabElements,
            CouldNotFindAnyPenColors,
            CouldNotGetListElements,
            CouldNotSelectPenColor,
            DesiredColorNotFound,
            DesiredToolAlreadySelected,
            DesiredToolSelected,
            DrawTabNotEnabled,
            ShowRibbonPatternNotAvailable,
            ShowRibbonTabNotAvailable,
            ShowRibbonTabNull,
            SelectedAlternateShade,
            SelectionItemPatternNull,
            ToolNotAvailable,
            UnableToSelectRequestedTool,

            CouldNotFindDrawButton,
            CouldNotFindEraserButton,
            AlreadyBusy,
        }

        /// <summary>
        /// Checks the busy flag and validates the window, loads the Office language, makes the
        /// ribbon visible, selects the Draw or Pens tab, then delegates to SelectRequestedTool.
        /// Returns the first failure code met along the way, or that method's result.
        /// </summary>
        public static async Task<SetEditToolResult> SetEditTool(List<Enum> toolOptionList, WindowWrapper w)
        {
            Logger.Instance.Info(ClassName, ClassName, "SetEditTool Entry");

            // don't allow this command to be scheduled while we're already working on a request
            if (_windowHandle is not null) return SetEditToolResult.AlreadyBusy;

            // This throw comes before the busy flag is set and outside the try block, so a bad
            // wrapper reaches the caller and leaves no request marked in flight.
            if (w?.WindowHandle is null || w.WindowHandle == IntPtr.Zero) throw new ArgumentNullException(nameof(w.WindowHandle));
            // Marks the request in flight and arms the timer that clears it if the request leaves
            // it set.
            _windowHandle = w;
            _windowHandleClearTimer.Start();

            // Returned unchanged if an exception is caught before any later assignment, or if
            // nothing along the way sets a result.
            SetEditToolResult setEditToolResult = SetEditToolResult.UnableToSelectRequestedTool;
            try
            {
                // need look up language
                var sw = new Stopwatch();
                sw.Start();
                // Must happen before any localized condition is used, because those conditions are
                // null until a culture is first assigned. A rebuild only happens when the culture
                // object changes.
                CurrentCulture = GetAppLang.GetOffice16Language();
                Logger.Instance.Info(ClassName, nameof(SetEditTool), $"Execution Time for initializing the language: {sw.ElapsedMilliseconds} ms");

                // Supplies LocalizedType, LocalizedColor and LocalizedColorAlternates, which
                // SelectRequestedTool compares against parsed control names.
                EditTool_Common.Tool requestedTool = new EditTool_Common.Tool(toolOptionList, CurrentCulture);

                IUIAutomationElement elementShowRibbon = null;
                IUIAutomationElement elementDrawingTab = null;
                IUIAutomationElement elementWindow;

                // Get office 2016 x64\x86 main window
                elementWindow = UIAHelper.Automation.ElementFromHandle(w.WindowHandle);
                Logger.Instance.Info(ClassName, nameof(SetEditTool), $"Main Window: {elementWindow.CurrentName ?? "(no name)"} ({elementWindow.CurrentClassName ?? "(no class)"} class)");
                // The raw view exposes every element in the tree, including ones that the control
                // and content views filter out.
                var treeWalker = UIAHelper.Automation.RawViewWalker;


                // Looks only at direct children of the main window for the dock element named
                // MsoDockTop.
                IUIAutomationElement elementRibbon = elementWindow.FindFirst(TreeScope.TreeScope_Children, conditionNameMsoDockTop);
                // Without that dock, each raw-view child subtree of the window is searched in turn
                // for a Show the Ribbon element, stopping at the first subtree that has one.
                if (elementRibbon == null)
                {
                    IUIAutomationElement ribbonElement = null, child = null;
                    child = treeWalker.GetFirstChildElement(elementWindow);
                    Logger.Instance.Info(ClassName, nameof(SetEditTool), "The first Child Element Name :" + child.CurrentClassName);

                    while (ribbonElement == null && child != null)
                    {
                        ribbonElement = child.FindFirst(TreeScope.TreeScope_Descendants, conditionNameShowTheRibbon);
                        Logger.Instance.Info(ClassName, nameof(SetEditTool), "The next Child Element Name :" + child.CurrentClassName);

                        child = treeWalker.GetNextSiblingElement(child);

                    }

                    // If the pattern is missing, ShowRibbonPatternNotAvailable is recorded but the
                    // tab search still runs and can overwrite it.
                    if (ribbonElement != null)
                    {
                        IUIAutomationExpandCollapsePattern pattern = (IUIAutomationExpandCollapsePattern)ribbonElement.GetCurrentPattern(UIA_PatternIds.UIA_ExpandCollapsePatternId);
                        if (pattern != null)
                        {
                            Logger.Instance.Info(ClassName, nameof(SetEditTool), "Selecting the Show Ribbon Tab for expanding");
                            pattern.Expand();
                            // Gives the expanded ribbon time to appear before its tabs are
                            // searched.
                            await Task.Delay(100);

                        }

                        else
                        { Logger.Instance.Info(ClassName, nameof(SetEditTool), "Edit Tool Change : The Pattern for the Show Ribbon Tab is null"); setEditToolResult = SetEditToolResult.ShowRibbonPatternNotAvailable; }
                    }
                    else Logger.Instance.Error(ClassName, nameof(SetEditTool), "Show Ribbon Tab is not found in the App");
                }
                else
                {
                    Logger.Instance.Info(ClassName, nameof(SetEditTool), "Looping through to find 'Show the ribbon':");
                    // Preset so this code is reported if a later step throws. The tool-selection
                    // result replaces it when the method gets that far.
                    setEditToolResult = SetEditToolResult.ShowRibbonTabNotAvailable;
                    // Walks down the first-child chain, one level deeper on each step, and never
                    // visits siblings. The walk ends without expanding anything once an element
                    // has no child.
                    while (elementRibbon != null)
                    {
                        Logger.Instance.Info(ClassName, nameof(SetEditTool), "\t" + elementRibbon?.CurrentName);
                        if (elementRibbon == null) break;

                        // A name match here means the ribbon is auto-hidden, so it is expanded
                        // before the tab search.
                        if (string.Equals(elementRibbon.CurrentName, localizedShowTheRibbonName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.Instance.Info(ClassName, nameof(SetEditTool), "\t=> Found it! That means app is in AutoHide Ribbon Mode");
                            IUIAutomationExpandCollapsePattern pattern = (IUIAutomationExpandCollapsePattern)elementRibbon.GetCurrentPattern(UIA_PatternIds.UIA_ExpandCollapsePatternId);
                            if (pattern != null)
                            {
                                Logger.Instance.Info(ClassName, nameof(SetEditTool), "Showing the ribbon from auto-hide mode");
                                pattern.Expand();
                                await Task.Delay(100);
                            }
                            else
                            {
                                Logger.Instance.Error(ClassName, nameof(SetEditTool), "Show the Ribbon found but pattern is null");
                                // Clears the busy flag before the early return. The finally block
                                // below would also clear it.
                                _windowHandle = null;
                                return SetEditToolResult.ShowRibbonTabNull;
                            }
                            break;
                        }

                        elementRibbon = treeWalker.GetFirstChildElement(elementRibbon);
                    }
                }
                Logger.Instance.Info(ClassName, nameof(SetEditTool), "Getting the Tab Elements");

                // A two-stage search: first the ribbon container, then the first tab item inside
                // it. The null-conditional yields null when either stage finds nothing.
                IUIAutomationElement elementTabs = elementWindow?.FindFirst(TreeScope.TreeScope_Descendants, conditionNameRibbonTabsOrRibbon)
                                                                ?.FindFirst(TreeScope.TreeScope_Descendants, UIAHelper.conditionTabItem);
                if (elementTabs == null)
                {
                    Logger.Instance.Error(ClassName, nameof(SetEditTool), "There are no Tab elements present in the Application window so aborting....");
                    _windowHandle = null;
                    return SetEditToolResult.ApplicationHasNoTabElements;
                }

                // Collects the first tab and all of its following raw-view siblings.
                var tabs = new List<IUIAutomationElement>();
                while (elementTabs != null)
                {
                    tabs.Add(elementTabs);
                    elementTabs = treeWalker.GetNextSiblingElement(elementTabs);
                }

                IUIAutomationSelectionItemPattern drawingTabPattern = null;

                Logger.Instance.Info(ClassName, nameof(SetEditTool), $"There are {tabs.Count} tabs:");
                foreach (IUIAutomationElement tab in tabs)
                {
                    if (tab == null) continue;

                    Logger.Instance.Info(ClassName, nameof(SetEditTool), "\t" + tab.CurrentName);

                    IUIAutomationSelectionItemPattern tabSelectionItemPattern = (IUIAutomationSelectionItemPattern)tab.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);

                    if (tabSelectionItemPattern == null)
                    {
                        Logger.Instance.Warn(ClassName, nameof(SetEditTool), "\t\t(Element has no selection item pattern)");
                        continue;
                    }

                    // check if tab is already selected
                    if (tabSelectionItemPattern.CurrentIsSelected == 1)
                    {
                        Logger.Instance.Info(ClassName, nameof(SetEditTool), "\t\t=> Tab is currently selected");
                        // Despite its name, this variable holds the currently selected tab. If
                        // several tabs report being selected, the last one wins.
                        elementShowRibbon = tab;
                    }

                    // Tab names are matched by substring after lower-casing with the current
                    // thread culture. For example, a tab named "Draw Tools" contains "draw". When
                    // several tabs match, the later one overwrites the earlier.
                    if (tab.CurrentName.ToLower().Contains(AutomationResource.GetString("Draw", CurrentCulture).ToLower()) ||
                        tab.CurrentName.ToLower().Contains(AutomationResource.GetString("Pens", CurrentCulture).ToLower()))
                    {
                        Logger.Instance.Info(ClassName, nameof(SetEditTool), "\t\t=> Draw or Pen Tab detected");
                        drawingTabPattern = tabSelectionItemPattern;
                        elementDrawingTab = tab;
                    }
                }

                // Neither a Draw tab nor a Pens tab was found, so there is no tool to select.
                if (elementDrawingTab == null)
                {
                    Logger.Instance.Error(ClassName, nameof(SetEditTool), "Draw Tab not available");
                    _windowHandle = null;
                    return SetEditToolResult.DrawTabNotEnabled;
                }

                // elementDrawingTab is non-null here, so the tab is clicked unless the recorded
                // selected tab is the same reference as the draw tab. drawingTabPattern is
                // non-null because tabs without the pattern were skipped before matching.
                if (!(elementShowRibbon != null && (elementShowRibbon == elementDrawingTab || elementDrawingTab == null)))
                {
                    Logger.Instance.Info(ClassName, nameof(SetEditTool), "Selecting draw tab...");
                    drawingTabPattern.Select();
                    Logger.Instance.Info(ClassName, nameof(SetEditTool), "...Draw Tab is now selected");
                    await Task.Delay(100);
                }

                // choose the requested tool
                IUIAutomationElement lowerRibbon = elementWindow.FindFirst(TreeScope.TreeScope_Descendants, conditionNameLowerRibbon);
                setEditToolResult = await SelectRequestedTool(elementWindow, lowerRibbon, requestedTool);
                sw.Stop();
                Logger.Instance.Info(ClassName, nameof(SetEditTool), $"Execution Time for changing the Tool: {sw.ElapsedMilliseconds} ms");
            }
            catch (Exception ex)
            {
                // Exceptions, including UI Automation COM errors, are logged and swallowed. The
                // caller then receives whatever result was set before the failure.
                Logger.Instance.Error(ClassName, nameof(SetEditTool), "Exception setting the edit tool: " + ex.Message);
            }
            finally
            {
                // Clears the busy flag on every path inside the try block. The timer is left
                // running, and its handler returns when it finds null.
                _windowHandle = null;
            }
            return setEditToolResult;
        }

        /// <summary>
        /// Lazily created singleton that holds the localized color and tool names and one regex
        /// built from them. It is rebuilt through Reinitialize whenever the culture changes.
        /// </summary>
        private class PenColorManager
        {
            /// <summary>
            /// The default Lazy mode creates the instance once even if several threads ask for it
            /// at the same time.
            /// </summary>
            private static readonly Lazy<PenColorManager> lazyInstance = new Lazy<PenColorManager>(() => new PenColorManager());
            public static PenColorManager Instance => lazyInstance.Value;

            /// <summary>
            /// Both maps go from an enum member name to its localized text and ignore case in their
            /// keys. Only the values are used to build the regex.
            /// </summary>
            private Dictionary<string, string> colorLookup;
            private Dictionary<string, string> toolLookup;

            private Regex regex;

            public void Reinitialize() => Instantiate();

            /// <summary>
            /// The pattern alternates the two named groups, so Success shows which group took part
            /// in a given match. The method collects the matched localized color texts and tool
            /// texts in input order.
            /// </summary>
            public (List<string> colors, List<string> tools) Match(string input)
            {
                var colors = new List<string>();
                var tools = new List<string>();
                foreach (Match m in this.regex.Matches(input))
                {
                    var color = m.Groups["colors"];
                    if (color is not null && color.Success)
                        colors.Add(color.Value);

                    var tool = m.Groups["tools"];
                    if (tool is not null && tool.Success)
                        tools.Add(tool.Value);
                }
                return (colors, tools);
            }

            private PenColorManager() => Instantiate();

            private void Instantiate()
            {
                // Enum members without a resource string are left out and can never be matched.
                // Add throws on a repeated key, whereas the tool loop below overwrites with the
                // indexer.
                colorLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var color in ((EditTool_Common.ToolColor[])Enum.GetValues(typeof(EditTool_Common.ToolColor))).Cast<EditTool_Common.ToolColor>())
                {
                    var localized = EditTool.ResourceManager.GetString(color.ToString(), CurrentCulture);
                    if (localized is not null)
                        colorLookup.Add(color.ToString(), localized);
                }

                toolLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var tool in ((EditTool_Common.ToolType[])Enum.GetValues(typeof(EditTool_Common.ToolType))).Cast<EditTool_Common.ToolType>())
                {
                    var localized = EditTool.ResourceManager.GetString(tool.ToString(), CurrentCulture);
                    if (localized is not null)
                        toolLookup[tool.ToString()] = localized;
                }

                BuildRegex();
            }

            private void BuildRegex()
            {
                // Sorting longest first means that, in an ordered alternation, a longer name is
                // tried before a shorter name that it contains, so the shorter one cannot win a
                // partial match.
                var colorsGroup = RegexHelper.CreateMatchGroupPattern(
                    colorLookup.Values.OrderByDescending(x => x.Length).ToList(),
                    "colors");

                var toolsGroup = RegexHelper.CreateMatchGroupPattern(
                    toolLookup.Values.OrderByDescending(x => x.Length).ToList(),
                    "tools");

                // Combines both groups into one alternation, so a single pass over an element name
                // finds colors and tools wherever they appear.
                string pattern = $"({colorsGroup}|{toolsGroup})";

                this.regex = new Regex(pattern, RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Returns the first non-blank localized color and tool found in a control name, each null
        /// when absent. For example, if the lookups hold "Red" and "Pen", the name "Pen: Red"
        /// yields ("Red", "Pen").
        /// </summary>
        internal static (string,string) ParseElementName(string elementName)
        {
            string tool = default;

            (List<string> colors, List<string> tools) results = PenColorManager.Instance.Match(elementName);

            // should only ever be 1 match
            var tools = results.tools;
            var colors = results.colors;

            var color =             colors.Where(s => !string.IsNullOrWhiteSpace(s)).FirstOrDefault();
            tool =       tools .Where(s => !string.IsNullOrWhiteSpace(s)).FirstOrDefault();

            return (color, tool);
        }
        
        /// <summary>
        /// Scans the ribbon's buttons, split buttons and list items in tree order. It selects the
        /// first control whose tool matches exactly, with a matching color for pens, pencils and
        /// highlighters, and tries controls with an alternate shade only if nothing else reached
        /// the selection step.
        /// </summary>
        private static async Task<SetEditToolResult> SelectRequestedTool(IUIAutomationElement elementWindow, IUIAutomationElement lowerRibbon, EditTool_Common.Tool requestedTool)
        {
            SetEditToolResult setEditToolResult = SetEditToolResult.UnableToSelectRequestedTool;

            // optionally the "Lower Ribbon" wrapper is visible - make sure to check underneath it if it is, and
            // search the entire window object if it is not.
            IUIAutomationElementArray elementArrayTools;
            // When the Lower Ribbon wrapper is absent, the search covers every descendant of the
            // main window.
            if (lowerRibbon is null)
            {
                Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "Tool Change: Lower Ribbon not found so getting the buttons from the main window");
                elementArrayTools = elementWindow.FindAll(TreeScope.TreeScope_Descendants, UIAHelper.conditionButtonOrSplitButtonOrControlListItem);
            }
            else
            {
                elementArrayTools = lowerRibbon.FindAll(TreeScope.TreeScope_Descendants, UIAHelper.conditionButtonOrSplitButtonOrControlListItem);
            }
            if (elementArrayTools is null)
            {
                return SetEditToolResult.CouldNotGetListElements;
            }

            // alternate_elements collects color-tool controls whose color is one of the requested
            // alternate shades. The flag stays true until some control reaches the generic
            // selection step below.
            var alternate_elements = new List<IUIAutomationElement> { };
            bool alternatesAreTheOnlyThing = true;

            // try to find our tool
            for (int i = 0; i < elementArrayTools.Length; ++i)
            {
                var element = elementArrayTools.GetElement(i);
                // An element with a null name is treated as having an empty name, so the search
                // continues with the next element.
                var elementName = element?.CurrentName ?? string.Empty;
                Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool),
                    $"element.CurrentName='{elementName}', Length={elementName.Length}");

                var (color, tool) = ParseElementName(elementName);
                // The tool names differ, so three fallbacks are tried before skipping the control:
                // the lasso alternate name, the eraser alternate name, and a resized pen entry
                // whose color slot is empty, which counts as an eraser.
                if (tool == null || !tool.Equals(requestedTool.LocalizedType, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Matches names of the form "<localized Pen>: , <size> mm", where nothing
                    // appears between the colon and the comma.
                    var malformedPenMatch = new Regex($@"{localizedPenName}: , (.+) ?mm", RegexOptions.IgnoreCase).Match(elementName);

                    if (requestedTool.Type is EditTool_Common.ToolType.Lasso && Extensions.ContainsIgnoreCase(elementName, localizedLassoAlternateName))
                    {
                        Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tFound lasso button with the alternate name");
                    }

                    else if (requestedTool.Type is EditTool_Common.ToolType.Eraser && Extensions.ContainsIgnoreCase(elementName, localizedEraserAlternateName))
                    {
                        Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tFound eraser with the alternate name");
                    }

                    else if ( /*malformed resized Pen*/ malformedPenMatch.Success && requestedTool.Type is EditTool_Common.ToolType.Eraser)
                    {
                        Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tFound eraser with the mal-formed resized Pen name");
                    }

                    else
                    {
                        // The skip is not logged for lasso and eraser requests, since many
                        // controls reach this branch while those tools are searched for.
                        if (requestedTool.Type is not (EditTool_Common.ToolType.Lasso or EditTool_Common.ToolType.Eraser))
                            Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tCould not parse the tool, continuing...");
                        continue;
                    }
                }

                Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tMatched tool, trying to select it, ...");

                // Pens, pencils and highlighters are combined tool-and-color entries, so the
                // parsed color must also agree with the request.
                if (requestedTool.Type is EditTool_Common.ToolType.Highlighter or EditTool_Common.ToolType.Pen or EditTool_Common.ToolType.Pencil)
                {
                    // A color that differs from the request is kept as a candidate only if it
                    // equals one of the requested alternates. The same element is added again for
                    // each equal alternate.
                    if (color is not null && !color.Equals(requestedTool.LocalizedColor, StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (var alt in requestedTool.LocalizedColorAlternates)
                        {
                            if (string.IsNullOrEmpty(alt) || !alt.Equals(color, StringComparison.InvariantCultureIgnoreCase))
                                continue;
                            alternate_elements.Add(element);
                        }
                        // keep looking for the exact match
                        continue;
                    }

                    // A color-tool entry whose name yields no color cannot confirm the shade, so
                    // it is skipped.
                    if (string.IsNullOrEmpty(color))
                    {
                        continue;
                    }

                    // matched exactly!
                    setEditToolResult = await SelectElementAndEnsureDrawButton(element, lowerRibbon);
                    if (setEditToolResult == SetEditToolResult.DesiredToolSelected || setEditToolResult == SetEditToolResult.DesiredToolAlreadySelected)
                    {
                        return setEditToolResult;
                    }
                }

                // Once any control reaches this point, the fallback to alternate shades after the
                // loop is abandoned.
                alternatesAreTheOnlyThing = false;


                // at this point we found a matching tool with that request, but it is not
                // a Highlighter/Pen/Pencil, so it wasn't a combo element

                // Select the item
                IUIAutomationInvokePattern tool_invoke_pattern = (IUIAutomationInvokePattern)   element.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
                IUIAutomationSelectionItemPattern tool_selected_pattern = (IUIAutomationSelectionItemPattern)element.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);
                IUIAutomationTogglePattern tool_toggle_pattern = (IUIAutomationTogglePattern)  element.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);


                // Patterns are tried in the order SelectionItem, Toggle, Invoke, and the first one
                // present decides the result.
                if (tool_selected_pattern is { })
                {
                    if (tool_selected_pattern.CurrentIsSelected == 1)
                    {
                        return SetEditToolResult.DesiredToolAlreadySelected;
                    }
                    tool_selected_pattern.Select();
                    return SetEditToolResult.DesiredToolSelected;
                }

                if (tool_toggle_pattern is { })
                {
                    if (tool_toggle_pattern.CurrentToggleState == ToggleState.ToggleState_On)
                    {
                        return SetEditToolResult.DesiredToolAlreadySelected;
                    }
                    tool_toggle_pattern.Toggle();
                    return SetEditToolResult.DesiredToolSelected;
                }

                if (tool_invoke_pattern is { })
                {
                    // An invoke-only control has no selection state of its own, so a child button
                    // that is toggled on is taken to mean the tool is already active.
                    IUIAutomationElement child = element.FindFirst(TreeScope.TreeScope_Children, UIAHelper.conditionButton);
                    if (child is { })
                    {
                        IUIAutomationTogglePattern toggle = (IUIAutomationTogglePattern)child?.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);
                        if (toggle is { } && toggle.CurrentToggleState == ToggleState.ToggleState_On)
                        {
                            return SetEditToolResult.DesiredToolAlreadySelected;
                        }
                    }
                    tool_invoke_pattern.Invoke();
                    return SetEditToolResult.DesiredToolSelected;
                }

                // No usable pattern on this control, so the loop moves on to the next control.
                Logger.Instance.Debug(ClassName, nameof(SelectRequestedTool), "\tMatched tool has none of the expected patterns available...");
            }

            if (alternatesAreTheOnlyThing && alternate_elements.Count >= 1)
            {
                // because colors+tools were required to do an exact match (not including the other _alternates_) we know that if we're
                // here, it means we only found alternates-matches so far, and since we're at the end of the control list, we can just
                // try the alternates in order and keep the first one that can be selected.
                foreach (var item in alternate_elements)
                {
                    // Each alternate goes through the same select-and-draw-toggle helper as an
                    // exact match, in the order the alternates were found.
                    setEditToolResult = await SelectElementAndEnsureDrawButton(item, lowerRibbon);
                    if (setEditToolResult == SetEditToolResult.DesiredToolSelected || setEditToolResult == SetEditToolResult.DesiredToolAlreadySelected)
                    {
                        // Replaces the success code so the caller can tell that a substitute shade
                        // was chosen.
                        setEditToolResult = SetEditToolResult.SelectedAlternateShade;
                        break;
                    }
                }
            }

            // This is UnableToSelectRequestedTool when nothing matched, otherwise the last helper
            // result, such as SelectionItemPatternNull.
            return setEditToolResult;
        }

        /// <summary>
        /// Selects a pen-style list item, or, if it is already selected, makes sure the Pen or Draw
        /// toggle under the lower ribbon is on. Returns SelectionItemPatternNull when the element
        /// cannot be selected at all.
        /// </summary>
        private static async Task<SetEditToolResult> SelectElementAndEnsureDrawButton(IUIAutomationElement element, IUIAutomationElement lowerRibbon)
        {
            IUIAutomationSelectionItemPattern selectionPattern = (IUIAutomationSelectionItemPattern)element?.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);
            if (selectionPattern is null)
            {
                Logger.Instance.Debug(ClassName, nameof(SelectElementAndEnsureDrawButton), "\tUnable to get selction item pattern. Pfft. Skipping.");
                return SetEditToolResult.SelectionItemPatternNull;
            }

            // Looked up before selecting. It is null when there is no lower ribbon, no matching
            // button, or no Toggle pattern on the button.
            IUIAutomationTogglePattern drawPattern = (IUIAutomationTogglePattern)lowerRibbon?.FindFirst(TreeScope.TreeScope_Descendants, conditionPenOrDrawButton)?.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);
            // Selecting an unselected item returns at once, without checking or changing the Draw
            // toggle.
            if (selectionPattern.CurrentIsSelected != 1)
            {
                Logger.Instance.Debug(ClassName, nameof(SelectElementAndEnsureDrawButton), $"Found our ink style of choice. Selecting it...");
                selectionPattern.Select();
                // Short pause so the UI can react to the selection before control returns to the
                // caller.
                await Task.Delay(50);

                return SetEditToolResult.DesiredToolSelected;
            }

            Logger.Instance.Debug(ClassName, nameof(SelectElementAndEnsureDrawButton), $"Requested ink style already selected...");

            // The toggle is switched on only when it is found and off. A missing toggle counts as
            // nothing left to do.
            if (drawPattern is not null && drawPattern.CurrentToggleState == ToggleState.ToggleState_Off)
            {
                Logger.Instance.Debug(ClassName, nameof(SelectElementAndEnsureDrawButton), $"Toggling Draw button...");
                drawPattern.Toggle();
                await Task.Delay(50);

                return SetEditToolResult.DesiredToolSelected;
            }

            Logger.Instance.Debug(ClassName, nameof(SelectElementAndEnsureDrawButton), $"Ink style already selected, and Draw button already selected (or none)... nothing to do");
            return SetEditToolResult.DesiredToolAlreadySelected;
        }
    }
}
