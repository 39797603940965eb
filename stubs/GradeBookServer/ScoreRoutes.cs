// Stand-in for the school's gradebook service: the Score routes (score symbols, quick notes,
// annotations and the batch score save).
using System.Globalization;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Score;

namespace GradeBookServer
{
    /// <summary>
    /// POST /api/Score/{method}.
    /// </summary>
    internal static class ScoreRoutes
    {
        internal static void Map(WebApplication app, SchoolStore store)
        {
            app.Route<object>(store, "Score", "GetGBScoreSymbolList", (session, body) => new GradeSymbolResponse { AddScoreSymbols = store.ScoreSymbols });
            app.Route<object>(store, "Score", "GBQuickNoteServicesList", (session, body) => GBQuickNoteServicesList(store, session));
            app.Route<UpdateQuickNoteRequest>(store, "Score", "UpdateQuickNote", (session, body) => UpdateQuickNote(store, session, body));
            app.Route<StudentsAssignmentScoreRequest>(store, "Score", "BatchStudentScoreUpdate", (session, body) => BatchStudentScoreUpdate(store, session, body));
        }

        /// <summary>
        /// The school's quick notes and the staff member's own, with how often each is in use.
        /// </summary>
        private static QuickNoteListResponse GBQuickNoteServicesList(SchoolStore store, Session session)
        {
            int yearId = store.Schools.First(x => x.SchoolCode == session.SchoolCode).YearId;
            List<QuickNoteList> notes = store.QuickNotes.Where(x => !x.DeleteStatus && (x.GlobalQuickNote || x.CreatorID == session.StaffId)).OrderBy(x => x.Code).ToList();
            return new QuickNoteListResponse
            {
                Annotations = notes.Select((x, i) => new QuickNoteList
                {
                    RowNumber = i + 1, NoteID = x.NoteID, Code = x.Code, Note = x.Note, CreatorID = x.CreatorID, YearID = yearId, GlobalQuickNote = x.GlobalQuickNote,
                    IsDeletable = x.CreatorID == session.StaffId ? 1 : 0, ConcatNote = x.Code + " - " + x.Note, Counts = store.Scores.Count(y => y.NoteID == x.NoteID)
                }).ToList()
            };
        }

        /// <summary>
        /// Sets a student's annotation on a column: a quick note by id, a free-form note (code
        /// ">>"), or none (no code, no note); false when the column is locked or unknown.
        /// </summary>
        private static bool UpdateQuickNote(SchoolStore store, Session session, UpdateQuickNoteRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentId && x.SectionID == request.SectionID);
            QuickNoteList quickNote = store.QuickNotes.FirstOrDefault(x => x.NoteID == request.Noteid);
            if (section == null || assignment == null || !section.Students.Any(x => x.StudentID == request.StudentId) || Locked(store, assignment) || (request.Noteid > 0 && quickNote == null))
            {
                return false;
            }
            ScoreRow row = Row(store, request.StudentId, assignment.AssignmentID);
            bool none = string.IsNullOrEmpty(request.Note) && quickNote == null;
            row.NoteID = quickNote?.NoteID;
            row.NoteCode = none ? null : quickNote?.Code ?? request.Code;
            row.Note = none ? null : quickNote?.Note ?? request.Note;
            Tidy(store, row);
            return true;
        }

        /// <summary>
        /// Saves the entered scores of a column at once: a number from 0 to 1000, a score symbol
        /// (by id or code) or a blank to clear; nothing is saved when one entry is refused.
        /// </summary>
        private static ErrorMessageModel BatchStudentScoreUpdate(SchoolStore store, Session session, StudentsAssignmentScoreRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentID && x.SectionID == request.SectionID);
            if (section == null || assignment == null || Locked(store, assignment))
            {
                return new ErrorMessageModel { ErrorMessage = section == null || assignment == null ? "The column was not found." : "The column is locked; its scores cannot change." };
            }
            var entries = new List<(int StudentID, decimal? Score, int? SymbolID)>();
            foreach (StudentScoreDetails entry in request.StudentsScoreEntries ?? new List<StudentScoreDetails>())
            {
                bool numeric = decimal.TryParse(entry.Score, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal score);
                string code = string.IsNullOrWhiteSpace(entry.Symbol) ? entry.Score : entry.Symbol;
                ScoreSymbol symbol = numeric ? null : store.ScoreSymbols.FirstOrDefault(x => x.SymbolID == entry.SymbolID || string.Equals(x.SymbolCode, code?.Trim(), StringComparison.OrdinalIgnoreCase));
                bool blank = !numeric && string.IsNullOrWhiteSpace(code) && entry.SymbolID == null;
                if (!section.Students.Any(x => x.StudentID == entry.StudentID))
                {
                    return new ErrorMessageModel { ErrorMessage = "Student " + entry.StudentID + " is not in this gradebook." };
                }
                if (numeric ? score < 0 || score > 1000 || (store.ScoreExceedWarn == 2 && score > assignment.PossiblePoints) : !blank && symbol == null)
                {
                    return new ErrorMessageModel { ErrorMessage = "'" + (entry.Score ?? entry.Symbol) + "' is not a valid score for " + store.StudentOf(entry.StudentID).FirstName + "." };
                }
                entries.Add((entry.StudentID, numeric ? score : null, symbol?.SymbolID));
            }
            foreach (var entry in entries)
            {
                ScoreRow row = Row(store, entry.StudentID, assignment.AssignmentID);
                row.Score = entry.Score;
                row.SymbolID = entry.SymbolID;
                Tidy(store, row);
            }
            return new ErrorMessageModel();
        }

        private static bool Locked(SchoolStore store, Assignment assignment) => assignment.ColumnLock || store.PeriodOf(assignment.MarkingPeriodID).LockStatus;

        /// <summary>
        /// The student's row in the column, added when there is none.
        /// </summary>
        private static ScoreRow Row(SchoolStore store, int studentId, int assignmentId)
        {
            ScoreRow row = store.ScoreOf(studentId, assignmentId);
            if (row == null)
            {
                row = new ScoreRow { StudentID = studentId, AssignmentID = assignmentId };
                store.Scores.Add(row);
            }
            return row;
        }

        /// <summary>
        /// Drops a row left with no score, symbol or annotation.
        /// </summary>
        private static void Tidy(SchoolStore store, ScoreRow row)
        {
            if (row.Score == null && row.SymbolID == null && row.Note == null)
            {
                store.Scores.Remove(row);
            }
        }
    }
}
