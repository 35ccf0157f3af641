using System;
using System.Linq;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Container class to hold a measured point's info for XMeasure.
    /// </summary>
    public class XMsrResult
    {
        #region Constructor(s)

        /// <summary>
        /// Instantiate a new object
        /// </summary>
        public XMsrResult()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize private members.
        /// </summary>
        private void Initialize()
        {
            PointName = String.Empty;
            Length = 0;
            Height = 0;
            // Stake height starts as Distance.DataEmpty rather than zero, so an unset stake height
            // stays distinguishable from a real height of zero.
            HeightStake = Distance.DataEmpty;
            PointType = 0;
            // A setup number of -1 marks that no setup has been assigned yet; valid setup numbers
            // are expected to replace it.
            TPNumber = -1;
            XMeasurePntID = 0;
            // Measured points are recorded as vectors from the base setup unless a caller sets
            // this to false; the copy constructor carries the source's value over.
            Vector = true; // new default behavior to record the measured points as a vector from base TP
        }

        /// <summary>
        /// Instantiate a new object using a pre-existing object.
        /// </summary>
        public XMsrResult(XMsrResult input)
        {
            // Defaults are applied first and then every field is overwritten by Copy, so the
            // result matches the input no matter what the defaults are.
            Initialize();
            Copy(input);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The ID of the point
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// The length of the measured slope distance
        /// </summary>
        public Distance Length { get; set; }

        /// <summary>
        /// The vertical height beneath the prism
        /// </summary>
        public Distance Height { get; set; }

        /// <summary>
        /// The vertical height beneath the prism.
        /// </summary>
        public Distance HeightStake { get; set; }

        /// <summary>
        /// The point type
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// The ID of the instrument
        /// </summary>
        public int TPNumber { get; set; }

        /// <summary>
        /// The fixed point Id (number) used to the type of point measurement done.
        /// </summary>
        public int XMeasurePntID { get; set; }

        /// <summary>
        /// Indicates if the point measurement is a 2-Pt or 3-Pt vector measurement
        /// </summary>
        public bool Vector { get; set; }
        #endregion

        /// <summary>
        /// Copies the values of another object into this one.
        /// </summary>
        protected void Copy(XMsrResult input)
        {
            // Copy assigns every property; a property added to this class must be added here too,
            // or copies will silently keep its default.
            PointName = input.PointName;
            Length = input.Length;
            Height = input.Height;
            HeightStake = input.HeightStake;
            PointType = input.PointType;
            TPNumber = input.TPNumber;
            XMeasurePntID = input.XMeasurePntID;
            Vector = input.Vector;
        }
    }
}
