namespace Dralevik.GradeBook.Entity.Attendance
{
    /// <summary>
    /// One student's attendance on the loaded day; a null AttCode is PRESENT.
    /// </summary>
    public class StudentAttendance
    {
        public int StudentID { get; set; }
        /// <summary>
        /// "Last, First", from the name fields (a row restored from them keeps its name).
        /// </summary>
        public string StudentName => LastName + ", " + FirstName;
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AttCode { get; set; }
        public string AttCodeDescription { get; set; }
        public int AttCodeID { get; set; }
        public string AttendanceColorCode { get; set; }
        /// <summary>
        /// "D", "W" or "I" for a withdrawn student.
        /// </summary>
        public string WithdrawnStatus { get; set; }
    }
}
