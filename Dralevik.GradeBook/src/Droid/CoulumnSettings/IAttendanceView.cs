/*
 * Receives a student attendance list with the text for its submit button, a load error, or a
 * submit result.
 */
using Dralevik.GradeBook.Entity.Attendance;

namespace Dralevik.GradeBook.Droid.CoulumnSettings
{
    interface IAttendanceView
    {
        void StudentAttendanceDetails(StudentAttendanceInfoResponse response, string submitBtnText);
        void OnErrorLoadingStudentsAttendance(string errorMsg);
        void Submitted(bool isSubmitted);
    }
}
