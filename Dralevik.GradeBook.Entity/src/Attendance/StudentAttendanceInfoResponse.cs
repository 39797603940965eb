namespace Dralevik.GradeBook.Entity.Attendance
{
    using System.Collections.Generic;

    /// <summary>
    /// A section's attendance on one day with its codes, class totals and submit status.
    /// ErrorMessage is set when the call fails.
    /// </summary>
    public class StudentAttendanceInfoResponse
    {
        public List<StudentAttendance> StudentAttLst { get; set; }
        public List<AttendanceCodes> GbAttendanceCodesLst { get; set; }
        public int ClassAbsTotalCount { get; set; }
        public int ClassTarTotalCount { get; set; }
        public int WithdrawnStudentsCount { get; set; }
        /// <summary>
        /// "G" or "R": colour of the withdrawn students' names.
        /// </summary>
        public string WithdrawnColorCode { get; set; }
        /// <summary>
        /// Submit status code read by AttendanceBL.GetAttendanceButtonText.
        /// </summary>
        public string AttSubmitStatus { get; set; }
        public string AttSubmitStatusDesc { get; set; }
        public string ErrorMessage { get; set; }
    }
}
