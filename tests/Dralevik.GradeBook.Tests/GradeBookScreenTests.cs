/*
 * Exercises the home screen that lists the teacher's sections for the current marking period. It
 * runs against the school service's store and, for failures, against a local service that answers
 * every call the same way. Tests sign in as staff 1 and compare each row with what the store
 * holds. They then change the store, the marking-period choice, the connection or the session, and
 * check that the screen reloads, alerts, or hands over to another screen. AnsweringService swaps
 * the service address held in an environment variable for the span of a using block, so calls
 * inside the block reach it and later calls reach the school service again.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Account;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Utility.DataAccess;
using GradeBookServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The home screen (GradeBookActivity) behind the licence, on the phone stand-in.
    /// </summary>
    public class GradeBookScreenTests
    {
        /// <summary>
        /// The class name passed to StartSignedIn to open the home screen.
        /// </summary>
        private const string Home = "Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity";


        /// <summary>
        /// Works only for images set from a resource.
        /// </summary>
        private static int Image(TestPhone phone, string view) => ((ResourceDrawable)((ImageView)phone.Host.Find(view)).Image).ResourceId;

        private static Staff Teacher(TestPhone phone) => phone.Service.Store.Staff.First(x => x.StaffId == 1);

        [Fact]
        public void List_ShowsMySectionsWithCountsLatestColumnAndCurrentPeriod_RefreshReloads()
        {
            using var phone = new TestPhone();
            phone.StartSignedIn(Home);

            // The current period is found by the name the screen shows, and each row's expected
            // numbers are computed from the store for that period.
            Period period = phone.Service.Store.MarkingPeriods.First(x => x.CharName25 == phone.Text("mpNameTv"));
            Assert.Equal(ViewStates.Visible, phone.Host.Find("currentMpTv").Visibility);
            // Rows follow the sections' sort order and include only sections that list staff 1.
            var mine = phone.Service.Store.Sections.Where(x => x.StaffIds.Contains(1)).OrderBy(x => x.SortOrder).ToList();
            for (int i = 0; i < mine.Count; i++)
            {
                var columns = phone.Service.Store.Assignments.Where(x => x.SectionID == mine[i].SectionID && x.MarkingPeriodID == period.MarkingPeriodID);
                Assert.Equal(mine[i].SectionDescription, phone.Text("gradebook_gb_name@" + i));
                Assert.Equal(columns.Count() + " Columns", phone.Text("LV_gradevalue@" + i));
                // The latest column is chosen by creation date, with the higher assignment ID
                // breaking a tie.
                Assert.Equal(columns.OrderBy(x => x.CreatedDate).ThenBy(x => x.AssignmentID).Last().ShortName, phone.Text("LV_columnname@" + i));
            }
            Assert.Equal(Resource.Drawable.absent_icon, Image(phone, "attendance_status_img_layout@0"));
            // Find throws when no view matches, which is how these tests check that a view is
            // absent.
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("GV_CoTeaching@1"));

            // Adding a submitted day for today turns the first row's attendance icon from absent
            // to present after a refresh.
            var day = new AttendanceDay { SectionID = mine[0].SectionID, Date = DateTime.Today.ToString("yyyy-MM-dd"), Status = "S" };
            phone.Service.Store.AttendanceDays.Add(day);
            phone.Host.Refresh("swipeRefreshLayout");
            Assert.Equal(Resource.Drawable.present_icon, Image(phone, "attendance_status_img_layout@0"));
        }

        [Fact]
        public void MarkingPeriod_PickedFromTheLocalList_IsSentAsSTMP_AndTheListReloadsForIt()
        {
            using var phone = new TestPhone();
            phone.StartSignedIn(Home);
            phone.Host.Click("changeMp");
            // The fourth list row picks the period that is saved as the teacher's preference, and
            // the rows reload with that period's column count.
            phone.Host.Row("ListView", 3);

            Assert.Equal("303", Teacher(phone).Preferences["STMP"]);
            Assert.Equal("Quarter 3", phone.Text("mpNameTv"));
            Assert.Equal(phone.Service.Store.Assignments.Count(x => x.SectionID == 201 && x.MarkingPeriodID == 303) + " Columns", phone.Text("LV_gradevalue@0"));
        }

        [Fact]
        public void MarkingPeriod_RefusedOrFailing_AlertsAndPutsTheLabelBack()
        {
            using var phone = new TestPhone();
            phone.StartSignedIn(Home);
            // Removing the period from the store after the list was built makes the service refuse
            // the pick.
            phone.Service.Store.MarkingPeriods.RemoveAll(x => x.MarkingPeriodID == 304);
            phone.Host.Click("changeMp");
            phone.Host.Row("ListView", 4);

            var alert = Assert.IsAssignableFrom<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Error !", "The marking period was not found."), (alert.Title, alert.Message));
            phone.Host.Button("OK");
            // After OK, the label returns to the earlier period, no progress bar remains, and the
            // next screen still receives the earlier period's ID.
            Assert.Equal("Quarter 2", phone.Text("mpNameTv"));
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("gradebook_progressbar"));
            phone.Host.Click("LV_column@0");
            Assert.Equal("302", phone.Host.Foreground.Intent.GetStringExtra("MPid"));

            phone.Host.Back();
            // Inside the block the pick gets a 500, so the check looks for the server alert among
            // those shown, and the code then dismisses two alerts.
            using (new AnsweringService(500, ""))
            {
                phone.Host.Click("changeMp");
                phone.Host.Row("ListView", 2);
            }
            Assert.Contains(("Error !", "Unable to reach server. Please try again after sometime."), phone.Host.OverlaysShown.OfType<AlertDialog>().Select(x => (x.Title, x.Message)));
            phone.Host.Button("OK");
            phone.Host.Button("OK");
            Assert.Equal("Quarter 2", phone.Text("mpNameTv"));
            Assert.False(phone.Untouchable);
        }

        [Fact]
        public void Offline_TheScreenOpensTouchableWithoutTheProgressBar()
        {
            using var phone = new TestPhone();
            Android.Net.ConnectivityManager.Online = false;
            phone.StartSignedIn(Home);

            // Offline, the load is skipped and no progress bar shows, yet the period picker still
            // opens.
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("gradebook_progressbar"));
            phone.Host.Click("changeMp");
            Assert.Single(phone.Host.OverlaysShown.OfType<Dialog>());
        }

        /// <summary>
        /// A 200 carrying JSON null and a 500 with an empty body are both treated as no usable
        /// answer.
        /// </summary>
        [Theory]
        [InlineData(200, "null")]
        [InlineData(500, "")]
        public void Load_NoAnswerOrAFailingService_AlertsAndFreesTheScreen(int status, string body)
        {
            using var phone = new TestPhone();
            using var service = new AnsweringService(status, body);
            phone.StartSignedIn(Home);

            var alert = Assert.IsAssignableFrom<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Error !", "Unable to reach server. Please try again after sometime."), (alert.Title, alert.Message));
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("gradebook_progressbar"));
            Assert.False(phone.Untouchable);
        }

        [Theory]
        [InlineData("GV_Ll", "ColumnDetail.ColumnDetailActivity")]
        [InlineData("LV_column", "AllColumns.AllColumnsActivity")]
        [InlineData("LV_Grades", "Grades.GradesActivity")]
        [InlineData("LV_students", "Demographics.DemographicsActivity")]
        [InlineData("tvLl", "CoulumnSettings.AttendanceActivity")]
        [InlineData("attendance_status_img_layout", "CoulumnSettings.AttendanceActivity")]
        [InlineData("ListView_LeftcolumnLayout", "AddColumn.AddColumnActivity")]
        public void Row_OpensEachAreaOfItsSection(string view, string screen)
        {
            using var phone = new TestPhone();
            phone.StartSignedIn(Home);

            // The second row is used so that the section ID extra, 202, shows which row's section
            // was passed.
            phone.Host.Click(view + "@1");

            Activity shown = phone.Host.Foreground;
            Assert.Equal("Dralevik.GradeBook.Droid." + screen, shown.GetType().FullName);
            Assert.Equal(202, shown.Intent.GetIntExtra("section_id", 0));
        }

        [Theory]
        [InlineData("Standard", null, "Standard Enabled Gradebook")]
        [InlineData("Traditional", "301", "Information")]
        public void AddColumn_ViewOnlyGradebookOrLockedPeriod_ShowsItsAlertInstead(string type, string period, string title)
        {
            using var phone = new TestPhone();
            Section section = phone.Service.Store.Sections.First(x => x.SectionID == 201);
            section.SectionType = type;
            // A null period leaves the stored preference as it is, so only the gradebook type
            // decides the first case.
            if (period != null)
            {
                Teacher(phone).Preferences["STMP"] = period;
            }
            phone.StartSignedIn(Home);
            phone.Host.Click("ListView_LeftcolumnLayout@0");

            // The home screen stays in front, holding only the alert.
            Assert.Equal(Home, phone.Host.Foreground.GetType().FullName);
            var alert = Assert.IsAssignableFrom<Dialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(title, alert.Title);
        }

        [Theory]
        [InlineData(-1, true)]
        [InlineData(1, false)]
        public void Photos_AreFetchedOnlyWhenTheDaysCacheHasExpired(int daysLeft, bool fetched)
        {
            using var phone = new TestPhone();
            // The expiry is keyed by staff ID and stored as an invariant-culture date.
            string key = Application.Context.GetString(Resource.String.StudentPhotoExpire) + "#1";
            string expiry = DateTime.Now.AddDays(daysLeft).ToString(System.Globalization.CultureInfo.InvariantCulture);
            LocalDataSource.InitializeInstance(Application.Context).SavePhotoExpiryValue(key, expiry);

            phone.StartSignedIn(Home);

            int held = phone.Service.Store.Sections.Where(x => x.StaffIds.Contains(1)).Sum(x => x.Students.Count);
            // An expiry of yesterday fetches a photo for every student in staff 1's sections and
            // rewrites the expiry. An expiry of tomorrow fetches none and leaves it unchanged.
            Assert.Equal(fetched ? held : 0, new GradeBookDBBL().GetAllStudentsPhoto(1).Count);
            Assert.Equal(fetched, LocalDataSource.GetInstance().GetPhotoExpiryValue(key) != expiry);
        }

        [Fact]
        public void Session_ATokenTheServiceNoLongerHolds_Alerts_OkClearsTablesAndSignsIn()
        {
            using var phone = new TestPhone();
            phone.StartSignedIn(Home);
            Assert.NotEmpty(new GradeBookDBBL().GetMarkingPeriod());
            // Dropping the session that matches the stored token makes the next call fail as
            // expired.
            phone.Service.Store.Sessions.RemoveAll(x => x.Token == LocalDataSource.GetInstance().GetAuthToken());

            phone.Host.Refresh("swipeRefreshLayout");
            var alert = Assert.IsAssignableFrom<Dialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Alert", "Your session has expired. Please log in again."), (alert.Title, alert.Message));
            phone.Host.Button("OK");

            Assert.IsType<AuthActivity>(phone.Host.Foreground);
            // OK leads back to sign-in and empties the local marking-period table.
            Assert.Empty(new GradeBookDBBL().GetMarkingPeriod());
        }

        [Fact]
        public void Menu_ChangePasswordOpensItsScreen_SignOutClearsTheTablesAndReturnsToSignInWithTheRegisteredSchool()
        {
            using var phone = new TestPhone();
            // Registers a school code so the sign-in screen can show its name after sign-out.
            phone.StoreSchool("RHS");
            phone.StartSignedIn(Home);

            phone.Host.Menu("Change Password");
            Assert.IsType<Droid.ChangePassword.ChangePasswordActivity>(phone.Host.Foreground);
            phone.Host.Back();

            phone.Host.Menu("Sign Out");
            // Sign-out leaves the sign-in screen as the only activity.
            Assert.IsType<AuthActivity>(Assert.Single(phone.Host.Activities));
            Assert.Equal("Riverside High School", phone.Text("login_schoolname_spinner"));
            Assert.Empty(new GradeBookDBBL().GetMarkingPeriod());
        }
    }

    /// <summary>
    /// A service that answers every call with the status and body given: the app's proxies go to
    /// it until it is disposed, then back to the school's service.
    /// </summary>
    internal sealed class AnsweringService : IDisposable
    {
        /// <summary>
        /// Read when the object is built, before the constructor points the variable elsewhere, so
        /// Dispose can restore the earlier address; nested services therefore unwind in order.
        /// </summary>
        private readonly string school = Environment.GetEnvironmentVariable("GRADEBOOK_SERVICE_URL");
        private readonly WebApplication app;

        public AnsweringService(int status, string body)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            // Port 0 lets the server take any free port, and the real address is read back from
            // app.Urls once it has started.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            app = builder.Build();
            // Every POST under /api/area/method gets the same body and status, whatever the
            // request holds.
            app.MapPost("/api/{area}/{method}", () => Results.Text(body, "application/json", null, status));
            // Started synchronously so the bound address exists before the variable is set.
            app.StartAsync().GetAwaiter().GetResult();
            // A trailing slash is added to the bound address.
            Environment.SetEnvironmentVariable("GRADEBOOK_SERVICE_URL", app.Urls.First() + "/");
        }

        public void Dispose()
        {
            // The address is restored before the server stops.
            Environment.SetEnvironmentVariable("GRADEBOOK_SERVICE_URL", school);
            app.StopAsync().GetAwaiter().GetResult();
        }
    }
}
