/*
 * Wraps a row of the BGI manager table and moves it to and from the database through a
 * DBConnection. Properties read and write straight through the held row. The batch insert copies
 * the BgiID found on each inserted row back onto the matching input object by list position.
 * DeleteRelatedDataFromDB removes every kind of BGI child row stored under one BgiID, and then the
 * manager row itself.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.DBManager;
using TBL = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.BgiManager
{
    public class DbBgiManager
    {
        private TBL.TblBgiManager _TblBgiManager;

        public DbBgiManager()
        {
            _TblBgiManager = new TBL.TblBgiManager();
        }

        /// <summary>
        /// rhs must be a TblBgiManager. The as-cast yields null for any other table type, and every
        /// property would then throw NullReferenceException.
        /// </summary>
        internal DbBgiManager(TBL.BaseTables rhs)
        {
            _TblBgiManager = rhs as TBL.TblBgiManager;
        }

        public Int32 BgiID
        {
            get { return _TblBgiManager.BgiID; }
            set { _TblBgiManager.BgiID = value; }
        }

        public String Title
        {
            get { return _TblBgiManager.Title; }
            set { _TblBgiManager.Title = value; }
        }

        public bool Visible
        {
            get { return _TblBgiManager.Visible; }
            set { _TblBgiManager.Visible = value; }
        }

        public Int32 SurfacesID
        {
            get { return _TblBgiManager.SurfacesID; }
            internal set { _TblBgiManager.SurfacesID = value; }
        }

        public Int32 SurfaceID
        {
            get { return _TblBgiManager.SurfaceID; }
            internal set { _TblBgiManager.SurfaceID = value; }
        }

        #region Add/Delete/Get

        /// <summary>
        /// Wraps the single item in a list so it takes the batch path, including having its BgiID
        /// written back.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, DbBgiManager input)
        {
            List<DbBgiManager> list = new List<DbBgiManager>();
            list.Add(input);
            AddToDB(dbConnection, list);
        }

        /// <summary>
        /// Builds fresh rows from Title, Visible, SurfacesID and SurfaceID. BgiID is not copied in;
        /// it is read back from the rows after the insert.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiManager> list)
        {
            List<TBL.TblBgiManager> tblList = new List<TBL.TblBgiManager>(list.Count);
            foreach (var item in list)
            {
                TBL.TblBgiManager addData = new TBL.TblBgiManager();
                addData.Title = item.Title;
                addData.Visible = item.Visible;
                addData.SurfacesID = item.SurfacesID;
                addData.SurfaceID = item.SurfaceID;
                // tblList[i] is built from list[i], so the write-back after the insert pairs them
                // by index. For two managers, list[1].BgiID takes tblList[1].BgiID, which holds
                // only while the table layer keeps the rows in this order.
                tblList.Add(addData);
            }

            // 테이블 추가
            TBL.TblBgiManager.AddToDB(dbConnection, tblList);

            // 원본 리스트에 ID 저장
            for (int i = 0; i < list.Count; i++)
                list[i].BgiID = tblList[i].BgiID;
        }

        /// <summary>
        /// Returns null when no manager row has this ID.
        /// </summary>
        public static DbBgiManager SearchDB(DBConnection dbConnection, Int32 id)
        {
            DbBgiManager item = null;
            TBL.TblBgiManager tbl = TBL.TblBgiManager.ReadFromDB(dbConnection, id);
            if (null != tbl)
                item = new DbBgiManager(tbl);

            return item;
        }

        /// <summary>
        /// Null from the table layer gives null; otherwise there is one wrapper per row, in the
        /// same order.
        /// </summary>
        internal static List<DbBgiManager> SearchDB(DBConnection dbConnection, String searchCondition)
        {
            List<DbBgiManager> list = null;

            List<TBL.TblBgiManager> tblList = TBL.TblBgiManager.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiManager>(tblList.Count);
                foreach (TBL.TblBgiManager tbl in tblList)
                {
                    list.Add(new DbBgiManager(tbl));
                }
            }
            return list;
        }

        public static List<DbBgiManager> GetSurfaceListFromDB(DBConnection dbConnection)
        {
            // The cast binds null to the String-condition overload rather than the Int32 one, so
            // no condition is passed.
            return DbBgiManager.SearchDB(dbConnection, (String)null);
        }

        public static void DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            TBL.TblBgiManager.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// Returns without deleting anything when no manager row has this BgiID, so child rows
        /// stored under an unknown BgiID are left in place.
        /// </summary>
        public static void DeleteRelatedDataFromDB(DBConnection dbConnection, Int32 bgiID)
        {
            DbBgiManager basemaps = SearchDB(dbConnection, bgiID);
            if (null == basemaps)
                return;

            // Child tables are cleared first and the manager row last. If a step throws, the
            // manager row still exists, so calling again passes the check above and repeats the
            // remaining deletes.
            TBL.TblBgiLayer.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiPolylineVertex.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityCircle.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityLine.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityPoint.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityText.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityImage.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntityPolyline.DeleteFromDBByBgiId(dbConnection, bgiID);
            TBL.TblBgiEntity.DeleteFromDBByBgiId(dbConnection, bgiID);
            DeleteFromDB(dbConnection, bgiID);
        }

        #endregion

        #region UIL

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, Int32 id)
        {
            // The held row is replaced only when the read succeeds; on false the old values stay.
            TBL.TblBgiManager item = TBL.TblBgiManager.ReadFromDB(dbConnection, id);
            if (item != null)
            {
                _TblBgiManager = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void AddToDB(DBConnection dbConnection)
        {
            // Inserts the held row as it is, without the ID write-back that the static batch
            // method performs.
            _TblBgiManager.AddToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void UpdateToDB(DBConnection dbConnection)
        {
            // Of the methods shown, this is the only update. It writes the held row's current
            // values.
            _TblBgiManager.UpdateToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes only the manager row, leaving the child tables that DeleteRelatedDataFromDB
            // clears.
            _TblBgiManager.DeleteFromDB(dbConnection);
        }

        #endregion
    }
}
