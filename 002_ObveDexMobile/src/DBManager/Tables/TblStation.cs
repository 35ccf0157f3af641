/*
 * Holds one Station row as private fields behind properties whose setters raise Modified only when
 * a value really changes, and maps that row to the database through the generic routines of
 * BaseTables, with table name Station and key StationID. The static methods each create a
 * throwaway TblStation only to reach those inherited routines, and supply table-specific pieces
 * such as the INSERT text and the CopyToDB callbacks; UpdateToDB builds the UPDATE text itself.
 * The overrides supply the rest: OnSetupParameters declares typed parameters, OnSetupDatas fills
 * them from an item, OnReadFromDB loads a row, and OnSetupLastIndentity stores the generated key
 * after an insert. GetCreateTable produces the matching CREATE TABLE text. A new column therefore
 * has to be added consistently to the SQL strings, both parameter methods, the reader and the
 * table definition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>観測データ（機械点）テーブルクラス
    /// </summary>
    internal class TblStation : BaseTables
    {
        #region フィールド変数

        /// <summary>観測点テーブルのIDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int stationIDField = 0;
        /// <summary>観測データテーブルの点IDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int? stnPointIDField = null;
        /// <summary>観測データテーブルのNiフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance niField = Distance.DataEmpty;
        /// <summary>観測データテーブルのEiフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance eiField = Distance.DataEmpty;
        /// <summary>観測データテーブルのZiフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance ziField = Distance.DataEmpty;
        /// <summary>観測データテーブルのHiフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance hiField = Distance.DataEmpty;
        /// <summary>観測データテーブルのHiOffsetHorizontalフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance hiOffsetHorizontalField;
        /// <summary>観測データテーブルのHiOffsetVerticalフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Distance hiOffsetVerticalField;
        /// <summary>観測データテーブルのHeightMeasurementTypeフィールドに対する値を格納するフィールド変数
        /// </summary>
        private HeightMeasurementType heightMeasurementTypeField;
        /// <summary>観測データテーブルのLocalCoordSysフィールドに対する値を格納するフィールド変数
        /// </summary>
        private bool localCoordSysField = false;
        /// <summary>観測データテーブルのNoteフィールドに対する値を格納するフィールド変数
        /// </summary>
        private string noteField = null;
        /// <summary>観測データテーブルのBSInputAngleフィールドに対する値を格納するフィールド変数
        /// </summary>
        private Angle bSInputAngleField = Angle.DataEmpty;
        /// <summary>観測データテーブルのDeltaF1F2フィールドに対する値を格納するフィールド変数
        /// </summary>
        private Angle deltaF1F2Field = Angle.DataEmpty;
        /// <summary>観測データテーブルのCoordIDフィールドに対する値を格納するフィールド変数
        /// </summary>
        private int? coordIDField = null;
        /// <summary>観測データテーブルのSetupWayフィールドに対する値を格納するフィールド変数
        /// </summary>
        private SetupWay? setupWayField = null;
        /// <summary>観測データテーブルのEquipmentTypeフィールドに対する値を格納するフィールド変数
        /// </summary>
        private EquipmentType? equipmentTypeField = null;
        /// <summary>観測データテーブルのSetupDateフィールドに対する値を格納するフィールド変数
        /// </summary>
        private DateTime? setupDateField = null;

        #endregion フィールド変数

        /// <summary>プロパティ
        /// </summary>
        #region プロパティ

        /// <summary>機械点テーブルのIDフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>整数 機械点ID</value>
        public int StationID
        {
            // Returns the key loaded by OnReadFromDB or written back by OnSetupLastIndentity after
            // an insert. It stays 0 on a new object, and the instance DeleteFromDB refuses to act
            // while it is 0 or less.
            get { return stationIDField; }
            // The setter is internal, so code outside this assembly can read the key but not
            // change it. Inside the assembly, assigning a different value marks the row Modified,
            // as the other setters do.
            internal set
            {
                // As in every setter of this class, assigning the value already held leaves
                // Modified untouched, so only a real change flags the row. Within this class,
                // Modified is set back to false only in OnReadFromDB.
                if (stationIDField != value)
                {
                    stationIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルの点IDフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>整数 点ID</value>
        /// <remarks>null 不明な場合（CSVインポート以外の観測点IDは必ず指定）</remarks>
        public int? StnPointID
        {
            // Null is a legal value here. The field starts null, GetCreateTable creates the column
            // with the nullable flag, and OnSetupParameters declares @StnPointID the same way, so
            // an unknown point ID can be stored and read back through GetIntNull.
            get { return stnPointIDField; }
            set
            {
                // The comparison of int? values is lifted: null against null counts as equal, and
                // null against 5 counts as different. Clearing a set ID to null therefore does
                // mark the row Modified.
                if (stnPointIDField != value)
                {
                    stnPointIDField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのNiフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 北向き座標 </value>
        public Distance Ni
        {
            // Starts as Distance.DataEmpty rather than as a number. OnReadFromDB replaces it with
            // whatever SqlTool.GetDistance returns for the Ni column, and OnSetupDatas writes it
            // through SqlTool.SetDistance.
            get { return niField; }
            set
            {
                // The != here, and in the other Distance and Angle setters, is the equality those
                // types define. Whether one empty value compared with another counts as a change
                // is therefore decided by those types, not by this class.
                if (niField != value)
                {
                    niField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのEiフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 東向き座標 </value>
        public Distance Ei
        {
            get { return eiField; }
            set
            {
                if (eiField != value)
                {
                    eiField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのZiフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 標高座標 </value>
        public Distance Zi
        {
            get { return ziField; }
            set
            {
                if (ziField != value)
                {
                    ziField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのHiフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 器械高（Ｈｉ） </value>
        public Distance Hi
        {
            // Unlike the two offsets below, Hi is not given a substitute on read. A null Hi column
            // keeps exactly what GetDistance returned, while a null offset column becomes 0.
            get { return hiField; }
            set
            {
                if (hiField != value)
                {
                    hiField = value;
                    Modified = true;
                }
            }
        }
        /// <summary>観測データテーブルのHiOffsetHorizontalフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 器械高 横 </value>
        public Distance HiOffsetHorizontal
        {
            // This field has no initializer in the field list. After any read from the database it
            // still holds a value with HasValue true, because OnReadFromDB turns a stored null
            // into 0.
            get { return hiOffsetHorizontalField; }
            set
            {
                if (hiOffsetHorizontalField != value)
                {
                    hiOffsetHorizontalField = value;
                    Modified = true;
                }
            }
        }
        /// <summary>観測データテーブルのHiOffsetVerticalフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 器械高 縦 </value>
        public Distance HiOffsetVertical
        {
            // The same zero-for-null rule on read applies here as to HiOffsetHorizontal.
            get { return hiOffsetVerticalField; }
            set
            {
                if (hiOffsetVerticalField != value)
                {
                    hiOffsetVerticalField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのHeightMeasurementTypeフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>器械高計測種別</value>
        public HeightMeasurementType HeightMeasurementType
        {
            // The enum is stored in an Int column. On read the integer is cast straight back to
            // HeightMeasurementType without a range check, so a stored number with no named member
            // still yields an enum value and throws no error.
            get { return heightMeasurementTypeField; }
            set
            {
                if (heightMeasurementTypeField != value)
                {
                    heightMeasurementTypeField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのLocalCoordSysフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>論理値 （true : Local, False : Grid : defautl value : false）</value>
        public bool LocalCoordSys
        {
            // Defaults to false. Along with Ni and Ei, it is one of the data columns declared
            // without the nullable flag in both OnSetupParameters and GetCreateTable, and it is
            // bound as a Bit parameter.
            get { return localCoordSysField; }
            set
            {
                if (localCoordSysField != value)
                {
                    localCoordSysField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのNoteフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>文字 備考</value>
        public string Note
        {
            get { return noteField; }
            set
            {
                // String != compares contents, not references, so assigning an equal copy of the
                // current text does not flag the row. Null and the empty string count as different
                // values, so switching between them does set Modified.
                if(noteField != value)
                {
                    noteField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのBSInputAngleフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 方向角（後視） V1.10追加</value>
        public Angle BSInputAngle
        {
            // Starts as Angle.DataEmpty. OnSetupDatas writes it through SqlTool.SetAngle and
            // OnReadFromDB reads it back through SqlTool.GetAngle, so this class never converts
            // Angle values to numbers itself.
            get { return bSInputAngleField; }
            set
            {
                if (bSInputAngleField != value)
                {
                    bSInputAngleField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのDeltaF1F2フィールドに対する値を取得または設定します
        /// </summary>
        /// <value>実数 円周誤差（後視） V1.10追加</value>
        public Angle DeltaF1F2
        {
            get { return deltaF1F2Field; }
            set
            {
                if (deltaF1F2Field != value)
                {
                    deltaF1F2Field = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのCoordIDフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>整数 ID V1.10追加</value>
        /// <remarks>単一の任意座標系の場合はnull</remarks>
        public int? CoordID
        {
            // Stored as a plain nullable int. GetCreateTable adds no constraint on this column,
            // since its only constraint is on StnPointID, so the table definition itself does not
            // tie a non-null CoordID to another row.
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

        /// <summary>観測データテーブルのSetupWayフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>整数 署名架設方法(V1.13互換用の項目) </value>
        public SetupWay? SetupWay
        {
            // The nullable enum is written through SqlTool.SetObject and read back by casting
            // GetIntNull's int? to SetupWay?. Null therefore survives the round trip, and any
            // stored integer becomes an enum value.
            get { return setupWayField; }
            set
            {
                if (setupWayField != value)
                {
                    setupWayField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのEquipmentTypeフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>整数 機械種別(V1.13互換用の項目) </value>
        public EquipmentType? EquipmentType
        {
            get { return equipmentTypeField; }
            set
            {
                if (equipmentTypeField != value)
                {
                    equipmentTypeField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>観測データテーブルのSetupDateフィールドに対する値を取得または設定します
        /// </summary>
        /// <value>日付 V1.60追加</value>
        public DateTime? SetupDate
        {
            get { return setupDateField; }
            set
            {
                // On DateTime?, !(a == b) behaves the same as !=. Two nulls are equal, null
                // against a date differs, and two dates compare by their full tick value, so a
                // change in time of day alone still sets Modified.
                if (!(setupDateField == value))
                {
                    setupDateField = value;
                    Modified = true;
                }
            }
        }

        #endregion プロパティ

        /// <summary>コンストラクタ
        /// </summary>
        public TblStation() : base("Station", "StationID") { }

        /// <summary>リストを追加する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="list">リスト</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool AddToDB(DBConnection dbConnection,
            List<TblStation> list)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation ();
            // SQLコマンドを設定する
            string str = "INSERT INTO Station (" +
                "StnPointID, " +
                "Ni, " +
                "Ei, " +
                "Zi, " +
                "Hi, " +
				"HiOffsetHorizontal, " +
                "HIOffsetVertical, " +
                "HeightMeasurementType, " +
                "LocalCoordSys, " +
                "Note, " +
                "BSInputAngle, " +
                "DeltaF1F2, " +
                "CoordID, " +
                "SetupWay, " +
                "EquipmentType, " +
                "SetupDate) " +
                "VALUES (" +
                "@StnPointID, " +
                "@Ni, " +
                "@Ei, " +
                "@Zi, " +
                "@Hi, " +
                "@HiOffsetHorizontal, " +
                "@HiOffsetVertical, " +
                "@HeightMeasurementType, " +
                "@LocalCoordSys, " +
                "@Note, " +
                "@BSInputAngle, " +
                "@DeltaF1F2, " +
                "@CoordID, " +
                "@SetupWay, " +
                "@EquipmentType, " +
                "@SetupDate)";
            // 追加する
            return inst.AddToDB<TblStation>(dbConnection, list, str);
        }

        /// <summary>リストを複写する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="list">リスト</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool CopyToDB(DBConnection dbConnection,
            List<TblStation> list)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation();
            // 複写する
            return inst.CopyToDB<TblStation>(dbConnection, list,
                new OnFuncCalcDiffID<TblStation>(TblStation.CalcDiffID),
                new OnFuncAddToDB<TblStation>(TblStation.AddToDB),
                new OnfuncDeleteFromDB(TblStation.DeleteFromDB));
        }

        /// <summary>IDの差を計算する
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="id">ID</param>
        /// <returns>IDの差</returns>
        /// <remarks></remarks>
        private static int CalcDiffID(TblStation item, int id)
        {
            // A positive result means the item's key is above id. For example, StationID 15 with
            // id 10 gives 5, and StationID 10 with id 10 gives 0. CopyToDB passes this method to
            // the inherited copy routine as its OnFuncCalcDiffID callback.
            return item.StationID - id;
        }

        /// <summary>1レコードだけ取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="stationID">機械点ID</param>
        /// <returns>TblStation</returns>
        /// <remarks></remarks>
        public static TblStation ReadFromDB(DBConnection dbConnection, int stationID)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation();
            // 取得する
            return inst.ReadFromDB<TblStation>(dbConnection, stationID);
        }

        /// <summary>すべてのリストを取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>リスト</returns>
        /// <remarks></remarks>
        public static List<TblStation> SearchDB(DBConnection dbConnection)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation();
            // リストを取得する
            return inst.SearchDB<TblStation>(dbConnection, null, inst.GetOrderCommandUp ());
        }

        /// <summary>検索して、順指定してリストを取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="searchCondition">検索条件</param>
        /// <param name="orderCondition">順指定の条件</param>
        /// <returns>リスト</returns>
        /// <remarks></remarks>
        public static List<TblStation> SearchDB(DBConnection dbConnection,
            string searchCondition, string orderCondition)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation();
            // リストを取得する
            return inst.SearchDB<TblStation>(dbConnection,
                searchCondition, orderCondition);
        }

        /// <summary>SQLコマンドより取得する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="commandText">SQLコマンド</param>
        /// <returns>リスト</returns>
        /// <remarks></remarks>
        public static List<TblStation> SearchDB(DBConnection dbConnection,
            string commandText)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation();
            // リストを取得する
            return inst.SearchDB<TblStation>(dbConnection, commandText);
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
            TblStation inst = new TblStation();
            // カウントする
            return inst.Count<TblStation>(dbConnection, searchCondition);
        }

        /// <summary>削除する（１レコードのみ）
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <param name="stationID">機械点ID</param>
        /// <returns>True:成功 False:失敗</returns>
        /// <remarks></remarks>
        public static bool DeleteFromDB(DBConnection dbConnection, 
            int stationID)
        {
            // テーブル処理用インスタンスを生成する
            TblStation inst = new TblStation ();
            // 削除する
            return inst.DeleteFromDB<TblStation>(dbConnection, stationID);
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
            TblStation inst = new TblStation();
            // 削除する
            return inst.DeleteFromDB<TblStation>(dbConnection, searchCondition);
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
            TblStation inst = new TblStation();
            // 主キーリストを作成する
            return inst.GetPrimarykeyList<TblStation>(dbConnection, searchCondition, desc);
        }


        /// <summary>内容を更新する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>エラーコード：テーブルクラス（Conflict）</returns>
        /// <remarks></remarks>
        public bool UpdateToDB(DBConnection dbConnection)
        {
            // SQLコマンドを設定する
            string str = "UPDATE Station SET " +
                "StnPointID = @StnPointID, " +
                "Ni = @Ni, " +
                "Ei = @Ei, " +
                "Zi = @Zi, " +
                "Hi = @Hi, " +
                "HiOffsetHorizontal = @HiOffsetHorizontal, " +
                "HiOffsetVertical = @HiOffsetVertical, " +
                "HeightMeasurementType = @HeightMeasurementType, " +
                "LocalCoordSys = @LocalCoordSys, " +
                "Note = @Note, " +
                "BSInputAngle = @BSInputAngle, " +
                "DeltaF1F2 = @DeltaF1F2 , " +
                "CoordID = @CoordID, " +
                "SetupWay = @SetupWay, " +
                "EquipmentType = @EquipmentType, " +
                "SetupDate = @SetupDate " +
                "WHERE StationID = @StationID";
            // Hands the statement to the inherited UpdateToDB overload. @StationID in the WHERE
            // clause is the parameter that OnSetupParameters and OnSetupDatas add only when
            // isUpdate is true. The SET list overwrites all 16 data columns, and this method does
            // not look at Modified.
            return this.UpdateToDB(dbConnection, str);
        }

        /// <summary>データベースに追加する
        /// </summary>
        /// <param name="dbConnection">DB Connection</param>
        /// <returns>True:成功 False:失敗</returns>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false straight away, so the list-based insert is never
            // reached.
            if (dbConnection != null)
            {
                // Wraps this object in a one-element list, so a single insert reuses the static
                // INSERT text and the list path. Any key that OnSetupLastIndentity writes back
                // lands on this same instance.
                List<TblStation> list = new List<TblStation>(1) { this };
                return TblStation.AddToDB(dbConnection, list);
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
            // Nothing is deleted when the connection is null or the key is 0 or less. That covers
            // a new object that was never inserted or read.
            if (dbConnection != null && this.stationIDField > 0)
            {
                bool flag = TblStation.DeleteFromDB(dbConnection, this.stationIDField);
                // Modified is set to true whatever the delete returned, and stationIDField keeps
                // its old value.
                Modified = true;
                return flag;
            }
            return false;
        }

        #region 親クラスで実装される抽象メソッドの実装部

        /// <summary>
        /// Declares the typed command parameters, whose names have to match the placeholders in the
        /// INSERT and UPDATE text. The trailing true appears on exactly the columns that
        /// GetCreateTable also adds with true.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection,
            ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            // @StationID is declared only for updates, where it feeds the WHERE clause. The INSERT
            // text does not list StationID, and the key is fetched afterwards by
            // OnSetupLastIndentity.
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            }
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StnPointID", SqlTool.DBItemType.Int, true);
            // Ni and Ei are declared without the nullable flag, unlike Zi, Hi and every other
            // numeric value in this method.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Ni", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Ei", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Zi", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Hi", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HiOffsetHorizontal", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HiOffsetVertical", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightMeasurementType", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LocalCoordSys", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BSInputAngle", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DeltaF1F2", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SetupWay", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EquipmentType", SqlTool.DBItemType.Int, true);
            // 作業計画対応 2012/05/11 Start
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SetupDate", SqlTool.DBItemType.DateTime, true);
            // 作業計画対応 2012/05/11 End
        }

        /// <summary>
        /// Copies one item's field values into the parameters that OnSetupParameters declared. Both
        /// methods use the same isUpdate split, which keeps the set of named parameters and the set
        /// of values in step for each statement.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection,
             ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            // The input is generic, so it is turned back into a TblStation through the inherited
            // TConverter before its private fields are read.
            TblStation item = TConverter<T, TblStation>(input);

            if (isUpdate)
            {
                SqlTool.SetObject(sqlCommand, "@StationID", item.stationIDField);
            }
            SqlTool.SetObject(sqlCommand, "@StnPointID", item.stnPointIDField);
            // Distance values go through SqlTool.SetDistance and angles through SetAngle instead
            // of SetObject, so their conversion to a column value is left to SqlTool.
            SqlTool.SetDistance(sqlCommand, "@Ni", item.niField);
            SqlTool.SetDistance(sqlCommand, "@Ei", item.eiField);
            SqlTool.SetDistance(sqlCommand, "@Zi", item.ziField);
            SqlTool.SetDistance(sqlCommand, "@Hi", item.hiField);
            SqlTool.SetDistance(sqlCommand, "@HiOffsetHorizontal", item.hiOffsetHorizontalField);
            SqlTool.SetDistance(sqlCommand, "@HiOffsetVertical", item.hiOffsetVerticalField);
            // Enums, the bool, the string and the nullable ints are passed to SetObject
            // unconverted. Their field types are the ones OnReadFromDB fills back in.
            SqlTool.SetObject(sqlCommand, "@HeightMeasurementType", item.heightMeasurementTypeField);
            SqlTool.SetObject(sqlCommand, "@LocalCoordSys", item.localCoordSysField);
            SqlTool.SetObject(sqlCommand, "@Note", item.noteField);
            SqlTool.SetAngle(sqlCommand, "@BSInputAngle", item.bSInputAngleField);
            SqlTool.SetAngle(sqlCommand, "@DeltaF1F2", item.deltaF1F2Field);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.coordIDField);
            SqlTool.SetObject(sqlCommand, "@SetupWay", item.setupWayField);
            SqlTool.SetObject(sqlCommand, "@EquipmentType", item.equipmentTypeField);
            // 作業計画対応 2012/05/11 Start
            SqlTool.SetDateTime(sqlCommand, "@SetupDate", item.setupDateField);
            // 作業計画対応 2012/05/11 End

        }

        /// <summary>
        /// Loads one reader row into this instance. Modified is cleared first, and the fields are
        /// then assigned directly instead of through the properties, so a freshly read object is
        /// not flagged as changed.
        /// </summary>
        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            Modified = false;
            stationIDField = SqlTool.GetInt(reader, KeyName, "StationID");
            stnPointIDField = SqlTool.GetIntNull(reader, KeyName, "StnPointID");
            niField = SqlTool.GetDistance(reader, KeyName, "Ni");
            eiField = SqlTool.GetDistance(reader, KeyName, "Ei");
            ziField = SqlTool.GetDistance(reader, KeyName, "Zi");
            hiField = SqlTool.GetDistance(reader, KeyName, "Hi");
            Distance val = SqlTool.GetDistance(reader, KeyName, "HiOffsetHorizontal");
            // A stored offset without a value becomes 0 rather than staying empty. For example, a
            // row with HiOffsetHorizontal null gives HiOffsetHorizontal equal to 0, while a null
            // Hi keeps what GetDistance returned.
            hiOffsetHorizontalField = val.HasValue ? val : (Distance)0d;
            // The local val is reused for the vertical offset, with the same zero-for-null rule.
            val = SqlTool.GetDistance(reader, KeyName, "HiOffsetVertical");
            hiOffsetVerticalField = val.HasValue ? val : (Distance)0d;
            // The integer is cast to the enum without a range check, so an unknown number is kept
            // as it is.
            heightMeasurementTypeField = (HeightMeasurementType)SqlTool.GetInt(reader, KeyName, "HeightMeasurementType");
            localCoordSysField = SqlTool.GetBool(reader, KeyName, "LocalCoordSys");
            noteField = SqlTool.GetString(reader, KeyName, "Note", null);
            bSInputAngleField = SqlTool.GetAngle(reader, KeyName, "BSInputAngle");
            deltaF1F2Field = SqlTool.GetAngle(reader, KeyName, "DeltaF1F2");
            coordIDField = SqlTool.GetIntNull(reader, KeyName, "CoordID");
            // GetIntNull's int? is cast to the nullable enum. A null column gives a null SetupWay,
            // and a number gives the enum value with that integer.
            setupWayField = (SetupWay?)SqlTool.GetIntNull(reader, KeyName, "SetupWay");
            equipmentTypeField = (EquipmentType?)SqlTool.GetIntNull(reader, KeyName, "EquipmentType");
            // 作業計画対応 2012/05/11 Start
            setupDateField = SqlTool.GetDateTimeNull(reader, KeyName, "SetupDate");
            // 作業計画対応 2012/05/11 End
        }

        /// <summary>
        /// After an insert, stores the value of GetLastIndentity in the item's key field directly.
        /// This bypasses the internal StationID setter, so the new key does not set Modified.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // アイテムを取得する
            TblStation item = TConverter<T, TblStation>(input);
            // ラストインデックスを取得する
            item.stationIDField = TblStation.GetLastIndentity(dbConnection);
        }

        #region 作成用SQL作成

        /// <summary>
        /// Builds the CREATE TABLE text for Station from a column list. The column names, types and
        /// nullable flags here have to agree with OnSetupParameters, OnSetupDatas and OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // StationID is the primary key. It is left out of the INSERT column list, and
            // OnSetupLastIndentity reads the generated value back.
            SqlCreate.AddPrimaryKey(ref list, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "StnPointID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "Ni", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Ei", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Zi", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "Hi", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "HiOffsetHorizontal", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "HiOffsetVertical", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "HeightMeasurementType", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "LocalCoordSys", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref list, "Note", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref list, "BSInputAngle", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "DeltaF1F2", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "CoordID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "SetupWay", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "EquipmentType", SqlTool.DBItemType.Int, true);
            // 作業計画対応 2012/05/11 Start
            SqlCreate.AddItem(ref list, "SetupDate", SqlTool.DBItemType.DateTime, true);
            // 作業計画対応 2012/05/11 End

            // 28Must関連対応　2012/09/10
            SqlCreate.AddConstraint(ref list, "StnPointID", "PointNameControl", "PointID");

            // SqlCreate.GetCreateTable turns the whole list into SQL under the table name Station.
            // That list includes the constraint linking StnPointID to PointID in PointNameControl.
            return SqlCreate.GetCreateTable("Station", list);
        }

        #endregion 作成用SQL作成

        #endregion 親クラスで実装される抽象メソッドの実装部
    }
}
