/*
 * Result screen opened from the regio map fragment. On creation it runs the view's Calc, and that
 * result enables or disables the OK button. On OK it writes the log through LogWrite and closes
 * with FinishFragment.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlRegioMapCalcFragment : BaseXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetDataEditFormCtrlRegioMapCalcView();
            // 範囲表示のため、計算と座標変換実行
            this.EnabledButtonOK = view.Calc();

            return view;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                if (Instance is DataEditFormCtrlRegioMapCalcView view)
                {
                    // Controls are rebuilt only when Instance is the calc view; the Record caption
                    // is set in either case.
                    this.ReinitializeControls(view);
                }
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                if (Instance is DataEditFormCtrlRegioMapCalcView view)
                {
                    view.LogWrite();

                    FinishFragment();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
