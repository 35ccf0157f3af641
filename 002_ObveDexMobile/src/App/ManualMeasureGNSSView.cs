/*
 * Lets the user type a latitude, longitude and ellipsoidal height and turns them into a GNSS
 * observation. SetupData copies an existing observation into the view's own GNSSRawData and fills
 * the input fields from it. OnInitialzeView lists the three fields. DoWork writes the entered
 * values back with a UTC time stamp, and the caller reads the result from GNSSRawData.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// GNSS の手動観測入力（緯度・経度・楕円体高を手で入力して観測値にする）
    /// </summary>
    public class ManualMeasureGNSSView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ManualMeasureGNSSView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Resources.ViewTitle_ManualMeasure;

            this.ViewLatitude = new ViewAngle();
            this.ViewLatitude.TextMain = Resources.Items_Lat;
            this.ViewLongitude = new ViewAngle();
            this.ViewLongitude.TextMain = Resources.Items_Lon;
            this.ViewWgsHeight = new ViewDistance();
            this.ViewWgsHeight.TextMain = Resources.Items_WgsHgt;

            // Assigned only here. SetupData copies into this instance rather than replacing it.
            this.GNSSRawData = new GNSSRawData();
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>緯度</summary>
        public ViewAngle ViewLatitude { get; private set; }

        /// <summary>経度</summary>
        public ViewAngle ViewLongitude { get; private set; }

        /// <summary>楕円体高</summary>
        public ViewDistance ViewWgsHeight { get; private set; }

        /// <summary>
        /// 編集する観測値（DoWork で入力値が入る）
        /// </summary>
        public GNSSRawData GNSSRawData { get; private set; }

        /// <summary>
        /// 編集する観測値を設定する（位置があれば入力欄に表示する）
        /// </summary>
        public void SetupData(GNSSRawData gnssRawData)
        {
            // A null argument leaves both the stored observation and the input fields unchanged.
            if (gnssRawData == null)
            {
                return;
            }
            this.GNSSRawData.Copy(gnssRawData);
            // The fields are filled only when latitude and longitude both exist. Height is copied
            // with them even if it is empty; otherwise the fields keep their current contents.
            if (gnssRawData.PositionLatitude.HasValue && gnssRawData.PositionLongitude.HasValue)
            {
                this.ViewLatitude.Item = gnssRawData.PositionLatitude;
                this.ViewLongitude.Item = gnssRawData.PositionLongitude;
                this.ViewWgsHeight.Item = gnssRawData.PositionWgsHgt;
            }
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Cleared first so that calling this again does not add the fields twice.
            list.Clear();
            list.Add(this.ViewLatitude);
            list.Add(this.ViewLongitude);
            list.Add(this.ViewWgsHeight);
        }

        /// <summary>
        /// 入力した位置を観測値に設定する
        /// </summary>
        /// <returns>true:緯度・経度が入力されている</returns>
        public bool DoWork()
        {
            // Height is optional. Only a missing latitude or longitude stops the update, with a
            // warning and false.
            if (!this.ViewLatitude.Item.HasValue || !this.ViewLongitude.Item.HasValue)
            {
                MesBox.ShowWarning(Resources.CommonMessage_InputData);
                return false;
            }
            this.GNSSRawData.SetCoordinate(this.ViewLatitude.Item, this.ViewLongitude.Item, this.ViewWgsHeight.Item);
            this.GNSSRawData.SetTimeStamp(DateTime.UtcNow);
            return true;
        }
    }
}
