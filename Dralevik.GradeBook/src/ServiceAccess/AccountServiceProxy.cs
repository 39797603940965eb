/*
 * Maps each account call of the gradebook service to one POST through ServiceProxyBase.PostAsync.
 * The method's own name becomes the route's last segment, so Register posts to
 * api/Account/Register, and renaming a method changes the address it calls. Every method returns
 * PostAsync's task unawaited. A 401 therefore surfaces as CustomServiceException, and other
 * failures as HttpRequestException, only when the caller awaits it.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Account calls of the gradebook service (route area "Account").
    /// </summary>
    public class AccountServiceProxy : ServiceProxyBase
    {
        public Task<SchoolInfoResponse> Register(string licenseKey, string accessToken)
        {
            // The anonymous object serializes with its parameter names as keys, as
            // {"licenseKey":…,"accessToken":…}, so renaming a parameter renames the JSON field.
            // This body token is apart from the Authorization header, which PostAsync fills from
            // SharedConstants.AccessToken.
            return PostAsync<SchoolInfoResponse>(new { licenseKey, accessToken });
        }

        public Task<AccessTokenDetails> Login(UserCredential userCredential, string accessToken, string licenseKey, string schoolCode)
        {
            return PostAsync<AccessTokenDetails>(new { userCredential, accessToken, licenseKey, schoolCode });
        }

        public Task<StaffStudentPhotoResponse> GetStaffStudentPhoto(StaffStudentPhotoRequest staffStudentPhotoRequest)
        {
            return PostAsync<StaffStudentPhotoResponse>(staffStudentPhotoRequest);
        }

        public Task<ErrorMessageModel> ChangePsw(PswChangeRequest pswChangeRequest)
        {
            return PostAsync<ErrorMessageModel>(pswChangeRequest);
        }

        public Task<List<AllStudentsPhotoResponse>> GetAllStudentsPhoto()
        {
            return PostAsync<List<AllStudentsPhotoResponse>>(new { });
        }

        public Task<SchoolDetailResponse> SearchSchoolDetails(string username)
        {
            return PostAsync<SchoolDetailResponse>(new { username });
        }

        public Task<HealthQuesResponse> GetHealthQuestionnaire(string username)
        {
            return PostAsync<HealthQuesResponse>(new { username });
        }

        public Task<ErrorMessageModel> SaveHealthQuestionnaire(HealthQuesResponse quesRequest)
        {
            return PostAsync<ErrorMessageModel>(quesRequest);
        }
    }
}
