/*
 * Reports the submit status of each marking period, with one MarkingPeriodStatus per period plus
 * an error text. Each entry carries its status both as an int and as a string, nullable submitted
 * and received dates, a lock flag, and flags about unshared columns and linkage.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// Marking Period Status Response
    /// </summary>
    public class MarkingPeriodStatusResponse
    {
        public List<MarkingPeriodStatus> MPSubmitStatus { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// MarkingPeriodStatus
    /// </summary>
    public class MarkingPeriodStatus
    {
        public int MarkingperiodID { get; set; }
        public string MarkingPeriod25 { get; set; }
        public string MarkingPeriod3 { get; set; }
        public int IntMPStatus { get; set; }
        public string MarkingperiodStatus { get; set; }
        /// <summary>
        /// Null when no date is set, which is also the default.
        /// </summary>
        public DateTime? SubmittedDate { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public bool LockStatus { get; set; }
        public string MarkingperiodType { get; set; }
        public bool IsNotSharedColumnsPresent { get; set; }
        public bool IsMPLinkedWithRC{ get; set; }

    }
}
