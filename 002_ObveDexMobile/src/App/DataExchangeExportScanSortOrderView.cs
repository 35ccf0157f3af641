/*
 * Sets up a settings screen with two select controls: one for the sort type (date or point count)
 * and one for the sort direction. OnInitialzeView reads the stored order into a fresh
 * ScanSortPrmIO and pushes it into both controls. Changing the type relabels the two direction
 * choices through View_SortOrder.Reinitialize and may request a redraw through Invalidate.
 * WriteParameter copies both selections back into that same ScanSortPrmIO and writes it, so
 * OnInitialzeView must run first.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	/// <summary>点検スキャンデータ並び順：並び順を扱う画面のクラスです。</summary>
	public class DataExchangeExportScanSortOrderView : BaseReferencePositionView
	{
		/// <summary>
		/// インスタンスの作成
		/// </summary>
		public DataExchangeExportScanSortOrderView()
		{
			// Both selector objects are built here, so they exist before OnInitialzeView assigns
			// their Item values.
			Initialize();
		}

		/// <summary>
		/// Created only in OnInitialzeView and reused by WriteParameter, so it is null until the
		/// view has been initialized.
		/// </summary>
		private ScanSortPrmIO SortItem { get; set; }

		/// <summary>
		/// 画面上に表示される項目を初期化を行います。
		/// </summary>
		private void Initialize()
		{
			// The two selectors are added to this list in order: the sort type first, then the
			// direction.
			ViewList = new List<BaseViewObject>();

			LayoutType = LayoutType.Setting;

			ViewSortType = new View_SortType();
			ViewSortType.TextMain = Properties.Resources.DataOperationSortTab_Order;
			ViewSortType.SelectedChanged += OnSortTypeChanged;
			ViewList.Add(ViewSortType);

			ViewSortOrder = new View_SortOrder();
			ViewSortOrder.TextMain = Properties.Resources.DataOperationSortOrder_Order;
			ViewList.Add(ViewSortOrder);
		}

		/// <summary>
		/// Keeps the direction labels in step with the chosen sort type. Any exception is shown as
		/// an unexpected-error message and not rethrown.
		/// </summary>
		private void OnSortTypeChanged(object sender, EventArgs e)
		{
			try
			{
				// For example, choosing PointSize replaces the date-based texts with the
				// count-based literals on both direction entries.
				ViewSortOrder.Reinitialize(ViewSortType.Item);

				if ( ViewSortType.SelectItemData.IsSame == false)
				{
					// The host assigns this delegate, and the null-conditional call does nothing
					// when none is attached.
					Invalidate?.Invoke();
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>並び順の種類の選択。</summary>
		public View_SortType ViewSortType { get; set; }

		/// <summary>並び順の向きの選択。</summary>
		public View_SortOrder ViewSortOrder { get; set; }

		/// <inheritdoc/>
		public class View_SortType : ViewObject
		{
			/// <summary>
			/// インスタンスの作成
			/// </summary>
			public View_SortType()
			{
				// Entry 0 carries Date and entry 1 carries PointSize. Each entry's Data is the
				// enum value and its Text is the label from the static ToString.
				StackList.Add(new SelectItemData(ScanSortPrmIO.Sort_Type.Date, ToString(ScanSortPrmIO.Sort_Type.Date)));
				StackList.Add(new SelectItemData(ScanSortPrmIO.Sort_Type.PointSize, ToString(ScanSortPrmIO.Sort_Type.PointSize)));

				ViewControlType = ViewControlType.Select;
			}

			/// <summary>
			/// Viewの選択情報の取得及び設定
			/// </summary>
			public ScanSortPrmIO.Sort_Type Item
			{
				get
				{
					// The cast relies on every StackList entry holding a Sort_Type in Data, which
					// the constructor guarantees.
					return (ScanSortPrmIO.Sort_Type)SelectItemData.Data;
				}
				set
				{
					SetData(value, ToString(value));
				}
			}

			/// <summary>
			/// 表示用文字列を返します。
			/// </summary>
			/// <returns>表示用の文字列。</returns>
			public override string ToString()
			{
				return SelectItemData.Text;
			}

			/// <summary>
			/// 表示用文字列を返します。
			/// </summary>
			/// <param name="sortTyep">並び順の種類。</param>
			/// <returns>表示用の文字列。</returns>
			private static string ToString(ScanSortPrmIO.Sort_Type sortTyep)
			{
				// Values not listed here fall through to the date label below.
				switch (sortTyep)
				{
					case ScanSortPrmIO.Sort_Type.Date:
						return Properties.Resources.DataOperationSortOrderRecord;

					case ScanSortPrmIO.Sort_Type.PointSize:
						return "計測データ数順";
				}

				return Properties.Resources.DataOperationSortOrderRecord;
			}
		}

		/// <inheritdoc/>
		public class View_SortOrder : ViewObject
		{
			/// <summary>
			/// インスタンスの作成
			/// </summary>
			public View_SortOrder()
			{
				// Entry 0 is New and entry 1 is Old. Reinitialize writes to StackList[0] and
				// StackList[1] by position and relies on this order. Their texts stay empty until
				// Reinitialize fills them.
				StackList.Add(new SelectItemData(ScanSortPrmIO.Sort_Order.New, string.Empty));
				StackList.Add(new SelectItemData(ScanSortPrmIO.Sort_Order.Old, string.Empty));

				ViewControlType = ViewControlType.Select;
			}

			/// <summary>
			/// Viewの選択情報の取得及び設定
			/// </summary>
			public ScanSortPrmIO.Sort_Order Item
			{
				get
				{
					return (ScanSortPrmIO.Sort_Order)SelectItemData.Data;
				}
				set
				{
					SetData(value, string.Empty);
				}
			}

			/// <summary>
			/// 表示用文字列を返します。
			/// </summary>
			/// <returns>表示用の文字列。</returns>
			public override string ToString()
			{
				return SelectItemData.Text;
			}

			/// <summary>
			/// 表示用文字列を返します。
			/// </summary>
			/// <param name="sortType">並び順の種類。</param>
			/// <param name="sortOrder">並び順の向き。</param>
			/// <returns>表示用の文字列。</returns>
			private static string ToString(ScanSortPrmIO.Sort_Type sortType, ScanSortPrmIO.Sort_Order sortOrder)
			{
				// Maps a type and direction pair to a label. For example, (PointSize, New) returns
				// the many-first literal and (PointSize, Old) the few-first literal.
				switch (sortType)
				{
					case ScanSortPrmIO.Sort_Type.Date:
						{
							// Any direction other than New is treated as Old.
							if (sortOrder != ScanSortPrmIO.Sort_Order.New)
							{
								return Properties.Resources.DataOperationSortOrder_Old;
							}

							return Properties.Resources.DataOperationSortOrder_New;
						}

					case ScanSortPrmIO.Sort_Type.PointSize:
						{
							if (sortOrder != ScanSortPrmIO.Sort_Order.New)
							{
								return "少ない順";
							}

							return "多い順";
						}
				}

				// Types outside the switch get the same labels as Date.
				if (sortOrder != ScanSortPrmIO.Sort_Order.New)
				{
					return Properties.Resources.DataOperationSortOrder_Old;
				}

				return Properties.Resources.DataOperationSortOrder_New;
			}

			/// <summary>
			/// 表示用文字列を再定義します。
			/// </summary>
			/// <param name="sortType">並び順の種類。</param>
			public void Reinitialize(ScanSortPrmIO.Sort_Type sortType)
			{
				// Both labels are recomputed from the type alone, so the selected direction value
				// itself is unchanged.
				StackList[0].Text = ToString(sortType, ScanSortPrmIO.Sort_Order.New);
				StackList[1].Text = ToString(sortType, ScanSortPrmIO.Sort_Order.Old);
			}
		}

		/// <summary>
		/// Raised by OnSortTypeChanged so the host can redraw the screen.
		/// </summary>
		public Action Invalidate;

		/// <summary>ビューを表示しているタブページの名前。</summary>
		public static string TabName
		{
			get
			{
				return Properties.Resources.DataOperationSortTab_Order;
			}
		}

		/// <summary>
		/// View表示後にロックをした状態で行う処理を通知するメソッド
		/// </summary>
		public override void OnInitialzeView()
		{
			// A new settings object is created each time the view initializes, and ReadSortOrder
			// loads the stored type and direction into it.
			SortItem = new ScanSortPrmIO();
			SortItem.ReadSortOrder();

			// 画面表示更新
			ViewSortOrder.Item = SortItem.SortOrder;
			// The direction is assigned before the type, and both values come from the object just
			// read.
			ViewSortType.Item = SortItem.SortType;
		}

		/// <summary>設定値を保存します。</summary>
		/// <returns>成功したらtrueを返す。</returns>
		public  bool WriteParameter()
		{
			// The two selections are written into the object loaded in OnInitialzeView, then
			// persisted by WriteSortOrder.
			SortItem.SortOrder = ViewSortOrder.Item;
			SortItem.SortType = ViewSortType.Item;
			SortItem.WriteSortOrder();
			return true;
		}

		/// <summary>
		/// キーパッド閉じて座標探すタイプへ行く時、そのデータからもどってきた時
		/// </summary>
		public override void OnGetViewData()
		{
		}
	}
}
