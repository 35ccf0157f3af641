using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Returns how far an item's key is from id (CopyToDB uses it to keep keys in step).
    /// </summary>
    public delegate int OnFuncCalcDiffID<T>(T item, int id);

    /// <summary>
    /// Inserts a list of rows; CopyToDB uses it for the rows of the source list.
    /// </summary>
    public delegate bool OnFuncAddToDB<T>(DBConnection dbConnection, List<T> list);

    /// <summary>
    /// Deletes one row by key; CopyToDB uses it to drop the rows the source list does not hold.
    /// </summary>
    public delegate bool OnfuncDeleteFromDB(DBConnection dbConnection, int id);
}
