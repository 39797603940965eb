namespace Dralevik.GradeBook.Entity.Attendance
{
    using System;

    /// <summary>
    /// Submits, un-submits or re-submits a section's attendance for one day; the service picks
    /// the action from the day's current status.
    /// </summary>
    public class SubmitAttendanceStatusModelRequest
    {
        public string AttDate { get; set; }
        public DateTime DateofSubmit { get; set; }
        public bool IncludeWithdrawn { get; set; }
        public int SectionID { get; set; }
        public int StaffID { get; set; }
    }
}
