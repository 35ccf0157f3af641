/*
 * Holds a circle as a center Coordinate and a radius, read back through the cdCenter and radious
 * properties. The two-argument constructor checks its input through Setup, and the parameterless
 * one sets a zero center and radius.
 */
using System;

namespace ObveDex.Mobile.Common
{
    public class Circle2D
    {
        private Coordinate m_cdCenter;
        private Double m_dblRadius;

        /// <summary>
        /// Circle2D.
        /// </summary>
        public Circle2D()
        {
            m_cdCenter.N = m_cdCenter.E = m_cdCenter.Z = (Distance)0.0;
            m_dblRadius = 0.0;
        }

        /// <summary>
        /// Circle2D.
        /// </summary>
        public Circle2D(Coordinate cdCenter, Double dbRadius)
        {
            // The Status that Setup returns is not used here; if the input is rejected, the fields
            // keep their default values.
            Setup(cdCenter, dbRadius);
		}

        /// <summary>
        /// Setup.
        /// </summary>
        /// <param name="cdCenter"></param>
        /// <param name="dblRadius"></param>
        /// <returns></returns>
        private Status Setup(Coordinate cdCenter, Double dblRadius)
        {
            // Only N and E must have values; Z is copied without a check.
            if (cdCenter.N.HasValue == false || cdCenter.E.HasValue == false)
            {
                return Status.Error;
            }

            // A radius within 1e-5 of zero is rejected; a negative radius passes this test and is
            // stored as given.
            if (Math.Abs(dblRadius) <= 0.00001)
            {
                return Status.Error;
            }

            m_cdCenter = cdCenter;
            m_dblRadius = dblRadius;

            return Status.General;
        }
        #region delegate

        /// <summary>
        /// Status.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// General.
            /// </summary>
            General = 0,
            /// <summary>
            /// Error.
            /// </summary>
            Error = 1,
        }
        #endregion

        #region プロパティ

        public Coordinate cdCenter
        {
            get
            {
                return m_cdCenter;
            }
        }

        public Double radious
        {
            get
            {
                return m_dblRadius;
            }
        }
        #endregion
	}
}
