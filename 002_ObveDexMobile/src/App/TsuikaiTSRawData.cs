/*
 * Extends TSRawData with the fields a traverse observation needs. These are the face, round
 * number, validity and retry flags, survey type, flags for manually entered SD/VA/HA, a second
 * slope distance, and links to direction and measure points. One constructor rebuilds an
 * observation from DbTkMeasureData and resolves the point name, type, code and station either from
 * a supplied direction-point list or from the database, marking the back sight. ConvertToDb goes
 * the other way, either into a new record or into an existing one. Copy and Empty handle the base
 * fields and then these added ones.
 */
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class TsuikaiTSRawData : TSRawData
    {
        /// <summary>
        /// 第2斜距。DbTKMeasureDataの第2斜距。
        /// 読み込み専用。
        /// </summary>
        public Distance SlopeDistance2 { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TsuikaiTSRawData() : base()
        {
        }

        /// <summary>
        /// コンストラクタ。コピーコンストラクタ。
        /// </summary>
        /// <param name="input"></param>
        public TsuikaiTSRawData(TsuikaiTSRawData input)
        {
            // The base parameterless constructor runs first, and then Copy fills the base fields
            // and the fields added here.
            Copy(input);
        }

        /// <summary>
        /// コンストラクタ。DbTkMeasureData。
        /// </summary>
        /// <param name="instance">DB参照用のデータセンター</param>
        /// <param name="input">元データ</param>
        /// <param name="dbTkDirectkonList">測点情報</param>
        internal TsuikaiTSRawData(DataCenter instance, DbTkMeasureData input, List<DbTkDirectionPoint> dbTkDirectkonList)
        {
            BackSignt = false;
            DirPntID = input.DirPntID;
            // The record stores Face2, and Face1 is its negation.
            Face1 = (!input.Face2);

            // SD1 becomes the base slope distance, and SD2 is kept separately in SlopeDistance2.
            SetData(input.HA, input.VA, input.SD1, input.Ht, input.MsrDate);
            SetPrismConst(input.PrismConst);
            Accuracy = (MeasureAccuracy)input.Accuracy;
            TargetType = (MeasureTarget)input.TargetType;
            SetSlopeDistance2(input.SD2);

            TsuikaiNumber = input.TsuikaiNumber;
            ValidData = input.ValidData;
            RetryData = input.RetryData;
            SurveyType = input.SurveyType;
            // Each input bit is decoded on its own. For example, an InputCode of SD|HA gives
            // InputSD and InputHA true and InputVA false.
            InputSD = (TkInputCode.SD == (input.InputCode & TkInputCode.SD));
            InputVA = (TkInputCode.VA == (input.InputCode & TkInputCode.VA));
            InputHA = (TkInputCode.HA == (input.InputCode & TkInputCode.HA));

            MsrPntID = input.MsrPntID;

            DbTkDirectionPoint dir = null;
            DbTkDirectionPoint bs = null;
            if (dbTkDirectkonList == null)
            {
                // With no list supplied, the direction point is loaded by ID, and the back sight
                // is looked up by that point's StationID.
                dir = DbTkDirectionPoint.SearchDB(instance.DBConnection, input.DirPntID);
                bs = DbTkDirectionPoint.GetBackSightFromDB(instance.DBConnection, dir.StationID);
            }
            else
            {
                // With a list supplied, the list must contain this DirPntID, and its first entry
                // is taken as the back sight.
                dir = dbTkDirectkonList.Find((item) => item.DirPntID == input.DirPntID);
                bs = dbTkDirectkonList[0];
            }

            PointName = dir.PointName;
            PointType = (int)dir.PointType;
            PointCode = dir.FCode;
            StationID = dir.StationID;

            // Marked as back sight only when a back sight was found and it is the same direction
            // point.
            if (bs != null && bs.DirPntID == dir.DirPntID)
            {
                //後視点と同じ測点であれば後視点とする。
                BackSignt = true;
            }
            else
            {
                //BS以外の前視点
                BackSignt = false;
            }
        }

        /// <summary>
        /// 観測回数
        /// </summary>
        public int TsuikaiNumber { get; set; }

        /// <summary>
        /// 1=1視準面、2=2視準面 (Face1が真) 
        /// </summary>
        public bool Face1 { get; set; }

        /// <summary>
        /// 後視点かどうか。
        /// </summary>
        public bool BackSignt { get; set; }

        /// <summary>
        /// 有効データ(全観測可、全観測残り0)の場合はTrue
        /// </summary>
        public bool ValidData { get; set; }

        /// <summary>
        /// 再観測データかどうか
        /// </summary>
        public bool RetryData { get; set; }

        /// <summary>
        /// 測量タイプ
        /// </summary>
        public TkSurveyType SurveyType { get; set; }

        /// <summary>
        /// DirPntIDはDbTkMeasureData保存時に使え、DbTkDirectionPoint内での="IP番号"
        /// = TSRawData.StationID TSRawDataの相手ではありません
        /// </summary>
        public int DirPntID { get; internal set; }

        /// <summary>
        /// 測定点の現在値を記録した場合は0以上
        /// </summary>
        public int MsrPntID { get; private set; }

        public bool InputVA{ get; set; }
        public bool InputHA { get; set; }
        public bool InputSD { get; set; }

        /// <summary>
        /// 第2斜距の保存
        /// </summary>
        /// <param name="sd"></param>
        public void SetSlopeDistance2(Distance sd)
        {
            // The only way to change SlopeDistance2 from outside, since its setter is private.
            SlopeDistance2 = sd;
        }

        /// <summary>
        /// 観測値のコピー
        /// </summary>
        /// <param name="input"></param>
        public void Copy(TsuikaiTSRawData input)
        {
            // Copies the base fields first, then the fields added here, including PointType,
            // Accuracy and TargetType.
            base.Copy(input);
            this.BackSignt = input.BackSignt;
            this.Face1 = input.Face1;
            this.InputSD = input.InputSD;
            this.InputVA = input.InputVA;
            this.InputHA = input.InputHA;
            this.PointType = input.PointType;
            this.RetryData = input.RetryData;
            this.SlopeDistance2 = input.SlopeDistance2;
            this.SurveyType = input.SurveyType;
            this.TsuikaiNumber = input.TsuikaiNumber;
            this.ValidData = input.ValidData;
            this.DirPntID = input.DirPntID;
            this.MsrPntID = input.MsrPntID;
            this.Accuracy = input.Accuracy;
            this.TargetType = input.TargetType;
        }

        public void Empty()
        {
            // Resets to the defaults used here: Radial survey, Prism target, Normal accuracy, zero
            // IDs and an empty second distance.
            base.Empty();
            this.BackSignt = false;
            this.Face1 = false;
            this.InputSD = false;
            this.InputVA = false;
            this.InputHA = false;
            this.PointType = 0;
            this.RetryData = false;
            this.SlopeDistance2 = Distance.DataEmpty;
            this.SurveyType = TkSurveyType.Radial;
            this.TsuikaiNumber = 0;
            this.ValidData = false;
            this.DirPntID = 0;
            this.MsrPntID = 0;
            this.TargetType = MeasureTarget.Prism;
            this.Accuracy = MeasureAccuracy.Normal;
        }

        /// <summary>
        /// 測定点IDを入れる場合。データ条件として測定点保存後、TsuikaiTSRawDataに入れて別途保存する。
        /// </summary>
        internal void SetMsrPntID(int id)
        {
            // Used once the measure point has been saved and its ID is known.
            MsrPntID = id;
        }

        /// <summary>
        /// DbTkMeasureDataへの変換
        /// </summary>
        /// <returns></returns>
        internal DbTkMeasureData ConvertToDb()
        {
            // InputCode starts from a new record's value, and the SD, VA and HA bits are only ever
            // added.
            var tkMeasure = new DbTkMeasureData();
            tkMeasure.Face2 = !Face1;
            if (InputSD)
            {
                tkMeasure.InputCode |= TkInputCode.SD;
            }
            if (InputVA)
            {
                tkMeasure.InputCode |= TkInputCode.VA;
            }

            if (InputHA)
            {
                tkMeasure.InputCode |= TkInputCode.HA;
            }
            tkMeasure.SurveyType = SurveyType;
            tkMeasure.RetryData = RetryData;
            tkMeasure.TsuikaiNumber = TsuikaiNumber;
            tkMeasure.ValidData = ValidData;
            tkMeasure.SD1 = SlopeDistance;
            tkMeasure.SD2 = SlopeDistance2;
            tkMeasure.HA = HorizontalAngle;
            tkMeasure.VA = VerticalAngle;
            tkMeasure.Ht = TargetHeight;
            tkMeasure.PrismConst = PrismConst;
            tkMeasure.MsrDate = TimeStamp;
            tkMeasure.DirPntID = DirPntID;
            tkMeasure.Accuracy = (int)Accuracy;
            tkMeasure.TargetType = (int)TargetType;

            return tkMeasure;
        }
        /// <summary>
        /// 用意されているDbTkMeasureDataを埋める用のメソッド
        /// </summary>
        /// <param name="tkMeasure"></param>
        internal void ConvertToDb(ref DbTkMeasureData tkMeasure)
        {
            tkMeasure.Face2 = !Face1;
            // Clears only the three input bits before setting them again, so stale flags from the
            // existing record are dropped and any other InputCode bits are kept. For example, a
            // record with SD|VA and only InputHA set ends up with HA.
            tkMeasure.InputCode &= ~(TkInputCode.SD | TkInputCode.VA | TkInputCode.HA);
            if (InputSD)
            {
                tkMeasure.InputCode |= TkInputCode.SD;
            }
            if (InputVA)
            {
                tkMeasure.InputCode |= TkInputCode.VA;
            }

            if (InputHA)
            {
                tkMeasure.InputCode |= TkInputCode.HA;
            }
            tkMeasure.SurveyType = SurveyType;
            tkMeasure.RetryData = RetryData;
            tkMeasure.TsuikaiNumber = TsuikaiNumber;
            tkMeasure.ValidData = ValidData;
            tkMeasure.SD1 = SlopeDistance;
            tkMeasure.SD2 = SlopeDistance2;
            tkMeasure.HA = HorizontalAngle;
            tkMeasure.VA = VerticalAngle;
            tkMeasure.Ht = TargetHeight;
            tkMeasure.PrismConst = PrismConst;
            tkMeasure.MsrDate = TimeStamp;
            tkMeasure.DirPntID = DirPntID;
            tkMeasure.Accuracy = (int)Accuracy;
            tkMeasure.TargetType = (int)TargetType;
        }
    }
}
