/*
 * Maps rows of the SurfaceFaces table, where each row links one DefinitionID to three coordinate
 * IDs and is keyed by FacesID. Static methods create a temporary instance and pass their work to
 * the generic BaseTables helpers, supplying SQL text where needed. The base calls back into the
 * protected overrides to declare command parameters, copy an item's fields into them, load a row
 * and store a generated key. Parameter names in OnSetupParameters and OnSetupDatas must match the
 * placeholders in the INSERT and UPDATE strings.
 */
#region Namespaces
using System.Data.Common;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
#endregion

namespace ObveDex.Mobile.DBManager.Tables
{
	/// <summary>
	/// "SurfaceFaces" and "FacesID" are the table and key column names the base uses for key
	/// lookups and deletes.
	/// </summary>
	internal class TblSurfaceFaces : BaseTables
	{
		// constructor
		public TblSurfaceFaces()
			: base("SurfaceFaces", "FacesID")
		{

			// FacesID starts at 0, the value the instance DeleteFromDB treats as never stored.
			_FacesID = 0;

		}


		#region Property
		private int _FacesID;
		public int FacesID
		{
			get { return _FacesID; }
			internal set
			{
				// Each setter raises Modified only when the value actually changes.
				if (_FacesID != value)
				{
					_FacesID = value;
					Modified = true;
				}
			}
		}

		private int _DefinitionID;
		public int DefinitionID
		{
			get { return _DefinitionID; }
			set
			{
				if (_DefinitionID != value)
				{
					_DefinitionID = value;
					Modified = true;
				}
			}
		}

		private int _Coord1ID;
		public int Coord1ID
		{
			get { return _Coord1ID; }
			set
			{
				if (_Coord1ID != value)
				{
					_Coord1ID = value;
					Modified = true;
				}
			}
		}

		private int _Coord2ID;
		public int Coord2ID
		{
			get { return _Coord2ID; }
			set
			{
				if (_Coord2ID != value)
				{
					_Coord2ID = value;
					Modified = true;
				}
			}
		}

		private int _Coord3ID;
		public int Coord3ID
		{
			get { return _Coord3ID; }
			internal set
			{
				if (_Coord3ID != value)
				{
					_Coord3ID = value;
					Modified = true;
				}
			}
		}

		#endregion

		#region Public Method
		public static bool AddToDB(DBConnection dbConnection, List<TblSurfaceFaces> list)
		{
			var o = new TblSurfaceFaces();
			// FacesID is not inserted. It is filled in afterwards by OnSetupLastIndentity.
			var q = "INSERT INTO SurfaceFaces (DefinitionID, Coord1ID, Coord2ID, Coord3ID) " +
				"VALUES (@DefinitionID, @Coord1ID, @Coord2ID, @Coord3ID)";
			return o.AddToDB(dbConnection, list, q);
		}

		/// <summary>
		/// The int argument is used as the FacesID key.
		/// </summary>
		public static TblSurfaceFaces ReadFromDB(DBConnection dbConnection, int subPitchID)
		{
			var o = new TblSurfaceFaces();
			return o.ReadFromDB<TblSurfaceFaces>(dbConnection, subPitchID);
		}

		public static List<TblSurfaceFaces> SearchDB(DBConnection dbConnection)
		{
			var o = new TblSurfaceFaces();
			// With no search condition, all rows come back in GetOrderCommandUp order.
			return o.SearchDB<TblSurfaceFaces>(dbConnection, null, o.GetOrderCommandUp());
		}

		public static List<TblSurfaceFaces> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
		{
			var o = new TblSurfaceFaces();
			return o.SearchDB<TblSurfaceFaces>(dbConnection, searchCondition, orderCondition);
		}

		public static int Count(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblSurfaceFaces();
			return o.Count<TblSurfaceFaces>(dbConnection, searchCondition);
		}

		/// <summary>
		/// The argument is matched against the FacesID key column.
		/// </summary>
		public static bool DeleteFromDB(DBConnection dbConnection, int subPitchID)
		{
			var o = new TblSurfaceFaces();
			return o.DeleteFromDB<TblSurfaceFaces>(dbConnection, subPitchID);
		}

		public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblSurfaceFaces();
			return o.DeleteFromDB<TblSurfaceFaces>(dbConnection, searchCondition);
		}

		public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
		{
			var o = new TblSurfaceFaces();
			return o.GetPrimarykeyList<TblSurfaceFaces>(dbConnection, searchCondition, desc);
		}

		public bool UpdateToDB(DBConnection dbConnection)
		{
			// Every non-key column is rewritten, and the row is chosen by @FacesID.
			var q = "UPDATE SurfaceFaces SET DefinitionID = @DefinitionID, Coord1ID = @Coord1ID, " +
				"Coord2ID = @Coord2ID, Coord3ID = @Coord3ID " +
				"WHERE FacesID = @FacesID";
			return UpdateToDB(dbConnection, q);
		}

		public bool AddToDB(DBConnection dbConnection)
		{
			if (dbConnection != null)
			{
				// Reuses the list-based insert with a single-element list.
				var l = new List<TblSurfaceFaces>(1);
				l.Add(this);
				return AddToDB(dbConnection, l);
			}
			return false;
		}

		public bool DeleteFromDB(DBConnection dbConnection)
		{
			// Needs both a connection and a positive FacesID, otherwise it returns false without
			// touching the database.
			if (dbConnection != null && _FacesID > 0)
			{
				var b = DeleteFromDB(dbConnection, _FacesID);
				// Modified is raised after the delete, whatever the delete returned.
				Modified = true;
				return b;
			}
			return false;
		}
		#endregion

		#region Protected Method
		protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
		{
			// @FacesID is declared only for updates, matching the UPDATE text, which alone has
			// that placeholder.
			if (isUpdate)
				SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FacesID", SqlTool.DBItemType.Int);

			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DefinitionID", SqlTool.DBItemType.Int);
			// All three coordinate IDs are declared as non-nullable ints.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Coord1ID", SqlTool.DBItemType.Int);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Coord2ID", SqlTool.DBItemType.Int);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Coord3ID", SqlTool.DBItemType.Int);
		}

		protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
		{
			// Values come from the input item passed in by the base, which may be a different
			// object from this one.
			var o = this.TConverter<T, TblSurfaceFaces>(input);
			if (isUpdate)
				SqlTool.SetObject(sqlCommand, "@FacesID", o._FacesID);

			SqlTool.SetObject(sqlCommand, "@DefinitionID", o._DefinitionID);
			SqlTool.SetObject(sqlCommand, "@Coord1ID", o._Coord1ID);
			SqlTool.SetObject(sqlCommand, "@Coord2ID", o._Coord2ID);
			SqlTool.SetObject(sqlCommand, "@Coord3ID", o._Coord3ID);
		}

		internal override void OnReadFromDB(DbDataReader reader)
		{
			// Clears Modified before loading, and writes the backing fields directly so loading
			// does not mark the object as changed.
			Modified = false;

			_FacesID = SqlTool.GetInt(reader, this.KeyName, "FacesID");
			_DefinitionID = SqlTool.GetInt(reader, this.KeyName, "DefinitionID");
			_Coord1ID = SqlTool.GetInt(reader, this.KeyName, "Coord1ID");
			_Coord2ID = SqlTool.GetInt(reader, this.KeyName, "Coord2ID");
			_Coord3ID = SqlTool.GetInt(reader, this.KeyName, "Coord3ID");
		}

		protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
		{
			var o = this.TConverter<T, TblSurfaceFaces>(input);
			// The new identity is stored on the inserted item, so after an insert the caller's
			// object carries its FacesID.
			o._FacesID = GetLastIndentity(dbConnection);
		}
		#endregion

		#region Internal Method
		internal static string GetCreateTable(DBConnection.DataBaseType type)
		{
			var l = new List<SqlCreate>();
			// The ordering of AddItem calls sets the column order of the generated table.
			SqlCreate.AddPrimaryKey(ref l, "FacesID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "DefinitionID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "Coord1ID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "Coord2ID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "Coord3ID", SqlTool.DBItemType.Int);

			// Links DefinitionID to the SurfaceDefinition table.
			SqlCreate.AddConstraint(ref l, "DefinitionID", "SurfaceDefinition");

			return SqlCreate.GetCreateTable("SurfaceFaces", l);
		}
		#endregion
	}
}
