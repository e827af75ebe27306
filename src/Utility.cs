using System;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using SolroNor;
using System.Management;
using System.Text.RegularExpressions;
using System.Globalization;
using Strings;

namespace SolroNor
{
    public class Utility
    {
        /// <summary>
        /// Splits day-month-year text on '-' when present, otherwise on '/', and reorders the parts
        /// to year-month-day before an exact parse, with or without a time part: the year is the
        /// first four characters of the last part, and the time after it moves behind the day.
        /// Text that does not fit is logged and then parsed as given.
        /// </summary>
        public static DateTime GetFormatedDate(string date)
        {
            DateTime initDate;
            string[] formats = new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };
            try
            {
                char separator = (date.Contains("-")) ? '-' : '/';
                string[] dates = date.Split(separator);
                string reorderedDate = dates[2].Substring(0, 4) + "-" + dates[1] + "-" + dates[0] + dates[2].Substring(4);
                IFormatProvider culture = new CultureInfo("en-uk", true);
                initDate = DateTime.ParseExact(reorderedDate, formats, culture, DateTimeStyles.None);
            }
            catch (Exception exc)
            {
                string message1 = string.Format("Message: {0}{1}StackTrace: {2}{3}Data: {4}{5}",
                exc.Message, Environment.NewLine, exc.StackTrace, Environment.NewLine, DateTime.Now,
                Environment.NewLine);

                StreamWriter sw1 = new StreamWriter(StringTable.GetString17(), true);
                sw1.Write(message1);
                sw1.Close();

                // The fallback parse has no handler of its own, so a failure here reaches the
                // caller after the first failure is logged.
                IFormatProvider culture = new CultureInfo("en-uk", true);

                initDate = DateTime.ParseExact(date, formats, culture, DateTimeStyles.None);
            }

            return initDate;
        }

        public static string GetDateInddMMyyyy(string date)
        {
            // Parsing follows the current culture, so the same text can give different dates on
            // different machines.
            DateTime datetime = Convert.ToDateTime(date);
            // Day and month are zero-padded: day 5 and month 3 give "05/03/" and then the year.
            date = Convert.ToString(datetime.Day).Trim().PadLeft(2, '0') + '/' + Convert.ToString(datetime.Month).Trim().PadLeft(2, '0') + '/' + Convert.ToString(datetime.Year).Trim();
            return date;
        }

        public static bool IsValidDate(string date)
        {
            try
            {
                // Only the literal text "null" is caught here; a null reference fails at Trim,
                // which is logged and returns false.
                if (date == "null")
                {
                    return false;
                }

                string pattern = "dd/MM/yyyy";
                DateTime dt;
                if (DateTime.TryParseExact(date.Trim(), pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;
                else return false;
            }
            catch (Exception exc)
            {
                string message1 = string.Format("Message: {0}{1}StackTrace: {2}{3}Data: {4}{5}",
                exc.Message, Environment.NewLine, exc.StackTrace, Environment.NewLine, DateTime.Now,
                Environment.NewLine);

                StreamWriter sw1 = new StreamWriter(StringTable.GetString17(), true);
                sw1.Write(message1);
                sw1.Close();
                return false;
            }
        }

        public static bool IsValidXmlDate(string date)
        {
            // Checks the shape only: any day from 01 to 31 passes in every month.
            Match match = Regex.Match(date, @"^\d{4}-((0[1-9])|(1[012]))-((0[1-9])|([12]\d)|3[01])$");
            return match.Success;
        }
    }
}
