/*
 * Checks period and decimal-separator conversion under de-DE, where the separator is a comma:
 * Replace turns "1.25" into "1,25", ReplaceToPeriod reverses it, and Distance.Parse still reads
 * the period form.
 */
using System.Globalization;
using System.Threading;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class NumberDecimalSeparatorTests
    {
        [Fact]
        public void DecimalSeparatorFollowsTheCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("1,25", NumberDecimalSeparator.Replace("1.25"));
                Assert.Equal(1.25, (double)Distance.Parse("1.25"), 12);
                Assert.Equal("1.25", NumberDecimalSeparator.ReplaceToPeriod("1,25"));
            }
            finally
            {
                // Restores the culture so later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
