/*
 * Attendance services: loading student attendance, the attendance code list, saving students'
 * codes and submitting the attendance status.
 */
using Dralevik.GradeBook.Entity.Attendance;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.Contracts
{
    public interface IAttendance
    {
        Task<StudentAttendanceInfoResponse> GetStudentAttendance(StudentAttendanceInfoModelRequest studentAttendanceInfoModelRequest);
        Task<List<GBAttendanceCodeListResponse>> GbAttendanceCodeList();
        Task<SubmitAttendanceCodeResponse> InsertOrUpdateStudentAttendance(InsertOrUpdateStudentsAttendanceModelRequest insertOrUpdateStudentsAttendanceModelRequest);
        Task<bool> SubmitAttendanceStatus(SubmitAttendanceStatusModelRequest submitAttendanceStatusModelRequest);
        /// <summary>
        /// Synchronous; maps a submit status string to the button's text and reports through
        /// isAttendanceFilled whether attendance counts as filled.
        /// </summary>
        string GetAttendanceButtonText(string attendanceSubmitStatus, out bool isAttendanceFilled);
    }
}
