using System.Runtime.CompilerServices;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>
    /// The hardware-control screen's view (main menu, instrument settings). Every row's constructor
    /// loads WPF (BaseViewObject sets its BitmapFrame image), so the view is built without an
    /// instrument, which adds no rows.
    /// </summary>
    [Collection("Sensor")]
    public class HardwareControlViewTests
    {
        /// <summary>The view with the Lumiguide row that AddLumiguide gives, the row made without its constructor.</summary>
        private sealed class LumiguideView : HardwareControlMoterView
        {
            public LumiguideView() : base(null)
            {
                ViewLumiguide = (ViewBool)RuntimeHelpers.GetUninitializedObject(typeof(ViewBool));
            }
        }

        [Fact]
        public void ThePopupsSettingsEntryIsTheOneTheScreenOpensSettingsFor()
        {
            var view = new HardwareControlMoterView(null);
            // As HardwareControlFragment.OnPopupMenu_ItemClick reads the entry clicked.
            var item = BaseHardwareControlMoterView.PopupMenuItem.FocusPointDisplay;
            Assert.True(SelectItemData.GetMenuItem(Assert.Single(view.PopupMenu), ref item));
            Assert.Equal(BaseHardwareControlMoterView.PopupMenuItem.FocusPointDisplay, item);
        }

        [Fact]
        public void TogglingTheLumiguideRowReachesTheScreenUntilItsEventsAreUnset()
        {
            var view = new LumiguideView();
            int changed = 0;
            view.OnActionLumiguideChanged = () => changed++;
            view.SetEvent();
            // The row's toggle switch is bound to Item.
            view.ViewLumiguide.Item = true;
            Assert.Equal(1, changed);
            view.UnSetEvent();
            view.ViewLumiguide.Item = false;
            Assert.Equal(1, changed);
        }
    }
}
