/*
 * Creates, updates, lists, counts and deletes surface measurement point records, each holding
 * theoretical, measured and difference heights for one coordinate on a surface. The add method
 * first tags the caller's coordinate. It then updates the record already linked to that coordinate
 * ID, or writes the coordinate and builds a new record on it, and saves either one. Lookups accept
 * a DataCenter, whose DBConnection is used, or a connection directly. Deletion runs inside a
 * transaction on the shared connection and rolls it back on any failure.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class SurfaceMeasurePntControl
    {

        /// <summary>
        /// データベースの面の計測点設計値データのみを登録する
        /// </summary>
        /// <param name="instance">データコントロールのインスタンス</param>
        /// <param name="coordinate"></param>
        /// <param name="surfaceId"></param>
        /// <param name="heightTheory"></param>
        /// <param name="heightMeasured"></param>
        /// <param name="heightDiff"></param>
        /// <returns></returns>
        static public DbSurfaceMeasurePnt AddToDB_SurfaceMeasurePnt(DataCenter instance, SurveyCoordinate coordinate, int surfaceId, double heightTheory, double heightMeasured, double heightDiff)
        {
            // This changes the caller's coordinate object before anything is saved, so the caller
            // also sees these flags; the type value is the bitwise OR of the Standard and
            // InversePosition flags.
            coordinate.RecordedFunction = SurveyCoordinate.RecordedFunctionT.SurfaceMeasure;// 200410 即ON対応
            coordinate.Type = (int)(SurveyCoordinate.CoordinateTypeT.Standard | SurveyCoordinate.CoordinateTypeT.InversePosition);
            DbSurfaceMeasurePnt surfaceMsrPntDb = DbSurfaceMeasurePnt.SearchDbByCoordID(instance.DBConnection, coordinate.CoordID);

            // A record that already exists for this coordinate ID is updated in place, and its
            // surface ID and measurement date keep their stored values, so a different surfaceId
            // passed here has no effect on it.
            if (surfaceMsrPntDb != null)
            {
                // The incoming coordinate's N, E and Z are cast to double and wrapped in a new
                // Coordinate value.
                surfaceMsrPntDb.CoordValue = new Coordinate((double)coordinate.Coordinate.N, (double)coordinate.Coordinate.E, (double)coordinate.Coordinate.Z);
                surfaceMsrPntDb.PointCtrl.PointName = coordinate.PointName;
                surfaceMsrPntDb.HeightTheory = heightTheory;
                surfaceMsrPntDb.HeightMeasured = heightMeasured;
                surfaceMsrPntDb.HeightDiff = heightDiff;

            }
            else {
                //Insert 
                DbCoordBase cordBase = CoordinateControl.AddToDB_Coordinate(instance, coordinate);

                surfaceMsrPntDb = new DbSurfaceMeasurePnt(cordBase);

                surfaceMsrPntDb.PointCtrl.PointName = coordinate.PointName;
                surfaceMsrPntDb.SurfaceID = surfaceId;
                surfaceMsrPntDb.MsrDate = coordinate.TimeStamp;
                surfaceMsrPntDb.HeightTheory = heightTheory;
                surfaceMsrPntDb.HeightMeasured = heightMeasured;
                surfaceMsrPntDb.HeightDiff = heightDiff;
            }

            // Both branches reach this call, which persists either the updated or the newly built
            // record on the DataCenter's connection.
            surfaceMsrPntDb.AddToDB(instance.DBConnection);
            return surfaceMsrPntDb;
        }
        /// <summary>
        /// データベースの面の計測点設計値データのみを参照する
        /// </summary>
        /// <param name="instance">データコントロールのインスタンス</param>
        /// <param name="surfaceId"></param>
        /// <returns></returns>
        static public List<DbSurfaceMeasurePnt> GetDB_SurfaceMeasurePnt(DataCenter instance, int surfaceId)
        {
            return GetDB_SurfaceMeasurePnt(instance.DBConnection, surfaceId);
        }

        static public List<DbSurfaceMeasurePnt> GetDB_SurfaceMeasurePnt(DBConnection dbConnection, int surfaceId)
        {
            return DbSurfaceMeasurePnt.SearchDbBySurface(dbConnection, surfaceId);
        }

        static public DbSurfaceMeasurePnt GetDB_LastSurfaceMeasurePnt(DataCenter instance, int surfaceId)
        {
            List<DbSurfaceMeasurePnt> surfaceMsrPntDbs = DbSurfaceMeasurePnt.SearchDbBySurface(instance.DBConnection, surfaceId);
            if (surfaceMsrPntDbs != null && surfaceMsrPntDbs.Count > 0)
            {
                // The last element in the order that SearchDbBySurface returns is taken as the
                // latest point. A null or empty result gives null.
                return surfaceMsrPntDbs[surfaceMsrPntDbs.Count - 1];
            }
            return null;
        }
        /// <summary>
        /// データベースの面の計測点数を参照する
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="surfaceId"></param>
        /// <returns></returns>
        static public int CountDB_SurfaceMeasurePnt(DBConnection dbConnection, int surfaceId)
        {
            return DbSurfaceMeasurePnt.CountDbBySurface(dbConnection, surfaceId);
        }

        /// <summary>
        /// データベースの面計測点データのみを削除する。
        /// （座標データの削除は行わない）
        /// </summary>
        /// <param name="instance">データコントロールのインスタンス</param>
        /// <param name="surfaceMsrPntID"></param>
        static public void DeleteDB_BySurfaceMeasurePnt(DataCenter instance, int surfaceMsrPntID)
        {
            try
            {
                // The delete runs in its own transaction, so a failure leaves the stored data as
                // it was before the call.
                instance.DBConnection.BeginTransaction();

                DbSurfaceMeasurePnt.DeleteFromDB(instance.DBConnection, surfaceMsrPntID);

                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex)
            {
                // エラー時、ロールバック
                instance.DBConnection.RollBackTransaction();
                // A DCException is rethrown unchanged after rollback.
                throw ex;
            }
            catch
            {
                // エラー時、ロールバック
                instance.DBConnection.RollBackTransaction();
                // Any other exception is replaced by a DCException of type ErrorDeleteToDB, and
                // the original exception is not passed on.
                throw new DCException(DCException.IDType.ErrorDeleteToDB);
            }
        }

        static public void DeleteDb_BySurfaceId(DataCenter instance, int surfaceId) {
        }
    }
}
