/*
 * Wraps one line row of the BGI entity tables, exposing its EntityID, two end points and a bulge
 * value. Static helpers load rows as wrappers and write lists back. The overloads that take a
 * general DbBgiEntity also call SetBase, so the base fields come from that record. Insert and
 * delete are forwarded to TblBgiEntityLine, either for a list of wrappers or for the single
 * wrapped record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.DBManager.Tables;
using ObveDex.Mobile.DBManager;
using Common = ObveDex.Mobile.Common;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    /// BGI線要素レコードクラス.
    /// </summary>
    public class DbBgiEntityLine : DbBgiEntityBase
    {
        /// <summary>
        /// Backs every property; ReadFromDB replaces it as a whole.
        /// </summary>
        private TblBgiEntityLine _TblBgiEntityLine; // データ構造体

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public DbBgiEntityLine() 
        {
            // An empty record is created so a new wrapper can be filled through its setters.
            _TblBgiEntityLine = new TblBgiEntityLine();
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityLine(TblBgiEntityLine rhs) 
        {
            // Used when wrapping a freshly read row; base fields stay at their defaults until
            // SetBase is called.
            _TblBgiEntityLine = rhs;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityLine(DbBgiEntityLine rhs) : base(rhs)
        {
            // Passes rhs to the base constructor and takes the line data from rhs's record.
            _TblBgiEntityLine = rhs._TblBgiEntityLine;
        }

        /// <summary>
        /// ID (読込専用).
        /// </summary>
        public Int32 EntityID
        {
            get { return _TblBgiEntityLine.EntityID; }
            internal set { _TblBgiEntityLine.EntityID = value; }
        }

        /// <summary>
        /// 始点.
        /// </summary>
        public Common.Coordinate P1
        {
            get { return _TblBgiEntityLine.P1; }
            set { _TblBgiEntityLine.P1 = value; }
        }

        /// <summary>
        /// 終点.
        /// </summary>
        public Common.Coordinate P2
        {
            get { return _TblBgiEntityLine.P2; }
            set { _TblBgiEntityLine.P2 = value; }
        }

        /// <summary>
        /// 線のふくらみ.
        /// </summary>
        public double Bulge
        {
            // Bulge is stored and returned unchanged; no range is checked here.
            get { return _TblBgiEntityLine.Bulge; }
            set { _TblBgiEntityLine.Bulge = value; }
        }

        /// <summary>
        /// 種別.
        /// </summary>
        public override Cad.CadEntity.EntityType Type
        {
            // Fixed value that BgiData's copy constructor switches on to pick the line copy
            // constructor.
            get { return Cad.CadEntity.EntityType.Line; }
        }

        /// <summary>
        /// データベースにトランザクションで書込む(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="list">検索結果のリスト</param>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityLine> list)
        {
            // EntityID, P1, P2 and Bulge are carried into new rows. Base fields are not
            // copied. A null list throws.
            List<TblBgiEntityLine> TblList = new List<TblBgiEntityLine>(list.Count);
            foreach (DbBgiEntityLine item in list)
            {
                TblBgiEntityLine tbl = new TblBgiEntityLine();
                tbl.EntityID = item.EntityID;
                tbl.P1 = item.P1;
                tbl.P2 = item.P2;
                tbl.Bulge = item.Bulge;
                TblList.Add(tbl);
            }
            TblBgiEntityLine.AddToDB(dbConnection, TblList);
        }

        /// <summary>
        /// データベース検索(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <returns>検索結果のリスト</returns>
        public static List<DbBgiEntityLine> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityLine> list = null;
            // The search condition is null here. A null list from the table layer is returned as
            // null rather than as an empty list.
            List<TblBgiEntityLine> tblList = TblBgiEntityLine.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityLine>();
                foreach (TblBgiEntityLine item in tblList)
                    list.Add(new DbBgiEntityLine(item));
            }
            return list;
        }

        /// <summary>
        /// データベース検索(static). IDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="id">検索ID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityLine SearchDB(DBConnection dbConnection, int id)
        {
            DbBgiEntityLine ret = null;
            // id is passed straight to TblBgiEntityLine.ReadFromDB as the row key; no matching row
            // yields null.
            TblBgiEntityLine tbl = TblBgiEntityLine.ReadFromDB(dbConnection, id);
            if (tbl != null)
                ret = new DbBgiEntityLine(tbl);
            return ret;
        }

        /// <summary>
        /// データベース検索(static). EntityIDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="item">EntityID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityLine SearchDB(DBConnection dbConnection, DbBgiEntity item)
        {
            // item.EntityID selects the row; SetBase applies item's base data only when a row is
            // found, and a null item throws.
            DbBgiEntityLine ret = SearchDB(dbConnection, item.EntityID);
            if (ret != null) ret.SetBase(item);
            return ret;
        }

        /// <summary>
        /// データベースから検索(static). 内部使用および検索の自由度をあげるため個別に設定した.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="searchCondition">検索条件</param>
        /// <returns>検索結果のリスト</returns>
        internal static List<DbBgiEntityLine> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            List<DbBgiEntityLine> list = null;
            // The caller's condition string goes to the table layer as it is; capacity is preset
            // from the row count.
            List<TblBgiEntityLine> tblList = TblBgiEntityLine.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityLine>(tblList.Count);
                foreach (TblBgiEntityLine item in tblList)
                    list.Add(new DbBgiEntityLine(item));
            }
            return list;
        }

        /// <summary>
        /// IDリストからデータベースを削除(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="id">EntityID</param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Deletes one row by id through the table class; wrappers already in memory keep their
            // values.
            TblBgiEntityLine.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// リストの中から該当エンティティ情報の検索.
        /// </summary>
        /// <param name="list">(DB)bgi_entity_line</param>
        /// <param name="item">(DB)bgi_entity</param>
        public static DbBgiEntityLine GetEntityItem(List<DbBgiEntityLine> list, DbBgiEntity item)
        {
            // List.Find returns the first match or null, so duplicate EntityIDs resolve to the
            // earliest entry, which SetBase then updates in place.
            DbBgiEntityLine find = list.Find(input => { return input.EntityID == item.EntityID; });
            if (find != null)
            {
                find.SetBase(item);
            }
            return find;
        }

        /// <summary>
        /// 指定されたIDで取り込み(member. 対応仕様が不明なためメソッドは実装しておく).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="id">ID</param>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            // On failure the old record is kept and false is returned, so the wrapper never ends
            // up holding null.
            TblBgiEntityLine tbl = TblBgiEntityLine.ReadFromDB(dbConnection, id);
            if (tbl != null)
            {
                _TblBgiEntityLine = tbl;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 追加(member. 対応仕様が不明なためメソッドは実装しておく).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        public void AddToDB(DBConnection dbConnection)
        {
            // The wrapped record is written as it is, EntityID included.
            _TblBgiEntityLine.AddToDB(dbConnection);
        }

        /// <summary>
        /// 削除(member. 対応仕様が不明なためメソッドは実装しておく).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblBgiEntityLine.DeleteFromDB(dbConnection);
        }
    }
}
