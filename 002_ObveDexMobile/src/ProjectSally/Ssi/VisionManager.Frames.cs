using System.Collections.Generic;
using System.Linq;
using Logicross.Calc;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;

namespace ProjectSally.Ssi
{
    public partial class VisionManager
    {
        /// <summary>全周フレームを作成する.</summary>
        private static IFrame CreateFullFrame(ICaptureParameterFrame param)
        {
            return param.CreateFrame(FrameType.Full);
        }

        /// <summary>
        /// 平面フレームを作成する.<br/>
        /// Like a rectangle, a planar frame is spanned by the first and last point as opposite
        /// corners. With fewer than two points the frame keeps the extent the instrument gives it.
        /// </summary>
        private static IFrame CreatePlanarFrame(IEnumerable<Avd> angles, ICaptureParameterFrame param)
        {
            var frame = param.CreateFrame(FrameType.Planar);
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
