/*
 * Account services: registering a license key, logging in, staff and student photos, password
 * change and validation, school search by username, and loading and saving a health questionnaire.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.LocalEntity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.Contracts
{
    public interface IAccount
    {
        Task<SchoolInfoResponse> Register(string licenseKey);

        Task<AccessTokenDetails> Login(UserCredential userCrendential, string licenseKey, string schoolCode);

        Task<StaffStudentPhotoResponse> GetStaffPhoto();

        Task<ErrorMessageModel> ChangePsw(PswChangeRequest pswChangeRequest);
        /// <summary>
        /// The only member that returns its result directly rather than as a Task.
        /// </summary>
        ChangePswValidationResponse ValidatePsw(string psw);
        Task<List<AllStudentsPhotoResponse>> GetAllStudentsPhoto();

        Task<SchoolDetailResponse> SearchSchoolDetails(string username);

        Task<HealthQuesResponse> GetHealthQuestionnaire(string username);
        Task<ErrorMessageModel> SaveHealthQuestionnaire(HealthQuesResponse quesRequest);
    }
}
