/*
 * A select control that offers the start point or end point as the reference position, pairing
 * each enum value with its localized text for display and reading it back from the current
 * selection.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 基準局選択 Viewクラス
	/// </summary>
	public class ViewReferencePosition : ViewObject
	{
		/// <summary>
		/// コンストラクタ (コードリスト用)
		/// </summary>
		public ViewReferencePosition()
		{
			// Items are listed start point first, then end point.
			StackList.Add(new SelectItemData(ReferencePositionType.StartPoint, ToString(ReferencePositionType.StartPoint)));
			StackList.Add(new SelectItemData(ReferencePositionType.EndPoint, ToString(ReferencePositionType.EndPoint)));

			//データタイプをSelectに設定
			ViewControlType = ViewControlType.Select;
		}

		public ReferencePositionType Item
		{
			get
			{
				// The stored data of the current selection is cast back to the enum.
				return (ReferencePositionType)SelectItemData.Data;
			}
			set
			{
				//String;テキストと;データを設定
				SetData(value, ViewReferencePosition.ToString(value));
			}
		}

		public override string ToString()
		{
			// Returns the displayed text of the current selection rather than a type name.
			return SelectItemData.Text;
		}

		private static string ToString(ReferencePositionType jobType)
		{
			string result;

			// Any value other than StartPoint gets the end-point text, including values outside
			// the two listed cases.
			switch (jobType)
			{
				case ReferencePositionType.StartPoint:
					result = Properties.Resources.CommonDetail_StartPoint;
					break;

				case ReferencePositionType.EndPoint:
					result = Properties.Resources.CommonDetail_EndPoint;
					break;

				default:
					result = Properties.Resources.CommonDetail_EndPoint;
					break;
			}

			return result;
		}
	}
}
