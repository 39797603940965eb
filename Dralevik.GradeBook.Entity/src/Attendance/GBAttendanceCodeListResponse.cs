namespace Dralevik.GradeBook.Entity.Attendance
{
    /// <summary>
    /// Attendance code kept in the local store; the IDs are not stored, so they come back null.
    /// </summary>
    public class GBAttendanceCodeListResponse
    {
        public int? APAttendancecodeID { get; set; }
        public string Attendancecode { get; set; }
        public string AttendancecodeDescription { get; set; }
        public int? AttendancecodeID { get; set; }
    }
}
