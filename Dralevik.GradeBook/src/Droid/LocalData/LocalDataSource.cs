/*
 * Stores the signed-in user's session and settings as key/value pairs in the default shared
 * preferences of the context it is built with. These include the auth token and its issue and
 * expiry strings, the staff, school and year ids, the selected school and school code, name and
 * email, the section and marking period ids, and two flags. InitializeInstance creates the single
 * instance once per process; GetInstance returns it afterwards and throws if initialization has
 * not happened yet. Getters return false, 0 or "" when a key is absent. Some methods take their
 * key from the caller, so those entries share one store with the fixed keys.
 */
using Dralevik.GradeBook.Droid.LocalData;

using System;
namespace Dralevik.GradeBook.Droid.LocalData
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Preferences;
    using Dralevik.GradeBook.Entity.Account;
    using SQLite;

    public class LocalDataSource : ISharedPreferenceContract
    {
        /// <summary>
        /// Process-wide instance, set on the first InitializeInstance call and never replaced.
        /// </summary>
        private static LocalDataSource INSTANCE;
        /// <summary>
        /// Default preferences file for the context's package.
        /// </summary>
        private readonly ISharedPreferences sharedPreference;

        /// <summary>
        /// Private so that instances come only from InitializeInstance.
        /// </summary>
        private LocalDataSource(Context context)
        {
            this.sharedPreference = PreferenceManager.GetDefaultSharedPreferences(context);
        }  
     
        /// <summary>
        /// Only the first caller's context is used; later calls ignore their argument and return
        /// the existing instance.
        /// </summary>
        public static LocalDataSource InitializeInstance(Context context)
        {
            if (INSTANCE == null)
            {
                if (INSTANCE == null)
                {
                    INSTANCE = new LocalDataSource(context);
                }
            }

            return INSTANCE;
        }

        /// <summary>
        /// Throws InvalidOperationException until InitializeInstance has run at least once.
        /// </summary>
        public static LocalDataSource GetInstance()
        {
            if (INSTANCE == null)
            {
                throw new InvalidOperationException("is not initialized, call initializeInstance(..) method first");
            }

            return INSTANCE;
        }

        /// <summary>
        /// Removes every key, including the auth token, ids and caller-keyed entries, and commits
        /// synchronously.
        /// </summary>
        public void ClearSharedPreference()
        {
            this.sharedPreference.Edit().Clear().Commit();
        }

        public void SaveAddSchoolClickValue(bool value)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutBoolean("add_school", value);
            sharedPreferenceEditor.Commit();
        }

        public void SaveIncludeWithdrawn(bool value)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutBoolean("include_withdrawn", value);
            sharedPreferenceEditor.Commit();
        }

        /// <summary>
        /// After removal, GetIncludeWithdrawnValue falls back to false.
        /// </summary>
        public void ClearIncludeWithdrawn()
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.Remove("include_withdrawn");
            sharedPreferenceEditor.Commit();
        }

        public bool GetIncludeWithdrawnValue()
        {
            return this.sharedPreference.GetBoolean("include_withdrawn", false);
        }

        public bool GetAddSchoolClickValue()
        {
            return this.sharedPreference.GetBoolean("add_school", false);
        }

        public void ClearAddSchoolClick()
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.Remove("add_school");
            sharedPreferenceEditor.Commit();
        }

        /// <summary>
        /// The six session values go through one editor, so the single Commit stores them together
        /// rather than one at a time.
        /// </summary>
        public void SaveAuthTokenDetails(int staffId, string token, string issuedDateTime, string expiryDateTime, int schoolId, int yearId)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();           
            sharedPreferenceEditor.PutInt("staff_id", staffId);
            sharedPreferenceEditor.PutString("auth_token", token);
            sharedPreferenceEditor.PutString("issue", issuedDateTime);
            sharedPreferenceEditor.PutString("expires", expiryDateTime);
            sharedPreferenceEditor.PutInt("school_id", schoolId);
            sharedPreferenceEditor.PutInt("year_id", yearId);
            sharedPreferenceEditor.Commit();
            sharedPreferenceEditor.Apply();
        }

        public string GetAuthToken()
        {
            // Returns "" when no token has been saved.
            return this.sharedPreference.GetString("auth_token", "");
        }

        public void SaveSelectedSchool(string schoolName)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("selected_school", schoolName);
            sharedPreferenceEditor.Commit();
        }

        public string GetSelectedSchool()
        {
            return this.sharedPreference.GetString("selected_school", "");
        }

        /// <summary>
        /// Returns 0 when no staff id has been saved.
        /// </summary>
        public int GetStaffId()
        {
            return this.sharedPreference.GetInt("staff_id", 0);
        }

        /// <summary>
        /// The caller supplies the key. It shares the same store as the fixed keys, so a caller key
        /// such as "auth_token" would overwrite session data.
        /// </summary>
        public void SavePhotoExpiryValue(string photoExpiryKey, string photoExpiryValue)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString(photoExpiryKey, photoExpiryValue);
            sharedPreferenceEditor.Commit();
        }

        public string GetPhotoExpiryValue(string photoExpiryKey)
        {
            return this.sharedPreference.GetString(photoExpiryKey, "");
        }

        /// <summary>
        /// Caller-keyed like SavePhotoExpiryValue; entries live alongside the fixed
        /// "selected_school" key.
        /// </summary>
        public void SaveSelectedSchools(string schoolKey, string schoolValue)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString(schoolKey, schoolValue);
            sharedPreferenceEditor.Commit();
        }

        public string GetSelectedSchools(string schoolKey)
        {
            return this.sharedPreference.GetString(schoolKey, "");
        }

        /// <summary>
        /// Caller-keyed; GetRegUsername must be given the same key to read the value back.
        /// </summary>
        public void SaveRegUsername(string usernameKey, string username)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString(usernameKey, username);
            sharedPreferenceEditor.Commit();
        }

        public string GetRegUsername(string usernameKey)
        {
            return this.sharedPreference.GetString(usernameKey, "");
        }

        /// <summary>
        /// School and year ids come only from SaveAuthTokenDetails; both read 0 before it runs.
        /// </summary>
        public int GetSchoolId()
        {
            return this.sharedPreference.GetInt("school_id", 0);
        }

        /// <summary>
        /// Returns the expiry exactly as saved, as an unparsed string.
        /// </summary>
        public string GetExpiryDateTime()
        {
            return this.sharedPreference.GetString("expires", "");
        }

        public int GetYearId()
        {
            return this.sharedPreference.GetInt("year_id", 0);
        }
        public void SaveSchoolCode(string selectedSchoolCode)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("school_code", selectedSchoolCode);
            sharedPreferenceEditor.Commit();
        }

        public string GetSchoolCode()
        {
            return this.sharedPreference.GetString("school_code", "");
        }

        public void SaveUserFirstName(string firstName)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("first_name", firstName);
            sharedPreferenceEditor.Commit();
        }

        public void SaveUserEmailId(string emailid)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("email_id", emailid);
            sharedPreferenceEditor.Commit();
        }

        public string GetUserEmailId()
        {
            return this.sharedPreference.GetString("email_id", "");
        }

        public string GetUserFirstName()
        {
            return this.sharedPreference.GetString("first_name", "");
        }
		
		public void SaveUserLastName(string lastName)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("last_name", lastName);
            sharedPreferenceEditor.Commit();
        }

        public string GetUserLastName()
        {
            return this.sharedPreference.GetString("last_name", "");
        }

        public void SaveSectionID(int sectionId)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutInt("section_id", sectionId);
            sharedPreferenceEditor.Commit();
        }

        /// <summary>
        /// Returns 0 when no section has been saved.
        /// </summary>
        public int GetSectionID()
        {
            return this.sharedPreference.GetInt("section_id", 0);
        }

        /// <summary>
        /// The id is stored as text: 7 is saved as "7" under "mp_id".
        /// </summary>
        public void SaveMarkingPeriodID(int markingPeriodId)
        {
            ISharedPreferencesEditor sharedPreferenceEditor = this.sharedPreference.Edit();
            sharedPreferenceEditor.PutString("mp_id", markingPeriodId.ToString());
            sharedPreferenceEditor.Commit();
        }

        /// <summary>
        /// Returns the stored text, or "" when nothing is saved; callers that need a number must
        /// parse it.
        /// </summary>
        public string GetMarkingPeriodID()
        {
            return this.sharedPreference.GetString("mp_id", "");
        }

    }
}
