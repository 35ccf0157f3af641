/*
 * Shows the details of one known point used in the coordinate transformation: its name, its known
 * and observed coordinates in 2D or 3D form, and its residuals. GetData looks up the point by
 * index in the logic's TransCoordList and rebuilds the view list through SetViewDetail. Each
 * residual passes through AddList, which shows an empty marker for NaN. Unless the job is a
 * control job, AddList also tints a row pink when its value exceeds the millimetre tolerance read
 * from TransCoordPrmIO.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObveDex.Mobile.App
{
    public class CoordTransPointConvertSettingView : BaseDetailView
    {
        public CoordTransPointConvertSettingView(DataEditCoordDetailLogic data, bool isControlJob, bool is3DCalc) : base(data.DataCenter, data)
        {
            // Initialize runs before the flags are stored; it doesn't use them, and only GetData
            // reads them later.
            Initialize();
            IsControlJob = isControlJob;
            Is3DCalc = is3DCalc;
        }

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.UtilityTransCoord_Title;
            LayoutType = LayoutType.Setting;
        }

        private bool IsControlJob { get; set; }
        private bool Is3DCalc { get; set; }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            DataEditCoordDetailLogic logic = data as DataEditCoordDetailLogic;
            if (logic != null)
            {
                // Returns false when data is not a DataEditCoordDetailLogic or no point exists at
                // index. A found point returns true even when viewList is null and nothing is
                // built.
                TransCoord.KnownCoord pt = Util.Find(logic.TransCoordList, index);
                if (pt != null)
                {
                    if (viewList != null)
                    {
                        // The rows are built in a fresh list and then replace the old contents of
                        // viewList.
                        viewList.Clear();
                        List<BaseViewObject> list = new List<BaseViewObject>();
                        SetViewDetail(pt, IsControlJob, Is3DCalc, ref list);
                        viewList.AddRange(list);
                    }
                    return true;
                }
            }
            return false;
        }

        private static void SetViewDetail(TransCoord.KnownCoord pt, bool isControlJob, bool is3DCalc, ref List<BaseViewObject> viewList)
        {
            TransCoordPrmIO prm = new TransCoordPrmIO();
            prm.Read();

            // 座標
            CoordinateResources resources = new CoordinateResources();
            ListTool.AddList(Util.AddBrackets(Resources.CommonDetail_PointName), pt.Kwn.PointName, ref viewList);

            ListTool.AddList(Resources.UtilityTransCoord_KnownPoint, string.Empty, ref viewList);
            if (is3DCalc)
            {
                ListTool.AddListVertical3D(pt.Kwn, resources, ref viewList);
            }
            else
            {
                ListTool.AddListVertical2D(pt.Kwn, resources, ref viewList);
            }
            ListTool.AddList(Resources.UtilityTransCoord_ObsPoint, string.Empty, ref viewList);
            if (is3DCalc)
            {
                ListTool.AddListVertical3D(pt.Obs, resources, ref viewList);
            }
            else
            {
                ListTool.AddListVertical2D(pt.Obs, resources, ref viewList);
            }

            // 公差
            ListTool.AddList(Util.AddBrackets(Resources.MsrPageTitle_StakeoutDiff), string.Empty, ref viewList);
            // The horizontal residual row appears only for points whose Use is SD_Error_Only.
            if (pt.Use == TransCoord.UseList.SD_Error_Only)
            {
                AddList(pt.SDDiff, prm.SDDiff, Resources.UtilityTransCoord_SDDiff, isControlJob, ref viewList);
            }

            if (is3DCalc)
            {
                // In 3D mode a stored height offset replaces the height residual, and HDiff is
                // shown only when the offset is NaN.
                if (!double.IsNaN(pt.HOffset))
                {
                    ListTool.AddList(Resources.UtilityTransCoord_HOffset, AppResources.ToString((Distance)pt.HOffset), ref viewList);
                }
                else
                {
                    AddList(pt.HDiff, prm.HDiff, Resources.UtilityTransCoord_HDiff, isControlJob, ref viewList);
                }
            }
        }

        private static void AddList(double input, int range, string title, bool isControlJob, ref List<BaseViewObject> viewList)
        {
            string str = double.IsNaN(input) ? Resources.UtilityTransCoord_Empty : AppResources.ToString((Distance)input);
            ViewDetail vDetail = new ViewDetail(title, str);
            // Control jobs show residuals without the tolerance colour check.
            if (!isControlJob)
            {
                SetViewColor(input, range, ref vDetail);
            }
            viewList.Add(vDetail);
        }

        private static void SetViewColor(double val, int limit, ref ViewDetail obj)
        {
            if (obj == null)
                return;

            if (double.IsNaN(val))
                return;

            // A tolerance of 0 turns the check off.
            if (limit == 0)
            {
                return;
            }

            // val is multiplied by 1000 to compare it with the millimetre limit. With limit 10,
            // 0.012 gives 12 and the row turns pink, while -0.008 gives 8 and the row stays
            // unchanged.
            if (Math.Abs(val * 1000.0) > limit)
            {
                obj.BackColor = Color.LightPink;
            }
        }

    }
}
