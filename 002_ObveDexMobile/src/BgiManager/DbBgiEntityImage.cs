/*
 * Wraps one image row of the BGI entity tables: the two corner coordinates, the raw image bytes
 * and a BitmapFrame, the last two read-only. Static SearchDB overloads and GetEntityItem turn
 * TblBgiEntityImage rows into wrappers. When a general DbBgiEntity record is given, they apply
 * SetBase from it. AddToDB and DeleteFromDB forward to TblBgiEntityImage. Corner points can be set
 * only inside the assembly, and the image itself cannot be set through this class at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.DBManager.Tables;
using ObveDex.Mobile.DBManager;
using Common = ObveDex.Mobile.Common;
using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    /// BGI画像要素レコードクラス.
    /// </summary>
    public class DbBgiEntityImage : DbBgiEntityBase
    {
        /// <summary>
        /// All properties go through this record; ReadFromDB swaps it for a freshly read one.
        /// </summary>
        private TblBgiEntityImage _TblBgiEntityImage; // データ構造体

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public DbBgiEntityImage() 
        {
            // A new empty record is created, so reading properties on a new instance does not hit
            // null.
            _TblBgiEntityImage = new TblBgiEntityImage();
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityImage(TblBgiEntityImage rhs) 
        {
            // Wraps a row from the search methods; base-class fields are left at their defaults
            // for SetBase to fill.
            _TblBgiEntityImage = rhs;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        internal DbBgiEntityImage(DbBgiEntityImage rhs) : base(rhs)
        {
            // rhs is passed to the base constructor, and the image data is taken from rhs's
            // record.
            _TblBgiEntityImage = rhs._TblBgiEntityImage;
        }

        /// <summary>
        /// ID (読込専用).
        /// </summary>
        public Int32 EntityID
        {
            get { return _TblBgiEntityImage.EntityID; }
            internal set { _TblBgiEntityImage.EntityID = value; }
        }

        /// <summary>
        /// Pexcel Point Start.
        /// </summary>
        public Common.Coordinate PointStart
        {
            // When written by ImageImporter, PointStart is the corner with the larger north value
            // and PointEnd the other one.
            get { return _TblBgiEntityImage.PointStart; }
            internal set { _TblBgiEntityImage.PointStart = value; }
        }
        
        /// <summary>
        /// Pexcel Point End.
        /// </summary>
        public Common.Coordinate PointEnd
        {
            get { return _TblBgiEntityImage.PointEnd; }
            internal set { _TblBgiEntityImage.PointEnd = value; }
        }

        /// <summary>
        /// 画像情報.
        /// </summary>
        public BitmapFrame Image
        {
            // Read-only here; how the frame is produced for the record is up to TblBgiEntityImage.
            get { return _TblBgiEntityImage.Image; }
        }

        /// <summary>
        /// 画像byte配列情報.
        /// </summary>
        public Byte[] ImageBytes
        {
            get { return _TblBgiEntityImage.ImageBytes; }
        }

        /// <summary>
        /// 種別.
        /// </summary>
        public override Cad.CadEntity.EntityType Type
        {
            // Iamge is the enum member's name as declared; BgiData's copy constructor has no case
            // for this type.
            get { return Cad.CadEntity.EntityType.Iamge; }
        }

        /// <summary>
        /// データベースにトランザクションで書込む(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="list">検索結果のリスト</param>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityImage> list)
        {
            // Only PointStart, PointEnd and ImageBytes are carried into each new row. EntityID,
            // BgiID and base fields are not copied, whereas the circle and line versions do copy
            // EntityID. A null list throws.
            List<TblBgiEntityImage> TblList = new List<TblBgiEntityImage>(list.Count);
            foreach (DbBgiEntityImage item in list)
            {
                TblBgiEntityImage tbl = new TblBgiEntityImage();
                tbl.PointStart = item.PointStart;
                tbl.PointEnd = item.PointEnd;
                tbl.ImageBytes = item.ImageBytes;
                TblList.Add(tbl);
            }
            TblBgiEntityImage.AddToDB(dbConnection, TblList);
        }

        /// <summary>
        /// データベース検索(static).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <returns>検索結果のリスト</returns>
        public static List<DbBgiEntityImage> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityImage> list = null;
            // A null result from the table layer stays null; otherwise every row becomes a
            // wrapper, so an empty table gives an empty list.
            List<TblBgiEntityImage> tblList = TblBgiEntityImage.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityImage>();
                foreach (TblBgiEntityImage item in tblList)
                    list.Add(new DbBgiEntityImage(item));
            }
            return list;
        }

        /// <summary>
        /// データベース検索(static). IDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="id">検索ID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityImage SearchDB(DBConnection dbConnection, int id)
        {
            DbBgiEntityImage ret = null;
            // id is the row key passed to TblBgiEntityImage.ReadFromDB; no matching row gives
            // null.
            TblBgiEntityImage tbl = TblBgiEntityImage.ReadFromDB(dbConnection, id);
            if (tbl != null)
                ret = new DbBgiEntityImage(tbl);
            return ret;
        }

        /// <summary>
        /// データベース検索(static). EntityIDから取得.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="item">EntityID</param>
        /// <returns>レコード or null</returns>
        public static DbBgiEntityImage SearchDB(DBConnection dbConnection, DbBgiEntity item)
        {
            // Looks up by the general record's EntityID, then copies its base fields via SetBase
            // only on a hit; a null item throws.
            DbBgiEntityImage ret = SearchDB(dbConnection, item.EntityID);
            if (ret != null) ret.SetBase(item);
            return ret;
        }

        /// <summary>
        /// データベースから検索(static). 内部使用および検索の自由度をあげるため個別に設定した.
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        /// <param name="searchCondition">検索条件</param>
        /// <returns>検索結果のリスト</returns>
        internal static List<DbBgiEntityImage> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            List<DbBgiEntityImage> list = null;
            // The condition string is forwarded unchanged, and the list capacity is preset from
            // the row count.
            List<TblBgiEntityImage> tblList = TblBgiEntityImage.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityImage>(tblList.Count);
                foreach (TblBgiEntityImage item in tblList)
                    list.Add(new DbBgiEntityImage(item));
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
            // Deletes one row by id through the table class; wrappers already in memory are not
            // changed.
            TblBgiEntityImage.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// リストの中から該当エンティティ情報の検索.
        /// </summary>
        /// <param name="list">(DB)bgi_entity_image</param>
        /// <param name="item">(DB)bgi_entity</param>
        public static DbBgiEntityImage GetEntityItem(List<DbBgiEntityImage> list, DbBgiEntity item)
        {
            // Returns the first match on EntityID, or null; the matched wrapper in the caller's
            // list is updated in place by SetBase.
            DbBgiEntityImage find = list.Find(input => { return input.EntityID == item.EntityID; });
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
            // Only a successful read replaces the record; a false result leaves the previous image
            // and corners in place.
            TblBgiEntityImage tbl = TblBgiEntityImage.ReadFromDB(dbConnection, id);
            if (tbl != null)
            {
                _TblBgiEntityImage = tbl;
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
            // Writes the wrapped record, including whatever EntityID and BgiID it already holds.
            _TblBgiEntityImage.AddToDB(dbConnection);
        }

        /// <summary>
        /// 削除(member. 対応仕様が不明なためメソッドは実装しておく).
        /// </summary>
        /// <param name="dbConnection">データベースコネクション</param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblBgiEntityImage.DeleteFromDB(dbConnection);
        }
    }
}
