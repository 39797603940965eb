/*
 * Supplies attendance data: the list of attendance codes from the local database, and per-student
 * attendance fetched from and saved to the attendance service. GbAttendanceCodeList seeds the
 * local store with a single PRESENT code when nothing is stored yet, so later reads find at least
 * that entry. GetStudentAttendance appends its own PRESENT code to what the service returns and
 * sorts the list so that code comes last. The remaining methods pass requests straight to
 * AttendanceServiceProxy or to Core.AttendanceBL.
 */
using Dralevik.GradeBook.Entity.Attendance;
using Dralevik.GradeBook.ServiceAccess;
using Dralevik.GradeBook.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.UtilityBL
{
    public class AttendanceFacade : Dralevik.GradeBook.Utility.Contracts.IAttendance
    {
        /// <summary>
        /// GbAttendanceCodeList reassigns both fields on every call, so they carry no state between
        /// calls that a caller can rely on.
        /// </summary>
        private DataAccess.GradeBookDBBL gradeBookDBBL;
        private List<GBAttendanceCodeListResponse> gbAttendanceCodeListResponse;
        /// <summary>
        /// The method is marked async but awaits nothing, so it runs synchronously and returns a
        /// completed task.
        /// </summary>
        public async Task<List<GBAttendanceCodeListResponse>> GbAttendanceCodeList()
        {
            try
            {
                gradeBookDBBL = new DataAccess.GradeBookDBBL();
                gbAttendanceCodeListResponse = new List<GBAttendanceCodeListResponse>();

                var attendanceCodeList = gradeBookDBBL.GetAttendanceCode();

                // A null or empty result is treated as a store that has never been filled.
                if (attendanceCodeList != null && attendanceCodeList.Count > 0)
                {
                    gbAttendanceCodeListResponse = attendanceCodeList;
                }
                else
                {
                    // The seed entry has an empty code, null ids and the description PRESENT. It
                    // is saved through InsertAttendanceCode so the next call reads it back instead
                    // of seeding again.
                    GBAttendanceCodeListResponse presentCode = new GBAttendanceCodeListResponse()
                    {
                        APAttendancecodeID = null,
                        Attendancecode = "",
                        AttendancecodeDescription = "PRESENT",
                        AttendancecodeID = null

                    };
                    gbAttendanceCodeListResponse.Add(presentCode);
                    gradeBookDBBL.InsertAttendanceCode(gbAttendanceCodeListResponse);
                }

                return gbAttendanceCodeListResponse;
            }
            catch (Exception ex)
            {
                Helper.LogException(ex);
                gbAttendanceCodeListResponse = null;
            }

            // Reached only after an exception: null, so the caller does not take a failed read
            // for an empty list.
            return gbAttendanceCodeListResponse;
        }

        public async Task<StudentAttendanceInfoResponse> GetStudentAttendance(StudentAttendanceInfoModelRequest studentAttendanceInfoModelRequest)
        {
            AttendanceServiceProxy attendanceServiceProxy = new AttendanceServiceProxy();
            StudentAttendanceInfoResponse studentAttendanceInfoResponse = await attendanceServiceProxy.GetStudentAttendanceDetails(studentAttendanceInfoModelRequest);
            // Ensures a list exists, so that the added PRESENT code and the Max below have
            // something to work on.
            if (studentAttendanceInfoResponse.GbAttendanceCodesLst == null)
            {
                studentAttendanceInfoResponse.GbAttendanceCodesLst = new List<AttendanceCodes>();
            }
            // The PRESENT code gets id 0 and a sort order one past the highest returned. For
            // example, sort orders 1, 2 and 5 give it 6, so it sorts last; an empty list gives it
            // 1.
            AttendanceCodes attendanceCode = new AttendanceCodes()
            {
                Attendancecode = null,
                AttendancecodeDescription = "PRESENT",
                AttendancecodeID = 0,
                AttendanceColorCode = "#98E2B0",
                SortOrder = (studentAttendanceInfoResponse.GbAttendanceCodesLst.Count == 0) ? 1 : (studentAttendanceInfoResponse.GbAttendanceCodesLst.Max(x => x.SortOrder) + 1)
            };
            studentAttendanceInfoResponse.GbAttendanceCodesLst.Add(attendanceCode);
            studentAttendanceInfoResponse.GbAttendanceCodesLst = studentAttendanceInfoResponse.GbAttendanceCodesLst.OrderBy(x => x.SortOrder).ToList();
            return studentAttendanceInfoResponse;
        }

        public async Task<SubmitAttendanceCodeResponse> InsertOrUpdateStudentAttendance(InsertOrUpdateStudentsAttendanceModelRequest insertOrUpdateStudentsAttendanceModelRequest)
        {
            AttendanceServiceProxy attendanceServiceProxy = new AttendanceServiceProxy();
            return await attendanceServiceProxy.InsertOrUpdateStudentAttendance(insertOrUpdateStudentsAttendanceModelRequest);
        }

        public async Task<bool> SubmitAttendanceStatus(SubmitAttendanceStatusModelRequest submitAttendanceStatusModelRequest)
        {
            AttendanceServiceProxy attendanceServiceProxy = new AttendanceServiceProxy();
            return await attendanceServiceProxy.SubmitAttendance(submitAttendanceStatusModelRequest);
        }

        public string GetAttendanceButtonText(string attendanceSubmitStatus, out bool isAttendanceFilled)
        {
            Core.AttendanceBL attendanceBl = new Core.AttendanceBL();
            return attendanceBl.GetAttendanceButtonText(attendanceSubmitStatus, out isAttendanceFilled);
        }
    }
}
