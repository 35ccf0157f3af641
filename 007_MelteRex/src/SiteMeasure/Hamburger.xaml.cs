/*
 * Code-behind for a hamburger menu whose DataContext, a HamburgerView, holds the menu items and
 * the open state. Clicking a main item either runs its action or toggles its sub-menu, collapsing
 * the others, and clicking a sub-item runs its action and flips the menu's open state.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace SiteMeasure
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ObveDex.Mobile.Cad;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using Bitmap = System.Drawing.Bitmap;
    using System.Xml.Serialization;

    /// <summary>
    /// Hamburger.xaml の相互作用ロジック
    /// </summary>
    public partial class Hamburger : UserControl
    {
        public Hamburger()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the view model directly, whereas the parameterless constructor leaves DataContext
        /// to be set elsewhere.
        /// </summary>
        public Hamburger(HamburgerView view) : this()
        {
            this.DataContext = view;
        }

        /// <summary>
        /// MenuItem選択
        /// </summary>
        /// <param name="sender">センダー</param>
        /// <param name="e">マウスイベント</param>
        private void OnMainItemClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Any exception, including one thrown by an item's action, is swallowed, so a failing
            // click leaves the menu as it was.
            try
            {
                if (this.DataContext is HamburgerView view)
                {
                    // An item without sub-items works as a command, and only items that have
                    // sub-items expand.
                    if (view.SelectedItem?.SubMenuItems == null || view.SelectedItem.SubMenuItems.Count == 0)
                    {
                        view.SelectedItem.Action?.Invoke();
                    }
                    else
                    {
                        // Before a closed sub-menu opens, every other open one is collapsed and
                        // its arrow reset, so opening one leaves the others folded. Closing an
                        // open sub-menu skips this step.
                        if (!view.SelectedItem.IsVisibleSubMenu)
                        {
                            foreach (HamburgerItem item in view.MenuItems)
                            {
                                if (item.IsVisibleSubMenu)
                                {
                                    item.IsVisibleSubMenu = false;
                                    item.Image = AppResources.GetImage(DrawableType.Expansion);
                                }
                            }
                        }
                        view.SelectedItem.IsVisibleSubMenu = !view.SelectedItem.IsVisibleSubMenu;
                        // The icon follows the new state: the up arrow when expanded, the
                        // expansion arrow when collapsed.
                        view.SelectedItem.Image = view.SelectedItem.IsVisibleSubMenu ? AppResources.GetImage(DrawableType.ExpansionUp) : AppResources.GetImage(DrawableType.Expansion);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// SubMenuItem選択
        /// </summary>
        /// <param name="sender">センダー</param>
        /// <param name="e">マウスイベント</param>
        private void OnSubItemClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext is HamburgerView view)
                {
                    if (view.SelectedItem.SelectedSubItem != null)
                    {
                        view.SelectedItem.SelectedSubItem.Action?.Invoke();
                        // Flipping IsOpen after the sub-item's action runs closes the menu while
                        // it is open.
                        view.IsOpen = !view.IsOpen;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
