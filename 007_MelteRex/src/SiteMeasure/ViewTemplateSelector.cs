/*
 * Chooses the WPF data template for each item a templated control shows. Three button view-model
 * types are matched first by runtime type. Any other item must be a BaseViewObject, whose
 * ViewControlType picks the template. For some control types, ViewControlSize or LayoutType then
 * chooses between a full and a small template, or between a menu and a plain one. The templates
 * are plain settable properties filled in by whoever creates the selector, so a property left
 * unset makes every case that maps to it return null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SiteMeasure
{
  public class ViewTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Each property is read only by SelectTemplate; none is checked for null before it is
    /// returned.
    /// </summary>
    public DataTemplate TextBoxTemplate { get; set; }
    public DataTemplate TextBlockTemplate { get; set; }
    public DataTemplate TextBoxBoolTemplate { get; set; }
    public DataTemplate TextBoxPasswordTemplate { get; set; }
    public DataTemplate TitleTemplate { get; set; }
    public DataTemplate TitleSmallTemplate { get; set; }
    public DataTemplate BoolTemplate { get; set; }
    public DataTemplate ComboBoxTemplate { get; set; }
    public DataTemplate DetailTemplate { get; set; }
    public DataTemplate DetailSmallTemplate { get; set; }
    public DataTemplate ListTemplate { get; set; }
    public DataTemplate SubMenuBoolTemplate { get; set; }
    public DataTemplate SubMenuComboBoxTemplate { get; set; }
    public DataTemplate SubMenuTemplate { get; set; }
    public DataTemplate MainMenuTemplate { get; set; }
    public DataTemplate MainMenuTextTemplate { get; set; }
    public DataTemplate MeasureTemplate { get; set; }
    public DataTemplate CommonButtonTemplate { get; set; }
    public DataTemplate AngleTemplate { get; set; }
    public DataTemplate ProgressTemplate { get; set; }
    public DataTemplate MeasureTabItemTemplate { get; set; }
    public DataTemplate MeasureButtonTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item,
        DependencyObject container)
    {
      // These type tests run before the BaseViewObject cast, so items of these three model types
      // never reach the switch below.
      if (item is MelteRex.Droid.ViewModel.MeasureButtonModel)
        return this.MeasureButtonTemplate;
      if (item is MelteRex.Droid.ViewModel.CommonButtonModel)
        return this.CommonButtonTemplate;
      if (item is MelteRex.Droid.ViewModel.MeasureTabItemModel)
        return this.MeasureTabItemTemplate;

      // The as-cast yields null both for a null item and for an item of any other type, and both
      // cases return null.
      var vco = item as ObveDex.Mobile.Common.BaseViewObject;
      if (vco == null)
        return null;

      switch (vco.ViewControlType)
      {
        case ObveDex.Mobile.Common.ViewControlType.Title:
          // Any size other than Default picks the small title. Only the Default size gets the full
          // TitleTemplate.
          if(vco.ViewControlSize!= ObveDex.Mobile.Common.ViewControlSize.Default)
            return this.TitleSmallTemplate;
          return this.TitleTemplate;

        case ObveDex.Mobile.Common.ViewControlType.TextBox:
          return this.TextBoxTemplate;

        case ObveDex.Mobile.Common.ViewControlType.TextDirectEdit:
          return this.TextBoxBoolTemplate;

        case ObveDex.Mobile.Common.ViewControlType.TextBoxPassword:
          return this.TextBoxPasswordTemplate;

        case ObveDex.Mobile.Common.ViewControlType.List:
          return this.ListTemplate;

        case ObveDex.Mobile.Common.ViewControlType.Bool:
        case ObveDex.Mobile.Common.ViewControlType.NumericSelectorBool:
          // Both Bool kinds share this split. A Menu or SubMenu layout gets the submenu variant,
          // and every other layout falls to BoolTemplate.
          switch(vco.LayoutType)
          {
            case ObveDex.Mobile.Common.LayoutType.Menu:
            case ObveDex.Mobile.Common.LayoutType.SubMenu:
              return this.SubMenuBoolTemplate;
            default:
              return this.BoolTemplate;
          }

        case ObveDex.Mobile.Common.ViewControlType.Detail:
            // Detail uses the same size rule as Title, so a non-Default size gives
            // DetailSmallTemplate.
            if (vco.ViewControlSize != ObveDex.Mobile.Common.ViewControlSize.Default)
              return this.DetailSmallTemplate;
            return this.DetailTemplate;

        // A coordinate row shows its label, the chosen point's name (TextData, written by SetData)
        // and the "more" image.
        case ObveDex.Mobile.Common.ViewControlType.Coordinate:
          return this.DetailTemplate;

        case ObveDex.Mobile.Common.ViewControlType.ComboBox:
        case ObveDex.Mobile.Common.ViewControlType.NumericSelector:
        case ObveDex.Mobile.Common.ViewControlType.ComboDirectEdit:
          // ComboBox, NumericSelector and ComboDirectEdit items are split by layout just like the
          // Bool kinds above.
          switch (vco.LayoutType)
          {
            case ObveDex.Mobile.Common.LayoutType.Menu:
            case ObveDex.Mobile.Common.LayoutType.SubMenu:
              return this.SubMenuComboBoxTemplate;
            default:
              return this.ComboBoxTemplate;
          }

        case ObveDex.Mobile.Common.ViewControlType.Favorite:
          // This inner switch has no default branch. A Favorite item with any layout other than
          // Menu or SubMenu leaves it and reaches the ListTemplate return below.
          switch(vco.LayoutType)
          {
            case ObveDex.Mobile.Common.LayoutType.Menu:
              return this.MainMenuTemplate;
            case ObveDex.Mobile.Common.LayoutType.SubMenu:
              return this.SubMenuTemplate;
          }
          return this.ListTemplate;

        case ObveDex.Mobile.Common.ViewControlType.TextBlock:
          return this.MainMenuTextTemplate;

        case ObveDex.Mobile.Common.ViewControlType.Measure:
          return this.MeasureTemplate;

        case ObveDex.Mobile.Common.ViewControlType.Angle:
          return this.AngleTemplate;
        case ObveDex.Mobile.Common.ViewControlType.Progress:
          return this.ProgressTemplate;

        // A ViewControlType with no case here, even on a valid BaseViewObject, gets no template.
        default:
          return null;
      }
    }
  }
}
