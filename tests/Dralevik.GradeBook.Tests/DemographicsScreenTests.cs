/*
 * Drives the section's students screen and its details screen on the test phone, starting from the
 * first Students row of the home screen. The tests check what each row shows and what each tap
 * sends. The helpers read state straight off the live views: rows come from the list's children,
 * icons from the resource ID behind an image, and tabs from the tab layout. Several tests edit the
 * service's store and then refresh, so a change in the data has to reach the screen through a
 * reload.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Droid.DemographicsDetail;
using Dralevik.GradeBook.Utility.DataAccess;
using GradeBookServer;
using System;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The students of a section (issue 9), from the home's Students row of "Algebra I - Period 1"
    /// (section 201: Martinez, Nguyen, Okafor, Patel; Schultz withdrawn).
    /// </summary>
    public class DemographicsScreenTests
    {
        private static TestPhone OpenStudents()
        {
            // Signs in straight onto the home screen, then taps the Students area of its first
            // row.
            var phone = new TestPhone();
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity");
            phone.Host.Click("LV_students@0");
            return phone;
        }

        private static View[] Rows(TestPhone phone)
        {
            // Reads the rows in their on-screen order from the list's children.
            var list = (ViewGroup)phone.Host.Find("recyclerView");
            return Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).ToArray();
        }

        private static string[] Names(TestPhone phone) => Rows(phone).Select(x => x.FindViewById<TextView>(Resource.Id.StudentName).Text).ToArray();

        /// <summary>
        /// The cast fails when the image is a bitmap rather than a resource icon, so use this only
        /// on views that show an icon.
        /// </summary>
        private static int Icon(TestPhone phone, string view) => ((ResourceDrawable)((ImageView)phone.Host.Find(view)).Image).ResourceId;

        private static string[] Tabs(TestPhone phone)
        {
            var tabs = (TabLayout)phone.Host.Find("tabs");
            return Enumerable.Range(0, tabs.TabCount).Select(i => tabs.GetTabAt(i).Text).ToArray();
        }

        /// <summary>
        /// The banner layout is a static field on the details screen, read through Host.Run so the
        /// check runs on the screen's own thread.
        /// </summary>
        private static bool Banner(TestPhone phone) => phone.Host.Run(() => DemographicsDetailActivity.snackBarLayout.Visibility == ViewStates.Visible);

        [Fact]
        public void StudentsRow_ListsTheSectionsStudents_WithPhotoAndIconsAsTheDataHas_RefreshReloads()
        {
            using TestPhone phone = OpenStudents();
            // Kept so its phone number can be cleared later; its row is only read again after the
            // refresh.
            Student liam = phone.Service.Store.Students.First(x => x.StudentID == 2);

            Assert.IsType<DemographicsActivity>(phone.Host.Foreground);
            Assert.Equal("Algebra I - Period 1", ((TextView)phone.Host.Find("txtSubjectName")).Text);
            Assert.Equal(new[] { "Martinez, Ava", "Nguyen, Liam", "Okafor, Noah", "Patel, Sofia" }, Names(phone));
            // A student with a stored photo shows a bitmap, and a student without one shows the
            // generic icon.
            Assert.IsType<Bitmap>(((ImageView)phone.Host.Find("studentImage@0")).Image);
            Assert.Equal(Resource.Mipmap.GenericMale, Icon(phone, "studentImage@2"));
            Assert.Equal(Resource.Mipmap.Call, Icon(phone, "callImage@1"));
            Assert.Equal(Resource.Mipmap.Alert1, Icon(phone, "alertImage@0"));
            Assert.Equal(ViewStates.Invisible, Rows(phone)[0].FindViewById(Resource.Id.alertImage).Visibility);
            // With no phone number the call icon turns grey, which shows that the refresh reloads
            // from the store rather than reusing the first load.
            liam.Phone = null;
            phone.Host.Refresh("swipeRefresh");
            Assert.Equal(Resource.Mipmap.Call_Grey, Icon(phone, "callImage@1"));
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void StaffIdAbove32767_TheStudentScreensListTheStudents()
        {
            // Edits the store before the phone signs in, moving staff 1 and every section that
            // lists it to 40000, past the largest 16-bit signed value of 32767.
            SchoolStore store = TestService.Start().Store;
            store.Staff.First(x => x.StaffId == 1).StaffId = 40000;
            store.Sections.ForEach(x => x.StaffIds = x.StaffIds.Select(y => y == 1 ? 40000 : y).ToList());
            using var phone = new TestPhone();
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity", 40000);
            // Looking up photos by the wide ID must find rows in the local tables.
            Assert.NotEmpty(phone.Host.Run(() => new GradeBookDBBL().GetAllStudentsPhoto(40000)));
            phone.Host.Click("LV_students@0");

            Assert.Equal(4, Names(phone).Length);
            Assert.False(phone.Untouchable);
            // Each pair is a home-screen area and the name view its screen shows. Pressing back
            // before each tap returns to home, and the first student's name proves the list
            // loaded.
            foreach ((string area, string name) in new[] { ("LV_Grades@0", "column_name"), ("attendance_status_img_layout@0", "attendance_student_name"), ("GV_Ll@0", "textview_studentname") })
            {
                phone.Host.Back();
                phone.Host.Click(area);
                Assert.False(phone.Untouchable);
                Assert.Equal("Martinez, Ava", phone.Text(name));
            }
        }

        [Fact]
        public void ALoadThatCannotRunOrFails_FreesTheScreen_OfflineOrServiceUnreachable()
        {
            using var phone = new TestPhone();
            // Offline, the load never starts, so the screen must show the no-connection text and
            // drop its progress bar instead of waiting.
            Android.Net.ConnectivityManager.Online = false;
            phone.StartSignedIn("Dralevik.GradeBook.Droid.Demographics.DemographicsActivity");
            string screen = phone.Host.Screen();
            Assert.Contains("No internet connection", screen);
            Assert.DoesNotContain("progressBar", screen);
            Assert.False(phone.Untouchable);

            Android.Net.ConnectivityManager.Online = true;
            // Back online, every service call answers 500 with an empty body, and the failed load
            // must still free the screen.
            using (new AnsweringService(500, ""))
            {
                phone.Host.Start("Dralevik.GradeBook.Droid.Demographics.DemographicsActivity");
                Assert.False(phone.Untouchable);
                Assert.DoesNotContain("progressBar", phone.Host.Screen());
            }
        }

        [Fact]
        public void Search_FiltersByName_SpacesAndCommasIgnored_ClearingRestoresAll()
        {
            using TestPhone phone = OpenStudents();
            phone.Host.Menu("Search");

            // Typed with a comma and a space, the query still finds the one matching student.
            phone.Host.Type("search_src_text", "okafor, n");
            Assert.Equal(new[] { "Okafor, Noah" }, Names(phone));

            // An empty query shows all four students again.
            phone.Host.Type("search_src_text", "");
            Assert.Equal(4, Names(phone).Length);
        }

        [Fact]
        public void CallAndEmailIcons_SendTheDialAndSendIntents_AGreyIconSendsNothing()
        {
            using TestPhone phone = OpenStudents();
            Student ava = phone.Service.Store.Students.First(x => x.StudentID == 1);

            phone.Host.Click("callImage@0");
            phone.Host.Click("emailImage@0");

            // The dial goes out as an intent, while the email send is checked through the text the
            // host prints for it on screen.
            Intent dial = phone.Host.SentIntents[0];
            Assert.Equal((Intent.ActionDial, "tel:" + ava.Phone), (dial.Action, dial.Data.ToString()));
            Assert.Contains("sent intent " + Intent.ActionSend + " type message/rfc822 " + Intent.ExtraEmail + "=" + ava.Email, phone.Host.Screen());

            // A blank address greys the email icon after the refresh, so the third tap adds no
            // intent and the count stays at two.
            ava.Email = " ";
            phone.Host.Refresh("swipeRefresh");
            phone.Host.Click("emailImage@0");
            Assert.Equal(2, phone.Host.SentIntents.Count);
        }

        [Fact]
        public void AlertIcon_ShowsTheAlertFieldsInAPopup_CloseDismissesIt()
        {
            using TestPhone phone = OpenStudents();

            phone.Host.Click("alertImage@0");

            // Exactly one overlay, a popup, holds the alert field's name and value.
            Assert.IsType<PopupWindow>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Allergy", "Peanuts (carries EpiPen)"), (((TextView)phone.Host.Find("fieldName")).Text, ((TextView)phone.Host.Find("fieldValue")).Text));

            phone.Host.Click("txt_close");
            Assert.Empty(phone.Host.OverlaysShown);
        }

        [Fact]
        public void StudentName_OpensDetails_TabPerRelation_PrimaryMarked_FieldSendsIntent_BannerFollowsTheTab()
        {
            using TestPhone phone = OpenStudents();

            // Tapping the third row's name opens its details, titled first name then last name.
            phone.Host.Click("StudentName@2");

            Assert.IsType<DemographicsDetailActivity>(phone.Host.Foreground);
            Assert.Equal("Noah Okafor", ((TextView)phone.Host.Find("tv_UserName")).Text);
            // There is one tab for demographics and one per relation, with the primary contact
            // marked by an asterisk.
            Assert.Equal(new[] { "Demographics", "Father*", "Mother" }, Tabs(phone));
            Assert.Equal(("Address", "152 Cedar Ln, Riverside, OR 97304"), (((TextView)phone.Host.Find("tv_StudentFieldName")).Text, ((TextView)phone.Host.Find("tv_StudentFieldValue")).Text));
            // Tapping a phone field sends a dial intent for its number.
            phone.Host.Click("linearField@4");
            Assert.Equal("tel:(555) 014-2228", phone.Host.SentIntents.Last().Data.ToString());

            // Moving by the tab strip to the primary contact's tab shows the banner, and paging
            // the pager to the other relation hides it, so both ways of changing page drive the
            // banner.
            phone.Host.Page("tabs", 1);
            Assert.Equal("Daniel Okafor", ((TextView)phone.Host.Find("tv_StudentFieldValue")).Text);
            Assert.True(Banner(phone));
            phone.Host.Page("demographicsDetailPager", 2);
            Assert.False(Banner(phone));
        }

        [Fact]
        public void SearchSuggestion_JumpsToAnotherStudent_DetailsTabsAndBannerAreThatStudents()
        {
            // Clears the primary flag on the second student's first relation before the phone
            // starts, so that student's tabs show no asterisk.
            TestService.Start().Store.Students.First(x => x.StudentID == 2).Relations[0].PrimaryContact = false;
            using TestPhone phone = OpenStudents();
            phone.Host.Click("StudentName@2");
            phone.Host.Page("tabs", 1);
            Assert.True(Banner(phone));
            phone.Host.Menu("Search");
            phone.Host.Type("search_src_text", "ngu");
            // Picks the first suggestion, which switches the open details screen to that student.
            phone.Host.Row("search_src_text", 0);

            Assert.Equal("Liam Nguyen", ((TextView)phone.Host.Find("tv_UserName")).Text);
            Assert.Equal(new[] { "Demographics", "Mother", "Father" }, Tabs(phone));
            // With no primary contact, neither tab shows the banner, so it must not carry over
            // from the previous student.
            Assert.False(Banner(phone));
            phone.Host.Page("tabs", 1);
            Assert.Equal("Grace Nguyen", ((TextView)phone.Host.Find("tv_StudentFieldValue")).Text);
            Assert.False(Banner(phone));
        }
    }
}
