/*
 * Returns a gradebook summary as plain data: the list of marking periods, one details row per
 * section, and an error text. Each section row holds the most recent column, a column count, the
 * lock state, the sort order and the section type.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// GradeBook Detail Response
    /// </summary>
    public class GradeBookDetailResponse
    {
        public List<MarkingPeriod> MarkingPeriodList { get; set; }
        public List<SectionAssignmentDetails> SectionassignmentDetails { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class MarkingPeriod
    {
        public int MarkingPeriodID { get; set; }
        public int ApMarkingperiodID { get; set; }
        public string CharName25 { get; set; }
        public DateTime StartDate { get; set; }
    }

    public class SectionAssignmentDetails
    {
        public int SectionID { get; set; }
        /// <summary>
        /// MPID is a string while MarkingPeriod.MarkingPeriodID is an int, so matching a section
        /// row to a marking period needs a conversion.
        /// </summary>
        public string MPID { get; set; }
        public int MostRecentAddedAssignmentID { get; set; }
        public string SectionDescription { get; set; }
        public int ColumnCount { get; set; }
        public string MostRecentAddedColumnName { get; set; }
        /// <summary>
        /// LastAddedDate is a non-nullable DateTime, so a row that never receives a date holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LastAddedDate { get; set; }
        public string AttendanceStatus { get; set; }
        /// <summary>
        /// ColumnWeight is a string here, unlike the decimal weights in the assignment request
        /// types.
        /// </summary>
        public string ColumnWeight { get; set; }
        public bool MPLockStatus { get; set; }
        public int SortOrder { get; set; }
        public string SectionType { get; set; }
        public bool IsCoTeachingSection { get; set; } 
    }
}
