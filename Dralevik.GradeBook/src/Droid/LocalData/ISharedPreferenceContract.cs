/*
 * Key-value store contract for the signed-in user and school: school code, auth token details,
 * selected schools, names, email, section id and an add-school click flag, with
 * ClearSharedPreference to wipe it.
 */
namespace Dralevik.GradeBook.Droid.LocalData
{
    interface ISharedPreferenceContract
    {
        void ClearSharedPreference();
        void SaveSchoolCode(string selectedSchoolCode);
 
        string GetSchoolCode();

        /// <summary>
        /// One call stores all six values; token, staff id, school id, expiry and year id each have
        /// their own getter.
        /// </summary>
        void SaveAuthTokenDetails(int staffId, string token, string issuedDateTime, string expiryDateTime, int schoolId, int yearId);

        string GetAuthToken();

        int GetStaffId();

        int GetSchoolId();

        /// <summary>
        /// Photo expiry values are stored per caller-given key, so several can be kept under
        /// different keys.
        /// </summary>
        void SavePhotoExpiryValue(string photoExpiryKey, string photoExpiryValue);

        string  GetPhotoExpiryValue(string photoExpiryKey);

        /// <summary>
        /// Each of these is stored and read by the key given.
        /// </summary>
        void SaveSelectedSchools(string schoolKey, string schoolValue);

        string GetSelectedSchools(string schoolKey);
        void SaveRegUsername(string usernameKey, string username);

        string GetRegUsername(string usernameKey);

        string GetExpiryDateTime();

        int GetYearId();

       

        /// <summary>
        /// A stored flag with a getter and ClearAddSchoolClick to reset it.
        /// </summary>
        void SaveAddSchoolClickValue(bool value);

        bool GetAddSchoolClickValue();
        void ClearAddSchoolClick();

        void SaveSelectedSchool(string schoolName);
        void SaveSectionID(int sectionId);
        int GetSectionID();
        string GetSelectedSchool();

        void SaveUserFirstName(string firstName);
        void SaveUserEmailId(string emailid);
        string GetUserFirstName();
        string GetUserEmailId();
        void SaveUserLastName(string lastName);
        string GetUserLastName();
    }
}
