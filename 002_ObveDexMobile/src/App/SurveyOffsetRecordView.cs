/*
 * Records the offset observation's point as a coordinate under a name the user chooses, then
 * writes the offset result log. The constructor seeds the input controls from the logic's measured
 * point and default name. DoWork validates the input, saves it to the database, copies the final
 * name back to the logic, logs the result, and keeps that name as the next default.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット観測の記録画面。観測点の座標を点名を付けて記録し、結果をログに書きます。
    /// </summary>
    public class SurveyOffsetRecordView : BaseCoordInputView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">オフセットのデータ</param>
        public SurveyOffsetRecordView(DataCenter dataCenter, BaseStakeoutOffsetLogic data)
            : base(dataCenter)
        {
            this.Data = data;
            this.ViewTitle = Properties.Resources.CommonCaption_Record;
            this.LayoutType = LayoutType.Normal;
            // Without data the controls are left uninitialised, and DoWork then refuses with the
            // no-measure-point warning.
            if (data != null)
            {
                this.CoordInput = new SurveyCoordinate(data.CoordPT.Coordinate) { PointName = data.DefaultPointName };
                this.InitializeControls(this.CoordInput);
                this.SetCoordinateControls(this.CoordInput, true);
            }
        }

        private BaseStakeoutOffsetLogic Data { get; set; }

        /// <summary>
        /// 観測点を記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public async Task<bool> DoWork()
        {
            if (this.Data == null || !this.Data.CoordPT.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            // The coordinate is rebuilt from the edited controls, so any changes the user made to
            // position, name, code or note are what gets saved.
            SurveyCoordinate coord = CogoSaveCoordTool.GetCoordinate(this.GetCoordinate(), this.ViewPointName.Item, this.ViewPointCode.Item, this.ViewNote.Item);
            // If either check fails, the method stops before the database or the log is touched.
            if (!this.CheckInputCoordData(coord.Coordinate) || !await ReferencePotionRecordTool.CheckSameName(this.DataCenter, coord))
            {
                return false;
            }
            CoordinateControl.RecordToDB_Coordinate(this.DataCenter, coord);
            // The name is copied into CoordPT before LogWrite runs, so the log carries the
            // recorded name.
            this.Data.CoordPT.PointName = coord.PointName;
            SurveyOffsetResultView.LogWrite(this.Data);
            this.WriteStack();
            // Keeping the saved name as the default lets the next recording start from it.
            this.Data.DefaultPointName = coord.PointName;
            MesBox.ShowRecordMessage(null);
            return true;
        }
    }
}
