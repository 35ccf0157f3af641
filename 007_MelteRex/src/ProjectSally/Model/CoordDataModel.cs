/*
 * Caches the coordinate points stored in the database on one shared instance as two lists: every
 * row sorted by point number, and only the rows whose X, Y and Z are not deleted. AddCoord and
 * DeleteCoord write to the database and then call InitCoordList to rebuild both lists.
 * GetExistCoord and the methods built on it query the database directly instead. The static
 * lookups and point-number helpers read the lists through Instance(), so they find nothing until
 * InitCoordList has run. Deletion overwrites a point's name and values instead of removing its
 * row.
 */
using ProjectSally.DatabaseExtensions;
using System.Collections.Generic;
using System.Linq;

namespace ProjectSally.Model
{
    /// <summary>基準点データを保持する</summary>
    public class CoordDataModel : BaseModel
    {
        static CoordDataModel _instance;

        /// <summary>
        /// Holds every row, including deleted points. InitCoordList assigns this field directly, so
        /// the Set path of FullCoordinates does not run on reload.
        /// </summary>
        List<DbCoordinateExt> _fullCoordinates = new List<DbCoordinateExt>();
        List<DbCoordinateExt> _currentCoordinates = new List<DbCoordinateExt>();

        /// <summary>無効座標を含む点一覧</summary>
        public List<DbCoordinateExt> FullCoordinates
        {
            get { return _fullCoordinates; }
            private set { Set(ref _fullCoordinates, value); }
        }
        /// <summary>有効座標のみからなる点一覧</summary>
        public List<DbCoordinateExt> CurrentCoordinates
        {
            get { return _currentCoordinates; }
            private set { Set(ref _currentCoordinates, value); }
        }

        CoordDataModel()
        {
        }

        /// <summary>本クラスのシングルトン取得</summary>
        public static CoordDataModel Instance()
        {
            if (_instance == null)
            {
                _instance = new CoordDataModel();
            }

            return _instance;
        }

        /// <summary>座標データベースから座標を取得しプロパティ(FullCoordinates、CurrentCoordinates)を初期化する</summary>
        public bool InitCoordList()
        {
            _fullCoordinates = Logicross.Database.Database.Select<DbCoordinateExt>().ToList();
            // Sorts ascending by No; for example, rows read as 5, 2, 9 become 2, 5, 9, and
            // CurrentCoordinates keeps that order.
            if (_fullCoordinates.Count > 1)
            {
                _fullCoordinates.Sort((a, b) => (a.No - b.No));
            }

            // Keeps only points for which none of X, Y and Z reports IsDeleted; the others remain
            // in the full list only. This is assigned through the property, unlike the full list.
            CurrentCoordinates = _fullCoordinates.Where(x => !x.X.IsDeleted() && !x.Y.IsDeleted() && !x.Z.IsDeleted()).ToList();
            return true;
        }

        /// <summary>座標を更新する(点名のみ)</summary>
        public bool UpdateCoordName(DbCoordinateExt coord)
        {
            var dbCoord = GetExistCoord(coord.No);
            // Writes only when a database row with this number exists and its name differs. A
            // missing row or an unchanged name returns true with no write, and the cached lists
            // are not reloaded here.
            if ((dbCoord != null) && (dbCoord.Name != coord.Name))
            {
                //座標値が有効無効に関係なく、点名書き換えは現段階では常に実行
                dbCoord.Name = coord.Name;
                if (Logicross.Database.Database.InsertOrUpdate(dbCoord) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>座標を更新する</summary>
        /// <returns>True：成功　False：失敗</returns>
        public bool AddCoord(DbCoordinateExt coord)
        {
            if (coord == null)
            {
                return false;
            }

            // Looks the number up in the database, not the cached lists, so a deleted point's row
            // is found and overwritten with the new name and values rather than duplicated.
            var dbCoord = GetExistCoord(coord.No);
            if (dbCoord != null)
            {
                dbCoord.Name = coord.Name;
                dbCoord.X = coord.X;
                dbCoord.Y = coord.Y;
                dbCoord.Z = coord.Z;
            }
            else
            {
                dbCoord = new DbCoordinateExt(coord.No, coord.Name, coord.X, coord.Y, coord.Z);
            }

            // On a failed write the method returns before reloading, so the cached lists keep
            // their previous contents.
            if (Logicross.Database.Database.InsertOrUpdate(dbCoord) == false)
            {
                return false;
            }

            //変更を読み直し
            InitCoordList();
            return true;
        }

        /// <summary>座標を削除する（「管理」→「座標点の削除」）</summary>
        /// <returns>True：成功　False：失敗</returns>
        public bool DeleteCoord(IEnumerable<DbCoordinateExt> coords)
        {
            return DeleteCoord(coords.ToArray());
        }

        /// <summary>座標を削除する（「管理」→「座標点の削除」）</summary>
        /// <returns>True：成功　False：失敗</returns>
        public bool DeleteCoord(params DbCoordinateExt[] coords)
        {
            if (coords == null)
            {
                return false;
            }

            //配列を走査し、対象点の座標値を無効値に変更
            foreach (var coord in coords)
            {
                // Mutates the caller's objects themselves, so they carry the cleared name and
                // fixed values even if the following write fails.
                coord.Name = "";
                coord.X = -1e-37;
                coord.Y = -1e-37;
                coord.Z = -1e-37;
            }

            // An empty array writes nothing, skips the reload and still returns true.
            if (coords.Count() > 0)
            {
                if (Logicross.Database.Database.InsertOrUpdate(coords) == false)
                {
                    return false;
                }

                //変更を読み直し
                InitCoordList();
            }
            return true;
        }

        /// <summary>点検索</summary>
        /// <param name="no">点番号</param>
        /// <returns>成功：点ID　失敗：0</returns>
        public int IsExistCoord(int no)
        {
            // Returns the row's Id for a number found in the database, or 0 when none exists;
            // deleted points are still found because their rows remain.
            var result = 0;

            var coord = GetExistCoord(no);
            if (coord != null)
            {
                result = coord.Id;
            }

            return result;
        }

        /// <summary>有効な点番号の最大値検索</summary>
        /// <returns>最大値</returns>
        public int GetMaxValidPointNo()
        {
            // Scans only CurrentCoordinates and also skips entries with IsValid false; for
            // example, valid Nos 3 and 7 plus an invalid 9 give 7, and no valid point gives 0.
            var result = 0;

            foreach (var coord in CurrentCoordinates)
            {
                if (coord.IsValid == false)
                {
                    continue;
                }
                if (result < coord.No)
                {
                    result = coord.No;
                }
            }
            return result;
        }

        public bool ExistValidCoord(int no)
        {
            var ext = GetExistCoord(no);
            return (ext != null) && ext.IsValid;
        }

        public void Dispose()
        {
            // Disposes the shared database and nulls both lists. The instance itself stays, so
            // lookups that iterate the lists need InitCoordList to have run again.
            Logicross.Database.Database.Dispose();
            _fullCoordinates = null;
            CurrentCoordinates = null;
        }

        #region static Method

        /// <summary>空き点番号取得</summary>
        /// <returns>点番号</returns>
        public static int GetEmptyPointNo()
        {
            // Returns the lowest number from 1 that has no current point. Deleted points are
            // absent from CurrentCoordinates, so their numbers count as free; for example, current
            // Nos 1, 2, 4 give 3.
            int no = 1;
            while (GetPoint(no) != null)
            {
                no++;
            }
            return no;
        }

        /// <summary>座標取得（有効分）</summary>
        /// <param name="no">点番号</param>
        /// <returns>座標情報</returns>
        public static DbCoordinateExt GetPoint(int no)
        {
            // Returns the first current point with this number, or null.
            foreach (var coord in Instance().CurrentCoordinates)
            {
                if (coord.No == no)
                {
                    return coord;
                }
            }
            return null;
        }
        /// <summary>座標取得（無効分含む）</summary>
        /// <param name="no">点番号</param>
        /// <returns>座標情報</returns>
        public static DbCoordinateExt GetPointFormFull(int no)
        {
            // Searches the full list, so points excluded from CurrentCoordinates are found here
            // too.
            foreach (var coord in Instance()._fullCoordinates)
            {
                if (coord.No == no)
                {
                    return coord;
                }
            }
            return null;
        }

        /// <summary>座標取得（有効分）</summary>
        /// <param name="name">点名</param>
        /// <returns>座標情報</returns>
        public static DbCoordinateExt GetPoint(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            foreach (var coord in Instance().CurrentCoordinates)
            {
                if (coord.Name == name)
                {
                    return coord;
                }
            }
            return null;
        }

        /// <summary>Get next coordinate</summary>
        public static DbCoordinateExt GetNextPoint(int pointNo)
        {
            // The step is Displacement when RegInput.Count is 0 and its negative otherwise; for
            // example, point 10 with Displacement 2 gives 12 or 8.
            int displacement = ((ProjectManager.GetContainer<RegInput>().Count == 0) ? 1 : -1) * ProjectManager.GetContainer<RegInput>().Displacement;
            int newPointNo = pointNo + displacement;
            DbCoordinateExt base_coord = GetPointFormFull(pointNo);
            DbCoordinateExt coord = null;

            // Numbers outside 1 to 99998 return null.
            if ((newPointNo > 0) && (newPointNo < 99999))
            {
                coord = GetPointFormFull(newPointNo);
                if (coord == null)
                {
                    coord = new DbCoordinateExt(newPointNo);
                }
                string newName = coord.Name;

                // A name is derived from the base point's name and the step only when coord.Id is
                // 0 and the base point exists; otherwise the name already on coord is kept.
                if ((coord.Id == 0) && (base_coord != null))
                {
                    Logicross.NameMaker.MakeIncrementName(base_coord.Name, displacement, ref newName);
                }
                coord.Name = newName;
            }

            return coord;
        }

        /// <summary>次の点番号と点名を取得（開始番号、開始点名も含む）</summary>
        /// <param name="no">点番号</param>
        /// <param name="name">座標コード</param>
        /// <remarks>それぞれの引数は有効な点番号、座標コードが格納されていること</remarks>
        public static void GetNextNoName(ref int no, ref string name)
        {
            int displacement = ((ProjectManager.GetContainer<RegInput>().Count == 0) ? 1 : -1) * ProjectManager.GetContainer<RegInput>().Displacement;
            int newPointNo = no + displacement;
            DbCoordinateExt base_coord = GetPointFormFull(no);

            // When the new number is out of range, both no and name are left unchanged.
            if ((newPointNo > 0) && (newPointNo < 99999))
            {
                DbCoordinateExt coord = GetPointFormFull(newPointNo);

                if (coord != null)
                {
                    //登録済みの座標点が検索された場合は、その点名を取得する
                    name = coord.Name;
                }
                else
                {
                    // With neither a stored point at the new number nor a base point, name keeps
                    // the value passed in while no still advances.
                    if (base_coord != null)
                    {
                        Logicross.NameMaker.MakeIncrementName(base_coord.Name, displacement, ref name);
                    }
                }
                no = newPointNo;
            }
        }

        /// <summary>座標取得（有効分）</summary>
        /// <param name="id">ID</param>
        /// <returns>座標情報</returns>
        public static DbCoordinateExt GetPointFromID(int id)
        {
            foreach (var coord in Instance().CurrentCoordinates)
            {
                if (coord.Id == id)
                {
                    return coord;
                }
            }
            return null;
        }

        #endregion static Method

        #region Common Method

        /// <summary>座標検索</summary>
        /// <param name="no">点番号</param>
        DbCoordinateExt GetExistCoord(int no)
        {
            // Queries the database on every call, so it sees rows that the cached lists exclude or
            // have not yet reloaded.
            return Logicross.Database.Database.SelectFirst<DbCoordinateExt>(
                                    Logicross.Database.WhereSelector.Gen("No", no,
                                            Logicross.Database.Comparison.Equal));
        }

        #endregion
    }
}
