// Stand-in for the school's gradebook service: the Account routes (school search, the licence
// refusal of login and registration, photos, password change, health questionnaire).
using System.Net;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;

namespace GradeBookServer
{
    /// <summary>
    /// POST /api/Account/{method}.
    /// </summary>
    internal static class AccountRoutes
    {
        /// <summary>The answer to every login and licence registration: no licence key exists here.</summary>
        internal const string LicenceRefusal = "The school's licence could not be verified. Please contact your school's administrator.";

        internal static void Map(WebApplication app, SchoolStore store)
        {
            app.Route<UserNameBody>(store, "Account", "SearchSchoolDetails", (session, body) => SearchSchoolDetails(store, body.username), open: true);
            app.Route<object>(store, "Account", "Login", (session, body) => new AccessTokenDetails { ErrorMessage = LicenceRefusal }, open: true);
            app.Route<object>(store, "Account", "Register", (session, body) => new SchoolInfoResponse { ErrorMessage = LicenceRefusal }, open: true);
            app.Route<StaffStudentPhotoRequest>(store, "Account", "GetStaffStudentPhoto", (session, body) => GetStaffStudentPhoto(store, body));
            app.Route<PswChangeRequest>(store, "Account", "ChangePsw", (session, body) => ChangePsw(store.StaffOf(session), body));
            app.Route<object>(store, "Account", "GetAllStudentsPhoto", (session, body) => store.Sections.Where(x => x.StaffIds.Contains(session.StaffId))
                .SelectMany(x => x.Students.Select(y => new AllStudentsPhotoResponse { StudentID = y.StudentID, SectionID = x.SectionID, Photo = store.StudentOf(y.StudentID).Photo })).ToList());
            app.Route<UserNameBody>(store, "Account", "GetHealthQuestionnaire", (session, body) => GetHealthQuestionnaire(store, session, WebUtility.UrlDecode(body.username)));
            app.Route<HealthQuesResponse>(store, "Account", "SaveHealthQuestionnaire", (session, body) => SaveHealthQuestionnaire(store, session, body));
        }

        /// <summary>
        /// The schools on which the user name is staff, with no licence key; an unknown name gets
        /// an ErrorMessage.
        /// </summary>
        private static SchoolDetailResponse SearchSchoolDetails(SchoolStore store, string userName)
        {
            List<School> schools = store.Staff.Where(x => string.Equals(x.UserName, userName?.Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(x => store.Schools.First(y => y.SchoolCode == x.SchoolCode)).ToList();
            if (schools.Count == 0)
            {
                return new SchoolDetailResponse { ErrorMessage = "No school was found for the user name '" + userName + "'." };
            }
            return new SchoolDetailResponse
            {
                SchoolInfoOnLogin = schools.Select(x => new SchoolInfoOnLoginModel { SchoolCode = x.SchoolCode, SchoolName = x.SchoolName, SchoolLink = x.SchoolLink, InstallationName = x.InstallationName }).ToList()
            };
        }

        /// <summary>
        /// The staff member's photo and, when asked for, a student's.
        /// </summary>
        private static StaffStudentPhotoResponse GetStaffStudentPhoto(SchoolStore store, StaffStudentPhotoRequest request)
        {
            byte[] staffPhoto = store.Staff.FirstOrDefault(x => x.StaffId == request.staffID)?.Photo;
            return new StaffStudentPhotoResponse
            {
                StaffID = request.staffID,
                StudentID = request.studentId,
                StaffPhoto = staffPhoto,
                StudentPhoto = store.Students.FirstOrDefault(x => x.StudentID == request.studentId)?.Photo,
                Base64String = staffPhoto == null ? null : Convert.ToBase64String(staffPhoto)
            };
        }

        /// <summary>
        /// Stores the new password when the current one matches the staff member's.
        /// </summary>
        private static ErrorMessageModel ChangePsw(Staff staff, PswChangeRequest request)
        {
            if (!string.Equals(staff.UserName, request.Username?.Trim(), StringComparison.OrdinalIgnoreCase) || staff.Password != request.CurrentPassword)
            {
                return new ErrorMessageModel { ErrorMessage = "The current password is incorrect." };
            }
            if (string.IsNullOrEmpty(request.NewPassword) || request.NewPassword == request.CurrentPassword)
            {
                return new ErrorMessageModel { ErrorMessage = "The new password must differ from the current password." };
            }
            staff.Password = request.NewPassword;
            return new ErrorMessageModel();
        }

        /// <summary>
        /// The questionnaire for the staff member named: the visible sections and questions in order.
        /// </summary>
        private static HealthQuesResponse GetHealthQuestionnaire(SchoolStore store, Session session, string userName)
        {
            Staff staff = store.Staff.FirstOrDefault(x => x.SchoolCode == session.SchoolCode && string.Equals(x.UserName, userName?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (staff == null)
            {
                return new HealthQuesResponse { ErrorMessage = "No staff member is named '" + userName + "'." };
            }
            HealthTemplate health = store.Health;
            return new HealthQuesResponse
            {
                Heading = health.Heading,
                Guidelines = health.Guidelines,
                PositiveAnswerInstructions = health.PositiveAnswerInstructions,
                Questionnaire = new List<HqQuestionnaireModel>
                {
                    new HqQuestionnaireModel
                    {
                        UserType = "Staff", UserGuid = staff.Guid, FirstName = staff.FirstName, LastName = staff.LastName,
                        Sections = health.Sections.Where(x => x.IsVisible && !x.IsDeleted).OrderBy(x => x.SequenceNumber).Select(x => new HqSectionModel
                        {
                            Id = x.Id, Title = x.Title, Description = x.Description, SequenceNumber = x.SequenceNumber, IsVisible = true,
                            Questions = x.Questions.Where(y => y.IsVisible && !y.IsDeleted).OrderBy(y => y.SequenceNumber).Select(y => new HqQuestionModel
                            {
                                Id = y.Id, Title = y.Title, Description = y.Description, SequenceNumber = y.SequenceNumber, IsVisible = true, HqSectionId = x.Id
                            }).ToList()
                        }).ToList()
                    }
                }
            };
        }

        /// <summary>
        /// Stores each person's answers; success is an empty (not null) ErrorMessage, as the app
        /// reads it.
        /// </summary>
        private static ErrorMessageModel SaveHealthQuestionnaire(SchoolStore store, Session session, HealthQuesResponse answers)
        {
            List<int> known = store.Health.Sections.SelectMany(x => x.Questions).Select(x => x.Id).ToList();
            var given = (answers?.Questionnaire ?? new List<HqQuestionnaireModel>())
                .SelectMany(x => (x.Sections ?? new List<HqSectionModel>()).SelectMany(y => y.Questions ?? new List<HqQuestionModel>()).Select(y => (Person: x, Question: y))).ToList();
            if (given.Count == 0 || given.Any(x => !known.Contains(x.Question.Id)))
            {
                return new ErrorMessageModel { ErrorMessage = "The questionnaire answers could not be saved." };
            }
            foreach (var answer in given)
            {
                Staff staff = store.Staff.FirstOrDefault(x => x.Guid == answer.Person.UserGuid) ?? store.StaffOf(session);
                store.HealthAnswers.RemoveAll(x => x.StaffId == staff.StaffId && x.QuestionId == answer.Question.Id);
                store.HealthAnswers.Add(new HealthAnswer { StaffId = staff.StaffId, QuestionId = answer.Question.Id, IsSelected = answer.Question.IsSelected, SavedOn = DateTime.Now });
            }
            return new ErrorMessageModel { ErrorMessage = "" };
        }

        /// <summary>Body of the calls that take a user name.</summary>
        private class UserNameBody
        {
            public string username { get; set; }
        }
    }
}
