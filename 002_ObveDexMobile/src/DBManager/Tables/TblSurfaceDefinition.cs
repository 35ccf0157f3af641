/*
 * Maps rows of the SurfaceDefinition table to objects: one surface ID plus two area values and two
 * elevation angles, keyed by DefinitionID. Each public static method creates a throwaway instance
 * and hands its connection and arguments to the generic BaseTables helpers. The SQL text is built
 * here, and the base calls back into the protected overrides to declare parameters, fill them from
 * an item, read a row and store a new key. The parameter names must match the placeholders in the
 * INSERT and UPDATE strings.
 */
#region Namespaces
using System;
using System.Data.Common;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
#endregion

namespace ObveDex.Mobile.DBManager.Tables
{
	/// <summary>
	/// Table name "SurfaceDefinition" and key column "DefinitionID" go to the base, which uses them
	/// for key-based reads, deletes and ordering.
	/// </summary>
	internal class TblSurfaceDefinition : BaseTables
	{
		// constructor
		public TblSurfaceDefinition()
			: base("SurfaceDefinition", "DefinitionID")
		{

			// A key of 0 marks a row not yet stored, and the instance DeleteFromDB refuses to run
			// on it.
			_DefinitionID = 0;
			_SurfaceID = 0;
			
		}


		#region Property
		private int _DefinitionID;
		public int DefinitionID
		{
			get { return _DefinitionID; }
			internal set
			{
				// Modified is set only on a real change, so assigning the same ID again leaves a
				// clean object clean.
				if (_DefinitionID != value)
				{
					_DefinitionID = value;
					Modified = true;
				}
			}
		}

		private int _SurfaceID;
		public int SurfaceID
		{
			get { return _SurfaceID; }
			set
			{
				if (_SurfaceID != value)
				{
					_SurfaceID = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// These four are auto-properties, so changing them does not set Modified the way the two
		/// ID setters do.
		/// </summary>
		public Distance Area2DSurf { get; set; }

        public Distance Area3DSurf { get; set; }

        public Angle ElevMax { get; set; }

        public Angle ElevMin { get; set; }

		#endregion

		#region Public Method
		public static bool AddToDB(DBConnection dbConnection, List<TblSurfaceDefinition> list)
		{
			var o = new TblSurfaceDefinition();
			// DefinitionID is left out of the INSERT, so the database assigns it and
			// OnSetupLastIndentity copies it back.
			var q = "INSERT INTO SurfaceDefinition (SurfaceID, Area2DSurf, " +
				"Area3DSurf, ElevMax, ElevMin) " +
				"VALUES (@SurfaceID, @Area2DSurf, " +
				"@Area3DSurf, @ElevMax, @ElevMin)";
			return o.AddToDB(dbConnection, list, q);
		}

		/// <summary>
		/// The argument is passed to the base as the DefinitionID key value, whatever its name
		/// says.
		/// </summary>
		public static TblSurfaceDefinition ReadFromDB(DBConnection dbConnection, int subPitchID)
		{
			var o = new TblSurfaceDefinition();
			return o.ReadFromDB<TblSurfaceDefinition>(dbConnection, subPitchID);
		}

		public static List<TblSurfaceDefinition> SearchDB(DBConnection dbConnection)
		{
			var o = new TblSurfaceDefinition();
			// Without a filter, rows come back in the order given by GetOrderCommandUp.
			return o.SearchDB<TblSurfaceDefinition>(dbConnection, null, o.GetOrderCommandUp());
		}

		public static List<TblSurfaceDefinition> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
		{
			var o = new TblSurfaceDefinition();
			return o.SearchDB<TblSurfaceDefinition>(dbConnection, searchCondition, orderCondition);
		}

		public static int Count(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblSurfaceDefinition();
			return o.Count<TblSurfaceDefinition>(dbConnection, searchCondition);
		}

		public static bool DeleteFromDB(DBConnection dbConnection, int definitionID)
		{
			var o = new TblSurfaceDefinition();
			return o.DeleteFromDB<TblSurfaceDefinition>(dbConnection, definitionID);
		}

		public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblSurfaceDefinition();
			return o.DeleteFromDB<TblSurfaceDefinition>(dbConnection, searchCondition);
		}

		public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
		{
			var o = new TblSurfaceDefinition();
			return o.GetPrimarykeyList<TblSurfaceDefinition>(dbConnection, searchCondition, desc);
		}

		public bool UpdateToDB(DBConnection dbConnection)
		{
			var q = "UPDATE SurfaceDefinition SET SurfaceID = @SurfaceID, Area2DSurf = @Area2DSurf, " +
				"Area3DSurf = @Area3DSurf, ElevMax = @ElevMax, ElevMin = @ElevMin " +
				"WHERE DefinitionID = @DefinitionID";
			return UpdateToDB(dbConnection, q);
		}

		public bool AddToDB(DBConnection dbConnection)
		{
			if (dbConnection != null)
			{
				// Wraps this single object in a one-item list so it goes through the same batch
				// insert path as the static overload.
				var l = new List<TblSurfaceDefinition>(1);
				l.Add(this);
				return AddToDB(dbConnection, l);
			}
			return false;
		}

		public bool DeleteFromDB(DBConnection dbConnection)
		{
			// A key of 0 or below means the row was never stored or read, so nothing is sent and
			// false comes back.
			if (dbConnection != null && _DefinitionID > 0)
			{
				var b = DeleteFromDB(dbConnection, _DefinitionID);
				// Set even when the delete returns false.
				Modified = true;
				return b;
			}
			return false;
		}
		#endregion

		#region Protected Method
		protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
		{
			// The key parameter is needed only for UPDATE, because the INSERT text has no
			// @DefinitionID placeholder.
			if (isUpdate)
				SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DefinitionID", SqlTool.DBItemType.Int);

			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfaceID", SqlTool.DBItemType.Int);
			// The four measurement columns are declared as nullable doubles, though the properties
			// hold Distance and Angle values.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Area2DSurf", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Area3DSurf", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElevMax", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElevMin", SqlTool.DBItemType.Double, true);
		}

		protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
		{
			// Values are taken from the converted input item, not from this instance.
			var o = this.TConverter<T, TblSurfaceDefinition>(input);
			if (isUpdate)
				SqlTool.SetObject(sqlCommand, "@DefinitionID", o._DefinitionID);

			SqlTool.SetObject(sqlCommand, "@SurfaceID", o._SurfaceID);
			SqlTool.SetObject(sqlCommand, "@Area2DSurf", o.Area2DSurf);
			SqlTool.SetObject(sqlCommand, "@Area3DSurf", o.Area3DSurf);
			SqlTool.SetObject(sqlCommand, "@ElevMax", o.ElevMax);
			SqlTool.SetObject(sqlCommand, "@ElevMin", o.ElevMin);
		}

		internal override void OnReadFromDB(DbDataReader reader)
		{
			// Modified is reset first, and the fields are then assigned directly so the setters do
			// not mark a freshly read row as changed.
			Modified = false;

			_DefinitionID = SqlTool.GetInt(reader, this.KeyName, "DefinitionID");
			_SurfaceID = SqlTool.GetInt(reader, this.KeyName, "SurfaceID");
			Area2DSurf = SqlTool.GetDistance(reader, this.KeyName, "Area2DSurf");
			Area3DSurf = SqlTool.GetDistance(reader, this.KeyName, "Area3DSurf");
			ElevMax = SqlTool.GetAngle(reader, this.KeyName, "ElevMax");
			ElevMin = SqlTool.GetAngle(reader, this.KeyName, "ElevMin");
		}

		protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
		{
			var o = this.TConverter<T, TblSurfaceDefinition>(input);
			// Writes the key into the inserted item itself, so the caller's object holds its new
			// DefinitionID.
			o._DefinitionID = GetLastIndentity(dbConnection);
		}
		#endregion

		#region Internal Method
		internal static string GetCreateTable(DBConnection.DataBaseType type)
		{
			var l = new List<SqlCreate>();
			SqlCreate.AddPrimaryKey(ref l, "DefinitionID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "SurfaceID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "Area2DSurf", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref l, "Area3DSurf", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref l, "ElevMax", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref l, "ElevMin", SqlTool.DBItemType.Double, true);

			// Ties SurfaceID to the Surface table.
			SqlCreate.AddConstraint(ref l, "SurfaceID", "Surface");

			return SqlCreate.GetCreateTable("SurfaceDefinition", l);
		}
		#endregion
	}
}
