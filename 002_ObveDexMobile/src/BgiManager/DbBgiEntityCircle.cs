/*
 * Wraps one circle row of the BGI entity tables, exposing its EntityID, center and radius, and
 * adds static helpers that convert between table rows and wrappers. The static SearchDB overloads
 * and GetEntityItem build wrappers from TblBgiEntityCircle rows. When given a general DbBgiEntity,
 * they apply SetBase so the base-class fields come from that record. Writing and deleting are
 * forwarded to TblBgiEntityCircle, either for a whole list or for the one wrapped row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.DBManager.Tables;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    /// BGI円要素レコードクラス.
    /// </summary>
    public class DbBgiEntityCircle : DbBgiEntityBase
    {
        /// <summary>
        /// Every property reads and writes through this record, so replacing it, as ReadFromDB
        /// does, changes all values at once.
        /// </summary>
        private TblBgiEntityCircle _TblBgiEntityCircle; // データ構造体

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public DbBgiEntityCircle() 
        {
            // A fresh, empty record is created so the properties never dereference null on a new
            // instance.
            _TblBgiEntityCircle = new TblBgiEntityCircle();
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityCircle(TblBgiEntityCircle rhs) 
        {
            // Used by the search methods to wrap a row just read; base-class fields stay at their
            // defaults until SetBase is called.
            _TblBgiEntityCircle = rhs;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityCircle(DbBgiEntityCircle rhs) : base(rhs)
        {
            // rhs is passed to the base constructor first, and the circle data is then taken from
            // rhs's record.
            _TblBgiEntityCircle = rhs._TblBgiEntityCircle;
        }

        /// <summary>
        /// ID (読込専用).
        /// </summary>
        public Int32 EntityID
        {
            get { return _TblBgiEntityCircle.EntityID; }
            internal set { _TblBgiEntityCircle.EntityID = value; }
        }

        /// <summary>
        /// 円の中心.
        /// </summary>
        public Common.Coordinate Center
        {
            get { return _TblBgiEntityCircle.Center; }
            set { _TblBgiEntityCircle.Center = value; }
        }

        /// <summary>
        /// 円の半径.
        /// </summary>
        public double Radius
        {
            get { return _TblBgiEntityCircle.Radius; }
            set { _TblBgiEntityCircle.Radius = value; }
        }

        /// <summary>
        /// 種別.
        /// </summary>
        public override Cad.CadEntity.EntityType Type
        {
            // Constant, so BgiData's copy constructor routes every circle to the circle copy
            // constructor.
            get { return Cad.CadEntity.EntityType.Circle; }
        }

        /// <summary>
        /// データベースにトランザクションで書込む(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="list">検索結果のリスト</param>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityCircle> list)
        {
            // EntityID, Center and Radius are carried into new rows. Base fields are not
            // copied. A null list throws.
            List<TblBgiEntityCircle> TblList = new List<TblBgiEntityCircle>(list.Count);
            foreach (DbBgiEntityCircle item in list)
            {
                TblBgiEntityCircle tbl = new TblBgiEntityCircle();
                tbl.EntityID = item.EntityID;
                tbl.Center = item.Center;
                tbl.Radius = item.Radius;
                TblList.Add(tbl);
            }
            TblBgiEntityCircle.AddToDB(dbConnection, TblList);
        }

        /// <summary>
        /// データベース検索(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <returns>検索結果のリスト</returns>
        public static List<DbBgiEntityCircle> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityCircle> list = null;
            // No search condition is passed here, unlike the internal overload. A null result from
            // the table layer is returned as null, while an empty result gives an empty list.
            List<TblBgiEntityCircle> tblList = TblBgiEntityCircle.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityCircle>();
                foreach (TblBgiEntityCircle item in tblList)
                    list.Add(new DbBgiEntityCircle(item));
            }
            return list;
        }

        /// <summary>
        /// データベース検索(static). IDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="id">検索ID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityCircle SearchDB(DBConnection dbConnection, int id)
        {
            DbBgiEntityCircle ret = null;
            // The id is used directly as the row key for TblBgiEntityCircle.ReadFromDB; no
            // matching row gives null.
            TblBgiEntityCircle tbl = TblBgiEntityCircle.ReadFromDB(dbConnection, id);
            if (tbl != null)
                ret = new DbBgiEntityCircle(tbl);
            return ret;
        }

        /// <summary>
        /// データベース検索(static). EntityIDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="item">EntityID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityCircle SearchDB(DBConnection dbConnection, DbBgiEntity item)
        {
            // The general entity's EntityID is the lookup key; a null item throws before any
            // query, and SetBase runs only when a row was found.
            DbBgiEntityCircle ret = SearchDB(dbConnection, item.EntityID);
            if (ret != null) ret.SetBase(item);
            return ret;
        }

        /// <summary>
        /// データベースから検索(static). 内部使用および検索の自由度をあげるため個別に設定した.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="searchCondition">検索条件</param>
        /// <returns>検索結果のリスト</returns>
        internal static List<DbBgiEntityCircle> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            List<DbBgiEntityCircle> list = null;
            // searchCondition is forwarded unchanged to the table layer, which decides how it is
            // used; capacity is preset from the row count.
            List<TblBgiEntityCircle> tblList = TblBgiEntityCircle.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityCircle>(tblList.Count);
                foreach (TblBgiEntityCircle item in tblList)
                    list.Add(new DbBgiEntityCircle(item));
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
            // Deletes by id through the table class; wrapper objects already in memory keep their
            // values.
            TblBgiEntityCircle.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// リストの中から該当エンティティ情報の検索.
        /// </summary>
        /// <param name="list">(DB)bgi_entity_circle</param>
        /// <param name="item">(DB)bgi_entity</param>
        public static DbBgiEntityCircle GetEntityItem(List<DbBgiEntityCircle> list, DbBgiEntity item)
        {
            // Find returns the first wrapper whose EntityID matches, or null, so any later
            // duplicates are ignored. The matched wrapper inside the caller's list is then updated
            // in place by SetBase.
            DbBgiEntityCircle find = list.Find(input => { return input.EntityID == item.EntityID; });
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
            // On a miss the current record and its values are kept and false is returned, so
            // callers must check the result.
            TblBgiEntityCircle tbl = TblBgiEntityCircle.ReadFromDB(dbConnection, id);
            if (tbl != null)
            {
                _TblBgiEntityCircle = tbl;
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
            // Writes the wrapped record as it is; unlike the static list version, no new row
            // object is built.
            _TblBgiEntityCircle.AddToDB(dbConnection);
        }

        /// <summary>
        /// 削除(member. 対応仕様が不明なためメソッドは実装しておく).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblBgiEntityCircle.DeleteFromDB(dbConnection);
        }
    }
}
