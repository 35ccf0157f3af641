using System.Linq;
using Brimeto.Ssi;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// Structure used to convert between Distance-Angle space to polar slope-angle space.
    /// </summary>
    public struct AngleDist
    {
        #region Public-Members

        /// <summary>
        /// Polar (sphere) horizontal angle.
        /// </summary>
        public Angle HaVal;

        /// <summary>
        /// Polar (sphere) vertical angle.
        /// </summary>
        public Angle VaVal;

        /// <summary>
        /// Polar (sphere) measured slope distance
        /// </summary>
        public Distance SdVal;

        /// <summary>
        /// Polar (sphere) horizontal distance
        /// </summary>
        public Distance HdVal;

        /// <summary>
        /// Polar (sphere) vertical height difference
        /// </summary>
        public Distance VdVal;

        #endregion

        /// <summary>
        /// Instantiate a new value from its angles and distances.
        /// </summary>
        public AngleDist(Angle Ha, Angle Va, Distance Sd, Distance Hd, Distance Vd)
        {
            // The constructor stores the five values exactly as given and does not check that the
            // horizontal, vertical and slope distances agree with each other or with the angles.
            HaVal = Ha;
            VaVal = Va;
            SdVal = Sd;
            // Callers must supply consistent values themselves, since nothing here derives a
            // distance from the others.
            HdVal = Hd;
            VdVal = Vd;
        }
    }

}
