/*
 * Edits a recorded coordinate by reusing the manual input screen, prefilled from the given
 * coordinate. DoWork rebuilds the coordinate from the screen and keeps the original CoordID. It
 * then validates the values, checks that the name does not clash with another record, and updates
 * the database. CoordInput is replaced only after the update succeeds.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 記録済み座標の編集画面
    /// </summary>
    public class CoordInputEditView : CoordInputManualView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coordinate">編集する座標</param>
        public CoordInputEditView(DataCenter dataCenter, SurveyCoordinate coordinate)
            : base(dataCenter)
        {
            ViewTitle = Properties.Resources.ViewTitle_EditCoord;
            CoordInput = coordinate ?? new SurveyCoordinate();
            InitializeControls(CoordInput);
        }

        /// <summary>
        /// 入力を検査して座標を書き換える（点名が他の座標と重なるときは書き換えません）
        /// </summary>
        /// <returns>true:書き換えた</returns>
        public override bool DoWork()
        {
            SurveyCoordinate coord = GetInputCoordinate();
            // Keeps the edited record's ID, so the update targets it and the same-name test below
            // can recognise the record itself.
            coord.CoordID = CoordInput.CoordID;
            if (!CheckInputCoordData(coord.Coordinate) || !CheckInputCoordDataWithPointType(coord.Coordinate))
            {
                return false;
            }
            // A same-name match blocks saving only when it is a different record and
            // CheckSameNameNotExist rejects it, so keeping the record's own name always passes.
            if (CoordinateControl.CheckExistSameNameCoordinateByInput(DataCenter, coord, out SurveyCoordinate same) &&
                same.CoordID != coord.CoordID && !CheckSameNameNotExist(coord))
            {
                return false;
            }
            if (!CoordinateControl.UpdateToDB_Coordinate(DataCenter, coord))
            {
                return false;
            }
            CoordinateLog(coord);
            // Set only after a successful update, so the next DoWork starts from the values now
            // stored.
            CoordInput = coord;
            return true;
        }
    }
}
