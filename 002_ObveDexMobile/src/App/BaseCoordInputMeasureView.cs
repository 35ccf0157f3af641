/*
 * Builds a survey coordinate from the values typed into the view's controls, checks it, and saves
 * it to the database after a same-name check. The coordinate passed to the constructor supplies
 * the type, recorded function and data source of the new one. The controls supply its position,
 * name, code and note. Derived views call CheckInputData first to get the built coordinate, then
 * pass it to AddToDB to store it.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標値一覧から測定元となる座標値を取得するビュー
    /// </summary>
    public abstract class BaseCoordInputMeasureView : BaseCoordInputView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCoordInputMeasureView(DataCenter dataCenter, SurveyCoordinate coordInput)
            : base(dataCenter)
        {
            // CoordInput is assigned before InitializeControls runs, and later serves as the
            // template that GetCoordinateInputData copies type and source from.
            this.CoordInput = coordInput;

            this.InitializeControls(coordInput);
        }
        // OnSemiworkにてSurveyCoordinate取得
        protected bool CheckInputData(ref SurveyCoordinate coord)
        {
            // The ref argument is overwritten with a newly built coordinate, so the caller
            // receives it even when the check below fails; the bool only reports whether its
            // position passed the check.
            coord = this.GetCoordinateInputData();

            return CheckInputCoordData(coord.Coordinate);
        }

        /// <summary>
        /// コントロールの値から座標値を作成
        /// 使用されている座標値でUpdateボタンをすると、座標値は初期で受け取った座標値に上書きされる
        /// </summary>
        private SurveyCoordinate GetCoordinateInputData()
        {
            // The N, E and Z controls are read in that order into the Coordinate.
            Coordinate coord = new Coordinate((double)ViewCoordN.Item, (double)ViewCoordE.Item, (double)ViewCoordZ.Item);
            return GetCoordinateInputData(DataCenter, CoordInput, coord, ViewPointName.Item, ViewPointCode.Item, ViewNote.Item);
        }

        /// <summary>
        /// 入力された座標にする
        /// </summary>
        static private SurveyCoordinate GetCoordinateInputData(DataCenter dataCenter, SurveyCoordinate coordInput, Coordinate coord, string pointName, string pointCode, string note)
        {
            // With either argument null no coordinate is built and null is returned.
            if(dataCenter != null && coordInput != null)
            {
                SurveyCoordinate returnCoord = new SurveyCoordinate();

                returnCoord.Type = coordInput.Type;
                returnCoord.RecordedFunction = coordInput.RecordedFunction;

                // 拠点位置なら観測
                if (coordInput.Type == SurveyCoordinate.CoordType.ReferencePosition)
                {
                    // A reference-position entry always becomes a measured point, whatever its
                    // original source; other types keep the source they came with.
                    returnCoord.DataSource = SurveyCoordinate.DataSourceT.Measure;
                }
                else
                {
                    returnCoord.DataSource = coordInput.DataSource;
                }

                returnCoord.Coordinate = coord;
                returnCoord.PointName = pointName;
                returnCoord.PointCode = pointCode;
                returnCoord.Note = note;

                return returnCoord;
            }
            return null;
        }

        /// <summary>
        /// OKが押された時の処理
        /// データベースに指定された座標値を保存する
        /// </summary>
        protected async Task<bool> AddToDB(SurveyCoordinate coordinate)
        {
            return await AddToDBMain(this.DataCenter, coordinate);
        }

        static private async Task<bool> AddToDBMain(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter != null && coordinate != null)
            {
                // The outcome of the same-name check decides whether the record is written at all.
                var result = await CheckSameNameOverWrite(dataCenter, coordinate);

                switch (result.Result)
                {
                    // A clashing name that is not overwritten leaves the database untouched and
                    // reports false.
                    case PointNameStatus.ExsitSamePointName:
                        return false;

                    // A unique name and an accepted overwrite both write the coordinate and report
                    // true.
                    case PointNameStatus.UniquePointName:
                    case PointNameStatus.OverWrite:
                        CoordinateControl.RecordToDB_Coordinate(dataCenter, coordinate);
                        return true;
                    // Any other status ends in false, the same as null arguments.
                    default:
                        break;
                }
            }
            return false;
        }
    }
}
