/*
 * Maps one row of the BasicMeasurePnt table onto an object and back. Each row holds a link to a TS
 * raw record or a GPS raw record, plus an optional note. Property setters set Modified only when a
 * value really changes. Reading from the database writes the fields directly, so a loaded object
 * stays unmodified. Each static method creates a temporary instance only to reach the generic
 * BaseTables routines. The overrides supply this table's steps: declaring parameters, binding
 * values, loading a row and storing the generated key after an insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBasicMeasurePnt : BaseTables
    {
        /// <summary>
        /// Primary key. It is 0 until a row is read or an insert stores the generated identity, and
        /// the instance DeleteFromDB acts only when it is above zero.
        /// </summary>
        private int basicMsrPntIDField;

        /// <summary>
        /// On insert, exactly one of this field and gPSRawIDField must hold a value; OnSetupDatas
        /// enforces this.
        /// </summary>
        private Nullable<int> tSRawIDField;

        private Nullable<int> gPSRawIDField;

        private string noteField;

        public TblBasicMeasurePnt()
            : base("BasicMeasurePnt", "BasicMsrPntID")
        {
            this.basicMsrPntIDField = 0;
            this.tSRawIDField = null;
            this.gPSRawIDField = null;
            this.noteField = null;
        }

        public int BasicMsrPntID
        {
            get
            {
                return basicMsrPntIDField;
            }
            internal set
            {
                if ((this.basicMsrPntIDField != value))
                {
                    this.basicMsrPntIDField = value;
                    Modified = true;
                }
            }
        }

        public Nullable<int> TSRawID
        {
            get
            {
                return this.tSRawIDField;
            }
            set
            {
                // Nullable Equals compares both HasValue and the value, so assigning null over
                // null counts as no change and leaves Modified as it was.
                if ((this.tSRawIDField.Equals(value) != true))
                {
                    this.tSRawIDField = value;
                    Modified = true;
                }
            }
        }

        public Nullable<int> GPSRawID
        {
            get
            {
                return this.gPSRawIDField;
            }
            set
            {
                if ((this.gPSRawIDField.Equals(value) != true))
                {
                    this.gPSRawIDField = value;
                    Modified = true;
                }
            }
        }

        public string Note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                // String != compares text, not references, so assigning equal text does not set
                // Modified.
                if (this.noteField != value)
                {
                    this.noteField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// The INSERT leaves out BasicMsrPntID so the database assigns it. The new instance exists
        /// only to call the base AddToDB with this SQL.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBasicMeasurePnt> list)
        {
            var table = new TblBasicMeasurePnt();
            var sql = "INSERT INTO BasicMeasurePnt (TSRawID, GPSRawID, Note) VALUES (@TSRawID, @GPSRawID, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }
        /// <summary>
        /// Hands CalcDiffID, the list AddToDB and the key-based DeleteFromDB to the base CopyToDB
        /// as delegates, so the copy runs with this table's own operations.
        /// </summary>
        public static bool CopyToDB(DBConnection dbConnection, List<TblBasicMeasurePnt> list)
        {
            TblBasicMeasurePnt table = new TblBasicMeasurePnt();
            return table.CopyToDB(dbConnection, list, CalcDiffID, AddToDB, DeleteFromDB);
        }
        /// <summary>
        /// Offset of the item's key from the given id; for BasicMsrPntID 12 and id 10 the result is
        /// 2.
        /// </summary>
        private static Int32 CalcDiffID(TblBasicMeasurePnt item, Int32 id)
        {
            return item.BasicMsrPntID - id;
        }
        public static TblBasicMeasurePnt ReadFromDB(DBConnection dbConnection, int basicMsrPntID)
        {
            var tblBasicMeasurePnt = new TblBasicMeasurePnt();
            return tblBasicMeasurePnt.ReadFromDB<TblBasicMeasurePnt>(dbConnection, basicMsrPntID);
        }
        public static List<TblBasicMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblBasicMeasurePnt();
            // No filter is passed, so every row comes back, in the order from GetOrderCommandUp.
            return table.SearchDB<TblBasicMeasurePnt>(dbConnection, null, table.GetOrderCommandUp());
        }
        public static List<TblBasicMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBasicMeasurePnt();
            return table.SearchDB<TblBasicMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }
        public static List<TblBasicMeasurePnt> SearchDB(DBConnection dbConnection, string commandText)
        {
            var table = new TblBasicMeasurePnt();
            return table.SearchDB<TblBasicMeasurePnt>(dbConnection, commandText);
        }
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBasicMeasurePnt();
            return table.Count<TblBasicMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int basicMsrPntID)
        {
            var basicMeasurePnt = new TblBasicMeasurePnt();
            return basicMeasurePnt.DeleteFromDB<TblBasicMeasurePnt>(dbConnection, basicMsrPntID);
        }

        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var basicMeasurePnt = new TblBasicMeasurePnt();
            return basicMeasurePnt.DeleteFromDB<TblBasicMeasurePnt>(dbConnection, searchCondition);
        }


        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var project = new TblBasicMeasurePnt();
            return project.GetPrimarykeyList<TblBasicMeasurePnt>(dbConnection, searchCondition, desc);
        }
        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites the three data columns of the row matched by BasicMsrPntID. The one-of-two
            // check in OnSetupDatas runs only for inserts, not on this path.
            var sql = "UPDATE BasicMeasurePnt SET TSRawID = @TSRawID, GPSRawID = @GPSRawID, Note = @Note WHERE BasicMsrPntID = @BasicMsrPntID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Wraps this object in a one-item list to reuse the batch insert. With a null connection
        /// nothing runs and false is returned.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblBasicMeasurePnt>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes by this object's key only when the key is positive. After the call, Modified
            // is set to true whatever the result.
            if (dbConnection != null && this.basicMsrPntIDField > 0)
            {
                var result = DeleteFromDB(dbConnection, this.basicMsrPntIDField);
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @BasicMsrPntID is declared only for updates because the INSERT text has no key
            // placeholder. The three data parameters are declared with an extra true argument that
            // the key does not get.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BasicMsrPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBasicMeasurePnt>(input);
            // On update the key is bound. On insert, the HasValue comparison throws
            // ArgumentOutOfRangeException when both IDs are set or both are null. For example,
            // TSRawID 5 with GPSRawID null passes, but two nulls throw before any value is bound.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@BasicMsrPntID", item.basicMsrPntIDField);
            else
            {
                // Add時 TSまたはGPSの同時追加チェックを行う
                if (item.tSRawIDField.HasValue == item.gPSRawIDField.HasValue) throw new ArgumentOutOfRangeException();
            }
            SqlTool.SetObject(sqlCommand, "@TSRawID", item.tSRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", item.gPSRawIDField);
            SqlTool.SetObject(sqlCommand, "@Note", item.noteField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are assigned directly, bypassing the setters, so Modified stays false after
            // loading. Note is read with null as its fallback value.
            Modified = false;
            basicMsrPntIDField = SqlTool.GetInt(reader, KeyName, "BasicMsrPntID");
            tSRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gPSRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            noteField = SqlTool.GetString(reader, KeyName, "Note", null);
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // Stores the identity from GetLastIndentity in the item's key field, so the inserted
            // object carries its new BasicMsrPntID.
            var item = TConverter<T, TblBasicMeasurePnt>(input);
            item.basicMsrPntIDField = BaseTables.GetLastIndentity(dbConnection);
        }

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();

            // Declares BasicMsrPntID as the primary key and the three data columns. Constraints
            // then tie TSRawID to TSRawData and GPSRawID to GPSRawData.
            SqlCreate.AddPrimaryKey(ref items, "BasicMsrPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TSRawID", SqlTool.DBItemType.Int, true, true);
            SqlCreate.AddItem(ref items, "GPSRawID", SqlTool.DBItemType.Int, true, true);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref items, "GPSRawID", "GPSRawData");

            return SqlCreate.GetCreateTable("BasicMeasurePnt", items);
        }

        #endregion
    }
}
