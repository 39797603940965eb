/*
 * Covers the grades screen of a section and the marking-period submission screen, signing in as
 * staff 1 on a fresh phone for each test. The constructor fixes the teacher's saved period before
 * any sign-in, so every screen opens on that period unless a test changes it first. Rows, symbols
 * and alerts are read from the views, while overrides and submission statuses are checked in the
 * service's store, so each step is seen on both sides. Tests that need the service to refuse a
 * change lock the period only after the screen has loaded.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using GradeBookServer;
using Android.Support.V7.Widget;
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The grades screen (from the home's Grades row) and marking-period submission, behind the
    /// licence.
    /// </summary>
    public class GradesScreenTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own phone,
        /// which Dispose ends.
        /// </summary>
        private readonly TestPhone phone = new TestPhone();

        public GradesScreenTests()
        {
            // Set before sign-in so the screens start on period 302.
            Store.Staff.First(x => x.StaffId == 1).Preferences["STMP"] = "302";
        }

        private SchoolStore Store => phone.Service.Store;

        /// <summary>
        /// Opens the grades of the home's row (0: Algebra I - Period 1, 1: Algebra I - Period 3).
        /// </summary>
        private void OpenGrades(int row)
        {
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity");
            phone.Host.Click("LV_Grades@" + row);
        }

        private TextView View(string view) => (TextView)phone.Host.Find(view);

        /// <summary>Each student's row as "name average grade".</summary>
        private string[] Rows() => Enumerable.Range(0, 4).Select(i => View("column_name@" + i).Text + " " + View("Avg_number@" + i).Text + " " + View("grade_per@" + i).Text).ToArray();

        /// <summary>The grade symbols the popup lists (after the student's name).</summary>
        private string[] Symbols() => Enumerable.Range(1, ((RecyclerView)phone.Host.Find("grades_recyclerview")).ChildCount).Select(i => View("column_Name@" + i).Text).ToArray();

        /// <summary>
        /// Returns null when the student has no override for section 201 in period 302.
        /// </summary>
        private GradeOverride OverrideOf(int studentId) => Store.Overrides.SingleOrDefault(x => x.SectionID == 201 && x.MarkingPeriodID == 302 && x.StudentID == studentId);

        /// <summary>
        /// A period with no stored status counts as 0, not submitted.
        /// </summary>
        private int StatusOf(int markingPeriodId) => Store.PeriodStatuses.SingleOrDefault(x => x.SectionID == 201 && x.MarkingPeriodID == markingPeriodId)?.IntMPStatus ?? 0;

        /// <summary>
        /// Single throws unless exactly one alert is showing.
        /// </summary>
        private (string, string) Alert() => phone.Host.OverlaysShown.OfType<AlertDialog>().Select(x => (x.Title, x.Message)).Single();

        [Fact]
        public void Grades_ShowWeightedAverages_GradesFromSymbols_OverrideGreen_WithdrawnRed()
        {
            // Adds an override for a student of the second section, so that row's grade cell turns
            // green. Computed grades use the blue colour, and the withdrawn student's name is red.
            Store.Overrides.Add(new GradeOverride { SectionID = 202, MarkingPeriodID = 302, StudentID = 7, ManualGrade = "C" });

            OpenGrades(1);

            Assert.Equal(new[] { "Brooks, Ethan 87.50 B+", "Dubois, Chloe 68.61 D+", "Kim, Lucas 82.50 B-", "Rossi, Isabella 60.00 C" }, Rows());
            Assert.Equal(("Quarter 2", "(Current)", "Not Submitted"), (View("mp_name").Text, View("txt_CurrentMp").Text, View("mp_status").Text));
            Assert.Equal(Color.Red.ToArgb(), View("column_name@1").CurrentTextColor);
            Assert.Equal(Color.Black.ToArgb(), View("column_name@2").CurrentTextColor);
            Assert.Equal(Color.ParseColor("#328B00").ToArgb(), View("grade_per@3").CurrentTextColor);
            Assert.Equal(Color.ParseColor("#0093b2").ToArgb(), View("grade_per@2").CurrentTextColor);
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void OverrideGrade_TypingFiltersTheSymbols_PickSendsIt_ListReloadsWithIt()
        {
            OpenGrades(0);
            // Tapping the first row's grade opens the popup listing all thirteen grade symbols.
            phone.Host.Click("grade_linner_layout@0");
            Assert.Equal(new[] { "A+", "A", "A-", "B+", "B", "B-", "C+", "C", "C-", "D+", "D", "D-", "F" }, Symbols());

            // A letter with no match shows one line quoting it in upper case, while b keeps the
            // three B grades.
            phone.Host.Type("enternumber", "q");
            Assert.Equal(new[] { "No grades matching 'Q'" }, Symbols());
            phone.Host.Type("enternumber", "b");
            Assert.Equal(new[] { "B+", "B", "B-" }, Symbols());
            // Index 0 is not a symbol, so @2 is the second symbol, B.
            phone.Host.Click("column_Name@2");

            // The stored override carries an asterisk remark, and the row shows the new grade with
            // its average unchanged.
            Assert.Equal(("B", "*"), (OverrideOf(1).ManualGrade, OverrideOf(1).Remarks));
            Assert.Empty(phone.Host.OverlaysShown);
            Assert.Equal("Martinez, Ava 78.93 B", Rows()[0]);
        }

        [Fact]
        public void OverrideGrade_RefusedByTheService_RestoresTheRowAndAlerts()
        {
            OpenGrades(0);
            // Locking the period after the load makes the save fail, while the popup still opens.
            Store.MarkingPeriods.First(x => x.MarkingPeriodID == 302).LockStatus = true;
            phone.Host.Click("grade_linner_layout@0");
            phone.Host.Click("column_Name@1");

            Assert.Equal(("Error !", "Unable to reach server. Please try again after sometime."), Alert());
            phone.Host.Button("OK");
            // The row keeps its computed grade and nothing is stored.
            Assert.Equal("Martinez, Ava 78.93 C+", Rows()[0]);
            Assert.Null(OverrideOf(1));
        }

        [Fact]
        public void OverrideGrade_DeleteKey_RemovesOneCharacterAPress()
        {
            OpenGrades(0);
            phone.Host.Click("grade_linner_layout@0");
            phone.Host.Type("enternumber", "B+");
            var field = phone.Host.Find("enternumber");
            // Both halves of the key press are sent on the UI thread, and the field must drop only
            // one character.
            phone.Host.Run(() =>
            {
                field.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Del));
                field.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Del));
            });

            Assert.Equal("B", View("enternumber").Text);
            Assert.Equal(new[] { "B+", "B", "B-" }, Symbols());
        }

        [Fact]
        public void RemoveOverride_RefusedByTheService_AlertsAndKeepsTheOverride()
        {
            Store.Overrides.Add(new GradeOverride { SectionID = 201, MarkingPeriodID = 302, StudentID = 1, ManualGrade = "A" });
            OpenGrades(0);
            Store.MarkingPeriods.First(x => x.MarkingPeriodID == 302).LockStatus = true;
            phone.Host.Click("grade_linner_layout@0");
            // The asterisk asks to remove the override; with the period locked, the service
            // refuses and the grade stays.
            phone.Host.Click("override_triks_text");

            Assert.Equal(("Error !", "Unable to reach server. Please try again after sometime."), Alert());
            phone.Host.Button("OK");
            Assert.Equal("Martinez, Ava 78.93 A", Rows()[0]);
        }

        [Fact]
        public void OlderGradesScreen_EndedAfterANewerOneOpened_LeavesTheNewerOneWorking()
        {
            OpenGrades(0);
            Activity older = phone.Host.Foreground;
            // A new grades screen starts and the old one finishes in the same UI step, so the old
            // one's teardown runs after the new one exists.
            phone.Host.Run(() =>
            {
                older.StartActivity(new Intent(older, older.GetType()).PutExtra("section_id", 201).PutExtra("MPid", "302").PutExtra("MPname", "Quarter 2"));
                older.Finish();
            });
            phone.Host.WaitIdle();
            Assert.NotSame(older, phone.Host.Foreground);

            // A refresh on the newer screen must still reload from the store.
            Store.Overrides.Add(new GradeOverride { SectionID = 201, MarkingPeriodID = 302, StudentID = 1, ManualGrade = "A" });
            phone.Host.Refresh("grade_refresher");
            Assert.Equal("Martinez, Ava 78.93 A", Rows()[0]);
        }

        [Fact]
        public void RemoveOverride_AsteriskSendsTheComputedGradeBack()
        {
            Store.Overrides.Add(new GradeOverride { SectionID = 201, MarkingPeriodID = 302, StudentID = 1, ManualGrade = "A" });
            OpenGrades(0);
            Assert.Equal("Martinez, Ava 78.93 A", Rows()[0]);

            phone.Host.Click("grade_linner_layout@0");
            // Removing the override brings back the computed grade.
            phone.Host.Click("override_triks_text");

            Assert.Null(OverrideOf(1));
            Assert.Equal("Martinez, Ava 78.93 C+", Rows()[0]);
        }

        [Fact]
        public void SwitchMarkingPeriod_SavesTheChoice_ListReloadsForIt()
        {
            OpenGrades(0);
            phone.Host.Click("mark_spinner");
            // The picker's second row is saved as the preference, and the status and averages are
            // recomputed for it.
            phone.Host.Row("ListView", 1);

            Assert.Equal("301", Store.Staff.First(x => x.StaffId == 1).Preferences["STMP"]);
            Assert.Equal(("Quarter 1", "Received (10-28-2026) (Locked)"), (View("mp_name").Text, View("mp_status").Text));
            Assert.Equal(new[] { "Martinez, Ava 83.08 B", "Nguyen, Liam 61.92 D-", "Okafor, Noah 68.85 D+", "Patel, Sofia 81.92 A-" }, Rows());
        }

        [Fact]
        public void SwitchMarkingPeriod_RefusedByTheService_AlertsAndFreesTheScreen()
        {
            OpenGrades(0);
            // With the period gone from the store, picking it draws a not-found alert, after which
            // the screen must be touchable and its progress bar gone.
            Store.MarkingPeriods.RemoveAll(x => x.MarkingPeriodID == 304);
            phone.Host.Click("mark_spinner");
            phone.Host.Row("ListView", 4);

            Assert.Equal(("Error !", "The marking period was not found."), Alert());
            phone.Host.Button("OK");
            Assert.False(phone.Untouchable);
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("timeline_progress_bar"));
        }

        [Fact]
        public void LockedPeriod_GradeTap_ShowsTheLockAlertInsteadOfThePopup()
        {
            Store.Staff.First(x => x.StaffId == 1).Preferences["STMP"] = "301";
            OpenGrades(0);

            // In a locked period, a grade tap shows only the lock alert.
            phone.Host.Click("grade_linner_layout@3");

            Assert.Equal(("Information", "Quarter 1 has been locked by office/manager. Please contact your office/manager to unlock."), Alert());
            Assert.Empty(phone.Host.OverlaysShown.OfType<PopupWindow>());
        }

        [Fact]
        public void MarkingPeriodSubmission_SubmitThenUnSubmit_LockedCannotChange()
        {
            OpenGrades(0);
            phone.Host.Menu("Marking Period Submission");
            Assert.Equal("MarkingPeriodActivity", phone.Host.Foreground.GetType().Name);
            Assert.Equal(new[] { "Received (10-28-2026) (Locked)", "Not Submitted" }, new[] { View("tvMPStatus@0").Text, View("tvMPStatus@1").Text });

            phone.Host.Click("submit_mp_reqButton@1");
            // Submitting a period that has uncounted columns asks for confirmation first; Yes
            // stores status 1 and stamps today's date.
            Assert.Equal(("Confirmation", "There are columns which are not counted in average for the Quarter 2. Are you sure that your grades are ready to be submitted?"), Alert());
            phone.Host.Button("Yes");
            Assert.Equal(1, StatusOf(302));
            Assert.Equal(("Submitted (" + DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) + ")", "Un-Submit"), (View("tvMPStatus@1").Text, View("submit_mp_reqButton@1").Text));

            // Un-Submit goes straight back to status 0 without asking.
            phone.Host.Click("submit_mp_reqButton@1");
            Assert.Equal((0, "Not Submitted", "Submit"), (StatusOf(302), View("tvMPStatus@1").Text, View("submit_mp_reqButton@1").Text));

            // The locked period refuses the change with an alert and keeps its received status of
            // 2.
            phone.Host.Click("submit_mp_reqButton@0");
            Assert.Equal("Information", Alert().Item1);
            Assert.Equal(2, StatusOf(301));
        }

        [Fact]
        public void MarkingPeriodSubmission_ReceivedUnlockedPeriod_OffersUnSubmit()
        {
            // The period is marked received, but 302 is not locked, so Un-Submit is still offered.
            Store.PeriodStatuses.Add(new PeriodStatus { SectionID = 201, MarkingPeriodID = 302, IntMPStatus = 2, SubmittedDate = DateTime.Now, ReceivedDate = DateTime.Now });
            OpenGrades(0);
            phone.Host.Menu("Marking Period Submission");

            Assert.Equal("Un-Submit", View("submit_mp_reqButton@1").Text);
            phone.Host.Click("submit_mp_reqButton@1");
            Assert.Equal((0, "Submit"), (StatusOf(302), View("submit_mp_reqButton@1").Text));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MarkingPeriodSubmission_OpenedOfflineOrGivenNoAnswer_FreesTheScreen(bool offline)
        {
            Android.Net.ConnectivityManager.Online = !offline;
            // When offline no service is created; using accepts the null and skips Dispose.
            using var service = offline ? null : new AnsweringService(200, "null");
            // Opening the submission screen directly must leave it touchable and without its
            // progress bar.
            phone.StartSignedIn("Dralevik.GradeBook.Droid.MarkingPeriodSubmission.MarkingPeriodActivity");

            Assert.False(phone.Untouchable);
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("progressbar"));
        }

        public void Dispose()
        {
            // Ends the phone this test used.
            phone.Dispose();
        }
    }
}
