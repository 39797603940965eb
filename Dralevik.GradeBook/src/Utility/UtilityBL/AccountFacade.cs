/*
 * Wraps the account service calls for registration, login, password change, photos, school lookup
 * and the health questionnaire, plus one local password check. Each service method builds a fresh
 * AccountServiceProxy, awaits one call and returns its result unchanged. Register and Login both
 * send a token that GetAccessToken derives from the license key, so the same key always yields the
 * same token. GetStaffPhoto is the only method that reads shared state, taking the staff id from
 * SharedConstants.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.ServiceAccess;
using Dralevik.GradeBook.Utility.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.UtilityBL
{
    public class AccountFacade : Dralevik.GradeBook.Utility.Contracts.IAccount
    {
        /// <summary>
        /// Constant second part of the access token; GetAccessToken places it after the license key
        /// and a colon.
        /// </summary>
        private const string HashCode = "YOUR_HASH_CODE";
        public async Task<SchoolInfoResponse> Register(string licenseKey)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            // The caller does not pass the token; it is computed here from the same license key
            // that is being registered.
            SchoolInfoResponse schoolinfo = await accountServiceProxy.Register(licenseKey, GetAccessToken(licenseKey));
            return schoolinfo;
        }

        public async Task<AccessTokenDetails> Login(UserCredential userCrendential, string licenseKey, string schoolCode)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            // Login sends the derived token together with the raw license key and school code, so
            // the caller supplies the key only once.
            var result = await accountServiceProxy.Login(userCrendential, GetAccessToken(licenseKey), licenseKey, schoolCode);
            return result;
        }

        /// <summary>
        /// Encodes "licenseKey:HashCode" as UTF-8 and then as Base64. For a key K, the token is the
        /// Base64 of the bytes of "K:" followed by the constant. A null key concatenates as empty,
        /// which gives the Base64 of ":" plus the constant. If encoding throws, the exception is
        /// logged and null is returned.
        /// </summary>
        private string GetAccessToken(string licenseKey)
        {
            string completeToken = null;
            try
            {
                string authtoken = licenseKey + ":" + HashCode;
                var bytes = System.Text.Encoding.UTF8.GetBytes(authtoken);
                completeToken = Convert.ToBase64String(bytes);
                return completeToken;
            }
            catch (Exception ex)
            {
                Helper.LogException(ex);
            }
            return completeToken;
        }

        public async Task<StaffStudentPhotoResponse> GetStaffPhoto()
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();

            StaffStudentPhotoRequest staffStudentPhotoRequest = new StaffStudentPhotoRequest();
            // The staff id comes from shared state, so this returns the photo of whichever staff
            // member SharedConstants holds at call time. The student id is fixed at 0.
            staffStudentPhotoRequest.staffID = SharedConstants.StaffID;
            staffStudentPhotoRequest.studentId = 0;
            StaffStudentPhotoResponse getStaffPhoto = await accountServiceProxy.GetStaffStudentPhoto(staffStudentPhotoRequest);
            return getStaffPhoto;
        }

        public async Task<ErrorMessageModel> ChangePsw(PswChangeRequest pswChangeRequest)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            ErrorMessageModel changePsw = await accountServiceProxy.ChangePsw(pswChangeRequest);
            return changePsw;
        }

        /// <summary>
        /// Runs entirely on the device through Core.Validation with no service call, which is why
        /// it is synchronous.
        /// </summary>
        public ChangePswValidationResponse ValidatePsw(string psw)
        {
            Core.Validation validation = new Core.Validation();
            return validation.ValidatePsw(psw);
        }

        public async Task<List<AllStudentsPhotoResponse>> GetAllStudentsPhoto()
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            List<AllStudentsPhotoResponse> allStudentphoto = await accountServiceProxy.GetAllStudentsPhoto();
            return allStudentphoto;
        }

        public async Task<SchoolDetailResponse> SearchSchoolDetails(string username)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            SchoolDetailResponse schoolDetailResponse = await accountServiceProxy.SearchSchoolDetails(username);
            return schoolDetailResponse;
        }

        public async Task<HealthQuesResponse> GetHealthQuestionnaire(string username)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            HealthQuesResponse quesresponse = await accountServiceProxy.GetHealthQuestionnaire(username);
            return quesresponse;
        }

        public async Task<ErrorMessageModel> SaveHealthQuestionnaire(HealthQuesResponse quesRequest)
        {
            AccountServiceProxy accountServiceProxy = new AccountServiceProxy();
            ErrorMessageModel quesresponse = await accountServiceProxy.SaveHealthQuestionnaire(quesRequest);
            return quesresponse;
        }
    }
}
