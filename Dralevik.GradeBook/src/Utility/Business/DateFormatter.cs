using System;
using System.Globalization;

namespace Dralevik.GradeBook.Utility.Business
{
    /// <summary>
    /// Today's date as text for service requests.
    /// </summary>
    public static class DateFormatter
    {
        /// <summary>
        /// Today's local date in the given format, culture-invariant (e.g. "yyyy-MM-dd").
        /// </summary>
        public static string GetCurrentDateInFormat(string format)
        {
            return DateTime.Now.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
