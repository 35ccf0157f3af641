/*
 * Maps rows of the XSections table, each holding an alignment ID, an optional vertical ID, a
 * project phase text and an optional validity flag, keyed by XSectionsID. Static entry points
 * build a temporary instance and delegate to generic BaseTables operations, and the base calls
 * back into the protected overrides to bind parameters, fill them, read rows and assign new keys.
 * CopyToDB hands the base three callbacks: a key-difference function plus this class's AddToDB and
 * DeleteFromDB. Nullable columns map to nullable properties, and loading a row resets the change
 * flag.
 */
#region Namespaces
using System.Data.Common;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
#endregion

namespace ObveDex.Mobile.DBManager.Tables
{
	/// <summary>
	/// The base receives "XSections" as the table and "XSectionsID" as the key column.
	/// </summary>
	internal class TblXSections : BaseTables
	{
		// constructor
		public TblXSections()
			: base("XSections", "XSectionsID")
		{

			// Optional fields start as null and ProjectPhase as an empty string, so a new object
			// never inserts a null phase unless one is assigned.
			xSectionsIDField = 0;
			alignmentIDField = 0;
			verticalIDField = null;
			projectPhaseField = string.Empty;
			alignmentValidField = null;

		}

		#region Property
		private int xSectionsIDField;
		public int XSectionsID
		{
			get { return xSectionsIDField; }
			internal set
			{
				if (xSectionsIDField != value)
				{
					xSectionsIDField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// The setters set Modified only when the value differs.
		/// </summary>
		private int alignmentIDField;
		public int AlignmentID
		{
			get { return alignmentIDField; }
			set
			{
				if (alignmentIDField != value)
				{
					alignmentIDField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// The nullable comparison treats null and any number as different, so a change from null
		/// to 5 or from 5 to null sets Modified.
		/// </summary>
		private int? verticalIDField;
		public int? VerticalID
		{
			get { return verticalIDField; }
			set
			{
				if (verticalIDField != value)
				{
					verticalIDField = value;
					Modified = true;
				}
			}
		}

		private string projectPhaseField;
		public string ProjectPhase
		{
			get { return projectPhaseField; }
			set
			{
				if (projectPhaseField != value)
				{
					projectPhaseField = value;
					Modified = true;
				}
			}
		}

		private bool? alignmentValidField;
		public bool? AlignmentValid
		{
			get { return alignmentValidField; }
			set
			{
				if (alignmentValidField != value)
				{
					alignmentValidField = value;
					Modified = true;
				}
			}
		}
		#endregion

		#region Public Method
		public static bool AddToDB(DBConnection dbConnection, List<TblXSections> list)
		{
			var o = new TblXSections();
			// XSectionsID is omitted from the INSERT, and OnSetupLastIndentity writes the new key
			// back into each item.
			var q = "INSERT INTO XSections (AlignmentID, VerticalID, ProjectPhase, AlignmentValid) " +
				"VALUES (@AlignmentID, @VerticalID, @ProjectPhase, @AlignmentValid)";
			return o.AddToDB(dbConnection, list, q);
		}

		public static bool CopyToDB(DBConnection dbConnection, List<TblXSections> list)
		{
			var o = new TblXSections();
			// The static AddToDB and DeleteFromDB method groups are passed as callbacks, so the
			// base inserts and deletes through this class's own SQL.
			return o.CopyToDB(dbConnection, list, CalcDiffID, AddToDB, DeleteFromDB);
		}

		/// <summary>
		/// Subtracts the given id from the item's key, for example key 12 with id 10 gives 2.
		/// </summary>
		private static int CalcDiffID(TblXSections item, int id)
		{
			return item.XSectionsID - id;
		}

		public static TblXSections ReadFromDB(DBConnection dbConnection, int xSectionsID)
		{
			var o = new TblXSections();
			return o.ReadFromDB<TblXSections>(dbConnection, xSectionsID);
		}

		public static List<TblXSections> SearchDB(DBConnection dbConnection)
		{
			var o = new TblXSections();
			// All rows, ordered by GetOrderCommandUp.
			return o.SearchDB<TblXSections>(dbConnection, null, o.GetOrderCommandUp());
		}

		public static List<TblXSections> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
		{
			var o = new TblXSections();
			return o.SearchDB<TblXSections>(dbConnection, searchCondition, orderCondition);
		}

		public static int Count(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblXSections();
			return o.Count<TblXSections>(dbConnection, searchCondition);
		}

		public static bool DeleteFromDB(DBConnection dbConnection, int xSectionsID)
		{
			var o = new TblXSections();
			return o.DeleteFromDB<TblXSections>(dbConnection, xSectionsID);
		}

		public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
		{
			var o = new TblXSections();
			return o.DeleteFromDB<TblXSections>(dbConnection, searchCondition);
		}

		public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
		{
			var o = new TblXSections();
			return o.GetPrimarykeyList<TblXSections>(dbConnection, searchCondition, desc);
		}

		public bool UpdateToDB(DBConnection dbConnection)
		{
			// Rewrites all four data columns of the row that matches @XSectionsID.
			var q = "UPDATE XSections SET AlignmentID = @AlignmentID, " +
				"VerticalID = @VerticalID, ProjectPhase = @ProjectPhase, AlignmentValid = @AlignmentValid " +
				"WHERE XSectionsID = @XSectionsID";
			return UpdateToDB(dbConnection, q);
		}

		public bool AddToDB(DBConnection dbConnection)
		{
			if (dbConnection != null)
			{
				// The single object is inserted through the list overload, so a key is written
				// back to it.
				var l = new List<TblXSections>(1);
				l.Add(this);
				return AddToDB(dbConnection, l);
			}
			return false;
		}

		public bool DeleteFromDB(DBConnection dbConnection)
		{
			// Rows with no positive key are skipped and report false.
			if (dbConnection != null && xSectionsIDField > 0)
			{
				var b = DeleteFromDB(dbConnection, xSectionsIDField);
				// Modified is raised after the delete call, whatever the result.
				Modified = true;
				return b;
			}
			return false;
		}
		#endregion

		#region Protected Method
		protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
		{
			// The key parameter is added only for updates, because the INSERT has no @XSectionsID.
			if (isUpdate)
				SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionsID", SqlTool.DBItemType.Int);

			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentID", SqlTool.DBItemType.Int);
			// The three optional columns are declared nullable, so null VerticalID or
			// AlignmentValid values can be bound.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalID", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ProjectPhase", SqlTool.DBItemType.String, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentValid", SqlTool.DBItemType.Bit, true);
		}

		protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
		{
			// Fields are read from the converted input item, which may differ from this instance.
			var o = this.TConverter<T, TblXSections>(input);
			if (isUpdate)
				SqlTool.SetObject(sqlCommand, "@XSectionsID", o.xSectionsIDField);

			SqlTool.SetObject(sqlCommand, "@AlignmentID", o.alignmentIDField);
			SqlTool.SetObject(sqlCommand, "@VerticalID", o.verticalIDField);
			SqlTool.SetObject(sqlCommand, "@ProjectPhase", o.projectPhaseField);
			SqlTool.SetObject(sqlCommand, "@AlignmentValid", o.alignmentValidField);
		}

		internal override void OnReadFromDB(DbDataReader reader)
		{
			// Modified is cleared first, and fields are set without the setters, so a row loaded
			// from the table reads as unchanged.
			Modified = false;

			xSectionsIDField = SqlTool.GetInt(reader, this.KeyName, "XSectionsID");
			alignmentIDField = SqlTool.GetInt(reader, this.KeyName, "AlignmentID");
			// The Null readers keep database nulls as null in VerticalID and AlignmentValid.
			verticalIDField = SqlTool.GetIntNull(reader, this.KeyName, "VerticalID");
			projectPhaseField = SqlTool.GetString(reader, this.KeyName, "ProjectPhase");
			alignmentValidField = SqlTool.GetBoolNull(reader, this.KeyName, "AlignmentValid");
		}

		protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
		{
			var o = this.TConverter<T, TblXSections>(input);
			// Stores the generated key on the inserted item itself.
			o.xSectionsIDField = GetLastIndentity(dbConnection);
		}
		#endregion

		#region Internal Method
		internal static string GetCreateTable(DBConnection.DataBaseType type)
		{
			var l = new List<SqlCreate>();
			SqlCreate.AddPrimaryKey(ref l, "XSectionsID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref l, "AlignmentID", SqlTool.DBItemType.Int);
			// VerticalID, ProjectPhase and AlignmentValid are created as nullable columns,
			// matching the nullable parameters above.
			SqlCreate.AddItem(ref l, "VerticalID", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref l, "ProjectPhase", SqlTool.DBItemType.String, true);
			SqlCreate.AddItem(ref l, "AlignmentValid", SqlTool.DBItemType.Bit, true);

			// VerticalID refers to the Vertical table and AlignmentID to the Alignment table.
			SqlCreate.AddConstraint(ref l, "VerticalID", "Vertical");
			SqlCreate.AddConstraint(ref l, "AlignmentID", "Alignment");

			return SqlCreate.GetCreateTable("XSections", l);
		}
		#endregion
	}
}
