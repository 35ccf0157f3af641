using System.Collections.Generic;
using System.Linq;
using Logicross.Calc;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;

namespace ProjectSally.Ssi
{
    public partial class ScanManager
    {
        /// <summary>全周半球フレームを作成する.</summary>
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreateFullDomeFrame(IScanParameter param)
        {
            return param.CreateScanFrame(FrameType.FullDome);
        }

        /// <summary>
        /// 平面フレームを作成する.<br/>
        /// Like a rectangle, a planar frame is spanned by the first and last point as opposite
        /// corners. With fewer than two points the frame keeps the extent the instrument gives it.
        /// </summary>
        /// <param name="angles">頂点の方向角</param>
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreatePlanarFrame(IEnumerable<Avd> angles, IScanParameter param)
        {
            var frame = param.CreateScanFrame(FrameType.Planar);
            if (frame is IFrameRectangular corners && angles.Count() >= 2)
            {
                var start = NormalizeAngles(new HaVaAngles(angles.First().Ha, angles.First().Va));
                var stop = NormalizeAngles(new HaVaAngles(angles.Last().Ha, angles.Last().Va));
                corners.SetOppositeCorners(start, stop);
            }
            return frame;
        }
    }
}
