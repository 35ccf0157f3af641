/*
 * Provides a selector row offering four horizontal input methods. Each option carries the enum
 * value together with its resource text. Item reads the selected value back by casting the stored
 * data, and writes by storing the value with its label. The static ToString maps any value other
 * than IPAngDist, BearingDist or Element, IPCoord included, to the IPCD text, and the DataCenter
 * overload applies this to the loaded horizontal's Method.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	public class ViewHorizontalMethod : ViewObject
	{
		public ViewHorizontalMethod()
		{
			base.StackList.Add(ViewHorizontalMethod.GetSelectItemData(HorizontalMethod.IPCoord));
			base.StackList.Add(ViewHorizontalMethod.GetSelectItemData(HorizontalMethod.IPAngDist));
			base.StackList.Add(ViewHorizontalMethod.GetSelectItemData(HorizontalMethod.BearingDist));
			base.StackList.Add(ViewHorizontalMethod.GetSelectItemData(HorizontalMethod.Element));
			this.ViewControlType = ViewControlType.Select;
		}

		private static SelectItemData GetSelectItemData(HorizontalMethod type)
		{
			return new SelectItemData(type, ViewHorizontalMethod.ToString(type));
		}

		public HorizontalMethod Item
		{
			get
			{
				// The cast works because every option added in the constructor, and every value
				// passed to the setter, stores a HorizontalMethod as its data.
				return (HorizontalMethod)base.SelectItemData.Data;
			}
			set
			{
				base.SetData(value, ViewHorizontalMethod.ToString(value));
			}
		}

		public override string ToString()
		{
			return base.SelectItemData.Text;
		}

		public static string ToString(HorizontalMethod type)
		{
			switch (type)
			{
			case HorizontalMethod.IPAngDist:
				return Properties.Resources.RoadManagerHorizontal_InputMethodIPAD;
			case HorizontalMethod.BearingDist:
				return Properties.Resources.RoadManagerHorizontal_InputMethodAngleDistance;
			case HorizontalMethod.Element:
				return Properties.Resources.RoadManagerHorizontal_InputMethodElement;
			}
			return Properties.Resources.RoadManagerHorizontal_InputMethodIPCD;
		}

		public static string ToString(DataCenter dataCenter)
		{
			return ViewHorizontalMethod.ToString(dataCenter.Horizontal.Method);
		}
	}
}
