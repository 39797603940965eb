namespace Dralevik.GradeBook.Entity.Attendance
{
    /// <summary>
    /// Sets one student's attendance code for a day; a null AttendanceCode is PRESENT.
    /// </summary>
    public class InsertOrUpdateStudentsAttendanceModelRequest
    {
        public int StudentId { get; set; }
        public int SectionID { get; set; }
        public string AttendanceDate { get; set; }
        public string AttendanceCode { get; set; }
        public int StaffId { get; set; }
        public string Remarks { get; set; }
    }
}
