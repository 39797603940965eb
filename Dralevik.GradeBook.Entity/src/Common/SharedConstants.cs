namespace Dralevik.GradeBook.Entity.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// Session values the service calls read, and the column statistics labels.
    /// </summary>
    public static class SharedConstants
    {
        /// <summary>
        /// Session token sent in the Authorization header of every service call.
        /// </summary>
        public static string AccessToken { get; set; }
        public static string TokenExpiryDate { get; set; }
        public static string SchoolCode { get; set; }
        /// <summary>
        /// Zero when no staff member is signed in.
        /// </summary>
        public static int StaffID { get; set; }

        /// <summary>
        /// Rows of the column info screen, each matched there by its label.
        /// </summary>
        public static List<string> ColumnStatisticsList { get; } = new List<string>
        {
            "Possible Points", "Column Weight", "Mean", "Median", "Student Score Count", "Range",
            "Standard Deviation", "Variance", "Interquartile Range", "High Score", "Low Score",
            "Top Quartile", "Bottom Quartile"
        };
    }
}
