/*
 * Base for about screens that show version and licensing details in two lists. OnInitialzeView
 * clears and refills ViewListTop with the version row and, under AWS authorization, the ID number,
 * sales department and user code, then refills ViewList with one row per option bit set in
 * Package. Every row ends up in AddListCore as a small title-style ViewDetail, with AddListTopCore
 * as a separate virtual hook for the top rows. RebuildLicensing refreshes the license, reports the
 * outcome by message box and rebuilds both lists on success; subclasses supply IsConnected.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Wrap;
using System.Collections.Generic;
using System.Threading.Tasks;
using ProjectSally.Ssi;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	public abstract class BaseAboutView : BaseView
	{
		/// <summary>
		/// Used only after a failed license rebuild, to choose between the plain error and the
		/// no-network error.
		/// </summary>
		protected abstract bool IsConnected();

		/// <summary>
		/// packageBit is the option bit mask that AddListOption tests bit by bit each time the view
		/// is built.
		/// </summary>
		protected BaseAboutView(uint packageBit)
		{
			Package = packageBit;
			ViewListTop = new List<BaseViewObject>();
			ViewList = new List<BaseViewObject>();
			LayoutType = LayoutType.Setting;
		}

		protected uint Package { get; set; }

		public override void OnInitialzeView()
		{
			//作成領域１
			{
				List<BaseViewObject> viewListTop = ViewListTop;
				// Both lists are cleared before refilling, so calling OnInitialzeView again, as
				// RebuildLicensing does, does not duplicate rows.
				viewListTop.Clear();

				AddListVersion(ref viewListTop);
				AddListSerial(ref viewListTop);
				AddListSalesDipt(ref viewListTop);
				AddListUserCode(ref viewListTop);
			}

			//作成領域２
			{
				List<BaseViewObject> viewList = ViewList;
				viewList.Clear();

				AddListOption(Package, ref viewList);
			}
		}

		protected void AddListVersion(ref List<BaseViewObject> viewListTop)
		{
			string version = string.Empty;
			string build = string.Empty;
			string index = string.Empty;
			// If GetVersion fails, index stays empty and an empty row is still added, so the top
			// section always starts with this row.
			if (Utility.GetVersion(ref version, ref build))
			{
				index = string.Format("{0}:{1}  {2}:{3}", Resources.CommonDetail_Version, version, Resources.CommonDetail_Build, build);
			}

			AddListTopCore(index, ref viewListTop);
		}

		protected void AddListSerial(ref List<BaseViewObject> viewListTop)
		{
			// Outside AWS authorization no ID row is added at all.
			if (AppPackageTool.AuthType == AuthType.Auth_AWS)
			{
				string text = Resources.AppAbout_IDNumber + ":" + Utility.InsertBlankAndroidR(AppPackageTool.SerialNumber);
				AddListTopCore(text, ref viewListTop);
			}
		}

		protected void AddListSalesDipt(ref List<BaseViewObject> viewListTop)
		{
			if (AppPackageTool.AuthType == AuthType.Auth_AWS)
			{
				string text = Resources.AppAbout_SalesDipt + ":";
				// Departments are checked in a fixed order and the first match wins; with no
				// department bit set the row shows only the label and colon.
				if (AppPackageTool.CheckPackage(AppPackage.SalesDept_ST))
				{
					text += Resources.AppAbout_SalesDeptCymera;
				}
				else if (AppPackageTool.CheckPackage(AppPackage.SalesDept_BSS))
				{
					text += Resources.AppAbout_SalesDeptBSS;
				}
				else if (AppPackageTool.CheckPackage(AppPackage.SalesDept_NCD))
				{
					text += Resources.AppAbout_SalesDeptNCD;
				}
				else if (AppPackageTool.CheckPackage(AppPackage.SalesDept_NSD))
				{
					text += Resources.AppAbout_SalesDeptNSD;
				}

				AddListTopCore(text, ref viewListTop);
			}
		}

		protected void AddListUserCode(ref List<BaseViewObject> viewListTop)
		{
			if (AppPackageTool.AuthType == AuthType.Auth_AWS)
			{
				string userCode = AppPackageTool.GetUserCode();
				if (IsDisplayUserCode(userCode))
				{
					string text = string.Format("{0}:{1}", Resources.AppAbout_UserCode, userCode);
					AddListTopCore(text, ref viewListTop);
				}
			}
		}

		private static bool IsDisplayUserCode(string userCode)
		{
			if (!string.IsNullOrEmpty(userCode))
			{
				// Null, empty, a single space and all-zero codes of one to four digits count as
				// not set; for example "0000" hides the row while "0001" shows it.
				return userCode != "0000" && userCode != "0" && userCode != "00" && userCode != "000" && userCode != " ";
			}

			return false;
		}

		/// <summary>
		/// Options are tested against the passed mask in this fixed order, so rows appear in this
		/// order whatever the bit values.
		/// </summary>
		protected void AddListOption(uint package, ref List<BaseViewObject> listView)
		{
			if (AppPackageTool.CheckPackage(package, AppPackage.TSBasic))
			{
				AddListCore(Resources.AppPackage_TSBasic, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Limited))
			{
				AddListCore(Resources.AppPackage_Limited, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.FormControl))
			{
				AddListCore(Resources.AppPackage_FormControl, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Tsuikai))
			{
				AddListCore(Resources.AppPackage_Tsuikai, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.GNSSBasic))
			{
				AddListCore(Resources.AppPackage_GNSSBasic, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Output))
			{
				AddListCore(Resources.AppPackage_Output, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Scanner))
			{
				AddListCore(Resources.AppPackage_Scanner, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.GNSS_Ledger))
			{
				AddListCore(Resources.AppPackage_GNSS_Ledger, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.GNSS_R12i))
			{
				AddListCore(Resources.AppPackage_GNSS_R12i, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Surface))
			{
				AddListCore(Resources.AppPackage_Surface, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Road))
			{
				AddListCore(Resources.AppPackage_Road, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Demo))
			{
				AddListCore(Resources.AppPackage_Demo, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_Focus))
			{
				AddListCore(Resources.AppPackage_Dev_TS_Focus, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_SPS))
			{
				AddListCore(Resources.AppPackage_Dev_TS_SPS, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_S))
			{
				AddListCore(Resources.AppPackage_Dev_TS_S, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_RTS))
			{
				AddListCore(Resources.AppPackage_Dev_TS_RTS, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_SX))
			{
				AddListCore(Resources.AppPackage_Dev_TS_SX, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_Ri))
			{
				AddListCore(Resources.AppPackage_Dev_TS_Ri, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_TS_Bellerio))
			{
				AddListCore(Resources.AppPackage_Dev_TS_Bellerio, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_GNSS_SP))
			{
				AddListCore(Resources.AppPackage_Dev_GNSS_SP, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_GNSS_R4s))
			{
				AddListCore(Resources.AppPackage_Dev_GNSS_R4s, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_GNSS_DA2))
			{
				AddListCore(Resources.AppPackage_Dev_GNSS_DA2, ref listView);
			}
			// This tests the GNSSBasic bit a second time, so with that bit set two rows appear:
			// the GNSSBasic label and the Dev_GNSS_R label.
			if (AppPackageTool.CheckPackage(package, AppPackage.GNSSBasic))
			{
				AddListCore(Resources.AppPackage_Dev_GNSS_R, ref listView);
			}
			if (AppPackageTool.CheckPackage(package, AppPackage.Dev_GNSS_SPS))
			{
				AddListCore(Resources.AppPackage_Dev_GNSS_SPS, ref listView);
			}
			// With no option bit set, one empty row is added so the list is never empty.
			if (listView.Count == 0)
			{
				AddListCore(string.Empty, ref listView);
			}
		}

		/// <summary>
		/// By default top rows look exactly like option rows; a subclass can override this to
		/// change only the top section.
		/// </summary>
		protected virtual void AddListTopCore(string title, ref List<BaseViewObject> listView)
		{
			AddListCore(title, ref listView);
		}

		/// <summary>
		/// Each row carries only text, shown small and as a title.
		/// </summary>
		protected virtual void AddListCore(string title, ref List<BaseViewObject> listView)
		{
			var tmp = new ViewDetail();
			tmp.TextMain = title;
			tmp.ViewControlSize = ViewControlSize.Small;
			tmp.ViewControlType = ViewControlType.Title;
			listView.Add(tmp);
		}

		/// <summary>
		/// ライセンスソフトの更新
		/// </summary>
		public async Task<(bool successed, bool isConnected, bool updated)> RebuildLicensing()
		{
			// Under any other authorization type nothing is attempted and all three flags come
			// back false.
			if (AppPackageTool.AuthType == AuthType.Auth_AWS)
			{
				var (successed, updated) = await AppPackageTool.RebuildPackage();
				var isConnected = true;
				if (!successed)
				{
					// On failure updated is always reported false, and the no-network text is
					// appended only when IsConnected says there is no connection.
					if (!IsConnected())
					{
						isConnected = false;
						await MesBox.ShowErrorAsync(Resources.AppAbout_LicensingFailed + Resources.SynchronizerMessage_NotUseNetwork);
					}
					else
					{
						await MesBox.ShowErrorAsync(Resources.AppAbout_LicensingFailed);
					}

					return (successed, isConnected, false);
				}

				await MesBox.ShowOKAsync(Resources.AppAbout_UpdateLicensing);
				// Rebuilds both lists so the top rows reflect the refreshed license; the option
				// list is drawn again from Package, which this method does not change.
				OnInitialzeView();
				return (successed, isConnected, updated);
			}

			return (false, false, false);
		}
	}
}
