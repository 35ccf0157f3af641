/*
 * Edit screen for cross-section management data. It either saves changes to an existing record or
 * starts a user-defined cross-section. It builds its own view from the data center and hooks the
 * view's duplicate-code callback to CalcUserXSection. The incoming ParcelableData ID becomes the
 * view's XRadialMeasurePntsID, or -1 when no data was passed. On OK, after DoWork succeeds, a
 * positive ID closes the screen. Any other ID sets up a new GlobalData.XSecRoadData from the
 * view's XSection and returns result ID 1024 to the caller.
 */
namespace MelteRex.Droid
{
    /// <summary>
    ///  横断測量編集ｰ横断管理データ編集ﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecRoadXSecManagerEditFragment : BaseXSectionUserSelectFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // Unlike the neighbouring screens, this view is created here from the dataCenter
            // argument and is not taken from GlobalData.DataEditLogic.
            var viewInstance = new ObveDex.Mobile.App.DataEditXSecRoadXSecManagerEditView(dataCenter);

            //ｺｰﾄﾞ選択重複時、用のｺｰﾙﾊﾞｯｸﾒｿｯﾄﾞｾｯﾄ
            viewInstance.CoordSelectDupulicateCallBack += () => { CalcUserXSection(); };

            return viewInstance;
        }

        /// <summary>入力パラメータを読み込む</summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtra();

                // -1 stands for no parameters. OnButtonOKClick treats any value that is not above
                // zero as the user-defined start.
                int xRadialMeasurePntsID = (this.ParcelableData != null) ? this.ParcelableData.ID : -1;

                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerEditView;
                if (viewInstance != null)
                {
                    // The ID is stored only when Instance has the expected type; otherwise the
                    // view keeps whatever ID it already had.
                    viewInstance.XRadialMeasurePntsID = xRadialMeasurePntsID;
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #region 継承関数

        /// <summary>開始</summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 表示ボタンの制御
                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>OKボタンがｸﾘｯｸされた時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerEditView;

                // Nothing happens unless DoWork returns true, so the screen stays open when DoWork
                // reports failure.
                if ((viewInstance != null) && viewInstance.DoWork())
                {
                    // Example: ID 12 edits stored data and just closes the screen; ID -1 or 0
                    // takes the user-defined branch below.
                    if (0 < viewInstance.XRadialMeasurePntsID)
                    {
                        // 登録データの編集
                        this.FinishFragmentEx();
                    }
                    else
                    {
                        // ﾕｰｻﾞ定義から始める選択を行った場合
                        GlobalData.XSecRoadData = new ObveDex.Mobile.App.XSecRoadData(GlobalData.DataCenter);
                        // GlobalData.XSecRoadData is replaced with a fresh instance before
                        // SetupUserXSection receives the view's XSection, so the road data held
                        // there before is no longer referenced from GlobalData.
                        GlobalData.XSecRoadData.SetupUserXSection(viewInstance.XSection);

                        ParcelableData data = new ParcelableData();
                        // 1024 must match the constant checked in
                        // DataEditXSecRoadXSecManagerListFragment.OnActivityResult, which opens
                        // the road settings tab screen when it sees this ID.
                        const int actMenuUserSelect = 1024;
                        data.ID = actMenuUserSelect;

                        // FinishEx carries the result data back; the existing-record branch uses
                        // FinishFragmentEx and passes no data.
                        this.FinishEx(data);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>補完コード入力後のdoWork</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnDoWork(object sender, System.EventArgs e)
        {
        }
        #endregion
    }
}
