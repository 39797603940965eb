/*
 * Sends the attendance calls as POSTs to api/Attendance/{method name} through PostAsync. Each
 * request model is serialized as the whole JSON body rather than wrapped in a named field.
 */
using Dralevik.GradeBook.Entity.Attendance;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Attendance calls of the gradebook service (route area "Attendance").
    /// </summary>
    public class AttendanceServiceProxy : ServiceProxyBase
    {
        public Task<StudentAttendanceInfoResponse> GetStudentAttendanceDetails(StudentAttendanceInfoModelRequest studentAttendanceInfoModelRequest)
        {
            return PostAsync<StudentAttendanceInfoResponse>(studentAttendanceInfoModelRequest);
        }

        public Task<SubmitAttendanceCodeResponse> InsertOrUpdateStudentAttendance(InsertOrUpdateStudentsAttendanceModelRequest insertOrUpdateStudentsAttendanceModelRequest)
        {
            return PostAsync<SubmitAttendanceCodeResponse>(insertOrUpdateStudentsAttendanceModelRequest);
        }

        public Task<bool> SubmitAttendance(SubmitAttendanceStatusModelRequest submitAttendanceStatusModelRequest)
        {
            // The result is a plain bool read from the answer's JSON, with no response model
            // around it.
            return PostAsync<bool>(submitAttendanceStatusModelRequest);
        }
    }
}
