/*
 * Holds one shared UI Automation client and a set of conditions built from it, so callers can
 * search element trees without creating their own. All fields are static readonly and initialize
 * in the order written; the And and Or conditions read earlier fields, so each must stay below the
 * conditions it combines or it would be built from null. Control type conditions match the numeric
 * control type id exactly, while the compound ones let a single FindFirst or FindAll match several
 * kinds of control at once.
 */
using System;
using System.Runtime.CompilerServices;
using Interop.UIAutomationClient;
using UIA = Interop.UIAutomationClient;

namespace Evritra.Voice.ActionEngine.UIAutomation
{
  public static class UIAHelper
  {
    /// <summary>
    /// Single client instance used to build every condition below and by callers, for example for
    /// ElementFromHandle and RawViewWalker.
    /// </summary>
    public static readonly IUIAutomation Automation = new CUIAutomation8();
    /// <summary>
    /// Matches elements that appear in the control view; conditionControlListItem uses it to leave
    /// out list items seen only in the raw view.
    /// </summary>
    public static readonly IUIAutomationCondition conditionControlView = Automation.ControlViewCondition;
    //Control Type Conditions
    public static readonly IUIAutomationCondition conditionButton = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_ButtonControlTypeId);
    public static readonly IUIAutomationCondition conditionEdit = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_EditControlTypeId);
    /// <summary>
    /// Boolean property condition matching only elements that report they can take keyboard focus;
    /// it is combined with control types further down.
    /// </summary>
    public static readonly IUIAutomationCondition conditionIsKeyboardFocusable = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_IsKeyboardFocusablePropertyId, true);
    public static readonly IUIAutomationCondition conditionListItem = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_ListItemControlTypeId);
    public static readonly IUIAutomationCondition conditionMenuItem = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_MenuItemControlTypeId);
    public static readonly IUIAutomationCondition conditionPane = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_PaneControlTypeId);
    public static readonly IUIAutomationCondition conditionMenu = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_MenuControlTypeId);
    public static readonly IUIAutomationCondition conditionSliderItem = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_SliderControlTypeId);
    public static readonly IUIAutomationCondition conditionSplitButton = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_SplitButtonControlTypeId);
    /// <summary>
    /// Used to find the first tab item of a ribbon; the same condition also backs
    /// conditionKeyboardFocusableTabItem.
    /// </summary>
    public static readonly IUIAutomationCondition conditionTabItem = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_TabItemControlTypeId);
    public static readonly IUIAutomationCondition conditionText = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_TextControlTypeId);
    public static readonly IUIAutomationCondition conditionToolbar = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_ToolBarControlTypeId);
    public static readonly IUIAutomationCondition conditionWindow = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_WindowControlTypeId);
    public static readonly IUIAutomationCondition conditionGroup = Automation.CreatePropertyCondition(UIA_PropertyIds.UIA_ControlTypePropertyId, UIA.UIA_ControlTypeIds.UIA_GroupControlTypeId);

    //And Conditions
    public static readonly IUIAutomationCondition conditionControlListItem = Automation.CreateAndCondition(UIAHelper.conditionControlView, UIAHelper.conditionListItem);
    /// <summary>
    /// Each keyboard-focusable condition requires both of its parts to match.
    /// </summary>
    public static readonly IUIAutomationCondition conditionKeyboardFocusableListItem = Automation.CreateAndCondition(UIAHelper.conditionIsKeyboardFocusable, UIAHelper.conditionListItem);
    public static readonly IUIAutomationCondition conditionKeyboardFocusableSplitButton = Automation.CreateAndCondition(UIAHelper.conditionIsKeyboardFocusable, UIAHelper.conditionSplitButton);
    public static readonly IUIAutomationCondition conditionKeyboardFocusableTabItem = Automation.CreateAndCondition(UIAHelper.conditionIsKeyboardFocusable, UIAHelper.conditionTabItem);

    //Or Conditions
    public static readonly IUIAutomationCondition conditionMenuItemOrButton = Automation.CreateOrCondition(UIAHelper.conditionMenuItem, UIAHelper.conditionButton);

    /// <summary>
    /// Matches any button, or a list item that is also in the control view.
    /// </summary>
    public static readonly IUIAutomationCondition conditionButtonOrControlListItem = Automation.CreateOrCondition(UIAHelper.conditionButton, UIAHelper.conditionControlListItem);
    public static readonly IUIAutomationCondition conditionButtonOrMenuItem = Automation.CreateOrCondition(UIAHelper.conditionButton, UIAHelper.conditionMenuItem);
    /// <summary>
    /// Adds split buttons to the condition above, giving the set of controls searched for font
    /// style commands in the ribbon.
    /// </summary>
    public static readonly IUIAutomationCondition conditionButtonOrSplitButtonOrControlListItem = Automation.CreateOrCondition(UIAHelper.conditionButtonOrControlListItem, UIAHelper.conditionSplitButton);
    /// <summary>
    /// Matches either a focusable list item or a focusable split button.
    /// </summary>
    public static readonly IUIAutomationCondition conditionKeyboardFocusableListItemOrSplitButton = Automation.CreateOrCondition(UIAHelper.conditionKeyboardFocusableListItem, UIAHelper.conditionKeyboardFocusableSplitButton);
  }
}
