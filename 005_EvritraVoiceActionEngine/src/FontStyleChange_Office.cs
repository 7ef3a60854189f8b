/*
 * Switches an Office window's text to bold, italic, underline or strikethrough by driving its
 * ribbon through UI Automation. SetFontStyle first sets CurrentCulture from the Office language,
 * which rebuilds the localized name conditions and labels that every later step matches against,
 * so those static fields only hold values after that assignment. It then makes sure the ribbon is
 * shown and selects the Home tab if another tab is active. Next it hands off to
 * SelectRequestedFont, which finds the ribbon control whose name matches the localized style label
 * and passes it to SelectRequestedElement to press, select or toggle it. Each step reports its
 * outcome as a FontStyleChangeResult value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Threading.Tasks;
using Interop.UIAutomationClient;
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.Localization.UIAutomation;

namespace Evritra.Voice.ActionEngine
{
  public static class FontStyleChange_Office
  {
    /// <summary>
    /// Matches the ribbon dock container by name, ignoring case; unlike the conditions below it
    /// does not depend on language, so it is built once when the type is first used.
    /// </summary>
    private static readonly IUIAutomationCondition conditionNameMsoDockTop = UIAHelper.Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, "MsoDockTop", PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
    /// <summary>
    /// Set only by InitializeUsingAppLanguage, so it stays null until CurrentCulture is first
    /// assigned a new value.
    /// </summary>
    private static IUIAutomationCondition conditionNameLowerRibbon;
    private static IUIAutomationCondition conditionNameShowTheRibbon;

    /// <summary>
    /// Localized UI names compared case-insensitively against element names; each is refreshed
    /// together with the conditions whenever the culture changes.
    /// </summary>
    private static string localizedShowTheRibbonName;
    private static string localizedHomeName;
    private static string localizedBoldName;
    private static string localizedItalicName;
    private static string localizedStrikethroughName;
    private static string localizedUnderlineName;

    private static System.Globalization.CultureInfo _currentCulture;
    internal static System.Globalization.CultureInfo CurrentCulture
    {
      get
      {
        return _currentCulture;
      }
      set
      {
        // Skipping an unchanged culture avoids rebuilding the conditions and re-reading resources
        // on every SetFontStyle call.
        if (value == _currentCulture)
          return;
        _currentCulture = value;
        InitializeUsingAppLanguage();
      }
    }

    /// <summary>
    /// Reads ribbon labels from the EditTool and FontStyleChange resources for CurrentCulture;
    /// ResourceManager falls back to neutral resources when a culture has no entry for a key.
    /// </summary>
    private static void InitializeUsingAppLanguage()
    {
      ResourceManager editToolResource = new ResourceManager(typeof(EditTool));

      ResourceManager fontStyleChangeResource = new ResourceManager(typeof(FontStyleChange));
      conditionNameLowerRibbon = UIAHelper.Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, editToolResource.GetString("Lower_Ribbon", CurrentCulture), PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);
      conditionNameShowTheRibbon = UIAHelper.Automation.CreatePropertyConditionEx(UIA_PropertyIds.UIA_NamePropertyId, editToolResource.GetString("Show_the_Ribbon", CurrentCulture), PropertyConditionFlags.PropertyConditionFlags_IgnoreCase);

      // Same resource string as the condition above, kept as plain text for the name comparison in
      // the docked ribbon walk.
      localizedShowTheRibbonName = editToolResource.GetString("Show_the_Ribbon", CurrentCulture);
      localizedHomeName = editToolResource.GetString("Home", CurrentCulture);

      localizedBoldName = fontStyleChangeResource.GetString("Font_Bold", CurrentCulture);
      localizedItalicName = fontStyleChangeResource.GetString("Font_Italic", CurrentCulture);
      localizedStrikethroughName = fontStyleChangeResource.GetString("Font_Strikethrough", CurrentCulture);
      localizedUnderlineName = fontStyleChangeResource.GetString("Font_Underline", CurrentCulture);
    }

    public enum FontStyleChangeResult
    {
      ApplicationHasNoTabElements = 0,
      CouldNotSelectFontType = 1,
      ChangingFontStyleNotSupported = 2,
      HomeTabNotEnabled = 3,
      DesiredFontSelected = 4,
      DesiredFontAlreadySelected = 5,
      ShowRibbonPatternNotAvailable = 6,
      ShowRibbonTabNotAvailable = 7
    }

    public enum FontType
    {
      Bold = 0,
      Italic = 1,
      Underline = 2,
      Strikethrough = 3,
    }

    public static async Task<FontStyleChangeResult> SetFontStyle(FontType? fontType, WindowWrapper w)
    {
      // Default outcome, returned unchanged when no style is given, when an exception is caught,
      // or when no later step assigns its own value.
      FontStyleChangeResult result = FontStyleChangeResult.CouldNotSelectFontType;

      if (!fontType.HasValue)
        return result;

      try
      {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        // Must happen before any lookup below, since this assignment is what builds
        // conditionNameLowerRibbon, conditionNameShowTheRibbon and the localized labels.
        CurrentCulture = GetAppLang.GetOffice16Language();

        // Thrown inside the try, so the catch logs it and the caller gets CouldNotSelectFontType
        // rather than an exception.
        if (w == null || w.WindowHandle == IntPtr.Zero)
          throw new ArgumentNullException("WindowHandle");

        IUIAutomationElement elementWindow = UIAHelper.Automation.ElementFromHandle(w.WindowHandle);
        IUIAutomationTreeWalker walker = UIAHelper.Automation.RawViewWalker;
        // Only direct children of the window are checked for the dock container.
        IUIAutomationElement elementRibbon = elementWindow.FindFirst(TreeScope.TreeScope_Children, conditionNameMsoDockTop);

        IUIAutomationElement selected = null;

        // No docked ribbon: each top-level child's subtree is scanned for the show-the-ribbon
        // control, which is expanded; the result set when it cannot expand is replaced by later
        // steps unless one of them returns early.
        if (elementRibbon == null)
        {
          IUIAutomationElement elementShowTheRibbon = null;
          var childElement = walker.GetFirstChildElement(elementWindow);
          while (elementShowTheRibbon == null && childElement != null)
          {
            elementShowTheRibbon = childElement.FindFirst(TreeScope.TreeScope_Descendants, conditionNameShowTheRibbon);
            childElement = walker.GetNextSiblingElement(childElement);
          }

          if (elementShowTheRibbon != null)
          {
            IUIAutomationExpandCollapsePattern expandablePatternShowTheRibbon = (IUIAutomationExpandCollapsePattern)elementShowTheRibbon.GetCurrentPattern(UIA_PatternIds.UIA_ExpandCollapsePatternId);
            if (expandablePatternShowTheRibbon != null)
              expandablePatternShowTheRibbon.Expand();
            else
              result = FontStyleChangeResult.ShowRibbonPatternNotAvailable;
          }
        }
        else
        {
          // Returned only if the matching element lacks ExpandCollapse; later steps overwrite it
          // otherwise.
          result = FontStyleChangeResult.ShowRibbonTabNotAvailable;
          IUIAutomationElement ribbonIcon = elementRibbon;
          // Walks down the first-child chain only, never across siblings, so the show-the-ribbon
          // control is found only if it lies on that single path.
          while (ribbonIcon != null)
          {
            if (string.Equals(ribbonIcon.CurrentName, localizedShowTheRibbonName, StringComparison.InvariantCultureIgnoreCase))
            {
              IUIAutomationExpandCollapsePattern expandablePatternShowTheRibbon = (IUIAutomationExpandCollapsePattern)ribbonIcon.GetCurrentPattern(UIA_PatternIds.UIA_ExpandCollapsePatternId);
              if (expandablePatternShowTheRibbon != null)
                expandablePatternShowTheRibbon.Expand();
              else
                return result;

              break;
            }

            ribbonIcon = walker.GetFirstChildElement(ribbonIcon);
          }
        }

        // The first tab item in the window's subtree anchors the tab row; it and its following
        // siblings are gathered below.
        IUIAutomationElement tabItem = elementWindow.FindFirst(TreeScope.TreeScope_Descendants, UIAHelper.conditionTabItem);
        if (tabItem == null)
        {
          result = FontStyleChangeResult.ChangingFontStyleNotSupported;
          return result;
        }

        List<IUIAutomationElement> tabItemList = new List<IUIAutomationElement>();
        while (tabItem != null)
        {
          tabItemList.Add(tabItem);
          tabItem = walker.GetNextSiblingElement(tabItem);
        }

        IUIAutomationSelectionItemPattern homeSelectionItemPattern = null;
        IUIAutomationElement home = null;

        // Tabs without SelectionItem are skipped, and the loop stops at the first tab named Home,
        // so selected records only a selected tab seen up to and including Home; with tabs File,
        // Home, Insert and Insert active, selected stays null and Home gets selected below.
        foreach (IUIAutomationElement ele in tabItemList)
        {
          if (ele == null) continue;
          IUIAutomationSelectionItemPattern itemPattern = (IUIAutomationSelectionItemPattern)ele.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);
          if (itemPattern == null) continue;
          if (itemPattern.CurrentIsSelected == 1)
          {
            selected = ele;
          }
          if (string.Equals(ele.CurrentName, localizedHomeName, StringComparison.InvariantCultureIgnoreCase))
          {
            homeSelectionItemPattern = itemPattern;
            home = ele;
            break;
          }
        }

        if (home == null)
        {
          result = FontStyleChangeResult.HomeTabNotEnabled;
          return result;
        }

        // Home already active needs no switch.
        if (selected != null && (selected == home || home == null))
        { }
        else
        {
          homeSelectionItemPattern.Select();
          // Short pause so the ribbon can show Home's controls before they are searched.
          await Task.Delay(100);
        }

        // When the lower ribbon is not found, SelectRequestedFont searches the whole window
        // instead.
        IUIAutomationElement lowerRibbon = elementWindow.FindFirst(TreeScope.TreeScope_Descendants, conditionNameLowerRibbon);
        // The cast unwraps the nullable, which the HasValue check above guarantees holds a value.
        result = SelectRequestedFont(elementWindow, lowerRibbon, (FontType)fontType);
        stopwatch.Stop();
      }
      catch (Exception e)
      {
        Logger.Instance.Error(nameof(FontStyleChange_Office), nameof(SetFontStyle), $"SetFontStyle Exception={e.Message}");
      }

      return result;
    }

    private static FontStyleChangeResult SelectRequestedFont(IUIAutomationElement elementWindow, IUIAutomationElement LowerRibbon, FontType settingType)
    {
      IUIAutomationElementArray collection;
      // Narrowing to the lower ribbon keeps like-named controls elsewhere in the window from
      // matching first.
      if (LowerRibbon == null)
        collection = elementWindow.FindAll(TreeScope.TreeScope_Descendants, UIAHelper.conditionButtonOrSplitButtonOrControlListItem);
      else
        collection = LowerRibbon.FindAll(TreeScope.TreeScope_Descendants, UIAHelper.conditionButtonOrSplitButtonOrControlListItem);

      FontStyleChangeResult result = FontStyleChangeResult.CouldNotSelectFontType;
      if (collection != null)
      {
        // Takes the first element in search order whose name equals the label for the requested
        // style; non-matches continue the loop, and if none matches CouldNotSelectFontType is
        // returned.
        for (int i = 0; i < collection.Length; i++)
        {
          var element = collection.GetElement(i);

          // A null element gives a null name, which equals none of the labels, so it is skipped.
          string elementName = element?.CurrentName;
          switch (settingType)
          {
            case FontType.Bold:
              if (!string.Equals(elementName, localizedBoldName, StringComparison.InvariantCultureIgnoreCase)) continue;
              break;
            case FontType.Italic:
              if (!string.Equals(elementName, localizedItalicName, StringComparison.InvariantCultureIgnoreCase)) continue;
              break;
            case FontType.Strikethrough:
              if (!string.Equals(elementName, localizedStrikethroughName, StringComparison.InvariantCultureIgnoreCase)) continue;
              break;
            case FontType.Underline:
              if (!string.Equals(elementName, localizedUnderlineName, StringComparison.InvariantCultureIgnoreCase)) continue;
              break;
            // Reached only for values outside the four named styles.
            default:
              return result;
          }

          result = SelectRequestedElement(element);
          break;
        }
      }
      return result;
    }

    //Invoke, select or toggle the matched ribbon element and report the outcome.
    private static FontStyleChangeResult SelectRequestedElement(IUIAutomationElement element)
    {
      FontStyleChangeResult result = FontStyleChangeResult.CouldNotSelectFontType;

      // Patterns are tried in the order Invoke, SelectionItem, Toggle. The Invoke path reports
      // DesiredFontSelected without reading any state, so only the other two paths can report
      // DesiredFontAlreadySelected.
      IUIAutomationInvokePattern buttonInvokePattern = (IUIAutomationInvokePattern)element.GetCurrentPattern(UIA_PatternIds.UIA_InvokePatternId);
      IUIAutomationSelectionItemPattern listItemPattern = (IUIAutomationSelectionItemPattern)element.GetCurrentPattern(UIA_PatternIds.UIA_SelectionItemPatternId);
      IUIAutomationTogglePattern togglePattern = (IUIAutomationTogglePattern)element.GetCurrentPattern(UIA_PatternIds.UIA_TogglePatternId);

      if (buttonInvokePattern != null)
      {
        buttonInvokePattern.Invoke();
        result = FontStyleChangeResult.DesiredFontSelected;
      }
      else if (listItemPattern != null)
      {
        if (listItemPattern.CurrentIsSelected == 1)
        {
          result = FontStyleChangeResult.DesiredFontAlreadySelected;
        }
        else
        {
          listItemPattern.Select();
          result = FontStyleChangeResult.DesiredFontSelected;
        }
      }
      else if (togglePattern != null)
      {
        // Only the On state counts as already applied; Off or Indeterminate leads to Toggle.
        if (togglePattern.CurrentToggleState == ToggleState.ToggleState_On)
        {
          result = FontStyleChangeResult.DesiredFontAlreadySelected;
        }
        else
        {
          togglePattern.Toggle();
          result = FontStyleChangeResult.DesiredFontSelected;
        }
      }
      // An element with none of the three patterns leaves CouldNotSelectFontType.
      return result;
    }
  }
}
