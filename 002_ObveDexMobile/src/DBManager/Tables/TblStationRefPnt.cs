/*
 * Holds one StationRefPnt row, which links a StationID to a RefType and to optional CoordID,
 * BSRawID, TSRawID and GPSRawID values, behind setters that raise Modified only on a real change.
 * It follows the same pattern as TblStation: static helpers create a throwaway instance with table
 * name StationRefPnt and key StationRefPntID to reach the BaseTables routines. The overrides
 * declare parameters, fill them from an item, read a row and describe the table. Unlike
 * TblStation, its OnSetupLastIndentity does nothing, and its table definition adds no constraints.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>機械点関連点テーブルクラス
    /// </summary>
    internal class TblStationRefPnt : BaseTables
    {
        #region フィールド変数

        /// <summary>機械点関連点テーブルのIDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int stationRefPntIDField = 0;
        /// <summary>機械点関連点テーブルの機械点IDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int stationIDField = 0;
        /// <summary>機械点関連点テーブルの座標IDフィールドに対する値を格納するフィールド変数
        /// </summary>
        /// <remarks>null 不明な場合（基準方向の場合）</remarks>
        private int? coordIDField = null;
        /// <summary>機械点関連点テーブルの標尺IDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int? bsRawIDField = null;
        /// <summary>機械点関連点テーブルの種別フィールドに対する値を格納するフィールド変数
        /// </summary>
        private RefType refTypeField = RefType.Ref_2D;

        // GPSローバ対応 2011/09/13 Start
        private int? tsRawIDField = null;
        /// <summary>
        /// Like TSRawID above it, this ID starts null and is treated as a nullable int in every
        /// path: declared with the nullable flag, read with GetIntNull and created as a nullable
        /// column.
        /// </summary>
        private int? gpsRawIDField = null;
        // GPSローバ対応 2011/09/13 End


        #endregion フィールド変数

        /// <summary>プロパティ
        /// </summary>
        #region プロパティ

        /// <summary>機械点関連点テーブルのIDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>機械点関連点ID</value>
        public int StationRefPntID
        {
            // Zero on a new object, and OnReadFromDB fills it. Because OnSetupLastIndentity is
            // empty in this class, nothing here fills it after an insert.
            get { return stationRefPntIDField; }
            // Unlike TblStation.StationID, this key setter is public, and changing the key marks
            // the row Modified.
            set
            {
                // As in every setter of this class, assigning the current value leaves Modified
                // untouched.
                if (stationRefPntIDField != value)
                {
                    stationRefPntIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>機械点関連点テーブルの機械点IDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>機械点ID</value>
        public int StationID
        {
            // StationID is an int, not an int?, and both its column and its parameter lack the
            // nullable flag. Every row therefore carries a station key, which is 0 on a new object
            // until it is set.
            get { return stationIDField; }
            set
            {
                if (stationIDField != value)
                {
                    stationIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>機械点関連点テーブルの座標IDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>座標ID</value>
        /// <remarks>null 不明な場合</remarks>
        public int? CoordID
        {
            // Lifted int? comparison: null against null is no change, while null against 3 is a
            // change and sets Modified.
            get { return coordIDField; }
            set
            {
                if (coordIDField != value)
                {
                    coordIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>機械点関連点テーブルの標尺IDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>標尺ID</value>
        /// <remarks></remarks>
        public int? BSRawID
        {
            // Nullable in the parameter declaration, the reader and the table, so a reference row
            // can exist without a BSRawID.
            get { return bsRawIDField; }
            set
            {
                if (bsRawIDField != value)
                {
                    bsRawIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>機械点関連点テーブルの種別フィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>種別</value>
        public RefType RefType
        {
            // Defaults to RefType.Ref_2D. It is stored in an Int column without the nullable flag
            // and cast back to RefType on read without a range check.
            get { return refTypeField; }
            set
            {
                if (refTypeField != value)
                {
                    refTypeField = value;
                    Modified = true;
                }
            }
        }

        // GPSローバ対応 2011/09/12 Start

        /// <summary>機械点関連点テーブルのSurveyPointTSRawIDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>SurveyPointTSRawID</value>
        /// <remarks></remarks>
        public int? TSRawID
        {
            // Both TSRawID and GPSRawID appear last in the INSERT and UPDATE column lists, the
            // parameter methods, the reader and the table definition. A column added after them
            // has to go into each of those places.
            get { return tsRawIDField; }
            set
            {
                if (tsRawIDField != value)
                {
                    tsRawIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>機械点関連点テーブルのSurveyPointGPSRawIDフィールドに対する値を取得または設定します。
        /// </summary>
        /// <value>SurveyPointGPSRawID</value>
        /// <remarks></remarks>
        public int? GPSRawID
        {
            get { return gpsRawIDField; }
            set
            {
                if (gpsRawIDField != value)
                {
                    gpsRawIDField = value;
                    Modified = true;
                }
            }
        }

        // GPSローバ対応 2011/09/13 End


        #endregion プロパティ

        /// <summary>コンストラクタ
        /// </summary>
        public TblStationRefPnt() : base("StationRefPnt", "StationRefPntID") { }

        /// <summary>リストを追加する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="list">リスト</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool AddToDB(DBConnection dbConnection,
            List<TblStationRefPnt> list)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // SQLコマンドを設定する
            string str = "INSERT INTO StationRefPnt (" +
                "StationID, " +
                "CoordID, " +
                "BSRawID, " +
                "RefType, " +

                // GPSローバ対応 2011/09/12 Start
                "TSRawID, " +
                "GPSRawID) " +
                // GPSローバ対応 2011/09/12 End
                "VALUES (" +
                "@StationID, " +
                "@CoordID, " +
                "@BSRawID, " +
                "@RefType, " +

                // GPSローバ対応 2011/09/12 Start
                "@TSRawID, " +
                "@GPSRawID)";
            // GPSローバ対応 2011/09/12 End

            // 追加する
            return inst.AddToDB<TblStationRefPnt>(dbConnection, list, str);
        }

        /// <summary>リストを複写する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="list">リスト</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool CopyToDB(DBConnection dbConnection,
            List<TblStationRefPnt> list)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // 複写する
            return inst.CopyToDB<TblStationRefPnt>(dbConnection, list,
                new OnFuncCalcDiffID<TblStationRefPnt>(TblStationRefPnt.CalcDiffID),
                new OnFuncAddToDB<TblStationRefPnt>(TblStationRefPnt.AddToDB),
                new OnfuncDeleteFromDB(DeleteFromDB));
        }

        /// <summary>IDの差を計算する
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="id">ID</param>
        /// <returns>IDの差</returns>
        /// <remarks></remarks>
        private static int CalcDiffID(TblStationRefPnt item, int id)
        {
            // A positive result means the item's key is above id. For example, StationRefPntID 8
            // with id 5 gives 3. CopyToDB passes this method to the inherited copy routine as its
            // ID-difference callback.
            return item.StationRefPntID - id;
        }

        /// <summary>1レコードだけ取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="refPntID">refPntID</param>
        /// <returns>TblStationRefPnt</returns>
        /// <remarks></remarks>
        public static TblStationRefPnt ReadFromDB(DBConnection dbConnection, int refPntID)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // 取得する
            return inst.ReadFromDB<TblStationRefPnt>(dbConnection, refPntID);
        }

        /// <summary>すべてのリストを取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>リスト</returns>
        /// <remarks></remarks>
        public static List<TblStationRefPnt> SearchDB(DBConnection dbConnection)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // リストを取得する
            return inst.SearchDB<TblStationRefPnt>(dbConnection, null, inst.GetOrderCommandUp());
        }

        /// <summary>検索して、順指定してリストを取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="searchCondition">検索条件</param>
        /// <param name="orderCondition">順指定の条件</param>
        /// <returns>リスト</returns>
        /// <remarks></remarks>
        public static List<TblStationRefPnt> SearchDB(DBConnection dbConnection,
            string searchCondition, string orderCondition)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // リストを取得する
            return inst.SearchDB<TblStationRefPnt>(dbConnection,
                searchCondition, orderCondition);
        }

        /// <summary>件数を検索する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="searchCondition">検索条件</param>
        /// <returns>件数</returns>
        /// <remarks></remarks>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // カウントする
            return inst.Count<TblStationRefPnt>(dbConnection, searchCondition);
        }

        /// <summary>削除する（１レコードのみ）
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="refPntID">refPntID</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool DeleteFromDB(DBConnection dbConnection, int refPntID)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // 削除する
            return inst.DeleteFromDB<TblStationRefPnt>(dbConnection, refPntID);
        }

        /// <summary>削除する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="searchCondition">検索条件</param>
        /// <returns>件数</returns>
        /// <remarks></remarks>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // 削除する
            return inst.DeleteFromDB<TblStationRefPnt>(dbConnection, searchCondition);
        }

        /// <summary>主キーリストを作成する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="searchCondition">検索条件（nullの場合は指定はしない）</param>
        /// <param name="desc">順指定 （True:Desc  False:Asc）</param>
        /// <returns>主リスト</returns>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection,
            string searchCondition, bool desc)
        {
            // テーブル処理用インスタンスを生成する
            TblStationRefPnt inst = new TblStationRefPnt();
            // 主キーリストを作成する
            return inst.GetPrimarykeyList<TblStationRefPnt>(dbConnection, 
                searchCondition, desc);
        }


        /// <summary>内容を更新する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>エラーコード：テーブルクラス（Conflict）</returns>
        /// <remarks></remarks>
        public bool UpdateToDB(DBConnection dbConnection)
        {
            // SQLコマンドを設定する
            string str = "UPDATE StationRefPnt SET " +
                "StationID = @StationID, " +
                "CoordID = @CoordID, " +
                "BSRawID = @BSRawID, " +
                "RefType = @RefType, " +

                // GPSローバ対応 2011/09/12 Start
                "TSRawID = @TSRawID, " +
                "GPSRawID = @GPSRawID " +
                // GPSローバ対応 2011/09/12 End

                "WHERE StationRefPntID = @StationRefPntID";
            // Passes the UPDATE to the inherited UpdateToDB overload. Every column in the SET list
            // is overwritten, including TSRawID and GPSRawID. @StationRefPntID in the WHERE clause
            // is the parameter added only when isUpdate is true.
            return this.UpdateToDB(dbConnection, str);
        }

        /// <summary>データベースに追加する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>True:成功 False:失敗</returns>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false without building a list.
            if (dbConnection != null)
            {
                // The single object goes through the static list insert, so it reuses the same
                // INSERT text as a batch.
                List<TblStationRefPnt> list = new List<TblStationRefPnt>(1) { this };
                return TblStationRefPnt.AddToDB(dbConnection, list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>データベースより削除する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>True:成功 False:失敗</returns>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Nothing is deleted when the connection is null or the key is 0 or less. A new object
            // keeps 0 here, because no generated key is written back to it.
            if (dbConnection != null && this.stationRefPntIDField > 0)
            {
                bool flag = TblStationRefPnt.DeleteFromDB(dbConnection, this.stationRefPntIDField);
                // Modified becomes true whatever the delete returned, and the key field keeps its
                // value.
                Modified = true;
                return flag;
            }
            return false;
        }

        #region 親クラスで実装される抽象メソッドの実装部

        /// <summary>
        /// The parameter names follow the INSERT and UPDATE text, and the trailing true appears on
        /// the same columns that GetCreateTable creates with true. The key parameter exists only
        /// for updates.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection,
            ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationRefPntID",
                    SqlTool.DBItemType.Int);
            }
            // StationID and RefType carry no nullable flag, which matches their columns in
            // GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RefType", SqlTool.DBItemType.Int);

            // GPSローバ対応 2011/09/12 Start
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            // GPSローバ対応 2011/09/12 End
        }

        /// <summary>
        /// Fills the parameters from one item. Its isUpdate branch has to stay in step with
        /// OnSetupParameters so that each declared parameter receives a value.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection,
             ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Converts the generic input back to TblStationRefPnt through the inherited TConverter
            // so its private fields can be read.
            TblStationRefPnt item = TConverter<T, TblStationRefPnt>(input);

            if (isUpdate)
            {
                SqlTool.SetObject(sqlCommand, "@StationRefPntID", item.stationRefPntIDField);
            }
            SqlTool.SetObject(sqlCommand, "@StationID", item.stationIDField);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.coordIDField);
            SqlTool.SetObject(sqlCommand, "@BSRawID", item.bsRawIDField);
            // The RefType enum is passed to SetObject as it is, just as the nullable IDs around it
            // are.
            SqlTool.SetObject(sqlCommand, "@RefType", item.refTypeField);

            // GPSローバ対応 2011/09/12 Start
            SqlTool.SetObject(sqlCommand, "@TSRawID", item.tsRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", item.gpsRawIDField);
            // GPSローバ対応 2011/09/12 End
        }

        /// <summary>
        /// Modified is cleared before the fields are assigned directly, bypassing the setters, so a
        /// freshly read row is not flagged as changed.
        /// </summary>
        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            Modified = false;
            stationRefPntIDField = SqlTool.GetInt(reader, KeyName, "StationRefPntID");
            stationIDField = SqlTool.GetInt(reader, KeyName, "StationID");
            coordIDField = SqlTool.GetIntNull(reader, KeyName, "CoordID");
            bsRawIDField = SqlTool.GetIntNull(reader, KeyName, "BSRawID");
            // GetInt's integer is cast to RefType without a range check, so an unlisted number is
            // kept as it is.
            refTypeField = (RefType)SqlTool.GetInt(reader, KeyName, "RefType");

            // GPSローバ対応 2011/09/12 Start
            tsRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gpsRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            // GPSローバ対応 2011/09/12 End

        }

        /// <summary>
        /// This override writes nothing back, unlike TblStation's version, which stores
        /// GetLastIndentity in its key field after an insert.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
        }


        #region 作成用SQL作成

        /// <summary>
        /// Builds the CREATE TABLE text for StationRefPnt. Its columns, types and nullable flags
        /// have to agree with both parameter methods and OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // StationRefPntID is the primary key and is left out of the INSERT column list.
            SqlCreate.AddPrimaryKey(ref list, "StationRefPntID", SqlTool.DBItemType.Int);
            // StationID and RefType are the only data columns created without the nullable flag.
            SqlCreate.AddItem(ref list, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "CoordID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "BSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "RefType", SqlTool.DBItemType.Int);

            // GPSローバ対応 2011/09/12 Start
            SqlCreate.AddItem(ref list, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "GPSRawID", SqlTool.DBItemType.Int, true);
            // GPSローバ対応 2011/09/12 End

            // StationIDはStation.StationIDと外部キーで関係づけすべきだが、DBサイズの影響もあるのでここでは設定しない
            // 同様にCoordIDはSourceCoordinates.SrcCoordIDと、BSRawIDはSurveyPointBS.BSRawIDと外部キーで関係づけすべきだが、はここではできない 

            return SqlCreate.GetCreateTable("StationRefPnt", list);
        }

        #endregion 作成用SQL作成

        #endregion 親クラスで実装される抽象メソッドの実装部

    }
}
