/*
 * Handles editing of one station's width-stake survey data. ReadAllData stores the rows it builds
 * in ListAllData, and Delete resolves its index against that stored list, so ReadAllData must run
 * before Delete. After a deletion, Delete writes the recomputed centre ground height and reads the
 * data again, so the stored list matches the DB. The static helpers follow an observation's
 * TSRawID to its raw record, and that record's StationID to the instrument station, to get the
 * target height and the instrument height.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量データの編集
    /// </summary>
    /// <remarks>
    /// Reads the measured data of a station in measuring order, deletes a row of it and writes
    /// the values that hang on the observations (target height, instrument height) and the
    /// centre ground height worked out again by XSecWidthCalc.
    /// </remarks>
    public class XSecWidthEditParts
    {
        public XSecWidthEditParts(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 最後に読んだ全データ
        /// </summary>
        public List<XSecAllData> ListAllData { get; private set; }

        /// <summary>
        /// 測点の計測点を計測順に読む (ないときnull)
        /// </summary>
        public List<XMeasurePnt> ReadXMeasurePnt(XMeasurePnts xMeasurePnts)
        {
            return new XMeasureControl(this.DataCenter).GetXMeasurePntListFromDB(xMeasurePnts.XMeasurePntsID);
        }

        /// <summary>
        /// 測点の全データ (計測点とその後にテープオフセット) を読む
        /// </summary>
        public List<XSecAllData> ReadAllData(XMeasurePnts xMeasurePnts)
        {
            // The stored list is replaced on every call, so the indexes that Delete takes always
            // refer to the list read last.
            this.ListAllData = XSecWidthCalc.ReadAllData(this.DataCenter, ReadXMeasurePnt(xMeasurePnts));
            return this.ListAllData;
        }

        /// <summary>
        /// 最後に読んだ全データの行を確認の上削除する
        /// </summary>
        /// <remarks>
        /// A measured point goes with its tape offsets and with every point measured from it
        /// (ParentID); the centre ground height is then worked out again.
        /// </remarks>
        public async Task<bool> Delete(int index, XMeasurePnts xMeasurePnts)
        {
            // The index is a position in ListAllData as last read; a missing row or a null station
            // ends with false before anything is asked or deleted.
            XSecAllData data = Util.Find(this.ListAllData, index);
            if (data == null || xMeasurePnts == null)
            {
                return false;
            }
            // editData is built only to render the row's name for the confirmation question.
            var editData = new XSecWidthEditData(this.DataCenter);
            editData.Initialize(this.ListAllData);
            // A row holding an XMeasurePnt is a measured point named by ToStringFW; any other row
            // is a tape offset, named by ToStringPole and deleted through XMeasureTapeOffset
            // below.
            string name = (data.XMeasurePnt != null) ? editData.ToStringFW(data.PntID) : editData.ToStringPole(data.PntID);
            if (!await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, name)))
            {
                return false;
            }
            var control = new XMeasureControl(this.DataCenter);
            if (data.XMeasurePnt != null)
            {
                // The points measured from this point are removed before the point itself.
                DeleteWithChildren(control, data.XMeasurePnt);
            }
            else
            {
                control.DeleteFromDB(data.XMeasureTapeOffset);
            }
            // This is recomputed after the deletion so that the stored centre ground height no
            // longer uses the removed rows.
            UpdateToDB_HeightCenter(xMeasurePnts, true);
            // Refreshes ListAllData; without this, later indexes would still address rows that
            // have been deleted.
            ReadAllData(xMeasurePnts);
            return true;
        }

        /// <summary>
        /// Recurses through GetChildrenFromDB, so the whole subtree of points measured from this
        /// one is deleted, deepest first; a null child list counts as no children.
        /// </summary>
        private static void DeleteWithChildren(XMeasureControl control, XMeasurePnt xMeasurePnt)
        {
            List<XMeasurePnt> children = control.GetChildrenFromDB(xMeasurePnt);
            if (children != null)
            {
                children.ForEach(child => DeleteWithChildren(control, child));
            }
            control.DeleteFromDB(xMeasurePnt);
        }

        /// <summary>
        /// 据付の最初の点か
        /// </summary>
        public static bool IsFirst(XMeasurePnt xMeasurePnt)
        {
            // LeftSide holds a RightLeft value, and either First variant marks the first point of
            // a setup.
            var side = (XSecWidthCalc.RightLeft)xMeasurePnt.LeftSide;
            return side == XSecWidthCalc.RightLeft.First_Right || side == XSecWidthCalc.RightLeft.First_Left;
        }

        /// <summary>
        /// 観測の目標高 (観測がないときDataEmpty)
        /// </summary>
        public static Distance GetTargetHeight(DataCenter dataCenter, XMeasurePnt xMeasurePnt)
        {
            DbTSRawData raw = SearchRaw(dataCenter, xMeasurePnt);
            return (raw != null) ? raw.Ht : Distance.DataEmpty;
        }

        /// <summary>
        /// 観測した器械点の器械高 (観測がないときnull)
        /// </summary>
        public static InstrumnetHeightData GetInstrumnetHeightData(DataCenter dataCenter, XMeasurePnt xMeasurePnt)
        {
            // The station is reached through the raw observation, so a point without a TSRawID has
            // no instrument height and gets null.
            DbStation station = SearchStation(dataCenter, xMeasurePnt);
            return (station != null) ? new InstrumnetHeightData(station) : null;
        }

        /// <summary>
        /// 観測した器械点の器械高を更新する
        /// </summary>
        public bool UpdateToDB_InstrumentHeight(XMeasurePnt xMeasurePnt, InstrumnetHeightData instrumnetHeightData)
        {
            // Nothing is written unless both the station and the new data exist; false tells the
            // caller nothing changed.
            DbStation station = SearchStation(this.DataCenter, xMeasurePnt);
            if (station == null || instrumnetHeightData == null)
            {
                return false;
            }
            station.Hi = instrumnetHeightData.Height;
            station.HiOffsetHorizontal = instrumnetHeightData.OffsetHorizontal;
            station.HiOffsetVertical = instrumnetHeightData.OffsetVertical;
            station.HeightMeasurementType = instrumnetHeightData.HeightMeasurementType;
            station.UpdateToDB(this.DataCenter.DBConnection);
            return true;
        }

        /// <summary>
        /// 中心の地盤高を計算し直す
        /// </summary>
        /// <param name="isUpdate">[in]DBに書くか</param>
        /// <returns>中心の地盤高 (中心を計測していないときDataEmpty)</returns>
        public Distance UpdateToDB_HeightCenter(XMeasurePnts xMeasurePnts, bool isUpdate)
        {
            // With isUpdate false, a caller can preview the height: HeightCenter is still set on
            // xMeasurePnts in memory, but the DB row is left untouched.
            Distance height = new XSecWidthCalc(this.DataCenter).GetHeightCenter(xMeasurePnts);
            xMeasurePnts.HeightCenter = height;
            if (isUpdate)
            {
                new XMeasureControl(this.DataCenter).UpdateToDB(xMeasurePnts);
            }
            return height;
        }

        private static DbTSRawData SearchRaw(DataCenter dataCenter, XMeasurePnt xMeasurePnt)
        {
            // A point with no raw observation ID ends the search here, and both getters then
            // return their empty values.
            if (dataCenter == null || xMeasurePnt == null || !xMeasurePnt.TSRawID.HasValue)
            {
                return null;
            }
            return DbTSRawData.SearchDB(dataCenter.DBConnection, xMeasurePnt.TSRawID.Value);
        }

        private static DbStation SearchStation(DataCenter dataCenter, XMeasurePnt xMeasurePnt)
        {
            DbTSRawData raw = SearchRaw(dataCenter, xMeasurePnt);
            // The raw record's StationID leads to the instrument setup it was observed from.
            return (raw != null) ? DbStation.SearchDB(dataCenter.DBConnection, raw.StationID) : null;
        }
    }
}
