// Stand-in for the school's gradebook service: the school's data, held in memory, and the sums the
// routes share (rosters, marking periods, averages, grades, column statistics).
using System.Text.Json;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.Score;

namespace GradeBookServer
{
    /// <summary>
    /// The whole school as loaded from school.json (or the --data file), plus the sessions. Routes
    /// change it in memory only.
    /// </summary>
    public class SchoolStore
    {
        /// <summary>How withdrawn students are shown: "R" red or "G" grey.</summary>
        public string WithdrawnColorCode { get; set; }
        /// <summary>A score over the possible points: 0 accepted, 1 warned, 2 refused.</summary>
        public int ScoreExceedWarn { get; set; }
        public int NumberOfDecimalPlaces { get; set; }
        public ColumnSpecification ColumnSettings { get; set; }
        public List<School> Schools { get; set; } = new();
        public List<Staff> Staff { get; set; } = new();
        public List<Section> Sections { get; set; } = new();
        public List<Student> Students { get; set; } = new();
        public List<Period> MarkingPeriods { get; set; } = new();
        public List<Category> Categories { get; set; } = new();
        public List<Assignment> Assignments { get; set; } = new();
        public List<ScoreRow> Scores { get; set; } = new();
        public List<GradeSymbol> GradeSymbols { get; set; } = new();
        public List<ScoreSymbol> ScoreSymbols { get; set; } = new();
        public List<QuickNoteList> QuickNotes { get; set; } = new();
        public List<AttendanceCode> AttendanceCodes { get; set; } = new();
        public List<AttendanceRecord> Attendance { get; set; } = new();
        public List<AttendanceDay> AttendanceDays { get; set; } = new();
        public List<PeriodStatus> PeriodStatuses { get; set; } = new();
        public List<GradeOverride> Overrides { get; set; } = new();
        public HealthTemplate Health { get; set; }
        public List<HealthAnswer> HealthAnswers { get; set; } = new();
        public List<Session> Sessions { get; set; } = new();

        /// <summary>
        /// Reads the store from a JSON file (property names as declared).
        /// </summary>
        public static SchoolStore Load(string path)
        {
            return JsonSerializer.Deserialize<SchoolStore>(File.ReadAllText(path), GradeBookService.Json);
        }

        /// <summary>
        /// Adds a session for a staff member, as a signed-in user would hold, and returns it.
        /// </summary>
        public Session AddSession(int staffId, DateTime expiresUtc)
        {
            lock (this)
            {
                Session session = new Session { Token = Guid.NewGuid().ToString("N"), StaffId = staffId, SchoolCode = Staff.First(x => x.StaffId == staffId).SchoolCode, Expires = expiresUtc };
                Sessions.Add(session);
                return session;
            }
        }

        /// <summary>
        /// The session holding this token, or null when none does or it has expired.
        /// </summary>
        internal Session FindSession(string token)
        {
            return Sessions.FirstOrDefault(x => x.Token == token && x.Expires > DateTime.UtcNow);
        }

        internal Staff StaffOf(Session session) => Staff.First(x => x.StaffId == session.StaffId);

        internal Section SectionOf(Session session, int sectionId) => Sections.FirstOrDefault(x => x.SectionID == sectionId && x.StaffIds.Contains(session.StaffId));

        internal Student StudentOf(int studentId) => Students.First(x => x.StudentID == studentId);

        /// <summary>
        /// The section's students by last and first name; withdrawn ones only when asked for.
        /// </summary>
        internal List<(Enrolment Enrolment, Student Student)> Roster(Section section, bool includeWithdrawn)
        {
            return section.Students.Where(x => includeWithdrawn || !x.IsWithdrawn).Select(x => (x, StudentOf(x.StudentID)))
                .OrderBy(x => x.Item2.LastName).ThenBy(x => x.Item2.FirstName).ToList();
        }

        internal Period PeriodOf(int markingPeriodId) => MarkingPeriods.FirstOrDefault(x => x.MarkingPeriodID == markingPeriodId);

        /// <summary>
        /// The marking period holding the day, else the last one begun before it, else the first.
        /// </summary>
        internal Period CurrentPeriod(DateTime day)
        {
            return MarkingPeriods.FirstOrDefault(x => x.StartDate <= day && day <= x.EndDate)
                ?? MarkingPeriods.Where(x => x.StartDate <= day).OrderBy(x => x.StartDate).LastOrDefault()
                ?? MarkingPeriods.OrderBy(x => x.StartDate).First();
        }

        /// <summary>
        /// The staff member's chosen marking period (teacher setting STMP), else the current one.
        /// </summary>
        internal Period ChosenPeriod(Staff staff)
        {
            return staff.Preferences.TryGetValue("STMP", out string value) && int.TryParse(value, out int id) && PeriodOf(id) != null ? PeriodOf(id) : CurrentPeriod(DateTime.Today);
        }

        /// <summary>
        /// The submission state of a section's marking period: "not submitted" when none is held,
        /// then kept when add is set.
        /// </summary>
        internal PeriodStatus StatusOf(int sectionId, int markingPeriodId, bool add = false)
        {
            PeriodStatus status = PeriodStatuses.FirstOrDefault(x => x.SectionID == sectionId && x.MarkingPeriodID == markingPeriodId);
            if (status == null)
            {
                status = new PeriodStatus { SectionID = sectionId, MarkingPeriodID = markingPeriodId };
                if (add)
                {
                    PeriodStatuses.Add(status);
                }
            }
            return status;
        }

        /// <summary>
        /// A section's attendance submission for a day: "N" (not submitted) when none is held, then
        /// kept when add is set; "S" submitted, "M" changed since.
        /// </summary>
        internal AttendanceDay DayOf(int sectionId, string date, bool add = false)
        {
            AttendanceDay day = AttendanceDays.FirstOrDefault(x => x.SectionID == sectionId && x.Date == date);
            if (day == null)
            {
                day = new AttendanceDay { SectionID = sectionId, Date = date, Status = "N" };
                if (add)
                {
                    AttendanceDays.Add(day);
                }
            }
            return day;
        }

        /// <summary>
        /// A date sent as yyyy-MM-dd or MM/dd/yyyy, or null when it is neither.
        /// </summary>
        internal static DateTime? ParseDate(string text)
        {
            return DateTime.TryParseExact(text?.Trim(), new[] { "yyyy-MM-dd", "MM/dd/yyyy", "M/d/yyyy" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime date) ? date : null;
        }

        internal static string StatusText(int status) => status == 1 ? "Submitted" : status == 2 ? "Received" : "Not Submitted";

        internal ScoreRow ScoreOf(int studentId, int assignmentId) => Scores.FirstOrDefault(x => x.StudentID == studentId && x.AssignmentID == assignmentId);

        /// <summary>
        /// Points earned on a column: the number, or a symbol's percent value of the possible
        /// points; null when there is no score or the symbol does not count ("*").
        /// </summary>
        internal decimal? Points(ScoreRow row, Assignment assignment)
        {
            if (row?.Score != null)
            {
                return row.Score;
            }
            ScoreSymbol symbol = ScoreSymbols.FirstOrDefault(x => x.SymbolID == row?.SymbolID);
            return symbol != null && decimal.TryParse(symbol.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal percent)
                ? assignment.PossiblePoints * percent / 100 : null;
        }

        /// <summary>
        /// A student's marking-period average in percent over the columns that count in the
        /// average, each weighted by its column weight when the section uses weights.
        /// </summary>
        internal decimal? Average(Section section, int markingPeriodId, int studentId)
        {
            decimal earned = 0, possible = 0;
            foreach (Assignment assignment in Assignments.Where(x => x.SectionID == section.SectionID && x.MarkingPeriodID == markingPeriodId && x.CountInAverage))
            {
                decimal? points = Points(ScoreOf(studentId, assignment.AssignmentID), assignment);
                decimal weight = section.ColumnWeight == "Y" ? assignment.Weight : 1;
                if (points != null)
                {
                    earned += points.Value * weight;
                    possible += assignment.PossiblePoints * weight;
                }
            }
            return possible > 0 ? Math.Round(earned / possible * 100, 2) : null;
        }

        /// <summary>
        /// The letter grade whose lower bound the average reaches.
        /// </summary>
        internal string GradeFor(decimal? average)
        {
            return average == null ? null : GradeSymbols.Where(x => !x.IsNumberGrade && average >= x.MinPercent).OrderByDescending(x => x.MinPercent).Select(x => x.Symbol).FirstOrDefault();
        }

        /// <summary>
        /// A student's average and grades for a marking period, the override in force in place of
        /// the computed grade.
        /// </summary>
        internal StudentAverageAndGradeModel AverageAndGrade(Section section, Period period, Enrolment enrolment, Student student)
        {
            decimal? average = Average(section, period.MarkingPeriodID, student.StudentID);
            GradeOverride manual = Overrides.FirstOrDefault(x => x.SectionID == section.SectionID && x.MarkingPeriodID == period.MarkingPeriodID && x.StudentID == student.StudentID);
            string autoGrade = GradeFor(average);
            return new StudentAverageAndGradeModel
            {
                StudentID = student.StudentID,
                Overrided = manual != null,
                AutoAverage = average,
                AutoGrade = autoGrade,
                ManualGrade = manual?.ManualGrade,
                Grade = manual?.ManualGrade ?? autoGrade,
                MarkingPeriodID = period.MarkingPeriodID,
                CharName25 = period.CharName25,
                MarkingperiodType = period.MarkingperiodType,
                DeleteStatus = enrolment.Status,
                StudentName = student.LastName + ", " + student.FirstName,
                Photo = student.Photo,
                LastName = student.LastName,
                FirstName = student.FirstName
            };
        }

        /// <summary>
        /// Statistics of a column's numeric scores for the students shown; values null when none.
        /// </summary>
        internal ColumnStatistics Statistics(Section section, Assignment assignment)
        {
            List<double> scores = Roster(section, section.IncludeWithdrawn)
                .Select(x => ScoreOf(x.Student.StudentID, assignment.AssignmentID)?.Score).Where(x => x != null).Select(x => (double)x.Value).OrderBy(x => x).ToList();
            ColumnStatistics stats = new ColumnStatistics { AssignmentID = assignment.AssignmentID, StudentCount = scores.Count };
            if (scores.Count > 0)
            {
                double mean = scores.Average(), variance = scores.Sum(x => (x - mean) * (x - mean)) / scores.Count;
                stats.Mean = Math.Round(mean, 2);
                stats.Median = Math.Round(Quantile(scores, 0.5), 2);
                stats.HighScore = scores[^1];
                stats.LowScore = scores[0];
                stats.Range = scores[^1] - scores[0];
                stats.Variance = Math.Round(variance, 2);
                stats.StandardDeviation = Math.Round(Math.Sqrt(variance), 2);
                stats.BottomQuartile = Math.Round(Quantile(scores, 0.25), 2);
                stats.TopQuartile = Math.Round(Quantile(scores, 0.75), 2);
                stats.InterQuartile = Math.Round(Quantile(scores, 0.75) - Quantile(scores, 0.25), 2);
            }
            return stats;
        }

        /// <summary>
        /// The q-th quantile of sorted values, interpolated between neighbours.
        /// </summary>
        private static double Quantile(List<double> sorted, double q)
        {
            double position = (sorted.Count - 1) * q;
            int below = (int)Math.Floor(position);
            int above = Math.Min(below + 1, sorted.Count - 1);
            return sorted[below] + (sorted[above] - sorted[below]) * (position - below);
        }
    }

    /// <summary>A signed-in user's token; valid until Expires (UTC).</summary>
    public class Session
    {
        public string Token { get; set; }
        public int StaffId { get; set; }
        public string SchoolCode { get; set; }
        public DateTime Expires { get; set; }
    }

    public class School
    {
        public int SchoolId { get; set; }
        public string SchoolCode { get; set; }
        public string SchoolName { get; set; }
        public int YearId { get; set; }
        public string YearName { get; set; }
        public string SchoolLink { get; set; }
        public string InstallationName { get; set; }
    }

    /// <summary>A staff member; Password is held as the app sends it.</summary>
    public class Staff
    {
        public int StaffId { get; set; }
        public string SchoolCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Guid { get; set; }
        public byte[] Photo { get; set; }
        public Dictionary<string, string> Preferences { get; set; } = new();
    }

    /// <summary>A gradebook; Specifications holds section settings by code (SDS: include withdrawn).</summary>
    public class Section
    {
        public int SectionID { get; set; }
        public string SectionDescription { get; set; }
        public string Course { get; set; }
        public List<int> StaffIds { get; set; } = new();
        public int SortOrder { get; set; }
        public string SectionType { get; set; }
        public string ColumnWeight { get; set; }
        public Dictionary<string, string> Specifications { get; set; } = new();
        public List<Enrolment> Students { get; set; } = new();

        internal bool IncludeWithdrawn => Specifications.TryGetValue("SDS", out string value) && value == "Y";
    }

    /// <summary>A student in a section; Status "W", "D" or "I" marks a withdrawn one.</summary>
    public class Enrolment
    {
        public int StudentID { get; set; }
        public string Status { get; set; }

        internal bool IsWithdrawn => !string.IsNullOrEmpty(Status);
    }

    public class Student
    {
        public int StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public byte[] Photo { get; set; }
        public List<Field> AlertFields { get; set; } = new();
        public List<Field> Demographics { get; set; } = new();
        public List<Relation> Relations { get; set; } = new();
    }

    public class Field
    {
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public string FieldValue { get; set; }
    }

    public class Relation
    {
        public string Name { get; set; }
        public bool PrimaryContact { get; set; }
        public List<Field> Fields { get; set; } = new();
    }

    public class Period
    {
        public int MarkingPeriodID { get; set; }
        public int ApMarkingperiodID { get; set; }
        public string CharName25 { get; set; }
        public string CharName5 { get; set; }
        public string CharName3 { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string MarkingperiodType { get; set; }
        public bool IsMPLinkedWithRC { get; set; }
        /// <summary>Locked by the office: nothing in the period can change.</summary>
        public bool LockStatus { get; set; }
    }

    /// <summary>An assignment category of a course.</summary>
    public class Category
    {
        public int CategoryID { get; set; }
        public string Course { get; set; }
        public string Name { get; set; }
        public decimal Weight { get; set; }
        public string Color { get; set; }
    }

    /// <summary>A gradebook column.</summary>
    public class Assignment
    {
        public int AssignmentID { get; set; }
        public int SectionID { get; set; }
        public int MarkingPeriodID { get; set; }
        public int CategoryID { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public DateTime AssignmentDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal PossiblePoints { get; set; }
        public decimal Weight { get; set; }
        public bool PublicAssignment { get; set; }
        public bool CountInAverage { get; set; }
        public bool ColumnLock { get; set; }
        public bool AddToPortal { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>A student's entry in a column: a number or a score symbol, and an annotation.</summary>
    public class ScoreRow
    {
        public int StudentID { get; set; }
        public int AssignmentID { get; set; }
        public decimal? Score { get; set; }
        public int? SymbolID { get; set; }
        public int? NoteID { get; set; }
        public string NoteCode { get; set; }
        public string Note { get; set; }
    }

    /// <summary>A grade symbol with the lowest average in percent that earns it.</summary>
    public class GradeSymbol
    {
        public int GradeTableID { get; set; }
        public int APGradeTableID { get; set; }
        public string Symbol { get; set; }
        public decimal MinPercent { get; set; }
        public decimal? QualityPoint { get; set; }
        public bool IsNumberGrade { get; set; }
    }

    /// <summary>An attendance code; Counts is "A" for an absence, "T" for a tardy.</summary>
    public class AttendanceCode
    {
        public int AttendancecodeID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public int SortOrder { get; set; }
        public string Counts { get; set; }
    }

    /// <summary>A student's attendance code on a day (yyyy-MM-dd) in a section.</summary>
    public class AttendanceRecord
    {
        public int SectionID { get; set; }
        public int StudentID { get; set; }
        public string Date { get; set; }
        public string Code { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>A section's attendance submission for a day.</summary>
    public class AttendanceDay
    {
        public int SectionID { get; set; }
        public string Date { get; set; }
        public string Status { get; set; }
        public DateTime? SubmittedOn { get; set; }
    }

    /// <summary>A section's marking-period submission: 0 not submitted, 1 submitted, 2 received.</summary>
    public class PeriodStatus
    {
        public int SectionID { get; set; }
        public int MarkingPeriodID { get; set; }
        public int IntMPStatus { get; set; }
        public DateTime? SubmittedDate { get; set; }
        public DateTime? ReceivedDate { get; set; }
    }

    public class GradeOverride
    {
        public int SectionID { get; set; }
        public int MarkingPeriodID { get; set; }
        public int StudentID { get; set; }
        public string ManualGrade { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>The health questionnaire every staff member answers.</summary>
    public class HealthTemplate
    {
        public string Heading { get; set; }
        public string Guidelines { get; set; }
        public string PositiveAnswerInstructions { get; set; }
        public List<HqSectionModel> Sections { get; set; } = new();
    }

    public class HealthAnswer
    {
        public int StaffId { get; set; }
        public int QuestionId { get; set; }
        public bool IsSelected { get; set; }
        public DateTime SavedOn { get; set; }
    }
}
