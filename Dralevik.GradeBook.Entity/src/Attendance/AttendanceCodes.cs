namespace Dralevik.GradeBook.Entity.Attendance
{
    /// <summary>
    /// One attendance code of a loaded day; a null Attendancecode is PRESENT.
    /// </summary>
    public class AttendanceCodes
    {
        public string Attendancecode { get; set; }
        public string AttendancecodeDescription { get; set; }
        public int AttendancecodeID { get; set; }
        /// <summary>
        /// Colour as "#RRGGBB".
        /// </summary>
        public string AttendanceColorCode { get; set; }
        public int SortOrder { get; set; }
    }
}
