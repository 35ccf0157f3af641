/*
 * Input screen for adding or editing one vertical plan point. The received parcel supplies an item
 * ID and an index, which initialise a new RoadPlanVerticalInputView. OK runs CalcUserXSection, and
 * the later work step passes the stored index to the view's DoWork. When that succeeds, the screen
 * closes and returns the same parcel.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路縦断計画作成の入力用フラグメントクラス
    /// </summary>
    public class RoadPlanVerticalInputFragment : BaseXSectionUserSelectFragment
    {
        #region プロパティ
        /// <summary>
        /// 編集対象のインデックス
        /// </summary>
        private int Index { get; set; }
        /// <summary>
        /// 初期化フラグ.
        /// </summary>
        private bool m_InitialzeViewFlag = true;
        #endregion

        #region メソッド（protected）
        /// <summary>
        /// 画面更新制御クラスオブジェクト作成
        /// </summary>
        /// <param name="dataCenter">データ受け渡し用クラス</param>
        /// <returns>画面更新制御クラスオブジェクト</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new RoadPlanVerticalInputView(dataCenter);
        }
        /// <summary>
        /// 受取データ取得処理
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtra();
                // Without a parcel the view is initialised with ID 0 and index -1. The list
                // screen's Edit action passes the point's ID with index -1.
                int itemId = ParcelableData != null ? ParcelableData.ID : 0;
                Index = ParcelableData != null ? ParcelableData.Index : -1;

				RoadPlanVerticalInputView instance = Instance as RoadPlanVerticalInputView;
                // The flag starts true, so the first call initialises whenever the view is a
                // RoadPlanVerticalInputView. After OK it holds CalcUserXSection's result, and a
                // false result makes later calls leave the entered values in place.
                if(m_InitialzeViewFlag && instance != null)
                {
                    instance.InitialzeView(itemId, Index);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Activityの表示開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// OKボタン押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The result is kept for OnGetParcelableData and is not used here.
                m_InitialzeViewFlag = CalcUserXSection();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// 作業実施
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override async void OnDoWork(object sender, EventArgs e)
        {
            try
            {
                // The base OK-click handler runs first, before the view's work step.
                base.OnButtonOKClick(sender, e);

                RoadPlanVerticalInputView instance = Instance as RoadPlanVerticalInputView;
                if (instance != null)
                {
                    // DoWork is awaited inside the try, so an exception from it reaches the catch
                    // below. When it returns false, the screen stays open.
                    if (await instance.DoWork(Index) == true)
                    {
                        // The received parcel is handed back unchanged when the screen closes.
                        Finish(ParcelableData);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
