/*
 * Provides a select-type input whose choices are the center line element types, with the End
 * choice added only when the constructor asks for it. Each choice pairs the type value with its
 * display text built from resources, and Item reads the selected type back by casting the
 * selection's data. RemoveEndPointFromStackList drops the End choice from an existing list.
 */
using System;
using System.Linq;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Add Screen Line Setting View Object Class
    /// </summary>
    public class ViewLineElementType : ViewObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ViewLineElementType()
            : base()
        {
            // The parameterless form leaves out the End choice.
            Initialize(false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="addEndItem"></param>
        public ViewLineElementType(bool addEndItem)
            : base()
        {
            Initialize(addEndItem);
        }

        private void Initialize(bool addEndItem)
        {
            // 選択項目を設定する
            StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.Line));
            // Choices are added in this fixed order, with End last when it is included.
            StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.CurveRight));
            StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.CurveLeft));
            StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.ClothoidRight));
            StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.ClothoidLeft));
            if (addEndItem)
            {
                StackList.Add(GetSelectItemData(CenterLineTool.InputElementType.End));
            }

            // Marks the view as a selection list rather than free input.
            ViewControlType = ViewControlType.Select;
        }

        private static SelectItemData GetSelectItemData(CenterLineTool.InputElementType type)
        {
            return new SelectItemData(type, ViewLineElementType.ToString(type));
        }

        /// <summary>
        /// Get/Set the Data
        /// </summary>
        public CenterLineTool.InputElementType Item
        {
            // Reads the element type back from the selection's data object.
            get { return (CenterLineTool.InputElementType)SelectItemData.Data; }
            // Setting stores the value with its display text; CurveLeft, for example, gets the
            // curve text followed by the counterclockwise text in parentheses.
            set { SetData(value, ViewLineElementType.ToString(value)); }
        }

        /// <summary>
        /// Remove End point from stack list
        /// </summary>
        public void RemoveEndPointFromStackList()
        {
            // Removes only the first End entry, then stops; if there is no End entry, the list is
            // left unchanged.
            for (int i = 0; i < StackList.Count; i++)
            {
                if ((CenterLineTool.InputElementType)StackList[i].Data == CenterLineTool.InputElementType.End)
                {
                    StackList.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Convert to String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the selected choice's display text rather than the enum name.
            return this.SelectItemData.Text;
        }

        private static string ToString(CenterLineTool.InputElementType type)
        {
            switch (type)
            {
                case CenterLineTool.InputElementType.Line:
                // Values with no case of their own share Line's text through the default label.
                default:
                    return Resources.RoadManagerRoad_Line;
                case CenterLineTool.InputElementType.CurveRight:
                    return GetString(Resources.RoadManagerRoad_Curve, Resources.RoadManagerRoad_Clockwise);
                case CenterLineTool.InputElementType.CurveLeft:
                    return GetString(Resources.RoadManagerRoad_Curve, Resources.RoadManagerRoad_Counterclockwise);
                case CenterLineTool.InputElementType.ClothoidRight:
                    return GetString(Resources.RoadManagerRoad_Clothoid, Resources.RoadManagerRoad_Clockwise);
                case CenterLineTool.InputElementType.ClothoidLeft:
                    return GetString(Resources.RoadManagerRoad_Clothoid, Resources.RoadManagerRoad_Counterclockwise);
                case CenterLineTool.InputElementType.End:
                    return Resources.RoadManagerRoad_EndPoint;
            }
        }

        internal static string GetString(string strType, string strClocktype)
        {
            // Joins the type and direction as type(direction); for example, the inputs "A" and "B"
            // give "A(B)".
            return string.Format("{0}({1})", strType, strClocktype);
        }
    }
}
