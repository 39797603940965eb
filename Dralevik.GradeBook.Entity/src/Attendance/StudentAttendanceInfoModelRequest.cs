namespace Dralevik.GradeBook.Entity.Attendance
{
    using System;

    /// <summary>
    /// Asks for a section's attendance on one day (AttDate as yyyy-MM-dd).
    /// </summary>
    public class StudentAttendanceInfoModelRequest
    {
        public string AttDate { get; set; }
        public bool IncludeWithdrawn { get; set; }
        public int SectionID { get; set; }
        public int StaffId { get; set; }
        public DateTime DateofSubmit { get; set; }
    }
}
