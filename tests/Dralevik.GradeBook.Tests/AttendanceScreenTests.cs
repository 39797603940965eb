/*
 * Exercises the attendance screen through the test phone host and the gradebook service's
 * in-memory store. Each test seeds a section's day in the store, signs in on the home screen and
 * opens attendance for one gradebook row, then taps rows and buttons, picks calendar days or pulls
 * to refresh. Results are checked on screen, through the rendered rows, totals and colours, and in
 * the store, through the day's status and saved codes. Open seeds the store before signing in so
 * the first load already sees that day; dates are matched as "yyyy-MM-dd" strings, the form the
 * store keeps.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using GradeBookServer;
using System;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// A section's attendance for a day, opened from the home's attendance icon, on the phone stand-in.
    /// </summary>
    public class AttendanceScreenTests
    {
        /// <summary>
        /// Set once when the class is first used, so every test compares against the same day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        [Fact]
        public void Open_Today_ShowsStudentsCodesColoursTotalsAndSubmit()
        {
            // Rows come back sorted by last name, not by student id: student 4 shows before
            // student 3. The four seeded codes give totals of two absent and one tardy.
            using var phone = Open(0, Today, null, (1, "AE"), (2, "A"), (4, "ED"), (3, "T"));

            Assert.Equal(new[] { "Martinez, Ava AE", "Nguyen, Liam A", "Okafor, Noah ED", "Patel, Sofia T" }, Rows(phone));
            // The "@1" suffix picks the view inside the second row; its code badge is filled with
            // the code's colour.
            Assert.Equal((int)Color.ParseColor("#F28B82"), phone.Host.Run(() => ((GradientDrawable)phone.Host.Find("attendance_student_attendance_code@1").Background).Color));
            Assert.Equal(("2", "1", Today.ToString("dd")), (phone.Text("attendance_1st_absent"), phone.Text("attendance_1st_tardy"), phone.Text("attendance_date_display")));
            Assert.Equal("Submit Attendance", phone.Host.Run(() => ((TextView)((LinearLayout)phone.Host.Find("attendance_submit_layout")).GetChildAt(0)).Text));
            // Find throws when no such view is showing, so this asserts there is no unsubmit
            // button on an unsubmitted day.
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("attendance_unsubmit_layout"));
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void Calendar_OtherDay_ShowsThatDay_AndMonthArrowsLeaveSubmitOnIt()
        {
            // Day 20 of the previous month, a date every month has.
            var day = new DateTime(Today.AddMonths(-1).Year, Today.AddMonths(-1).Month, 20);
            using var phone = Open(1, Today, null);
            // Section 202's day is seeded only after the screen opened, so it reaches the screen
            // only through the calendar pick.
            Day(phone.Service.Store, 202, day, "S", (7, "T"));

            phone.Host.Click("attendance_calendar_name_layout");
            phone.Host.Click("calendar_prev_month");
            phone.Host.Date(day, "calendar_view");
            Assert.Contains("Rossi, Isabella T", Rows(phone));
            Assert.Equal(("0", "1", "20"), (phone.Text("attendance_1st_absent"), phone.Text("attendance_1st_tardy"), phone.Text("attendance_date_display")));

            phone.Host.Click("attendance_calendar_name_layout");
            phone.Host.Click("calendar_next_month");
            Assert.Equal(Today.ToString("MMM yyyy"), phone.Text("calendar_current_date"));
            phone.Host.Click("calendar_current_date");
            // The unsubmit acts on the day picked earlier, not on the month the calendar now
            // shows: that day turns "N" and the same date a month later gets no status.
            phone.Host.Click("attendance_unsubmit_layout");
            phone.Host.Button("OK");

            Assert.Equal("N", Status(phone, 202, day.ToString("yyyy-MM-dd")));
            Assert.Null(Status(phone, 202, day.AddMonths(1).ToString("yyyy-MM-dd")));
            Assert.Contains("Rossi, Isabella T", Rows(phone));
        }

        [Fact]
        public void SetCode_TotalsFollow_ARefusedChangeRestoresTheRow()
        {
            SchoolStore store = TestService.Start().Store;
            // The extra code is in the store when the screen opens; after it is removed, the next
            // code pick is refused by the service.
            var retired = new AttendanceCode { AttendancecodeID = 99, Code = "ZZ", Description = "Retired", Color = "#000000", SortOrder = 9, Counts = "A" };
            store.AttendanceCodes.Add(retired);
            using var phone = Open(0, Today, null);

            // Tapping row 0 opens the code popup, and entry 2 of that list sets the student to T.
            phone.Host.Row("attendance_cardview", 0);
            phone.Host.Row("attendance_codeListView", 2);
            Assert.Equal(("Martinez, Ava T", "1"), (Rows(phone)[0], phone.Text("attendance_1st_tardy")));
            Assert.Equal("T", store.Attendance.Single(x => x.SectionID == 201 && x.Date == Today.ToString("yyyy-MM-dd")).Code);

            store.AttendanceCodes.Remove(retired);
            phone.Host.Row("attendance_cardview", 1);
            phone.Host.Row("attendance_codeListView", 5);

            Assert.Equal("Unable to update attendance code. Please try again after sometime", Assert.IsType<AlertDialog>(Assert.Single(phone.Host.OverlaysShown)).Message);
            phone.Host.Button("OK");
            // After the refusal the second row shows the check mark again and the absent total
            // stays 0.
            Assert.Equal(new[] { "Martinez, Ava T", "Nguyen, Liam ✓" }, Rows(phone).Take(2));
            Assert.Equal("0", phone.Text("attendance_1st_absent"));
        }

        [Fact]
        public void CodePopup_TicksTheTappedStudentsCode()
        {
            using var phone = Open(0, Today, null, (1, "A"), (3, "T"));
            phone.Host.Row("attendance_cardview", 0);
            Assert.Equal("A", Ticked(phone));
            // Back closes the popup before the next row is tapped.
            phone.Host.Back();
            phone.Host.Row("attendance_cardview", 3);
            Assert.Equal("T", Ticked(phone));
        }

        /// <summary>
        /// The ticked code is read from the attendance_code text inside the row that holds the
        /// attendance_code_select view.
        /// </summary>
        private static string Ticked(TestPhone phone) => phone.Host.Run(() => ((TextView)((View)phone.Host.Find("attendance_code_select").Parent).FindViewById(Resource.Id.attendance_code)).Text);

        [Fact]
        public void Submit_CodeChangeLeavesItSubmitted_UnSubmit_AChangedDayReSubmits()
        {
            using var phone = Open(2, Today, null);
            string today = Today.ToString("yyyy-MM-dd");

            Press(phone, "attendance_submit_layout");
            Assert.Equal("S", Status(phone, 203, today));
            phone.Host.Row("attendance_cardview", 0);
            phone.Host.Row("attendance_codeListView", 0);
            // Changing a code keeps the day's status "S".
            Assert.Equal("S", Status(phone, 203, today));
            Press(phone, "attendance_unsubmit_layout");
            Assert.Equal("N", Status(phone, 203, today));
            Assert.NotNull(phone.Host.Find("attendance_submit_layout"));

            // Setting the day's status to "M" in the store, then refreshing, must bring up the
            // resubmit text and button.
            Day(phone.Service.Store, 203, Today, "M");
            phone.Host.Refresh("swipe_refresh_attendance");
            Assert.StartsWith("Changed since it was submitted", phone.Text("resubmit_text"));
            Press(phone, "attendance_resubmit_layout");
            Assert.Equal("S", Status(phone, 203, today));
        }

        [Fact]
        public void IncludeWithdrawn_ShowsThemInTheSchoolsColour_PullToRefreshReloads()
        {
            using var phone = Open(0, Today, null);

            phone.Host.Check("attendance_include_withdrawn", true);
            // Index 4 is a fifth student, listed only once withdrawn students are included.
            Assert.Equal("Schultz, Mia ✓", Rows(phone)[4]);
            Assert.Equal((int)Color.Red, phone.Host.Run(() => ((TextView)phone.Host.Find("attendance_student_name@4")).CurrentTextColor));

            // The store is changed behind the screen; only the pull-to-refresh can show student 5
            // as absent and raise the absent total to 1.
            Day(phone.Service.Store, 201, Today, null, (5, "A"));
            phone.Host.Refresh("swipe_refresh_attendance");

            Assert.Equal(("Schultz, Mia A", "1"), (Rows(phone)[4], phone.Text("attendance_1st_absent")));
        }

        [Fact]
        public void ServiceUnreachable_ACodeIsPutBack_ALoadOrSubmitFreesTheScreen()
        {
            using var phone = Open(0, Today, null);
            // Inside this block the service calls fail, as the alerts show; disposing it ends
            // that.
            using (new AnsweringService(500, ""))
            {
                phone.Host.Row("attendance_cardview", 1);
                phone.Host.Row("attendance_codeListView", 2);
                Assert.Contains("Unable to update attendance code. Please try again after sometime", Alerts(phone));
                Assert.Equal("Nguyen, Liam ✓", Rows(phone)[1]);

                phone.Host.Check("attendance_include_withdrawn", true);
                Alerts(phone);
                // The failed load must not leave the progress bar showing.
                Assert.Throws<InvalidOperationException>(() => phone.Host.Find("attendance_progressbar"));

                Press(phone, "attendance_submit_layout");
                Assert.Equal(new[] { "Unable to update the attendance status. Please try again after sometime" }, Alerts(phone));
                Assert.Throws<InvalidOperationException>(() => phone.Host.Find("attendance_progressbar"));
            }
        }

        /// <summary>
        /// The messages of the alerts shown, each then closed with OK.
        /// </summary>
        private static string[] Alerts(TestPhone phone)
        {
            // The messages are copied into an array first, because each OK closes a dialog and
            // changes OverlaysShown.
            string[] shown = phone.Host.OverlaysShown.OfType<AlertDialog>().Select(x => x.Message).ToArray();
            Array.ForEach(shown, x => phone.Host.Button("OK"));
            return shown;
        }

        /// <summary>
        /// The day's records and status of a section in the store replaced by these.
        /// </summary>
        private static void Day(SchoolStore store, int sectionId, DateTime day, string status, params (int Student, string Code)[] codes)
        {
            string date = day.ToString("yyyy-MM-dd");
            // Both the records and the day status are removed before adding, so seeding the same
            // day twice leaves no duplicates.
            store.Attendance.RemoveAll(x => x.SectionID == sectionId && x.Date == date);
            store.AttendanceDays.RemoveAll(x => x.SectionID == sectionId && x.Date == date);
            store.Attendance.AddRange(codes.Select(x => new AttendanceRecord { SectionID = sectionId, StudentID = x.Student, Date = date, Code = x.Code }));
            // A null status adds no day row, so Status reads null for that day.
            if (status != null)
            {
                store.AttendanceDays.Add(new AttendanceDay { SectionID = sectionId, Date = date, Status = status, SubmittedOn = day });
            }
        }

        /// <summary>
        /// Signed in on the home screen, with the day set in the store, then the attendance icon of
        /// gradebook row n pressed.
        /// </summary>
        private static TestPhone Open(int row, DateTime day, string status, params (int Student, string Code)[] codes)
        {
            var phone = new TestPhone();
            // Rows 0, 1 and 2 open sections 201, 202 and 203; any other row throws.
            Day(phone.Service.Store, new[] { 201, 202, 203 }[row], day, status, codes);
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity");
            phone.Host.Click("attendance_status_img_layout@" + row);
            return phone;
        }

        /// <summary>
        /// SingleOrDefault throws if the store holds two day rows for one section and date; Day
        /// keeps that to at most one.
        /// </summary>
        private static string Status(TestPhone phone, int sectionId, string date) => phone.Service.Store.AttendanceDays.SingleOrDefault(x => x.SectionID == sectionId && x.Date == date)?.Status;

        private static void Press(TestPhone phone, string button)
        {
            phone.Host.Click(button);
            phone.Host.Button("OK");
        }


        /// <summary>
        /// Each row's name and code as shown.
        /// </summary>
        private static string[] Rows(TestPhone phone) => phone.Host.Run(() =>
        {
            var list = (RecyclerView)phone.Host.Find("attendance_cardview");
            // Only the list's current child views are read, so rows scrolled out of view are not
            // included.
            return Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt)
                .Select(x => x.FindViewById<TextView>(Resource.Id.attendance_student_name).Text + " " + x.FindViewById<TextView>(Resource.Id.attendance_student_attendance_code).Text).ToArray();
        });
    }
}
