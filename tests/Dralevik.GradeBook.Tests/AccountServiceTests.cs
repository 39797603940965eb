using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Common;
using Dralevik.GradeBook.Utility.UtilityBL;
using GradeBookServer;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The account calls the start of the app makes, through AccountFacade and the service stand-in.
    /// </summary>
    public class AccountServiceTests
    {
        private readonly RunningService service = TestService.Start();

        [Fact]
        public async Task SearchSchoolDetails_KnownUserName_ListsItsSchoolsWithoutLicenceKey()
        {
            SchoolDetailResponse response = await new AccountFacade().SearchSchoolDetails("mjohnson");

            Assert.Null(response.ErrorMessage);
            Assert.Equal(new[] { "RHS", "RMS" }, response.SchoolInfoOnLogin.Select(x => x.SchoolCode));
            Assert.All(response.SchoolInfoOnLogin, x => Assert.Null(x.LicenseKey));
        }

        [Fact]
        public async Task SearchSchoolDetails_UnknownUserName_AnswersAnErrorMessage()
        {
            SchoolDetailResponse response = await new AccountFacade().SearchSchoolDetails("nobody");

            Assert.Null(response.SchoolInfoOnLogin);
            Assert.Contains("nobody", response.ErrorMessage);
        }

        [Fact]
        public async Task Login_EvenWithTheRightPassword_IsRefusedForTheLicence()
        {
            UserCredential credential = new UserCredential { UserName = "mjohnson", Psw = CipherUtility.Encrypt("Teach3r!") };
            Assert.Equal(service.Store.Staff.First(x => x.StaffId == 1).Password, credential.Psw);

            AccessTokenDetails details = await new AccountFacade().Login(credential, null, "RHS");

            Assert.Contains("licence could not be verified", details.ErrorMessage);
            Assert.Null(details.AuthToken);
            Assert.Equal(0, details.SchoolId);
        }

        [Fact]
        public async Task SessionCall_NeedsAHeldUnexpiredToken()
        {
            Session expired = service.Store.AddSession(1, DateTime.UtcNow.AddMinutes(-1));
            SharedConstants.AccessToken = expired.Token;
            await Assert.ThrowsAsync<CustomServiceException>(() => new AccountFacade().GetAllStudentsPhoto());

            SharedConstants.AccessToken = service.Store.AddSession(1, DateTime.UtcNow.AddHours(1)).Token;
            var photos = await new AccountFacade().GetAllStudentsPhoto();

            Assert.Equal(service.Store.Sections.Where(x => x.StaffIds.Contains(1)).Sum(x => x.Students.Count), photos.Count);
        }
    }
}
