// Stand-in for the school's gradebook service: the Attendance routes (a section's attendance for a
// day, setting a student's code, submitting the day).
using Dralevik.GradeBook.Entity.Attendance;

namespace GradeBookServer
{
    /// <summary>
    /// POST /api/Attendance/{method}. A day's status is "N" not submitted, "S" submitted or "M"
    /// changed since it was submitted.
    /// </summary>
    internal static class AttendanceRoutes
    {
        internal static void Map(WebApplication app, SchoolStore store)
        {
            app.Route<StudentAttendanceInfoModelRequest>(store, "Attendance", "GetStudentAttendanceDetails", (session, body) => GetStudentAttendanceDetails(store, session, body));
            app.Route<InsertOrUpdateStudentsAttendanceModelRequest>(store, "Attendance", "InsertOrUpdateStudentAttendance", (session, body) => InsertOrUpdateStudentAttendance(store, session, body));
            app.Route<SubmitAttendanceStatusModelRequest>(store, "Attendance", "SubmitAttendance", (session, body) => SubmitAttendance(store, session, body));
        }

        /// <summary>
        /// The section's students with their codes for the day, the school's codes, the class's
        /// absent and tardy totals and the day's submission status.
        /// </summary>
        private static StudentAttendanceInfoResponse GetStudentAttendanceDetails(SchoolStore store, Session session, StudentAttendanceInfoModelRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            string day = SchoolStore.ParseDate(request.AttDate)?.ToString("yyyy-MM-dd");
            if (section == null || day == null)
            {
                return new StudentAttendanceInfoResponse { ErrorMessage = section == null ? "The gradebook was not found." : "The attendance date is not valid." };
            }
            AttendanceDay status = store.DayOf(section.SectionID, day);
            (int absent, int tardy) = Totals(store, section, day);
            return new StudentAttendanceInfoResponse
            {
                StudentAttLst = store.Roster(section, request.IncludeWithdrawn).Select(x =>
                {
                    AttendanceCode code = CodeOf(store, store.Attendance.FirstOrDefault(y => y.SectionID == section.SectionID && y.StudentID == x.Student.StudentID && y.Date == day)?.Code);
                    return new StudentAttendance
                    {
                        StudentID = x.Student.StudentID, FirstName = x.Student.FirstName, LastName = x.Student.LastName,
                        AttCode = code?.Code, AttCodeDescription = code?.Description ?? "PRESENT", AttCodeID = code?.AttendancecodeID ?? 0,
                        AttendanceColorCode = code?.Color ?? "#98E2B0", WithdrawnStatus = x.Enrolment.Status
                    };
                }).ToList(),
                GbAttendanceCodesLst = store.AttendanceCodes.OrderBy(x => x.SortOrder)
                    .Select(x => new AttendanceCodes { Attendancecode = x.Code, AttendancecodeDescription = x.Description, AttendancecodeID = x.AttendancecodeID, AttendanceColorCode = x.Color, SortOrder = x.SortOrder }).ToList(),
                ClassAbsTotalCount = absent,
                ClassTarTotalCount = tardy,
                WithdrawnStudentsCount = section.Students.Count(x => x.IsWithdrawn),
                WithdrawnColorCode = store.WithdrawnColorCode,
                AttSubmitStatus = status.Status,
                AttSubmitStatusDesc = status.Status == "S" ? "Submitted on " + Stamp(status) : status.Status == "M" ? "Changed since it was submitted on " + Stamp(status) + "; please re-submit" : "Not submitted"
            };
        }

        /// <summary>
        /// Sets (or, with no code, clears) a student's code for the day and answers the new
        /// totals; null when the section, student, date or code is unknown. The day's status stays
        /// as it is ("changed since submitted" is the office's, shipped in school.json).
        /// </summary>
        private static SubmitAttendanceCodeResponse InsertOrUpdateStudentAttendance(SchoolStore store, Session session, InsertOrUpdateStudentsAttendanceModelRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            string day = SchoolStore.ParseDate(request.AttendanceDate)?.ToString("yyyy-MM-dd");
            AttendanceCode code = CodeOf(store, request.AttendanceCode);
            if (section == null || day == null || !section.Students.Any(x => x.StudentID == request.StudentId) || (!string.IsNullOrEmpty(request.AttendanceCode) && code == null))
            {
                return null;
            }
            store.Attendance.RemoveAll(x => x.SectionID == section.SectionID && x.StudentID == request.StudentId && x.Date == day);
            if (code != null)
            {
                store.Attendance.Add(new AttendanceRecord { SectionID = section.SectionID, StudentID = request.StudentId, Date = day, Code = code.Code, Remarks = request.Remarks });
            }
            (int absent, int tardy) = Totals(store, section, day);
            return new SubmitAttendanceCodeResponse { absentTotalCount = absent, tardyTotalCount = tardy };
        }

        /// <summary>
        /// Submits the day, or un-submits it when it stands submitted; a changed day is submitted
        /// again.
        /// </summary>
        private static bool SubmitAttendance(SchoolStore store, Session session, SubmitAttendanceStatusModelRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            string day = SchoolStore.ParseDate(request.AttDate)?.ToString("yyyy-MM-dd");
            if (section == null || day == null)
            {
                return false;
            }
            AttendanceDay status = store.DayOf(section.SectionID, day, true);
            status.Status = status.Status == "S" ? "N" : "S";
            status.SubmittedOn = status.Status == "S" ? DateTime.Now : null;
            return true;
        }

        private static AttendanceCode CodeOf(SchoolStore store, string code) => store.AttendanceCodes.FirstOrDefault(x => string.Equals(x.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The class's absences and tardies on the day, counted from its records.
        /// </summary>
        private static (int Absent, int Tardy) Totals(SchoolStore store, Section section, string day)
        {
            List<string> counts = store.Attendance.Where(x => x.SectionID == section.SectionID && x.Date == day).Select(x => CodeOf(store, x.Code)?.Counts).ToList();
            return (counts.Count(x => x == "A"), counts.Count(x => x == "T"));
        }

        private static string Stamp(AttendanceDay day) => day.SubmittedOn?.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);
    }
}
