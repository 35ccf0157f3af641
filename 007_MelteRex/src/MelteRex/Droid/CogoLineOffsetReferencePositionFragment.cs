/*
 * Collects the reference position for a line offset. Its view wraps the shared offset logic cast
 * to StakeoutLineOffsetLogic, the variant the offset submenu creates for Line. When OK's DoWork
 * succeeds, the flow goes on to the shared offset parameter screen.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoLineOffsetReferencePositionFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutLineOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic as StakeoutLineOffsetLogic);
        }


		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                // Only OK is shown. The curve variant also shows a left map-confirmation button.
                VisibleButtonOK = true;
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		protected override void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                base.OnButtonOKClick(sender, e);

                // DoWork is synchronous here, unlike the awaited call in the curve reference
                // screen. A false result keeps the user on this page.
                if (Instance is StakeoutLineOffsetReferencePositionView view &&
                    view.DoWork())
                {                    StartFragmentEx(typeof(CogoOffsetPrmFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
