/*
 * Checks Utility's date helpers: turning yyyy-MM-dd text into padded dd/MM/yyyy and accepting only
 * real dates in each format.
 */
using Xunit;

namespace SolroNor.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void GetDateInddMMyyyyPadsDayAndMonth()
        {
            // 2026-03-05 becomes 05/03/2026, with the day and month each kept to two digits.
            Assert.Equal("05/03/2026", Utility.GetDateInddMMyyyy("2026-03-05"));
        }

        [Fact]
        public void IsValidDateTakesOnlyRealDayMonthYearDates()
        {
            Assert.True(Utility.IsValidDate("25/12/2026"));
            // 31 February has the right shape but is not a real date.
            Assert.False(Utility.IsValidDate("31/02/2026"));
            Assert.False(Utility.IsValidDate("null"));
            // Both the text "null" and a null reference are rejected.
            Assert.False(Utility.IsValidDate(null));
        }

        [Fact]
        public void IsValidXmlDateChecksTheShape()
        {
            Assert.True(Utility.IsValidXmlDate("2026-12-25"));
            // Month 13 fails, so the fields' ranges are checked, not only the digits and dashes.
            Assert.False(Utility.IsValidXmlDate("2026-13-01"));
        }
    }
}
