/*
 * Lists the roads of the open job and lets the user pick one together with a cross-section type.
 * ReinitializeListView loads the alignments from the database and builds a View_RoadSelect row for
 * each one that has a horizontal. It marks the current road with an icon and fills the
 * cross-section selector through ViewRoadSelect_SelectedIndexChanged. DoWork applies the choice to
 * the DataCenter through RoadSelect.SetSelectRoad and hands the result to JobLogic. Delete asks
 * for confirmation and then removes the road through RoadManager. DataCenter and JobLogic are
 * shared state that most members read or replace.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
	public class RoadSelectView : BaseView
	{
		private RoadSelectView()
		{
		}

		/// <summary>
		/// Initialize only builds the view rows. JobLogic and DataCenter must be set before the
		/// selection setter, PopupMenu or OnInitialzeView are used, because each of them
		/// dereferences these.
		/// </summary>
		public RoadSelectView(JobLogic jobLogic, DataCenter dataCenter)
		{
			this.Initialize();
			this.JobLogic = jobLogic;
			this.DataCenter = dataCenter;
		}

		private JobLogic JobLogic { get; set; }

		private DataCenter DataCenter { get; set; }

		private void Initialize()
		{
			this.ViewList = new List<BaseViewObject>();
			this.ViewTitle = Properties.Resources.MainMenu_Job_RoadSelect;
			this.LayoutType = LayoutType.Normal;
			this.ViewListTop = new List<BaseViewObject>();
			this.ViewJobName = new ViewDetail();
			this.ViewJobName.TextMain = Properties.Resources.JobManagerDetail_JobName;
			this.ViewJobName.TextMainWeight = 1f;
			this.ViewJobName.TextDataWeight = 3f;
			this.ViewListTop.Add(this.ViewJobName);
			this.ViewRoadList = new List<RoadSelectView.View_RoadSelect>();
			this.ViewXSectType = new RoadSelectView.View_XSectType();
			this.ViewXSectType.TextMain = Properties.Resources.RoadManagerXSection_XSectTypeName;
		}

		public ViewDetail ViewJobName { get; private set; }

		public List<RoadSelectView.View_RoadSelect> ViewRoadList { get; private set; }

		public RoadSelectView.View_RoadSelect ViewRoadSelect
		{
			get
			{
				return this.m_ViewRoadSelect;
			}
			set
			{
				this.m_ViewRoadSelect = value;
				// JobLogic.Horizontal is updated, and the cross-section selector refilled, only
				// when the chosen road's horizontal differs from the one JobLogic already holds.
				if (value.Horizontal != this.JobLogic.Horizontal)
				{
					this.JobLogic.Horizontal = value.Horizontal;
					this.ViewRoadSelect_SelectedIndexChanged(value);
				}
			}
		}

		/// <summary>
		/// Refills the cross-section selector for a road row, and turns it on only when the road
		/// has at least one type. For the current road it preselects the DataCenter's template and
		/// otherwise falls back to the first option. It returns false only for a null row.
		/// </summary>
		private bool ViewRoadSelect_SelectedIndexChanged(RoadSelectView.View_RoadSelect item)
		{
			if (item != null)
			{
				// ViewList is rebuilt with the road rows only; the cross-section selector is held
				// separately in ViewXSectType.
				base.ViewList.Clear();
				base.ViewList.AddRange(this.ViewRoadList);
				List<XSectType> listXSectType = item.ListXSectType;
				this.ViewXSectType.Clear();
				this.ViewXSectType.AddRange<XSectType>(listXSectType);
				this.ViewXSectType.Enabled = listXSectType != null && listXSectType.Count != 0;
				if (this.ViewXSectType.Enabled)
				{
					XSectType xSectType = null;
					// The DataCenter's template is looked up only when this row is the road
					// already loaded, because another road's list would not contain that template.
					if (item.Horizontal.HorizontalID == this.DataCenter.Horizontal.HorizontalID)
					{
						xSectType = item.ListXSectType.Find((XSectType input) => input.TemplateID == this.DataCenter.XSectType.TemplateID);
					}
					if (xSectType != null)
					{
						this.ViewXSectType.Item = xSectType;
					}
					else
					{
						// Used when no matching template was found: the first option is taken, and
						// if the list has no entry the selector keeps whatever state Clear left.
						SelectItemData selectItemData = Util.Find<SelectItemData>(this.ViewXSectType.StackList, 0);
						if (selectItemData != null)
						{
							this.ViewXSectType.SetData(selectItemData.Data, selectItemData.Text);
						}
					}
				}
				return true;
			}
			return false;
		}

		public RoadSelectView.View_XSectType ViewXSectType { get; private set; }

		public static string RoadManagerMessage_Progress
		{
			get
			{
				return Properties.Resources.RoadManagerMessage_Progress;
			}
		}

		public override List<SelectItemData> PopupMenu
		{
			get
			{
				List<SelectItemData> result = new List<SelectItemData>();
				SelectItemData.AddMenuItem<RoadSelectView.PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, RoadSelectView.PopupMenuItem.Detail, ref result);
				// Detail is always offered, while Edit and Delete appear only for jobs of type
				// Muramasa.
				if (this.DataCenter.JobInfo.JobType == JobType.Muramasa)
				{
					SelectItemData.AddMenuItem<RoadSelectView.PopupMenuItem>(Properties.Resources.CommonMenuItem_Edit, RoadSelectView.PopupMenuItem.Edit, ref result);
					SelectItemData.AddMenuItem<RoadSelectView.PopupMenuItem>(Properties.Resources.CommonMenuItem_Delete, RoadSelectView.PopupMenuItem.Delete, ref result);
				}
				return result;
			}
		}

		public bool DoWork()
		{
			// The initial m_ViewRoadSelect has no Horizontal, so this returns false until a real
			// road row has been chosen.
			if (this.ViewRoadSelect != null && this.ViewRoadSelect.Horizontal != null)
			{
				DataCenter dataCenter = this.DataCenter;
				bool other = RoadSelectView.CompareXSectType(this.ViewXSectType.Item, dataCenter.XSectType);
				// If the same horizontal ID and the same cross-section template are already
				// loaded, it returns true without reloading.
				if (this.ViewRoadSelect.Horizontal.HorizontalID == dataCenter.Horizontal.HorizontalID && other)
				{
					return true;
				}
				// The local copy is passed by ref so SetSelectRoad can replace it. The result
				// reaches JobLogic only on success.
				if (RoadSelect.SetSelectRoad(ref dataCenter, this.ViewRoadSelect.Alignment, this.ViewRoadSelect.Horizontal, this.ViewXSectType.Item))
				{
					this.JobLogic.DataCenter = dataCenter;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Two types match when both are null or both have the same TemplateID. For example,
		/// TemplateID 3 against null gives false, and 3 against 3 gives true.
		/// </summary>
		private static bool CompareXSectType(XSectType xSectTypeA, XSectType xSectTypeB)
		{
			if (xSectTypeA != null && xSectTypeB != null)
			{
				return xSectTypeA.TemplateID == xSectTypeB.TemplateID;
			}
			return xSectTypeA == null && xSectTypeB == null;
		}

		public bool DoWork(DbAlignment alignment, DbHorizontal horizontal)
		{
			if (alignment != null && horizontal != null)
			{
				DataCenter dataCenter = this.DataCenter;
				// This overload has no picked cross-section type and passes a new, empty XSectType
				// to SetSelectRoad instead.
				XSectType xsectType = new XSectType();
				if (RoadSelect.SetSelectRoad(ref dataCenter, alignment, horizontal, xsectType))
				{
					this.JobLogic.DataCenter = dataCenter;
					return true;
				}
			}
			return false;
		}

		public async Task<bool> Delete(RoadSelectView.View_RoadSelect item)
		{
			// It returns false without asking when the row or its alignment is null, and also when
			// the user declines the question.
			if (item != null && item.Alignment != null)
			{
				if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, item.Alignment.Name)))
				{
					return RoadManager.Delete(this.DataCenter, item.Alignment);
				}
			}
			return false;
		}

		public override void OnInitialzeView()
		{
			// Shows the database file name without its folder or extension; for example, Road1.db
			// is shown as Road1.
			this.ViewJobName.TextData = Path.GetFileNameWithoutExtension(this.DataCenter.DBConnection.DBPath);
			this.ReinitializeListView();
		}

		private void ReinitializeListView()
		{
			DataCenter dataCenter = this.DataCenter;
			// An ID of 0 means no road is loaded yet. In that case the first row is initialised as
			// the default.
			int currentHorizontalID = 0;
			if (dataCenter != null && dataCenter.Horizontal != null)
			{
				currentHorizontalID = dataCenter.Horizontal.HorizontalID;
			}
			List<DbAlignment> alignmentListFromDB = RoadSelectView.GetAlignmentListFromDB(dataCenter.DBConnection);
			if (alignmentListFromDB != null)
			{
				// GetViewRoadSelectList returns null when no alignment has a horizontal, and it is
				// replaced by an empty list here.
				this.ViewRoadList = RoadSelectView.GetViewRoadSelectList(dataCenter, alignmentListFromDB, currentHorizontalID) ?? new List<RoadSelectView.View_RoadSelect>();
				if (this.ViewRoadList != null)
				{
					if (currentHorizontalID == 0)
					{
						RoadSelectView.View_RoadSelect item = Util.Find<RoadSelectView.View_RoadSelect>(this.ViewRoadList, 0);
						this.InitialzeHorizontal(currentHorizontalID, item);
					}
					else
					{
						// First the row of the road loaded in the DataCenter is initialised. Then
						// the row matching JobLogic's horizontal becomes the selection.
						RoadSelectView.View_RoadSelect currentRoad = this.ViewRoadList.Find((RoadSelectView.View_RoadSelect input) => input.Horizontal.HorizontalID == currentHorizontalID);
						this.InitialzeHorizontal(currentHorizontalID, currentRoad);
						RoadSelectView.View_RoadSelect view_RoadSelect = this.ViewRoadList.Find((RoadSelectView.View_RoadSelect input) => input.Horizontal.HorizontalID == this.JobLogic.Horizontal.HorizontalID);
						if (view_RoadSelect != null)
						{
							// The selection is assigned to the field directly, bypassing the
							// property setter, so JobLogic.Horizontal is not changed again.
							this.m_ViewRoadSelect = view_RoadSelect;
							this.ViewRoadSelect_SelectedIndexChanged(view_RoadSelect);
						}
					}
					if (this.ViewList != null)
					{
						this.ViewList.Clear();
						this.ViewList.AddRange(this.ViewRoadList);
						return;
					}
				}
			}
			else
			{
				// When there is no alignment list, both lists are emptied so that no rows from an
				// earlier job remain.
				if (this.ViewRoadList != null)
				{
					this.ViewRoadList.Clear();
				}
				if (this.ViewList != null)
				{
					this.ViewList.Clear();
				}
			}
		}

		public static List<DbAlignment> GetAlignmentListFromDB(DBConnection dbConnection)
		{
			if (dbConnection != null)
			{
				List<DbAlignment> alignmentListFromDB = DbAlignment.GetAlignmentListFromDB(dbConnection);
				if (alignmentListFromDB != null)
				{
					// The list from DbAlignment is reversed before use, so rows appear in the
					// opposite order to the one it returns.
					alignmentListFromDB.Reverse();
					return alignmentListFromDB;
				}
			}
			return null;
		}

		/// <summary>
		/// Alignments with no horizontal in the database are skipped. The list is created only when
		/// the first road qualifies, so the result is null when none do.
		/// </summary>
		internal static List<RoadSelectView.View_RoadSelect> GetViewRoadSelectList(DataCenter dataCenter, List<DbAlignment> listAlignment, int currentHorizontalID)
		{
			List<RoadSelectView.View_RoadSelect> list = null;
			if (dataCenter != null && dataCenter.DBConnection != null && listAlignment != null)
			{
				foreach (DbAlignment dbAlignment in listAlignment)
				{
					DbHorizontal dbHorizontal = DbHorizontal.SearchDB(dataCenter.DBConnection, dbAlignment.AlignmentID);
					if (dbHorizontal != null)
					{
						if (list == null)
						{
							list = new List<RoadSelectView.View_RoadSelect>();
						}
						List<XSectType> listXSectType = XSectionControl.GetXSectTypeListByRoad(dataCenter, dbHorizontal.HorizontalID);
						RoadSelectView.View_RoadSelect view_RoadSelect = new RoadSelectView.View_RoadSelect(dbHorizontal.Name, dbAlignment, dbHorizontal, listXSectType);
						view_RoadSelect.CurrentRoad = (dbHorizontal.HorizontalID == currentHorizontalID);
						view_RoadSelect.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
						list.Add(view_RoadSelect);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// It does nothing for a null row. Only the row whose ID equals horizontalID gets the
		/// current-job icon. With horizontalID 0, every row whose ID is not 0 gets the plain icon.
		/// </summary>
		public void InitialzeHorizontal(int horizontalID, RoadSelectView.View_RoadSelect item)
		{
			if (item != null)
			{
				this.ViewRoadSelect_SelectedIndexChanged(item);
				foreach (RoadSelectView.View_RoadSelect view_RoadSelect in this.ViewRoadList)
				{
					view_RoadSelect.Image = ((view_RoadSelect.Horizontal.HorizontalID == horizontalID) ? AppResources.GetImage(DrawableType.Icon_Job_Current) : AppResources.GetImage(DrawableType.Icon_Job));
				}
				// JobLogic.Horizontal is filled in only when it is still empty, so an existing
				// choice is kept.
				if (this.JobLogic.Horizontal == null)
				{
					this.JobLogic.Horizontal = item.Horizontal;
				}
			}
		}

		/// <summary>
		/// This starts as an empty row with a null Horizontal. DoWork treats that as no selection.
		/// </summary>
		private RoadSelectView.View_RoadSelect m_ViewRoadSelect = new RoadSelectView.View_RoadSelect();

		/// <summary>
		/// A list row for one road, holding its alignment, horizontal and available cross-section
		/// types for the selection logic above.
		/// </summary>
		public class View_RoadSelect : ViewDetail
		{
			public View_RoadSelect()
			{
				this.Initialize();
			}

			public View_RoadSelect(string item, DbAlignment alignment, DbHorizontal horizontal, List<XSectType> listXSectType) : base(item, string.Empty)
			{
				this.Initialize();
				this.Alignment = alignment;
				this.Horizontal = horizontal;
				this.CurrentRoad = false;
				this.ListXSectType = listXSectType;
				// The subtext has two lines: the pitch label with IntervalMain, then the length
				// label with Length, two spaces and the input method text formatted for
				// SchemaVersion.Version410.
				base.TextSub = string.Concat(new string[]
				{
					Properties.Resources.RoadManagerHorizontal_Pitch,
					AppResources.ToString(horizontal.IntervalMain),
					"\n",
					Properties.Resources.RoadManagerHorizontal_Length,
					AppResources.ToString(horizontal.Length),
					"  ",
					XmlWriteHelper.GetHorizontalMethod(horizontal.Method, SchemaVersion.Version410)
				});
			}

			private void Initialize()
			{
				base.ViewControlType = ViewControlType.ListView;
				this.Image = AppResources.GetImage(DrawableType.Icon_Job);
			}

			public DbAlignment Alignment { get; private set; }

			public DbHorizontal Horizontal { get; private set; }

			public List<XSectType> ListXSectType { get; private set; }

			public bool CurrentRoad { get; internal set; }
		}

		public class View_XSectType : ViewObject
		{
			public View_XSectType()
			{
				this.Initialize();
			}

			public View_XSectType(List<XSectType> list)
			{
				this.Initialize();
				this.AddRange<XSectType>(list);
			}

			private void Initialize()
			{
				base.ViewControlType = ViewControlType.Select;
			}

			/// <summary>
			/// Only XSectType items become options, labelled by Name; items of any other type are
			/// dropped.
			/// </summary>
			protected override void OnStackListAdd<T>(T item)
			{
				if ((object)item is XSectType)
				{
					XSectType xSectType = (object)item as XSectType;
					base.StackList.Add(new SelectItemData(xSectType, xSectType.Name));
				}
			}

			public XSectType Item
			{
				get
				{
					// Returns null when the selected data is not an XSectType. The setter reads
					// value.Name, so it needs a non-null value.
					return base.SelectItemData.Data as XSectType;
				}
				set
				{
					base.SetData(value, value.Name);
				}
			}
		}

		public enum PopupMenuItem
		{
			Detail,
			Edit,
			Delete
		}
	}
}
