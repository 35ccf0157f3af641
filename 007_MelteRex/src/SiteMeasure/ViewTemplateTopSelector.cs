/*
 * Chooses the template for each view item shown through it. Items that are not a BaseViewObject go
 * to the base selector. For all other items, ViewControlType picks the template, and
 * ViewControlSize or LayoutType decides between variants. The templates are plain properties
 * filled in from outside, so any template left unset yields null for its types, as do types with
 * no case here.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System.Windows;
using System.Windows.Controls;

namespace SiteMeasure
{
    public class ViewTemplateTopSelector : DataTemplateSelector
    {
        // 수정 가능한 TextBox
        public DataTemplate TextBoxTemplate { get; set; }
        // 수정 불가능한 TextBlock
        public DataTemplate TextBlockTemplate { get; set; }

        // 메뉴 등에 사용되는 Title
        public DataTemplate TitleTemplate { get; set; }
        // 메뉴 등에 사용되는 Title (작은거..)
        public DataTemplate TitleSmallTemplate { get; set; }

        // Bool값에 대한 CheckBox?
        public DataTemplate BoolTemplate { get; set; }

        // Select
        public DataTemplate ComboBoxTemplate { get; set; }

        // 리스트 ..?
        public DataTemplate DetailTemplate { get; set; }
        // 리스트 ..?
        public DataTemplate DetailSmallTemplate { get; set; }

        // 하위 메뉴
        public DataTemplate ListTemplate { get; set; }
        // 하위 메뉴
        public DataTemplate ListTopTemplate { get; set; }

        // Step Flow
        public DataTemplate SubMenuTemplate { get; set; }

        // Main Guide
        public DataTemplate MainMenuTemplate { get; set; }
        public DataTemplate MainMenuTextTemplate { get; set; }

        public DataTemplate AngleTemplate { get; set; }

        // 측정 중
        public DataTemplate ProgressTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            BaseViewObject viewItem = item as BaseViewObject;
            if (viewItem == null)
            {
                return base.SelectTemplate(item, container);
            }

            switch (viewItem.ViewControlType)
            {
                case ViewControlType.Title:
                    {
                        // Every size other than Normal, not only a small one, gets the small title
                        // template.
                        if (viewItem.ViewControlSize != ViewControlSize.Normal)
                        {
                            return TitleSmallTemplate;
                        }
                        else
                        {
                            return TitleTemplate;
                        }
                    }
                case ViewControlType.TextBox:
                    {
                        return TextBoxTemplate;
                    }
                case ViewControlType.OkList:
                    {
                        return ListTemplate;
                    }
                case ViewControlType.Bool:
                    {
                        return BoolTemplate;
                    }
                // Both select kinds share the combo-box template.
                case ViewControlType.SelectTextBox:
                case ViewControlType.Select:
                    {
                        return ComboBoxTemplate;
                    }
                case ViewControlType.DetailItem:
                    {
                        // A Normal detail item uses ListTopTemplate, not DetailTemplate; only its
                        // other sizes share DetailSmallTemplate with DetailItemText.
                        if (viewItem.ViewControlSize != ViewControlSize.Normal)
                        {
                            return DetailSmallTemplate;
                        }
                        return ListTopTemplate;
                    }
                case ViewControlType.DetailItemText:
                    {
                        if (viewItem.ViewControlSize != ViewControlSize.Normal)
                        {
                            return DetailSmallTemplate;
                        }
                        return DetailTemplate;
                    }
                case ViewControlType.MenuItem:
                    {
                        // Menu items depend on layout: NextStep gives the main menu template,
                        // Normal the step-flow sub menu, and Left, Right or any other layout the
                        // list template.
                        switch (viewItem.LayoutType)
                        {
                            case LayoutType.NextStep:
                                return MainMenuTemplate;
                            case LayoutType.Normal:
                                return SubMenuTemplate;
                            case LayoutType.Left:
                            case LayoutType.Right:
                            default:
                                return ListTemplate;
                        }
                    }
                case ViewControlType.CircleSmallInfoItemOne:
                    {

                        return MainMenuTextTemplate;
                    }
                case ViewControlType.SettingSlopeHeightAngle:
                    {
                        return AngleTemplate;
                    }
                case ViewControlType.Progress:
                    {
                        return ProgressTemplate;
                    }
                // Types with no case here get no template from this selector.
                default:
                    return null;
            }
        }
    }
}
