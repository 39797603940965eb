// Stand-in for the phone: a session saved behind the licence, as the app's login saves one, for tries
// and tests that begin after sign-in (the service's store must hold the same token).
using System;
using Android.App;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.DataAccess;

namespace Device
{
    /// <summary>
    /// Saves a session through the app's LocalDataSource.
    /// </summary>
    public static class Session
    {
        /// <summary>
        /// Makes the database the app start makes and saves the session as login does, which also
        /// leaves the token in SharedConstants for the calls made before the home (the health
        /// questionnaire's).
        /// </summary>
        public static void Save(string token, int staffId, string schoolCode, int schoolId, int yearId, string userName, DateTime expires)
        {
            new GradeBookDBBL().CreateGradeBookDB();
            LocalDataSource data = LocalDataSource.InitializeInstance(Application.Context);
            data.SaveAuthTokenDetails(staffId, token, DateTime.Now.ToString(), expires.ToString(), schoolId, yearId);
            data.SaveSchoolCode(schoolCode);
            data.SaveUserEmailId(userName);
            SharedConstants.AccessToken = token;
        }
    }
}
