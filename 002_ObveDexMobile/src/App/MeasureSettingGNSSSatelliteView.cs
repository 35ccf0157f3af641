/*
 * Builds a settings screen of six on/off satellite-system toggles. OnInitialzeView loads the
 * stored flags from a new MeasureSettingGNSSPrmIO, but sets GPS L1/L2 to true, and that toggle's
 * change handler keeps it on. DoWork saves the other five flags and, when the shared
 * CommonData.MeasureSetting exists, copies them into it and calls CommonData.RecodeData. There the
 * GLONASS and GALILEO flags decide the minimum satellite floor. TabCountUp increments the counter
 * that RecodeData shares with the limit screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// モバイルGNSS衛星画面
    /// </summary>
    public class MeasureSettingGNSSSatelliteView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MeasureSettingGNSSSatelliteView()
        {
            Initalize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.GNSS_MeasureSetting;
            LayoutType = LayoutType.Setting;

            ViewGPSL1L2 = new ViewBool();
            ViewGPSL1L2.TextMain = Properties.Resources.UtilityGNSSLimit_GPSL1L2;
            // Only this toggle has a change handler, and the handler turns the toggle back on
            // whenever it is switched off.
            ViewGPSL1L2.SelectedChanged += OnGPSL1L2SelectedChanged;
            ViewList.Add(ViewGPSL1L2);

            ViewGPSL5 = new ViewBool();
            ViewGPSL5.TextMain = Properties.Resources.UtilityGNSSLimit_GPSL5;
            ViewList.Add(ViewGPSL5);

            ViewGLONASS = new ViewBool();
            ViewGLONASS.TextMain = Properties.Resources.UtilityGNSSLimit_GLONASS;
            ViewList.Add(ViewGLONASS);

            ViewQZSS = new ViewBool();
            ViewQZSS.TextMain = Properties.Resources.UtilityGNSSLimit_QZSS;
            ViewList.Add(ViewQZSS);

            ViewGALILEO = new ViewBool();
            ViewGALILEO.TextMain = Properties.Resources.UtilityGNSSLimit_GALILEO;
            ViewList.Add(ViewGALILEO);

            ViewBeiDou = new ViewBool();
            ViewBeiDou.TextMain = Properties.Resources.UtilityGNSSLimit_BeiDou;
            ViewList.Add(ViewBeiDou);
        }

        /// <summary>
        /// GPS L1/L2
        /// </summary>
        public ViewBool ViewGPSL1L2 { get; private set; }

        /// <summary>
        /// GPS L5
        /// </summary>
        public ViewBool ViewGPSL5 { get; private set; }

        /// <summary>
        /// GLONASS
        /// </summary>
        public ViewBool ViewGLONASS { get; private set; }

        /// <summary>
        /// QZSS
        /// </summary>
        public ViewBool ViewQZSS { get; private set; }

        /// <summary>
        /// GALILEO
        /// </summary>
        public ViewBool ViewGALILEO { get; private set; }

        /// <summary>
        /// BeiDou
        /// </summary>
        public ViewBool ViewBeiDou { get; private set; }

        /// <summary>
        /// 画面を初期化する 派生側で処理を上書きすること
        /// </summary>
        public override void OnInitialzeView()
        {
            MeasureSettingGNSSPrmIO mPrm = new MeasureSettingGNSSPrmIO();
            mPrm.Read();
            // GPS L1/L2 is not read from the stored settings but set to true here, and
            // WriteSatellite does not save it.
            ViewGPSL1L2.Item = true;
            ViewGPSL5.Item = mPrm.SatelliteGPSL5;
            ViewGLONASS.Item = mPrm.SatelliteGLONASS;
            ViewQZSS.Item = mPrm.SatelliteQZSS;
            ViewGALILEO.Item = mPrm.SatelliteGALILEO;
            ViewBeiDou.Item = mPrm.SatelliteBeiDou;
        }

        /// <summary>
        /// 作業実行処理
        /// </summary>
        public async Task DoWork()
        {
            // 設定保存
            WriteSatellite();

            // GLONASS and GALILEO are copied before RecodeData runs because they choose its floor.
            // For example, turning GALILEO on while LimitMinSVS is 5 raises it to 6 and shows a
            // message.
            if (CommonData.MeasureSetting != null)
            {
                CommonData.MeasureSetting.SatelliteGPSL5 = ViewGPSL5.Item;
                CommonData.MeasureSetting.SatelliteGLONASS = ViewGLONASS.Item;
                CommonData.MeasureSetting.SatelliteQZSS = ViewQZSS.Item;
                CommonData.MeasureSetting.SatelliteGALILEO = ViewGALILEO.Item;
                CommonData.MeasureSetting.SatelliteBeiDou = ViewBeiDou.Item;
                await CommonData.RecodeData();
            }
        }

        /// <summary>
        /// TAB数インクリメント
        /// </summary>
        public void TabCountUp()
        {
            // This counter is shared with the limit screen, so one call from each screen is enough
            // to let RecodeData go ahead.
            CommonData.TabCount++;
        }

        /// <summary>
        /// 衛星を保存する
        /// </summary>
        void WriteSatellite()
        {
            // A fresh instance is filled with the five flags, without calling Read first, and
            // written through WriteSatellite.
            MeasureSettingGNSSPrmIO mPrm = new MeasureSettingGNSSPrmIO();
            mPrm.SatelliteGPSL5 = ViewGPSL5.Item;
            mPrm.SatelliteGLONASS = ViewGLONASS.Item;
            mPrm.SatelliteQZSS = ViewQZSS.Item;
            mPrm.SatelliteGALILEO = ViewGALILEO.Item;
            mPrm.SatelliteBeiDou = ViewBeiDou.Item;
            mPrm.WriteSatellite();
        }

        /// <summary>
        /// GPS L1/L2 選択状態が変更された
        /// </summary>
        private void OnGPSL1L2SelectedChanged(object sender, EventArgs e)
        {
            if (ViewGPSL1L2 == null) return;
            // If resetting Item raises this event again, Item is already true at that point, so
            // the handler stops there.
            if (ViewGPSL1L2.Item == false)
            {
                ViewGPSL1L2.Item = true;
            }
        }
    }
}
