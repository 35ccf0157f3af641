using System;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Communications;


namespace MelteRex.Droid
{
    /// <summary>
    /// 測定データ手動入力?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseFragment" />
    public class ManualMeasureFragment : BaseFragment
    {
        /// <summary>
        /// Called when [create instanse].
        /// </summary>
        /// <param name="dataCenter">The data center.</param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Starts empty until OnGetParcelableData reads the selected raw data.
            TargetHeight = Distance.DataEmpty;
            return new ManualMeasureView(GlobalData.DataCenter);
        }

        /// <summary>
        /// Called when [get parcelable data].
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                this.ParcelableData = GetParcelableExtra();
                var _data = Instance as ManualMeasureView;

                if (_data != null)
                {
                    // Kept apart from the copied raw data so OnButtonOKClick can reapply it after
                    // the edited values are copied back.
                    TargetHeight = GlobalData.SelectData.TSRawData.TargetHeight;
                    // The view edits a copy, so the selected data is unchanged if the screen is
                    // left without OK.
                    _data.TSRawData = new TSRawData(GlobalData.SelectData.TSRawData);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Called when the Fragment is visible to the user.  This is generally
        /// tied to <see cref="Activity.OnStart" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var _instance = Instance as ManualMeasureView;

                if (_instance != null)
                {
                    _instance.DoWork();
                    GlobalData.SelectData.TSRawData.Copy(_instance.TSRawData);
                    // Reapplied after Copy, since Copy may overwrite the target height with the
                    // view's value.
                    GlobalData.SelectData.TSRawData.SetTargetHeight(TargetHeight);
                    Finish(ParcelableData);
                }
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        /// <summary>
        /// Gets or sets the height of the target.
        /// </summary>
        /// <value>
        /// The height of the target.
        /// </value>
        protected Distance TargetHeight { get; set; }
    }
}
