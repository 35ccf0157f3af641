/*
 * Runs basic-survey measurement with a GNSS receiver and saves each completed observation as a
 * point. Automatic and manual completion both call BasicMsrAddToDB. In Record mode it copies the
 * data into GNSSRawDataTemp and posts postMessage_BasicMsrAddToDBMain to run later; in Check mode
 * it goes straight to OnMeasureAndCheck. The posted handler saves through
 * SurveyBasicSaveCoordDataView, and on success it stores the point name and prepares the next
 * measurement. OnInitialzeView loads the record type and serial output settings that these later
 * steps read.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量GNSS計測画面クラス
    /// </summary>
    public class SurveyBasicMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum OptionMenuItem
        {
            Serial,

        }

        /// <summary>
        /// 記録データ座標変換同期用
        /// </summary>
        private GNSSRawData GNSSRawDataTemp = new GNSSRawData();

        #region 固有コントロールアクセス用

        /// <summary>
        /// 基本測量設定
        /// </summary>
        private BasicMeasurePrmIO BasicMeasurePrm { get; set; }

        #endregion

        /// <summary>コンストラクタ</summary>
        /// <param name="dataCenter"></param>
        /// <param name="gnssControl"></param>
        public SurveyBasicMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl) : base(dataCenter, gnssControl)
        {
            // The base constructor has already run with the same DataCenter and GNSSControl.
            // TargetSetData and BasicMeasurePrm are only created here; OnInitialzeView fills them
            // from stored settings.
            ViewTitle = Properties.Resources.MainMenu_Survey_Basic;

            //観測方法
            TargetSetData = new TargetSetData();

            // 基本測量設定
            BasicMeasurePrm = new BasicMeasurePrmIO();
        }

        #region プロパティ
        /// <summary>
        /// 測定点名、観測値表示の仕方を定義する。
        /// </summary>
        public override MeasureTopViewType MeasureTopViewType
        {
            get { return MeasureTopViewType.PointNameInput; }
        }

        /// <summary>OKボタンを有効化するかどうか</summary>
        public override bool InitialButtonOKEnabled
        {
            get
            {
                // The OK button always starts disabled on this screen, unlike the TS screen, which
                // keeps the base value.
                return false;
            }
        }

        /// <summary>
        /// 観測方法
        /// </summary>
        public TargetSetData TargetSetData { get; private set; }
        #endregion

        #region プロパティ(共通MenuItem)

        /// <summary>
        /// オプション右メニュー
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Adds no entries of its own; it only makes sure the list is not null when the
                // base returns null.
                var list = base.OptionMenuDatas;
                if (list == null) { list = new List<SelectItemData>(); }
                return list;
            }
        }
        #endregion

        #region オーバーロード
        /// <summary>並列処理初期化処理</summary>
        public override void OnInitialzeView()
        {
            try
            {
                // Base initialization runs first. An exception anywhere in this block is shown to
                // the user, and the remaining settings are not read.
                base.OnInitialzeView();

                // 基本測量設定情報をロード
                BasicMeasurePrm.Read();

                //計測設定
                MeasureSettingGNSSPrmIO measPrmIO = new MeasureSettingGNSSPrmIO();
                // Only RecordType is taken from the GNSS measure settings. In BasicMsrAddToDB it
                // decides whether a completion is saved or only checked.
                measPrmIO.Read();

                //観測方法
                this.TargetSetData.RecordType = measPrmIO.RecordType;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>リアルタイム中のデータ処理</summary>
        public override void OnMeasureDataReceived(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnMeasureDataReceived(gnssRawData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>計測完了処理</summary>
        protected override void OnMeasureCompleted(GNSSRawData gnssRawData)
        {
            try
            {
                // Base completion handling runs first, then the result is saved under the point
                // name currently shown in the input.
                base.OnMeasureCompleted(gnssRawData);
                BasicMsrAddToDB(DataCenter, gnssRawData, TargetSetData.RecordType, PointName.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Public entry point so code outside the class can trigger the protected completion
        /// handling, including its save step.
        /// </summary>
        public void OnMeasureCompletedFunc(GNSSRawData gnssRawData)
        {
            OnMeasureCompleted(gnssRawData);
        }




        /// <summary>マニュアル観測完了処理</summary>
        /// <param name="gnssRawData"></param>
        public override void OnManualMeasureCompleted(GNSSRawData gnssRawData)
        {
            // Unlike the TS screen, a manual completion is saved without checking for a measured
            // distance.
            try
            {
                //観測完了処理
                base.OnManualMeasureCompleted(gnssRawData);

                //DBに追加
                BasicMsrAddToDB(DataCenter, gnssRawData, TargetSetData.RecordType, PointName.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region インスタンスメソッド

        private void BasicMsrAddToDB(DataCenter dataCenter, GNSSRawData gnssRawData, TargetSetData.TargetRecordType recordType, string pointName)
        {
            // Record values are saved and Check values are only checked; any other record type
            // leaves the data unprocessed.
            switch (recordType)
            {
                case TargetSetData.TargetRecordType.Record:
                    //測量データを整理
                    GNSSRawDataTemp.Copy(gnssRawData);//スレッドの同期　二重に記録しないようにする。
                    // The posted handler reads GNSSRawDataTemp rather than this argument. A second
                    // completion that arrives before the handler runs overwrites the copy, so only
                    // the latest data is saved.
                    Util.PostHandler(this.postMessage_BasicMsrAddToDBMain);
                    break;
                case TargetSetData.TargetRecordType.Check:
                    //測量mode以外ではCheckを行う
                    OnMeasureAndCheck();
                    break;
            }
        }

        private async void postMessage_BasicMsrAddToDBMain()
        {
            try
            {
                // A false result, from a failed save or missing data, falls back to the check flow
                // instead of moving on.
                if (await BasicMsrAddToDBMain(DataCenter, GNSSRawDataTemp, PointName.Item))
                {
                    //測量データ保存後処理
                    PointName.WriteStack();
                    OnMeasureAndRecord(false);
                    // PreMeasureSetup runs again only if the record type is still Record when the
                    // deferred handler runs.
                    if (TargetSetData.RecordType == TargetSetData.TargetRecordType.Record)
                    {
                        PreMeasureSetup();
                    }
                }
                else
                {
                    //観測値確認処理
                    OnMeasureAndCheck();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 基本測量モードにおいてDBに基本測量結果を加える処理をします。
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> BasicMsrAddToDBMain(DataCenter dataCenter, BaseRawData gnssRawData, string pointName)
        {
            // Returns false without saving when either argument is null, and the caller treats
            // that as a failed save.
            if (dataCenter != null && gnssRawData != null)
            {
                SurveyBasicSaveCoordDataView saveView = new SurveyBasicSaveCoordDataView(dataCenter);
                // Sets the point name on the shared temp copy before Initialize, so the saved
                // record carries it.
                gnssRawData.PointName = pointName;
                saveView.Initialize(gnssRawData);
                return await saveView.BasicMsrAddToDB();
            }
            return false;
        }

        /// <summary>
        /// 測定点名にデフォルトの測定点名をセットする
        /// </summary>
        /// <returns></returns>
        public bool SetDefualtMeasurePointName()
        {
            // Points the name input at this job's stack path before any default is assigned.
            PointName.StackPath = StackTool.GetStackPath(DataCenter, BaseMeasureView.StackPath);
            string pointName = string.Empty;

            if (GetDefualtMeasurePointName(DataCenter, ref pointName))
            {
                // The input changes only when a default name could be built. The title text is
                // refreshed from the input's current name either way, and the method always
                // returns true.
                PointName.SetData(pointName, pointName);
            }
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);

            return true;
        }

        /// <summary>
        /// 測定点名にデフォルトの測定点名を作成する
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool GetDefualtMeasurePointName(DataCenter dataCenter, ref string name)
        {
            if (dataCenter != null)
            {
                // Passes true here, where the TS screen passes false for the same lookup.
                string basePointName = BasicMeasureControl.GetLastMeasurePointName(dataCenter, true);
                if (!string.IsNullOrEmpty(basePointName))
                {
                    NamePrmIO namePrm = new NamePrmIO();
                    namePrm.Read();
                    // The next name is the last measured name advanced by the Increment stored in
                    // the naming settings.
                    name = PointNameUtility.IncrementPointName(basePointName, namePrm.Increment);
                }
                else
                {
                    // With no earlier point the default name is "1"; the method returns false only
                    // when dataCenter is null.
                    name = "1";
                }
                return true;
            }
            return false;
        }
        
        #endregion

        #region シリアルポート

        /// <summary>計測完了後データをシリアルポート出力します。</summary>
        /// <param name="usbSerial"></param>
        /// <param name="gnssRawData"></param>
        public void SendSerialPort(BaseUsbSerial usbSerial, GNSSRawData gnssRawData)
        {
            // Reuses the TS screen's static sender, so both screens share its single blocking flag
            // and its output formats.
            SurveyBasicMeasureView.SendSerialPort(DataCenter, gnssRawData, BasicMeasurePrm, CoordRes, usbSerial);
        }

        #endregion
    }
}
