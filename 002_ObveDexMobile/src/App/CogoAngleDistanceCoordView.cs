/*
 * Provides the first input screen of the angle-and-distance calculation: choose the method (HA or
 * dHA) and enter the reference point P1, plus P2 for dHA. SetEvent must be called to sync the
 * controls with the current method and to react to later changes, and UnSetEvent removes that
 * handler. The chosen method and the points are copied into the shared calculation object and the
 * method is saved through CogoAngleDistancePrmIO. DoWork then checks the points and records them
 * in the input history. OnInitialzeView restores the saved method and any points already held.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Common.Calculation;
    using ObveDex.Mobile.App.Properties;

    /// <summary>
    /// 角度・距離から座標を算出画面
    /// </summary>
    public class CogoAngleDistanceCoordView : BaseReferencePositionView
    {
        #region プロパティ

        /// <summary>
        /// 航測座標の計算ロジック
        /// </summary>
        private CogoAngleDistanceLogic Data { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">航測座標計算ロジック</param>
        public CogoAngleDistanceCoordView(CogoAngleDistanceLogic data)
        {
            this.Data = data;
            // data is dereferenced here, so a null calculation object throws during construction.
            this.Initialize(data.DataCenter);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dataCenter">データセンターへの参照</param>
        private void Initialize(DataCenter dataCenter)
        {
            // 一覧の初期設定
            this.ViewList = new List<BaseViewObject>();

            // 画面の初期設定
            this.ViewTitle = Resources.MainMenu_Cogo_AngDist;
            this.LayoutType = LayoutType.Normal;

            // 入力方法
            this.ViewAngleWay = new View_AngleWay();

            this.ViewAngleWay.TextMain = Resources.CogoAngDist_WayCalcCoord;

            this.ViewList.Add(this.ViewAngleWay);

            // 既知点P1座標
            this.ViewCoordP1 = new ViewSurveyCoordinate(dataCenter);
            // The P1 and P2 history paths are built with the data center, unlike the offset
            // screen, which passes null.
            this.ViewCoordP1.StackPath = StackTool.GetStackPath(dataCenter, "Cogo\\CoordP1");

            this.ViewList.Add(this.ViewCoordP1);

            // 既知点P2座標
            this.ViewCoordP2 = new ViewSurveyCoordinate(dataCenter);
            // P2's label is fixed here, while P1's label changes with the method in
            // angleWay_CreateControl.
            this.ViewCoordP2.TextMain = string.Format(Resources.CogoInterSection_End_PX, 2);
            this.ViewCoordP2.StackPath = StackTool.GetStackPath(dataCenter, "Cogo\\CoordP2");

            this.ViewList.Add(this.ViewCoordP2);
        }
        #endregion

        #region イベント

        /// <summary>
        /// イベントの設定
        /// </summary>
        public void SetEvent()
        {
            if (this.ViewAngleWay != null)
            {
                // The controls are synced once before subscribing, so the labels and visibility
                // match the restored method before any change event.
                this.angleWay_CreateControl();
                this.ViewAngleWay.SelectedChanged += this.angleWay_SelectedChanged;
            }
        }

        /// <summary>
        /// イベントの設定の解除
        /// </summary>
        public void UnSetEvent()
        {
            if (this.ViewAngleWay != null)
            {
                // Removes the handler added in SetEvent; calling it without SetEvent has no
                // effect.
                this.ViewAngleWay.SelectedChanged -= this.angleWay_SelectedChanged;
            }
        }

        /// <summary>
        /// 入力方法selectedChanged
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">イベント発生時の状態を含すクラス</param>
        private void angleWay_SelectedChanged(object sender, EventArgs e)
        {
            // Exceptions are caught and shown in a message box so that a failure while rebuilding
            // the controls does not escape the selection event.
            try
            {
                this.angleWay_CreateControl();
            }
            catch (Exception ue)
            {
                MesBox.ShowUnexpected(ue);
            }
        }

        /// <summary>
        /// 入力方法によるコントロールの作成
        /// </summary>
        private void angleWay_CreateControl()
        {
            // A value other than HA or dHA, such as the -1 from an empty selection, leaves the
            // labels and visibility unchanged.
            switch (this.ViewAngleWay.Item)
            {
                case AngleWay.HA:
                    this.ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Vertex_Coord_X, 1);
                    // HA needs only one point, so P2 is hidden and P1 is labelled as the vertex.
                    this.ViewCoordP2.Visible = false;
                    break;

                case AngleWay.dHA:
                    this.ViewCoordP1.TextMain = string.Format(Resources.CogoInterSection_Start_PX, 1);
                    this.ViewCoordP2.Visible = true;
                    break;
            }
        }
        #endregion

        #region コントロール

        /// <summary>
        /// 「入力方法」表示用
        /// </summary>
        public View_AngleWay ViewAngleWay { get; private set; }

        /// <summary>
        /// 標高の入力が不要の座標のコントロール
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP1 { get; private set; }

        /// <summary>
        /// 標高の入力が不要の座標のコントロール
        /// </summary>
        public ViewSurveyCoordinate ViewCoordP2 { get; private set; }
        #endregion

        #region メソッド

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <returns>true..正常、false..異常</returns>
        public bool DoWork()
        {
            CogoAngleDistanceLogic data = this.Data;
            this.GetViewData(ref data);

            // Only the points are checked here; the offsets are entered and checked on the next
            // screen.
            var isSuccess = CheckInputData(data);
            if (isSuccess)
            {
                // Both histories are written after a successful check, P2's included even when it
                // is hidden in HA mode.
                this.ViewCoordP1.WriteStack();
                this.ViewCoordP2.WriteStack();
            }

            return isSuccess;
        }

        /// <summary>コントロールの値をデータ値に反映する</summary>
        /// <param name="data">データ値</param>
        private void GetViewData(ref CogoAngleDistanceLogic data)
        {
            var prm = new CogoAngleDistancePrmIO();
            prm.Read();

            if (data != null)
            {
                // The method is read from the control. For HA only P1 is copied, so CoordP2 keeps
                // whatever it held before.
                switch (this.ViewAngleWay.Item)
                {
                    case AngleWay.HA:
                        prm.AngleWay = data.AngleWay = this.ViewAngleWay.Item;
                        data.CoordP1.Copy(this.ViewCoordP1.Item);
                        break;

                    case AngleWay.dHA:
                        prm.AngleWay = data.AngleWay = this.ViewAngleWay.Item;
                        data.CoordP1.Copy(this.ViewCoordP1.Item);
                        data.CoordP2.Copy(this.ViewCoordP2.Item);
                        break;
                }

                // The write runs even when no case matched, so the stored parameters are written
                // back with only the fields set above changed.
                prm.Write();
            }
        }

        /// <summary>
        /// 入力値のチェック
        /// </summary>
        /// <param name="data">航測座標計算ロジック</param>
        /// <returns>true..正常 false..異常(XY座標として不正値)</returns>
        private static bool CheckInputData(CogoAngleDistanceLogic data)
        {
            if (data != null)
            {
                switch (data.AngleWay)
                {
                    case AngleWay.HA:
                        if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                        {
                            return false;
                        }
                        break;
                    // dHA rejects P2 equal to P1, since the two must define a direction.
                    case AngleWay.dHA:
                        if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                        {
                            return false;
                        }
                        else if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2))
                        {
                            return false;
                        }
                        else if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2))
                        {
                            return false;
                        }
                        break;
                }

                // Other AngleWay values pass without any check.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 表示一覧の初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            CogoAngleDistancePrmIO prm = new CogoAngleDistancePrmIO();
            prm.Read();

            CogoAngleDistanceLogic data = this.Data;
            if (data != null)
            {
                // P1座標
                if (!data.CoordP1.IsEmpty())
                {
                    // Only non-empty points are put into the controls, so an empty calculation
                    // object does not clear what the controls already show.
                    this.ViewCoordP1.Item = data.CoordP1;
                }

                // P2座標
                if (!data.CoordP2.IsEmpty())
                {
                    this.ViewCoordP2.Item = data.CoordP2;
                }

                // 入力方法
                this.ViewAngleWay.Item = data.AngleWay = prm.AngleWay;
            }
        }

        /// <summary>
        /// コントロールの値をデータ値に反映する
        /// </summary>
        public override void OnGetViewData()
        {
            // Copies the controls into the calculation object and saves the method without running
            // the checks in DoWork.
            CogoAngleDistanceLogic data = this.Data;
            this.GetViewData(ref data);
        }

        #endregion

        #region クラス:入力方法

        /// <summary>
        /// 入力方法表示用
        /// </summary>
        public class View_AngleWay : ViewObject
        {
            #region コンストラクタ

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_AngleWay()
            {
                // A select control whose only choices are HA and dHA, each shown with its resource
                // label.
                this.ViewControlType = ViewControlType.Select;

                this.StackList.Add(new SelectItemData(AngleWay.HA, ToString(AngleWay.HA)));
                this.StackList.Add(new SelectItemData(AngleWay.dHA, ToString(AngleWay.dHA)));
            }
            #endregion

            #region プロパティ

            /// <summary>
            /// 入力方法
            /// </summary>
            public AngleWay Item
            {
                get
                {
                    // If the selected data is not an AngleWay, the getter returns -1 cast to
                    // AngleWay, which matches neither HA nor dHA in the switches above.
                    if (this.SelectItemData.Data.GetType().Equals(typeof(AngleWay)))
                    {
                        return (AngleWay)this.SelectItemData.Data;
                    }

                    return (AngleWay)(-1);
                }

                set
                {
                    // The value is stored with its display label, so a value other than HA or dHA
                    // gets an empty label.
                    this.SetData(value, ToString(value));
                }
            }
            #endregion

            #region メソッド

            /// <summary>
            /// 入力リストにアイテム追加
            /// </summary>
            /// <typeparam name="T">ジェネリック型</typeparam>
            /// <param name="item">アイテム</param>
            protected override void OnStackListAdd<T>(T item)
            {
                object _item = item;
                // Null items are skipped. A non-null item that is not an AngleWay fails the
                // unboxing cast below with an InvalidCastException.
                if (_item != null)
                {
                    AngleWay type = (AngleWay)_item;
                    SelectItemData data = new SelectItemData(_item, ToString(type));
                    this.StackList.Add(data);
                }
            }

            /// <summary>
            /// 文字列に変換する
            /// </summary>
            /// <returns>表示名称</returns>
            public override string ToString()
            {
                // Returns the text of the selected item, not the method name.
                return this.SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換する
            /// </summary>
            /// <param name="type">入力方法</param>
            /// <returns>表示名称</returns>
            private static string ToString(AngleWay type)
            {
                switch (type)
                {
                    case AngleWay.HA:
                        return Resources.CogoAngDist_WayCalcCoord_HA;
                    case AngleWay.dHA:
                        return Resources.CogoAngDist_WayCalcCoord_dHA;
                    default:
                        // Any other value gives an empty label.
                        return string.Empty;
                }
            }
            #endregion
        }
        #endregion
    }
}
