// Stand-in for the school's gradebook service: the GradeBook routes (gradebooks, columns with their
// statistics, categories, teacher and section settings, marking-period submission, averages and
// grade overrides).
using System.Globalization;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;

namespace GradeBookServer
{
    /// <summary>
    /// POST /api/GradeBook/{method}.
    /// </summary>
    internal static class GradeBookRoutes
    {
        private const string NoGradebook = "The gradebook was not found.";
        private const string NoPeriod = "The marking period was not found.";

        internal static void Map(WebApplication app, SchoolStore store)
        {
            app.Route<AllGradebooksBody>(store, "GradeBook", "AllGradebooks", (session, body) => AllGradebooks(store, session, body));
            app.Route<AllColumnRequest>(store, "GradeBook", "GBAllColumnDetails", (session, body) => GBAllColumnDetails(store, session, body));
            app.Route<IndividualColumnRequest>(store, "GradeBook", "GBIndividualColumnDetails", (session, body) => GBIndividualColumnDetails(store, session, body));
            app.Route<List<UpdateMarkingPeriodRequest>>(store, "GradeBook", "UpdateTeacherSettings", (session, body) => UpdateTeacherSettings(store, session, body));
            app.Route<AssignmentModelRequest>(store, "GradeBook", "InsertAssignment", (session, body) => InsertAssignment(store, session, body));
            app.Route<UpdateAssignmentModelRequest>(store, "GradeBook", "UpdateAssignment", (session, body) => UpdateAssignment(store, session, body));
            app.Route<DeleteAssignmentModelRequest>(store, "GradeBook", "DeleteAssignment", (session, body) => DeleteAssignment(store, session, body));
            app.Route<AssignmentCategoryRequest>(store, "GradeBook", "GetCategoryList", (session, body) => GetCategoryList(store, session, body));
            app.Route<GBUpdateAssignmentHeaderModelRequest>(store, "GradeBook", "GBUpdateAssignmentHeaderToggles", (session, body) => GBUpdateAssignmentHeaderToggles(store, session, body));
            app.Route<SectionBody>(store, "GradeBook", "UpdateSectionSettings", (session, body) => UpdateSectionSettings(store, session, body));
            app.Route<SectionBody>(store, "GradeBook", "GetMarkingPeriodStatus", (session, body) => store.SectionOf(session, body.sectionID) is Section section
                ? PeriodStatuses(store, section) : new MarkingPeriodStatusResponse { ErrorMessage = NoGradebook });
            app.Route<SectionBody>(store, "GradeBook", "SubmitMarkingPeriodStatus", (session, body) => SubmitMarkingPeriodStatus(store, session, body));
            app.Route<SectionBody>(store, "GradeBook", "GetStudentAveragesAndGrades", (session, body) => GetStudentAveragesAndGrades(store, session, body));
            app.Route<OverrideMPGradeRequest>(store, "GradeBook", "UpdateOverriddenMPGrade", (session, body) => UpdateOverriddenMPGrade(store, session, body));
        }

        /// <summary>
        /// The staff member's sections with the column count and latest column of the marking
        /// period (the one asked for, else the staff member's chosen one) and the day's attendance
        /// status, with every marking period.
        /// </summary>
        private static GradeBookDetailResponse AllGradebooks(SchoolStore store, Session session, AllGradebooksBody body)
        {
            Period period = store.PeriodOf(body.markingPeriodID) ?? store.ChosenPeriod(store.StaffOf(session));
            string day = (SchoolStore.ParseDate(body.allGradebookRequest?.AttendanceDate) ?? DateTime.Today).ToString("yyyy-MM-dd");
            return new GradeBookDetailResponse
            {
                MarkingPeriodList = store.MarkingPeriods.OrderBy(x => x.StartDate)
                    .Select(x => new MarkingPeriod { MarkingPeriodID = x.MarkingPeriodID, ApMarkingperiodID = x.ApMarkingperiodID, CharName25 = x.CharName25, StartDate = x.StartDate }).ToList(),
                SectionassignmentDetails = store.Sections.Where(x => x.StaffIds.Contains(session.StaffId)).Select(section =>
                {
                    List<Assignment> columns = store.Assignments.Where(x => x.SectionID == section.SectionID && x.MarkingPeriodID == period.MarkingPeriodID).ToList();
                    Assignment latest = columns.OrderBy(x => x.CreatedDate).ThenBy(x => x.AssignmentID).LastOrDefault();
                    return new SectionAssignmentDetails
                    {
                        SectionID = section.SectionID,
                        MPID = period.MarkingPeriodID.ToString(CultureInfo.InvariantCulture),
                        MostRecentAddedAssignmentID = latest?.AssignmentID ?? 0,
                        SectionDescription = section.SectionDescription,
                        ColumnCount = columns.Count,
                        MostRecentAddedColumnName = latest?.ShortName,
                        LastAddedDate = latest?.CreatedDate ?? default,
                        AttendanceStatus = store.DayOf(section.SectionID, day).Status,
                        ColumnWeight = section.ColumnWeight,
                        MPLockStatus = period.LockStatus,
                        SortOrder = section.SortOrder,
                        SectionType = section.SectionType,
                        IsCoTeachingSection = section.StaffIds.Count > 1
                    };
                }).ToList()
            };
        }

        /// <summary>
        /// The section's columns of the marking period with their statistics, the students'
        /// averages and grades, and the period's submission state.
        /// </summary>
        private static AllColumnDetailsResponse GBAllColumnDetails(SchoolStore store, Session session, AllColumnRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Period period = store.PeriodOf(request.MarkingPeriodID);
            if (section == null || period == null)
            {
                return new AllColumnDetailsResponse { GBheaders = new List<Gbheaders>(), ColumnStatistics = new List<ColumnStatistics>(), ErrorMessage = section == null ? NoGradebook : NoPeriod };
            }
            List<Assignment> columns = store.Assignments.Where(x => x.SectionID == section.SectionID && x.MarkingPeriodID == period.MarkingPeriodID)
                .OrderBy(x => x.AssignmentDate).ThenBy(x => x.AssignmentID).ToList();
            PeriodStatus status = store.StatusOf(section.SectionID, period.MarkingPeriodID);
            return new AllColumnDetailsResponse
            {
                GBheaders = columns.Select(x => Header(store, x)).Select(x => new Gbheaders
                {
                    AssignmentID = x.AssignmentID, ShortName = x.ShortName, AssignmentDescription = x.AssignmentDescription, MarkingPeriodID = x.MarkingPeriodID,
                    CharName25 = x.CharName25, AssignmentCategoryID = x.AssignmentCategoryID, CategoryWeight = (double)x.CategoryWeight, AssignmentCategory = x.AssignmentCategory,
                    StringAssignmentDate = x.StringAssignmentDate, AssignmentDate = x.AssignmentDate, AssignmentWeight = (double)x.AssignmentWeight,
                    PossiblePoints = (double)x.PossiblePoints, PublicAssignment = x.PublicAssignment, ColumnLock = x.ColumnLock, ColorCode = x.ColorCode, CountInAverage = x.CountInAverage
                }).ToList(),
                ColumnStatistics = columns.Select(x => store.Statistics(section, x)).ToList(),
                DefaultColumnSettings = Settings(store, section),
                StudentAvgGradeDetails = store.Roster(section, section.IncludeWithdrawn).Select(x => store.AverageAndGrade(section, period, x.Enrolment, x.Student)).ToList(),
                IncludeWithdrawn = section.IncludeWithdrawn,
                WithdrawnColorCode = store.WithdrawnColorCode,
                WithdrawnStudentsCount = section.Students.Count(x => x.IsWithdrawn),
                MPLockStatus = period.LockStatus,
                MarkingperiodStatus = SchoolStore.StatusText(status.IntMPStatus),
                MPSubmittedDate = status.SubmittedDate,
                MPReceivedDate = status.ReceivedDate,
                IntMPStatus = status.IntMPStatus,
                SectionType = section.SectionType
            };
        }

        /// <summary>
        /// One column: its header and statistics, and each student's score, symbol, annotation
        /// and marking-period average and grade.
        /// </summary>
        private static IndividualColumnResponse GBIndividualColumnDetails(SchoolStore store, Session session, IndividualColumnRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentId && x.SectionID == request.SectionID);
            if (section == null || assignment == null)
            {
                return new IndividualColumnResponse { ErrorMessage = section == null ? NoGradebook : "The column was not found." };
            }
            Period period = store.PeriodOf(assignment.MarkingPeriodID);
            ColumnStatistics stats = store.Statistics(section, assignment);
            return new IndividualColumnResponse
            {
                StaticsValue = new List<StaticValue>
                {
                    new StaticValue
                    {
                        AssignmentID = stats.AssignmentID, StudentCount = stats.StudentCount, Mean = (decimal?)stats.Mean, Median = (decimal?)stats.Median, Range = (decimal?)stats.Range,
                        StandardDeviation = (decimal?)stats.StandardDeviation, Variance = (decimal?)stats.Variance, InterQuartile = (decimal?)stats.InterQuartile,
                        HighScore = (decimal?)stats.HighScore, LowScore = (decimal?)stats.LowScore, TopQuartile = (decimal?)stats.TopQuartile, BottomQuartile = (decimal?)stats.BottomQuartile
                    }
                },
                ScoreColumnDetails = Header(store, assignment),
                DefaultColumnSettings = Settings(store, section),
                ScoreWithMPGrades = store.Roster(section, section.IncludeWithdrawn).Select(x =>
                {
                    StudentAverageAndGradeModel average = store.AverageAndGrade(section, period, x.Enrolment, x.Student);
                    ScoreRow row = store.ScoreOf(x.Student.StudentID, assignment.AssignmentID);
                    var symbol = store.ScoreSymbols.FirstOrDefault(y => y.SymbolID == row?.SymbolID);
                    return new ScoreMPAvg
                    {
                        AssignmentID = assignment.AssignmentID, ShortName = assignment.ShortName, MarkingPeriodID = period.MarkingPeriodID, CharName25 = period.CharName25,
                        StudentName = average.StudentName, StudentID = x.Student.StudentID, SymbolName = symbol?.SymbolName, SymbolCode = symbol?.SymbolCode, SValue = symbol?.Value,
                        SymbolID = row?.SymbolID, AssignmentGradeValue = row?.Score, NoteID = row?.NoteID, DetachedCode = row?.NoteCode, DetachedNote = row?.Note,
                        AutoAverage = average.AutoAverage, AutoGrade = average.AutoGrade, ManualGrade = average.ManualGrade, Overrided = average.Overrided, Grade = average.Grade,
                        DeleteStatus = x.Enrolment.Status, SectionID = section.SectionID, Photo = x.Student.Photo
                    };
                }).ToList(),
                IncludeWithdrawn = section.IncludeWithdrawn,
                WithdrawnColorCode = store.WithdrawnColorCode,
                WithdrawnStudentsCount = section.Students.Count(x => x.IsWithdrawn),
                MarkingPeriodLockStatus = period.LockStatus,
                scoreExceedMaxPossiblePointsWarn = store.ScoreExceedWarn,
                NumberOfDecimalPlaces = store.NumberOfDecimalPlaces,
                SectionType = section.SectionType
            };
        }

        /// <summary>
        /// Stores the staff member's settings by code; STMP must name a marking period.
        /// </summary>
        private static ErrorMessageModel UpdateTeacherSettings(SchoolStore store, Session session, List<UpdateMarkingPeriodRequest> settings)
        {
            if (settings == null || settings.Count == 0 || settings.Any(x => string.IsNullOrEmpty(x.PreferenceCode)))
            {
                return new ErrorMessageModel { ErrorMessage = "No setting was sent." };
            }
            if (settings.Any(x => x.PreferenceCode == "STMP" && !(int.TryParse(x.PreferenceValue, out int id) && store.PeriodOf(id) != null)))
            {
                return new ErrorMessageModel { ErrorMessage = NoPeriod };
            }
            Staff staff = store.StaffOf(session);
            settings.ForEach(x => staff.Preferences[x.PreferenceCode] = x.PreferenceValue);
            return new ErrorMessageModel();
        }

        /// <summary>
        /// Adds a column to the section, or to every section of its course that the staff member
        /// teaches.
        /// </summary>
        private static NewAssignmentResponse InsertAssignment(SchoolStore store, Session session, AssignmentModelRequest request)
        {
            Section section = store.SectionOf(session, request.sectionId);
            Period period = store.PeriodOf(request.markingPeriodId);
            DateTime? date = SchoolStore.ParseDate(request.assignmentDate);
            string error = section == null ? NoGradebook : period == null ? NoPeriod : period.LockStatus ? Locked(period)
                : !store.Categories.Any(x => x.CategoryID == request.assignmentCategoryID && x.Course == section.Course) ? "The category was not found."
                : string.IsNullOrWhiteSpace(request.shortName) ? "Column name cannot be left blank."
                : request.possiblePoints < 0 || request.possiblePoints > 1000 ? "Maximum points should be a number between 0 to 1000."
                : date == null ? "The column date is not valid." : null;
            if (error != null)
            {
                return new NewAssignmentResponse { ErrorMessage = error };
            }
            List<Section> sections = request.isToAllSectionsOfCurrentCourse
                ? store.Sections.Where(x => x.Course == section.Course && x.StaffIds.Contains(session.StaffId)).ToList() : new List<Section> { section };
            List<Assignment> added = sections.Select(target => new Assignment
            {
                AssignmentID = store.Assignments.Select(x => x.AssignmentID).DefaultIfEmpty().Max() + 1 + sections.IndexOf(target), SectionID = target.SectionID,
                MarkingPeriodID = period.MarkingPeriodID, CategoryID = request.assignmentCategoryID, ShortName = request.shortName.Trim(), Description = request.assignmentDescription,
                AssignmentDate = date.Value, CreatedDate = DateTime.Now, PossiblePoints = request.possiblePoints, Weight = request.columnWeight, PublicAssignment = request.publicAssignment,
                CountInAverage = request.countInAverage, ColumnLock = request.lockColumn, AddToPortal = request.addToPortal, CreatedBy = request.userName
            }).ToList();
            store.Assignments.AddRange(added);
            return new NewAssignmentResponse { NewAssignment = new NewAssignmentDetails { AssignmentID = added.First(x => x.SectionID == section.SectionID).AssignmentID, SectionID = section.SectionID } };
        }

        /// <summary>
        /// Changes a column; false when it, its section, category or marking period is unknown,
        /// a period is locked, or a value is out of range.
        /// </summary>
        private static bool UpdateAssignment(SchoolStore store, Session session, UpdateAssignmentModelRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentId && x.SectionID == request.SectionID);
            Period period = store.PeriodOf(request.MarkingPeriodID);
            DateTime? date = SchoolStore.ParseDate(request.Assignmentdate);
            bool points = decimal.TryParse(request.possiblePoints, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal possible) && possible >= 0 && possible <= 1000;
            if (section == null || assignment == null || period == null || period.LockStatus || store.PeriodOf(assignment.MarkingPeriodID).LockStatus || date == null || !points
                || string.IsNullOrWhiteSpace(request.ShortName) || !store.Categories.Any(x => x.CategoryID == request.AssignmentCategoryId && x.Course == section.Course))
            {
                return false;
            }
            assignment.ShortName = request.ShortName.Trim();
            assignment.Description = request.Description;
            assignment.MarkingPeriodID = period.MarkingPeriodID;
            assignment.CategoryID = request.AssignmentCategoryId;
            assignment.AssignmentDate = date.Value;
            assignment.Weight = request.ColumnWeight;
            assignment.PossiblePoints = possible;
            assignment.PublicAssignment = request.PublicAssignment;
            assignment.CountInAverage = request.CountInAverage;
            assignment.ColumnLock = request.ColumnLock;
            assignment.AddToPortal = request.AddToPortal;
            return true;
        }

        /// <summary>
        /// Removes a column and its scores unless its marking period is locked.
        /// </summary>
        private static bool DeleteAssignment(SchoolStore store, Session session, DeleteAssignmentModelRequest request)
        {
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentId && x.SectionID == request.SectionID);
            if (store.SectionOf(session, request.SectionID) == null || assignment == null || store.PeriodOf(assignment.MarkingPeriodID).LockStatus)
            {
                return false;
            }
            store.Assignments.Remove(assignment);
            store.Scores.RemoveAll(x => x.AssignmentID == assignment.AssignmentID);
            return true;
        }

        /// <summary>
        /// The categories of the section's course and the school's column settings for it.
        /// </summary>
        private static AssignmentCategoryResponse GetCategoryList(SchoolStore store, Session session, AssignmentCategoryRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            if (section == null)
            {
                return new AssignmentCategoryResponse { ErrorMessage = NoGradebook };
            }
            return new AssignmentCategoryResponse
            {
                AssignmentCategory = store.Categories.Where(x => x.Course == section.Course).OrderBy(x => x.Name).Select(x => new AssignmentCategoryApiModel { CategoryID = x.CategoryID, Category = x.Name }).ToList(),
                ColumnSettings = Settings(store, section)
            };
        }

        /// <summary>
        /// Sets a column's public, count-in-average and lock flags and its weight, unless its
        /// marking period is locked.
        /// </summary>
        private static bool GBUpdateAssignmentHeaderToggles(SchoolStore store, Session session, GBUpdateAssignmentHeaderModelRequest request)
        {
            Assignment assignment = store.Assignments.FirstOrDefault(x => x.AssignmentID == request.AssignmentId);
            if (assignment == null || store.SectionOf(session, assignment.SectionID) == null || store.PeriodOf(assignment.MarkingPeriodID).LockStatus)
            {
                return false;
            }
            assignment.PublicAssignment = request.PublicAssignment;
            assignment.CountInAverage = request.CountInAverage;
            assignment.ColumnLock = request.ColumnLock;
            if (request.ColumnWeight > 0)
            {
                assignment.Weight = request.ColumnWeight;
            }
            return true;
        }

        /// <summary>
        /// Stores the section's settings by code (SDS "Y"/"N": include withdrawn students).
        /// </summary>
        private static ErrorMessageModel UpdateSectionSettings(SchoolStore store, Session session, SectionBody body)
        {
            Section section = store.SectionOf(session, body.sectionID);
            if (section == null || body.sectionSpecificationRequest == null || body.sectionSpecificationRequest.Count == 0 || body.sectionSpecificationRequest.Any(x => string.IsNullOrEmpty(x.SpecificationCode)))
            {
                return new ErrorMessageModel { ErrorMessage = section == null ? NoGradebook : "No setting was sent." };
            }
            body.sectionSpecificationRequest.ForEach(x => section.Specifications[x.SpecificationCode] = x.SpecificationValue);
            return new ErrorMessageModel();
        }

        /// <summary>
        /// Each marking period's submission state for the section.
        /// </summary>
        private static MarkingPeriodStatusResponse PeriodStatuses(SchoolStore store, Section section)
        {
            return new MarkingPeriodStatusResponse
            {
                MPSubmitStatus = store.MarkingPeriods.OrderBy(x => x.StartDate).Select(period =>
                {
                    PeriodStatus status = store.StatusOf(section.SectionID, period.MarkingPeriodID);
                    return new MarkingPeriodStatus
                    {
                        MarkingperiodID = period.MarkingPeriodID, MarkingPeriod25 = period.CharName25, MarkingPeriod3 = period.CharName3, IntMPStatus = status.IntMPStatus,
                        MarkingperiodStatus = SchoolStore.StatusText(status.IntMPStatus), SubmittedDate = status.SubmittedDate, ReceivedDate = status.ReceivedDate,
                        LockStatus = period.LockStatus, MarkingperiodType = period.MarkingperiodType, IsMPLinkedWithRC = period.IsMPLinkedWithRC,
                        IsNotSharedColumnsPresent = store.Assignments.Any(x => x.SectionID == section.SectionID && x.MarkingPeriodID == period.MarkingPeriodID && !x.CountInAverage)
                    };
                }).ToList()
            };
        }

        /// <summary>
        /// Submits (1) or un-submits (0) the section's grades for a marking period unless it is
        /// locked; answers every period's state.
        /// </summary>
        private static MarkingPeriodStatusResponse SubmitMarkingPeriodStatus(SchoolStore store, Session session, SectionBody body)
        {
            Section section = store.SectionOf(session, body.sectionID);
            Period period = store.PeriodOf(body.markingPeriodID);
            if (section == null || period == null)
            {
                return new MarkingPeriodStatusResponse { ErrorMessage = section == null ? NoGradebook : NoPeriod };
            }
            MarkingPeriodStatusResponse response = PeriodStatuses(store, section);
            if (period.LockStatus || (body.markingPeriodStatus != 0 && body.markingPeriodStatus != 1))
            {
                response.ErrorMessage = period.LockStatus ? Locked(period) : "The status must be 0 or 1.";
                return response;
            }
            PeriodStatus status = store.StatusOf(section.SectionID, period.MarkingPeriodID, true);
            status.IntMPStatus = body.markingPeriodStatus;
            status.SubmittedDate = body.markingPeriodStatus == 1 ? DateTime.Now : null;
            status.ReceivedDate = null;
            return PeriodStatuses(store, section);
        }

        /// <summary>
        /// The students' averages and grades for a marking period, the school's grade symbols and
        /// the period's submission state.
        /// </summary>
        private static StudentAveragesAndGradesResponse GetStudentAveragesAndGrades(SchoolStore store, Session session, SectionBody body)
        {
            Section section = store.SectionOf(session, body.sectionID);
            Period period = store.PeriodOf(body.markingPeriodID);
            if (section == null || period == null)
            {
                return new StudentAveragesAndGradesResponse { ErrorMessage = section == null ? NoGradebook : NoPeriod };
            }
            PeriodStatus status = store.StatusOf(section.SectionID, period.MarkingPeriodID);
            return new StudentAveragesAndGradesResponse
            {
                StudentAvgGradeDetails = store.Roster(section, section.IncludeWithdrawn).Select(x => store.AverageAndGrade(section, period, x.Enrolment, x.Student)).ToList(),
                MasterGradeSymbols = store.GradeSymbols.OrderByDescending(x => x.MinPercent)
                    .Select(x => new APGradeSymbols { GradeTableID = x.GradeTableID, APGradeTableID = x.APGradeTableID, GradeSymbol = x.Symbol, QualityPoint = x.QualityPoint, IsNumberGrade = x.IsNumberGrade }).ToList(),
                MarkingperiodStatus = SchoolStore.StatusText(status.IntMPStatus),
                IntMPStatus = status.IntMPStatus,
                MPSubmittedDate = status.SubmittedDate,
                MPReceivedDate = status.ReceivedDate,
                MarkingperiodLockStatus = period.LockStatus,
                WithdrawnColorCode = store.WithdrawnColorCode,
                WithdrawnStudentsCount = section.Students.Count(x => x.IsWithdrawn),
                SortStudentBy = "LastName"
            };
        }

        /// <summary>
        /// Stores a student's manual grade (one of the school's grade symbols) for the marking
        /// period, or removes it so the computed grade applies again.
        /// </summary>
        private static ErrorMessageModel UpdateOverriddenMPGrade(SchoolStore store, Session session, OverrideMPGradeRequest request)
        {
            Section section = store.SectionOf(session, request.SectionID);
            Period period = store.PeriodOf(request.MarkingPeriodID);
            GradeSymbol symbol = store.GradeSymbols.FirstOrDefault(x => string.Equals(x.Symbol, request.ManualGrade?.Trim(), StringComparison.OrdinalIgnoreCase));
            string error = section == null ? NoGradebook : period == null ? NoPeriod : period.LockStatus ? Locked(period)
                : !section.Students.Any(x => x.StudentID == request.StudentID) ? "The student is not in this gradebook."
                : request.Overridded && symbol == null ? "'" + request.ManualGrade + "' is not one of the school's grades." : null;
            if (error != null)
            {
                return new ErrorMessageModel { ErrorMessage = error };
            }
            store.Overrides.RemoveAll(x => x.SectionID == section.SectionID && x.MarkingPeriodID == period.MarkingPeriodID && x.StudentID == request.StudentID);
            if (request.Overridded)
            {
                store.Overrides.Add(new GradeOverride { SectionID = section.SectionID, MarkingPeriodID = period.MarkingPeriodID, StudentID = request.StudentID, ManualGrade = symbol.Symbol, Remarks = request.Remarks });
            }
            return new ErrorMessageModel();
        }

        /// <summary>
        /// A column's full header, its category and marking period resolved.
        /// </summary>
        private static HeaderDetail Header(SchoolStore store, Assignment assignment)
        {
            Category category = store.Categories.First(x => x.CategoryID == assignment.CategoryID);
            Period period = store.PeriodOf(assignment.MarkingPeriodID);
            return new HeaderDetail
            {
                AssignmentID = assignment.AssignmentID, ShortName = assignment.ShortName, AssignmentDescription = assignment.Description, MarkingPeriodID = period.MarkingPeriodID,
                CharName25 = period.CharName25, CharName5 = period.CharName5, CharName3 = period.CharName3, AssignmentCategoryID = category.CategoryID, CategoryWeight = category.Weight,
                AssignmentCategory = category.Name, ColorCode = category.Color, StringAssignmentDate = assignment.AssignmentDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                AssignmentDate = assignment.AssignmentDate, AssignmentWeight = assignment.Weight, PossiblePoints = assignment.PossiblePoints, PublicAssignment = assignment.PublicAssignment,
                ColumnLock = assignment.ColumnLock, CountInAverage = assignment.CountInAverage, HomeWorkLinkStatus = assignment.AddToPortal
            };
        }

        /// <summary>
        /// The school's column settings, weights considered when the section uses them.
        /// </summary>
        private static ColumnSpecification Settings(SchoolStore store, Section section)
        {
            ColumnSpecification settings = store.ColumnSettings;
            return new ColumnSpecification
            {
                IsColumnWeightConsidered = section.ColumnWeight == "Y", CountInAverage = settings.CountInAverage, SharedColumn = settings.SharedColumn,
                SharedColumnIsEnabled = settings.SharedColumnIsEnabled, CountInAverageIsEnabled = settings.CountInAverageIsEnabled, AllowToAddOwnCategories = settings.AllowToAddOwnCategories
            };
        }

        private static string Locked(Period period) => period.CharName25 + " has been locked by the office.";

        /// <summary>Body of the gradebook list call.</summary>
        private class AllGradebooksBody
        {
            public AllGradebookRequest allGradebookRequest { get; set; }
            public int markingPeriodID { get; set; }
        }

        /// <summary>Body of the calls keyed by section (and marking period).</summary>
        private class SectionBody
        {
            public int sectionID { get; set; }
            public int markingPeriodID { get; set; }
            public int markingPeriodStatus { get; set; }
            public bool isSemFinalCalculate { get; set; }
            public List<SectionSpecificationRequest> sectionSpecificationRequest { get; set; }
        }
    }
}
