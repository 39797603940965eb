/*
 * Runs the sign-in activity through the host, usually with schools already stored in the local
 * database. Registration, login, switching, removing and adding schools are judged by the screen,
 * the fragment in frame_layout, and what GradeBookDBBL holds afterwards. Registration searches the
 * service by user name and toggles rows in schoolRecyclerView, and done stores the ticked set, so
 * a stored school can be dropped. Login always ends in the licence error, so those tests check
 * input handling and recovery. PickerOfTwoSchools and Shown are the shared helpers for the school
 * picker and the fragment on show.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Account;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Utility.DataAccess;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The sign-in jobs on the phone stand-in: register schools, log in (refused by the licence),
    /// switch, remove and add schools.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public void Register_SearchTickAndDone_StoresTheSchoolsAndOpensLogin()
        {
            using var phone = new TestPhone();
            // Starts with an empty local database, so the app opens on school registration.
            phone.Host.Start();

            phone.Host.Click("add_school_area");
            phone.Host.Type("schoolunEdit", "mjohnson");
            // Search is started by the keyboard's search action here; other tests use the search
            // icon instead.
            phone.Host.KeyAction("schoolunEdit", "search");
            Assert.Equal("Results for 'mjohnson'", phone.Text("schoolresult"));
            phone.Host.Row("schoolRecyclerView", 0);
            phone.Host.Row("schoolRecyclerView", 1);
            phone.Host.Click("done1");

            // The database is read inside Host.Run like every database check here, and the codes
            // are sorted because storage order is not asserted.
            Assert.Equal(new[] { "RHS", "RMS" }, phone.Host.Run(() => new GradeBookDBBL().GetAllSchoolDetails().Select(x => x.SchoolCode).OrderBy(x => x).ToArray()));
            Assert.IsType<LoginFragment>(Shown(phone));
            // Login opens on the first school, and the user name typed for the search carries over
            // to the login field.
            Assert.Equal(("Riverside High School", "mjohnson"), (phone.Text("login_schoolname_spinner"), phone.Text("login_username_et")));
        }

        [Fact]
        public void Register_RowsBoundAgain_ATapTogglesItsOwnSchoolOnce_TheBoxShowsItsCheck()
        {
            using var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.Host.Start();
            phone.Host.Click("ll_addnewsch");
            phone.Host.Type("schoolunEdit", "mjohnson");
            phone.Host.KeyAction("schoolunEdit", "search");
            // As a scroll does, the rows' holders are bound again.
            phone.Host.Run(() => ((RecyclerView)phone.Host.Find("schoolRecyclerView")).GetAdapter().NotifyDataSetChanged());
            phone.Host.WaitIdle();

            phone.Host.Row("schoolRecyclerView", 1);
            // Row 0 is stored RHS, which the search shows ticked; unticking it and ticking row 1
            // leaves only RMS, so done removes the stored RHS.
            phone.Host.Check("Schoolscheck@0", false);
            Assert.Equal(new[] { Resource.Drawable.UnChecked, Resource.Drawable.Checked }, new[] { 0, 1 }.Select(i => ((ResourceDrawable)((ImageView)phone.Host.Find("Schoolscheckimg@" + i)).Image).ResourceId));
            phone.Host.Click("done1");
            Assert.Equal(new[] { "RMS" }, phone.Host.Run(() => new GradeBookDBBL().GetAllSchoolDetails().Select(x => x.SchoolCode).ToArray()));
        }

        /// <summary>
        /// First row: both schools stored, RHS unticked in one search and tapped twice in the next,
        /// so both stay. Second row: RHS stored, RMS tapped once in each search, so both end
        /// stored. Each search therefore starts again from the stored ticks, not from the last
        /// search's taps.
        /// </summary>
        [Theory]
        [InlineData(new[] { "RHS", "RMS" }, new[] { 0 }, new[] { 0, 0 })]
        [InlineData(new[] { "RHS" }, new[] { 1 }, new[] { 1 })]
        public void Register_ASchoolToggledInOneSearchAndAgainInTheNext_IsStoredAsLastTicked(string[] stored, int[] firstTaps, int[] nextTaps)
        {
            using var phone = new TestPhone();
            stored.ToList().ForEach(phone.StoreSchool);
            phone.Host.Start();
            phone.Host.Click("ll_addnewsch");
            phone.Host.Type("schoolunEdit", "mjohnson");
            foreach (int[] taps in new[] { firstTaps, nextTaps })
            {
                // The same typed name is searched again, which rebuilds the rows.
                phone.Host.KeyAction("schoolunEdit", "search");
                taps.ToList().ForEach(row => phone.Host.Row("schoolRecyclerView", row));
            }
            phone.Host.Click("done1");

            Assert.Equal(new[] { "RHS", "RMS" }, phone.Host.Run(() => new GradeBookDBBL().GetAllSchoolDetails().Select(x => x.SchoolCode).OrderBy(x => x).ToArray()));
        }

        [Fact]
        public void Login_ShowHideThenSignIn_TheServiceRefusesForTheLicence()
        {
            using var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.Host.Start();
            // The one stored school fills the login spinner at start.
            Assert.Equal("Riverside High School", phone.Text("login_schoolname_spinner"));

            phone.Host.Type("login_username_et", "mjohnson");
            phone.Host.Type("login_password_edittext", "Teach3r!");
            phone.Host.Click("passowrdshowhide_tv");
            // One click shows the password as plain text and relabels the toggle Hide, and the
            // next click restores the password variation.
            Assert.Equal((InputTypes.ClassText, "Hide"), (((EditText)phone.Host.Find("login_password_edittext")).InputType, phone.Text("passowrdshowhide_tv")));
            phone.Host.Click("passowrdshowhide_tv");
            Assert.Equal(InputTypes.ClassText | InputTypes.TextVariationPassword, ((EditText)phone.Host.Find("login_password_edittext")).InputType);
            phone.Host.Click("login_button");

            var error = Assert.IsType<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal("Error", error.Title);
            Assert.Contains("licence could not be verified", error.Message);
            phone.Host.Button("OK");
            // After OK the login button is enabled again and the app stays on AuthActivity.
            Assert.True(phone.Host.Find("login_button").Enabled);
            Assert.IsType<AuthActivity>(phone.Host.Foreground);
        }

        [Fact]
        public void SwitchSchool_PickerRow_SetsTheLoginSchool()
        {
            using TestPhone phone = PickerOfTwoSchools();
            // Row 0 is RHS; picking it shows no dialog, and the saved selection JSON then holds
            // its code.
            phone.Host.Row("datalist", 0);

            Assert.Empty(phone.Host.OverlaysShown);
            Assert.Equal("Riverside High School", phone.Text("login_schoolname_spinner"));
            Assert.Contains("\"RHS\"", LocalDataSource.GetInstance().GetSelectedSchools(Application.Context.GetString(Resource.String.myKey1)));
        }

        [Fact]
        public void RemoveSchool_SwipeDelete_RefusesTheSelectedOne_CloseStoresTheOther()
        {
            using TestPhone phone = PickerOfTwoSchools();
            // RMS was stored last and so is the selected school at row 1, which cannot be swiped
            // away, while row 0 can.
            phone.Host.Swipe("datalist", 1, "Delete");
            Assert.Contains("The selected school cannot be removed.", phone.Host.Screen());
            phone.Host.Swipe("datalist", 0, "Delete");
            Assert.Contains("Removed", phone.Host.Screen());
            phone.Host.Button("Close");

            Assert.Equal(new[] { "RMS" }, phone.Host.Run(() => new GradeBookDBBL().GetAllSchoolDetails().Select(x => x.SchoolCode).ToArray()));
            // Close stores the removal, and the spinner keeps RMS.
            Assert.Equal("Riverside Middle School", phone.Text("login_schoolname_spinner"));
        }

        [Fact]
        public void RemoveSchool_RemovedRowPressed_IsRestoredWithItsName()
        {
            using TestPhone phone = PickerOfTwoSchools();
            phone.Host.Swipe("datalist", 0, "Delete");
            // Pressing a removed row restores it, and its label shows the school name again.
            phone.Host.Row("datalist", 0);

            Assert.Equal("Riverside High School", phone.Text("check@0"));
        }

        [Fact]
        public void AddSchool_OpensRegistrationOverLogin_BackAndCancelReturn()
        {
            using var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.Host.Start();

            // Back and cancel each return to the login fragment without a dialog.
            phone.Host.Click("ll_addnewsch");
            Assert.IsType<RegistrationFragment>(Shown(phone));
            phone.Host.Back();
            Assert.IsType<LoginFragment>(Shown(phone));

            phone.Host.Click("ll_addnewsch");
            phone.Host.Click("cancel1");
            Assert.IsType<LoginFragment>(Shown(phone));
            Assert.Empty(phone.Host.OverlaysShown);
        }

        [Fact]
        public void Registration_EmptyOrUnknownName_OrNoStoredSchoolLeft_IsRefused()
        {
            using var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.Host.Start();
            phone.Host.Click("ll_addnewsch");

            // An unknown name gives a dialog, while an empty name only changes the description
            // text.
            phone.Host.Type("schoolunEdit", "nobody");
            phone.Host.Click("searchicon");
            Assert.Equal("No school was found for the user name 'nobody'.", ((AlertDialog)Assert.Single(phone.Host.OverlaysShown)).Message);
            phone.Host.Button("OK");
            phone.Host.Type("schoolunEdit", "");
            phone.Host.Click("searchicon");
            Assert.Equal("Enter your user name to find your schools.", phone.Text("addschooldesc"));

            phone.Host.Type("schoolunEdit", "mjohnson");
            phone.Host.Click("searchicon");
            // Unticking the only stored school leaves none ticked, so done is refused and RHS
            // stays stored.
            phone.Host.Row("schoolRecyclerView", 0);
            phone.Host.Click("done1");
            var error = (AlertDialog)Assert.Single(phone.Host.OverlaysShown);
            Assert.Equal(("Error", "At least one school must remain registered."), (error.Title, error.Message));
            Assert.Equal(new[] { "RHS" }, phone.Host.Run(() => new GradeBookDBBL().GetAllSchoolDetails().Select(x => x.SchoolCode).ToArray()));
        }

        [Fact]
        public void Login_EmptyUserNameOrPassword_ShowsItsMessage()
        {
            using var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.Host.Start();

            // An empty user name shows its message; with a name given, the still-empty password
            // shows its own, and neither opens a dialog.
            phone.Host.Type("login_username_et", "");
            phone.Host.Click("login_button");
            Assert.Equal("Please enter your user name.", phone.Text("enterusername"));
            phone.Host.Type("login_username_et", "mjohnson");
            phone.Host.Click("login_button");
            Assert.Equal("Please enter your password.", phone.Text("enterpassword"));
            Assert.Empty(phone.Host.OverlaysShown);
        }

        /// <summary>
        /// Stores RHS then RMS, so RMS is the selected school, and opens the picker; the caller
        /// disposes the returned phone.
        /// </summary>
        private static TestPhone PickerOfTwoSchools()
        {
            var phone = new TestPhone();
            phone.StoreSchool("RHS");
            phone.StoreSchool("RMS");
            phone.Host.Start();
            phone.Host.Click("school_rl");
            return phone;
        }


        /// <summary>
        /// Assumes the foreground is a FragmentActivity and reads the fragment currently in
        /// frame_layout.
        /// </summary>
        private static Fragment Shown(TestPhone phone) => phone.Host.Run(() => ((FragmentActivity)phone.Host.Foreground).SupportFragmentManager.FindFragmentById(Resource.Id.frame_layout));
    }
}
