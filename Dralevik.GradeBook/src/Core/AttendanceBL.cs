using System;

namespace Dralevik.GradeBook.Core
{
    /// <summary>
    /// Rules for a day's attendance submit status.
    /// </summary>
    public class AttendanceBL
    {
        /// <summary>
        /// Status "S": submitted.
        /// </summary>
        private const string SubmittedStatus = "S";
        /// <summary>
        /// Status "M": changed after it was submitted.
        /// </summary>
        private const string ModifiedStatus = "M";

        /// <summary>
        /// Maps the status to the button the attendance screen shows: a submitted day can be
        /// un-submitted, a day changed since its submit re-submitted, any other day submitted.
        /// isAttendanceFilled is true once the day was submitted.
        /// </summary>
        public string GetAttendanceButtonText(string attendanceSubmitStatus, out bool isAttendanceFilled)
        {
            bool submitted = string.Equals(attendanceSubmitStatus, SubmittedStatus, StringComparison.OrdinalIgnoreCase);
            bool modified = string.Equals(attendanceSubmitStatus, ModifiedStatus, StringComparison.OrdinalIgnoreCase);
            isAttendanceFilled = submitted || modified;
            return submitted ? "Un-Submit" : modified ? "Re-Submit" : "Submit";
        }
    }
}
