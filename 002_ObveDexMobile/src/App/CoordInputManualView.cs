/*
 * Manual coordinate input screen. GetInputCoordinate combines the screen fields with CoordInput;
 * when the class field is visible, it adds control-point or benchmark type bits. DoWork validates
 * the result, records it, writes the name, code and note stacks, and keeps the coordinate in
 * InputCoord. It then resets the controls for the next entry.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標の手入力画面。決定で座標を記録し、入力した座標を InputCoord に残します。
    /// </summary>
    public class CoordInputManualView : BaseCoordInputView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordInputManualView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewTitle = Properties.Resources.ViewTitle_InputCoord;
            CoordInput = new SurveyCoordinate();
            CoordInput.DataSource = SurveyCoordinate.DataSourceT.ManuallyInput;
        }

        /// <summary>
        /// 記録した座標
        /// </summary>
        public SurveyCoordinate InputCoord { get; private set; }

        /// <summary>
        /// 画面の値から座標を作る（点名・コード・備考・等級も含む）
        /// </summary>
        protected SurveyCoordinate GetInputCoordinate()
        {
            // Starts from CoordInput; the lines below replace the coordinate, name, code and note
            // with the screen's values.
            SurveyCoordinate coord = new SurveyCoordinate(CoordInput);
            coord.Coordinate = GetCoordinate();
            coord.PointName = ViewPointName.Item;
            coord.PointCode = ViewPointCode.Item;
            coord.Note = ViewNote.Item;
            // Class and type bits are set only when the class field is shown. |= adds the bit and
            // keeps the others, and point types other than Control and BenchMark add no bit.
            if (ViewClass.Visible)
            {
                coord.Class = ViewClass.ToString();
                switch (GetPointType(ViewClass.Item))
                {
                    case PointType.Control:
                        coord.Type |= SurveyCoordinate.TypeT.ControlPoint;
                        break;
                    case PointType.BenchMark:
                        coord.Type |= SurveyCoordinate.TypeT.BenchMarkPoint;
                        break;
                }
            }
            return coord;
        }

        /// <summary>
        /// 入力を検査して座標を記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public virtual bool DoWork()
        {
            SurveyCoordinate coord = GetInputCoordinate();
            // The checks stop at the first failure, so the same-name check runs only for valid
            // coordinate values.
            if (!CheckInputCoordData(coord.Coordinate) ||
                !CheckInputCoordDataWithPointType(coord.Coordinate) ||
                !CheckSameNameNotExist(coord))
            {
                return false;
            }
            // The return value of RecordToDB_Coordinate is not checked; logging, the stack writes
            // and InputCoord follow in any case.
            CoordinateControl.RecordToDB_Coordinate(DataCenter, coord);
            CoordinateLog(coord);
            // Stacks are written after recording, so the recall lists hold only accepted entries.
            ViewPointName.WriteStack();
            ViewPointCode.WriteStack();
            ViewNote.WriteStack();
            InputCoord = coord;
            // 続けて入力するときの点名は次の番号にします。
            InitializeControls(new SurveyCoordinate { DataSource = CoordInput.DataSource });
            return true;
        }
    }
}
