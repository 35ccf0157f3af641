/*
 * Computes the instrument position for a known-line setup. The checked resection entries are
 * turned into a PointInfo array and passed to StationPosition.CalcKnownLine, together with the
 * turned horizontal angle in angle mode or an empty angle otherwise. The result goes into
 * data.KnownLineResult and data.CoordInst. In angle mode a second point, P2, is also derived from
 * the first known point. A BaseException is shown only when mode is true, other exceptions are
 * always shown, and both return false.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using static ObveDex.Mobile.Common.StationSetupPrmIO;
using System;
using System.Collections.Generic;
using Angle = ObveDex.Mobile.Common.Angle;

namespace ObveDex.Mobile.App
{
    public class StationKnowLineTools
    {
        public static bool CalcMain(bool mode,StationknownLineLogicData data)
        {
            try
            {
                Angle ang;
                // Clearing the coordinate first leaves CoordInst empty if the calculation below
                // throws.
                data.CoordInst.Empty();


                if (data.KnownLineSetupWay == Station_SetupWay.Angle)
                {
                    ang = data.AngleHA;
                    ang = BasicCalc2D.TurnHAngle(ang);
                }
                else
                {
                    ang = Angle.DataEmpty;
                }

                PointInfo[] ptInfo=null;

                // Only entries with Checked set become points, in list order, so ptInfo[0] and
                // ptInfo[1] are the first two checked entries.
                ComvertToPointInfo(data.ResectionArray,out ptInfo);

                data.KnownLineResult = StationPosition.CalcKnownLine(ptInfo, ang, 0);
                data.CoordInst = new SurveyCoordinate(data.KnownLineResult.tsPos);



                if (data.KnownLineSetupWay == Station_SetupWay.Angle)
                {
                    //[機械点の位置を計算 角度指示の場合のP2は、P1から直角右、P2(P1.N+P1機械点間距離、P1.E − P1機械点と他方の既知点間距離)となる]
                    data.CoordP2.Empty();

                    // Angle mode reads the first two points, so it needs at least two checked
                    // entries.
                    Distance hd1 = (Distance)ptInfo[0].rawDataInfo.hd;
                    Distance hd2 = (Distance)ptInfo[1].rawDataInfo.hd;

                    Angle deltaHA = ptInfo[1].rawDataInfo.ha - ptInfo[0].rawDataInfo.ha;
                    // Law of cosines on the two horizontal distances and the angle between them.
                    // For example, hd1 = 3, hd2 = 4 and deltaHA = π/2 give √(9 + 16 − 0) = 5.
                    Distance distP1P2 = (Distance)Math.Sqrt(hd1 * hd1 + hd2 * hd2 - 2 * hd1 * hd2 * Math.Cos(deltaHA));

                    // P1 is the origin. The turned angle, a right angle and the P1–P2 distance are
                    // handed to GetCoordFromAngDist to place P2.
                    AngleDist angleDist = new AngleDist(ang, (Angle)(Math.PI / 2), 0, distP1P2, 0);
                    Coordinate coord1 = new Coordinate(ptInfo[0].coordinate.N, ptInfo[0].coordinate.E, ptInfo[0].coordinate.Z);
                    Coordinate coord2 = default(Coordinate);

                    BasicCalc2D.Status stat = BasicCalc2D.GetCoordFromAngDist(coord1, angleDist, out coord2);
                    // P2 is a plan position only, so its height is marked empty.
                    coord2.Z = Distance.DataEmpty;


                    // On any status other than Normal, CoordP2 stays in the emptied state set
                    // above.
                    if (stat == BasicCalc2D.Status.Normal)
                    {
                        data.CoordP2.Coordinate = coord2;
                        data.CoordP2.PointName = "P2";
                    }
                }


            }
            catch (BaseException be)
            {
                if (mode)
                {
                    MesBox.ShowWarning(be.Message);
                }
                return false;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the checked entries first to size the array, then fills it with a separate index
        /// j, so the array has no gaps and follows list order.
        /// </summary>
        private static void ComvertToPointInfo(List<ResectionArray> resectionArray,out PointInfo[] ptInfo)
        {
           int count = GetResectionCount(resectionArray);


            ptInfo = new PointInfo[count];

            int  j = 0;
            for (int i = 0; i <resectionArray.Count ; i++)
            {
                if (resectionArray[i].Checked)
                {
                    ptInfo[j] = new PointInfo();
                    ptInfo[j].coordinate = resectionArray[i].Coord.Coordinate;
                    ptInfo[j].rawDataInfo.ha = resectionArray[i].TSRawData.HorizontalAngle;
                    ptInfo[j].rawDataInfo.sd = resectionArray[i].TSRawData.SlopeDistance;
                    ptInfo[j].rawDataInfo.va = resectionArray[i].TSRawData.VerticalAngle;
                    ptInfo[j].rawDataInfo.th = resectionArray[i].TSRawData.TargetHeight;
                    ptInfo[j].resectionRegidual = null;
                    j++;
                }
            }
        }

        /// <summary>
        /// Counts the entries whose Checked flag is set. Unchecked entries are kept in the list but
        /// ignored by the calculation.
        /// </summary>
        private static int GetResectionCount(List<ResectionArray> resectionArray)
        {
            int result = 0;
            foreach (ResectionArray resAry in resectionArray)
            {
                if (resAry.Checked)
                {
                    result++;
                }
            }
            return result;
        }
    }
}
