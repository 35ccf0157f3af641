/*
 * Converts between radians and an integer unit in which π radians equal 2,000,000, so a full turn
 * is 4,000,000.
 */
using System;

namespace ObveDex.Mobile.Communications
{
    internal static class NLMath
    {
        public static Int32 RadiansToCC(double input)
        {
            // The cast truncates toward zero: π/2 gives exactly 1,000,000, while 1e-7 rad gives
            // about 0.064, which becomes 0.
            return (Int32)(input * 2000000.0 / Math.PI);
        }

        public static double CCToRadians(UInt32 input)
        {
            return input * Math.PI / 2000000.0;
        }
    }
}
