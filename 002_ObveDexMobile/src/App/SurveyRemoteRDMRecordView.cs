/*
 * Records the end point of a remote distance measurement. The constructor fills the coordinate
 * inputs with the data's second point and its name. DoWork reads the inputs back, which the user
 * may have edited, and validates them. It then checks for a duplicate name, stores the coordinate,
 * writes the log and moves the data on to its next point. When no data is given, the inputs are
 * never initialised and DoWork only warns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RDM の記録画面。終点の座標を点名を付けて記録し、結果をログに書きます。
    /// </summary>
    public class SurveyRemoteRDMRecordView : BaseCoordInputView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">遠隔観測のデータ</param>
        public SurveyRemoteRDMRecordView(DataCenter dataCenter, RemoteData data)
            : base(dataCenter)
        {
            this.Data = data;
            this.ViewTitle = Properties.Resources.CommonCaption_Record;
            this.LayoutType = LayoutType.Normal;
            if (data != null)
            {
                // Pre-fills the inputs with the end point P2 and its name; with null data this is
                // skipped and the controls stay unset.
                this.CoordInput = new SurveyCoordinate(data.CoordP2.Coordinate) { PointName = data.CoordP2.PointName };
                this.InitializeControls(this.CoordInput);
                this.SetCoordinateControls(this.CoordInput, true);
            }
        }

        private RemoteData Data { get; set; }

        /// <summary>
        /// 終点を記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public async Task<bool> DoWork()
        {
            if (this.Data == null || !this.Data.CoordP2.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            SurveyCoordinate coord = CogoSaveCoordTool.GetCoordinate(this.GetCoordinate(), this.ViewPointName.Item, this.ViewPointCode.Item, this.ViewNote.Item);
            // If either check fails, including the awaited duplicate-name check, the method
            // returns before anything is written.
            if (!this.CheckInputCoordData(coord.Coordinate) || !await ReferencePotionRecordTool.CheckSameName(this.DataCenter, coord))
            {
                return false;
            }
            CoordinateControl.RecordToDB_Coordinate(this.DataCenter, coord);
            this.Data.LogWrite();
            this.WriteStack();
            MesBox.ShowRecordMessage(null);
            this.Data.NextPoint();
            return true;
        }
    }
}
