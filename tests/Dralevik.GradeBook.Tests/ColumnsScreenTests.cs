/*
 * Tests the section's all-columns screen and the add, edit, delete and column info screens reached
 * from it, checking both what the screens show and what reaches the SchoolStore. Every test builds
 * its own phone through OpenColumns or OpenInfo, optionally changing the store before sign-in so
 * that the first load already sees the change, and disposes it through using. Texts gathers a run
 * of indexed views and Dialog returns the latest overlay as an AlertDialog. Some tests set the
 * network state or place an AnsweringService before acting.
 */
using Android.App;
using Android.Widget;
using Dralevik.GradeBook.Droid.AddColumn;
using Dralevik.GradeBook.Droid.AllColumns;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.ColumnInfo;
using Dralevik.GradeBook.Utility.DataAccess;
using GradeBookServer;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// A section's columns behind the licence: the list with its statistic, search, add, edit,
    /// delete and the column info pages.
    /// </summary>
    public class ColumnsScreenTests
    {
        /// <summary>
        /// Full type name of the home activity, passed to StartSignedIn.
        /// </summary>
        private const string Home = "Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity";

        /// <summary>
        /// Signed in at the home (the service's data changed first, if asked), then the columns of
        /// the section in the home's row opened.
        /// </summary>
        private static TestPhone OpenColumns(int row = 0, Action<SchoolStore> change = null)
        {
            var phone = new TestPhone();
            // Runs before sign-in so the app's first load already reads the changed data.
            change?.Invoke(phone.Service.Store);
            phone.StartSignedIn(Home);
            // A tap on the home row opens that section's columns, and the type check fails the
            // test right there if it does not.
            phone.Host.Click("LV_column@" + row);
            Assert.IsType<AllColumnsActivity>(phone.Host.Foreground);
            return phone;
        }


        /// <summary>
        /// The texts of the shown views with this id, in screen order.
        /// </summary>
        private static string[] Texts(TestPhone phone, string id) => phone.Host.Run(() => Enumerable.Range(0, 99)
            .Select(i => { try { return ((TextView)phone.Host.Find(id + "@" + i)).Text; } catch (InvalidOperationException) { return null; } })
            .TakeWhile(x => x != null).ToArray());

        /// <summary>
        /// Uses the overlay shown last, and fails when it is not an AlertDialog.
        /// </summary>
        private static AlertDialog Dialog(TestPhone phone) => Assert.IsType<AlertDialog>(phone.Host.OverlaysShown.Last());

        [Theory]
        [InlineData(0, new string[0])]
        [InlineData(1, new[] { "1.00", "2.00", "1.00", "3.00", "(1.00)" })]
        public void List_ShowsTheSectionsColumnsOfThePeriod_WeightWhereTheSectionWeighs(int row, string[] weights)
        {
            using var phone = OpenColumns(row);

            Assert.Equal("COLUMNS (5)", phone.Text("list_headerItemCount"));
            Assert.Equal(new[] { "HW 2", "Quiz 2", "HW 3", "Test 2", "Bonus Puzzle" }, Texts(phone, "allcolumn_columnName"));
            Assert.Equal(new[] { "Homework", "Quiz", "Homework", "Test", "Homework" }, Texts(phone, "allcolumn_category"));
            Assert.Equal(new[] { "06", "20", "04", "11", "14" }, Texts(phone, "allcolumn_date"));
            Assert.Equal(new[] { "10.00", "20.00", "10.00", "100.00", "(5.00)" }, Texts(phone, "allcolumn_possiblepoints"));
            Assert.Equal(weights, Texts(phone, "allcolumns__weight"));
            Assert.Equal("Column Statistics", phone.Text("text_columnStatisticsName@0"));
        }

        [Theory]
        [InlineData(1, "Mean", new[] { "7.62", "15.17", "8.33", "83.83", "4.00" })]
        [InlineData(0, "Column Statistics", new string[0])]
        public void Statistic_ChosenInThePopup_IsStoredAndShownOnEveryRow(int popupRow, string name, string[] values)
        {
            using var phone = OpenColumns();
            // The popup is opened from row 2, yet the statistic chosen there applies to all five
            // rows.
            phone.Host.Click("ll_columnstatics@2");
            phone.Host.Row("rv_columnTypes", popupRow);

            Assert.Empty(phone.Host.OverlaysShown);
            Assert.Equal(Enumerable.Repeat(name, 5), Texts(phone, "text_columnStatisticsName"));
            Assert.Equal(values, Texts(phone, "allcolumns_value"));
            // The choice is saved locally through GradeBookDBBL: row 0 leaves no statistic enabled
            // and row 1 enables "Mean".
            Assert.Equal(popupRow == 0 ? null : name, new GradeBookDBBL().GetColumnViewStatistics().SingleOrDefault(x => x.isEnabled)?.StatisticsName);
        }

        [Fact]
        public void Search_ByName_ShowsTheMatchingColumnsWithTheirOwnStatistic()
        {
            using var phone = OpenColumns();
            phone.Host.Click("ll_columnstatics@0");
            phone.Host.Row("rv_columnTypes", 1);

            phone.Host.Type("search_src_text", "Quiz");
            // The filtered Quiz 2 row keeps the same mean, 15.17, as in the full list.
            Assert.Equal(("COLUMNS (1)", "Quiz 2", "15.17"), (phone.Text("list_headerItemCount"), phone.Text("allcolumn_columnName"), phone.Text("allcolumns_value")));
            // The search ignores case, so "hw" matches HW 2 and HW 3, and the search key changes
            // nothing.
            phone.Host.Type("search_src_text", "hw");
            Assert.Equal(new[] { "HW 2", "HW 3" }, Texts(phone, "allcolumn_columnName"));
            phone.Host.Type("search_src_text", "HW 3");
            Assert.Equal(new[] { "HW 3" }, Texts(phone, "allcolumn_columnName"));
            phone.Host.KeyAction("search_src_text", "search");
            Assert.Equal(new[] { "HW 3" }, Texts(phone, "allcolumn_columnName"));
            // An empty query brings back all five columns.
            phone.Host.Type("search_src_text", "");
            Assert.Equal(5, Texts(phone, "allcolumn_columnName").Length);
        }

        [Fact]
        public void Offline_AddColumnOpened_AndTheColumnsStarted_TakeTouches()
        {
            using (var phone = OpenColumns())
            {
                // With the network off, the Add Column screen still opens and takes typed text.
                Android.Net.ConnectivityManager.Online = false;
                phone.Host.Click("fab_allcolumns");
                phone.Host.Type("column_name_et", "Lab Report");
                Assert.Equal(("Add Column", "Lab Report"), (phone.Host.Foreground.Title, phone.Text("column_name_et")));
            }
            using (var phone = new TestPhone())
            {
                Android.Net.ConnectivityManager.Online = false;
                // This phone starts straight at the columns activity while offline; a tap on
                // profileLayout must then give an AlertDialog.
                phone.StartSignedIn("Dralevik.GradeBook.Droid.AllColumns.AllColumnsActivity");
                phone.Host.Click("profileLayout");
                Dialog(phone);
            }
        }

        [Fact]
        public void NoAnswer_AlertsAndFreesTheScreen()
        {
            using var phone = new TestPhone();
            using var service = new AnsweringService(200, "null");
            phone.StartSignedIn("Dralevik.GradeBook.Droid.AllColumns.AllColumnsActivity");

            // With the AnsweringService made here in place, the start shows the "Error !" alert,
            // and the screen must accept touches again afterwards.
            Assert.Contains(phone.Host.OverlaysShown, x => x is AlertDialog alert && alert.Title == "Error !");
            Assert.False(phone.Untouchable);
        }

        [Fact]
        public void Add_WithDateCategoryAndSwitches_AfterTheSharedWarning_IsStoredAndListed()
        {
            using var phone = OpenColumns(1);
            phone.Host.Click("fab_allcolumns");
            // The add screen starts with the section's Homework category and the Quarter 2 period.
            Assert.Equal(("Add Column", "Homework", "Quarter 2"), (phone.Host.Foreground.Title, phone.Text("category_tv"), phone.Text("mark_name_tv")));

            phone.Host.Type("column_name_et", "Lab Report");
            phone.Host.Type("max_points_et", "40");
            phone.Host.Type("column_weight_et", "2");
            phone.Host.Click("date_et");
            phone.Host.Date(new DateTime(2026, 12, 18));
            phone.Host.Click("category_tv");
            // Category row 2 is stored as CategoryID 402, the id the edit test shows for Quiz.
            phone.Host.Row("ListView", 2);
            // Lock is switched on and count-in-average off; sharing is left alone, so the warning
            // reports a shared column that will not count.
            phone.Host.Click("lock_column_layout");
            phone.Host.Click("count_in_avg_layout");
            phone.Host.Click("save_button");
            Assert.StartsWith("COLUMN IS NOW SHARED BUT WILL NOT COUNT IN AVERAGES", Dialog(phone).Message);
            phone.Host.Button("Yes");

            Assert.IsType<AllColumnsActivity>(phone.Host.Foreground);
            Assert.Contains("Lab Report", Texts(phone, "allcolumn_columnName"));
            var column = phone.Service.Store.Assignments.Single(x => x.ShortName == "Lab Report");
            Assert.Equal((202, 302, 402, new DateTime(2026, 12, 18), 40m, 2m), (column.SectionID, column.MarkingPeriodID, column.CategoryID, column.AssignmentDate, column.PossiblePoints, column.Weight));
            // PublicAssignment is true although shared_column_layout was never tapped here.
            Assert.Equal((true, false, true, false), (column.ColumnLock, column.CountInAverage, column.PublicAssignment, column.AddToPortal));
        }

        [Theory]
        [InlineData("", "10", "1", "Column name cannot be left blank")]
        [InlineData("Quiz 3", "", "1", "Maximum points cannot be left blank")]
        [InlineData("Quiz 3", "1001", "1", "Maximum points should be a number between 0 to 1000")]
        [InlineData("Quiz 3", "10", "", "Column Weight cannot be left blank")]
        [InlineData("Quiz 3", "10", "-1", "Column Weight should be a number between 0 to 1000")]
        [InlineData("Quiz 3", "10", "1", "COLUMN IS NOW PRIVATE BUT WILL COUNT IN AVERAGES\nCurrent Column: Quiz 3")]
        public void Add_Save_AsksForEachFieldInTurn_AndWarnsOfAPrivateColumnCounted(string name, string points, string weight, string message)
        {
            using var phone = OpenColumns(1);
            phone.Host.Click("fab_allcolumns");
            phone.Host.Type("column_name_et", name);
            phone.Host.Type("max_points_et", points);
            phone.Host.Type("column_weight_et", weight);
            phone.Host.Click("shared_column_layout");
            phone.Host.Click("save_button");

            Assert.StartsWith(message, Dialog(phone).Message);
            // The last case gets No to the warning and the others OK; each way the add screen
            // stays open.
            phone.Host.Button(message.StartsWith("COLUMN") ? "No" : "OK");
            Assert.Empty(phone.Host.OverlaysShown);
            Assert.IsType<AddColumnActivity>(phone.Host.Foreground);
            // Section 202 still holds 8 assignments, so no case saved a column.
            Assert.Equal(8, phone.Service.Store.Assignments.Count(x => x.SectionID == 202));
        }

        [Theory]
        [InlineData("Standard", false, "Standard Enabled Gradebook")]
        [InlineData("Traditional", true, "Information")]
        public void Add_InAStandardOrHybridGradebookOrALockedPeriod_ShowsItsAlertInstead(string sectionType, bool locked, string title)
        {
            using var phone = OpenColumns(0, store =>
            {
                store.Sections.Single(x => x.SectionID == 201).SectionType = sectionType;
                store.MarkingPeriods.Single(x => x.MarkingPeriodID == 302).LockStatus = locked;
            });
            phone.Host.Click("fab_allcolumns");

            Assert.Equal(title, Dialog(phone).Title);
            Assert.IsType<AllColumnsActivity>(phone.Host.Foreground);
        }

        [Fact]
        public void Edit_FromColumnDetailMenu_ShowsColumnAsStored_SaveChangesIt()
        {
            using var phone = OpenColumns();
            // List row 1 is Quiz 2, the assignment with id 505.
            phone.Host.Click("ll_listitem_main@1");
            Assert.IsType<ColumnDetailActivity>(phone.Host.Foreground);
            phone.Host.Menu("Edit Column");

            Assert.IsType<AddColumnActivity>(phone.Host.Foreground);
            // The date is shown month first, as 11/20/2026.
            Assert.Equal(("Quiz 2", "Quiz", "Quarter 2", "20", "11/20/2026"), (phone.Text("column_name_et"), phone.Text("category_tv"), phone.Text("mark_name_tv"), phone.Text("max_points_et"), phone.Text("date_et")));
            phone.Host.Type("column_name_et", "Quiz 2b");
            phone.Host.Type("max_points_et", "25");
            phone.Host.Click("save_button");

            Assert.IsType<ColumnDetailActivity>(phone.Host.Foreground);
            var column = phone.Service.Store.Assignments.Single(x => x.AssignmentID == 505);
            // Only the name and the points change; the category and the period stay as they were
            // stored.
            Assert.Equal(("Quiz 2b", 25m, 402, 302), (column.ShortName, column.PossiblePoints, column.CategoryID, column.MarkingPeriodID));
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void Delete_FromColumnDetailMenu_AfterTheConfirmation_LeavesTheList()
        {
            using var phone = OpenColumns();
            phone.Host.Click("ll_listitem_main@1");
            phone.Host.Menu("Delete Column");
            Assert.Equal("Are you sure you want to delete column \"Quiz 2\" ?", Dialog(phone).Message);
            phone.Host.Button("Yes");

            Assert.IsType<AllColumnsActivity>(phone.Host.Foreground);
            Assert.Equal(new[] { "HW 2", "HW 3", "Test 2", "Bonus Puzzle" }, Texts(phone, "allcolumn_columnName"));
            Assert.DoesNotContain(phone.Service.Store.Assignments, x => x.AssignmentID == 505);
            // Deleting the column also removes its scores from the service.
            Assert.DoesNotContain(phone.Service.Store.Scores, x => x.AssignmentID == 505);
        }

        /// <summary>
        /// The column info pages of the section, opened from the detail screen of HW 2 (the
        /// service's data changed first, if asked).
        /// </summary>
        private static TestPhone OpenInfo(Action<SchoolStore> change = null)
        {
            var phone = OpenColumns(0, change);
            // List row 0 is HW 2, whose detail menu offers Column Info.
            phone.Host.Click("ll_listitem_main@0");
            phone.Host.Menu("Column Info");
            Assert.IsType<ColumnInfoActivity>(phone.Host.Foreground);
            return phone;
        }

        [Fact]
        public void Info_ShowsTheStatisticsOfTheStoredScores_PagesAcrossTheColumns()
        {
            using var phone = OpenInfo();

            Assert.Equal(("HW 2", "Homework", "Quarter 2", "Algebra I - Period 1"), (phone.Text("name"), phone.Text("catName"), phone.Text("markingperiod"), phone.Host.Foreground.Title));
            var shown = Texts(phone, "columnInfoName").Zip(Texts(phone, "columnInfoValue")).ToDictionary(x => x.First, x => x.Second);
            // The values agree with each other: Range 2.5 is 9 − 6.5, the interquartile range 1.38
            // is 8.25 − 6.88, and 0.96 is the square root of the 0.92 variance.
            Assert.Equal(new Dictionary<string, string>
            {
                ["Possible Points"] = "10", ["Mean"] = "7.62", ["Median"] = "7.5", ["Student Score Count"] = "4", ["Range"] = "2.5", ["Standard Deviation"] = "0.96",
                ["Variance"] = "0.92", ["Interquartile Range"] = "1.38", ["High Score"] = "9", ["Low Score"] = "6.5", ["Top Quartile"] = "8.25", ["Bottom Quartile"] = "6.88"
            }, shown);

            // Page 3 is Test 2; its short description needs no readmore view, so Find throws.
            phone.Host.Page("viewpager_container", 3);
            Assert.Equal(("Test 2", "Unit 2: linear functions"), (phone.Text("name"), phone.Text("colDescription")));
            Assert.Throws<InvalidOperationException>(() => phone.Host.Find("readmore"));
        }

        [Fact]
        public void Info_ReadMoreAndLess_LockAndPublicToggledTwice_OtherGradesOpensTheColumn()
        {
            // A three-line description for assignment 504 makes the description long enough to
            // offer readmore.
            using var phone = OpenInfo(store => store.Assignments.Single(x => x.AssignmentID == 504).Description = "Slope\nIntercepts\nGraphs");
            var column = phone.Service.Store.Assignments.Single(x => x.AssignmentID == 504);
            var description = phone.Host.Run(() => (TextView)phone.Host.Find("colDescription"));

            phone.Host.Click("readmore");
            // "Read more" expands the description to 4 lines and "Read less" brings it back to 2.
            Assert.Equal(("Read less", 4), (phone.Text("readmore"), description.MaxLines));
            phone.Host.Click("readmore");
            Assert.Equal(("Read more", 2), (phone.Text("readmore"), description.MaxLines));

            phone.Host.Click("lockColumn");
            Assert.True(column.ColumnLock);
            phone.Host.Click("lockColumn");
            Assert.False(column.ColumnLock);

            // Each toggle shows the new state in its dialog title, and the store changes after OK:
            // Private first, then Public again.
            phone.Host.Click("publicPrivate");
            Assert.Equal("Column Status Change: Private", Dialog(phone).Title);
            phone.Host.Button("OK");
            Assert.False(column.PublicAssignment);
            phone.Host.Click("publicPrivate");
            Assert.Equal("Column Status Change: Public", Dialog(phone).Title);
            phone.Host.Button("OK");
            Assert.True(column.PublicAssignment);

            phone.Host.Page("viewpager_container", 3);
            // On Test 2's page, otherGrades opens that column's detail screen.
            phone.Host.Click("otherGrades");
            Assert.Equal((typeof(ColumnDetailActivity), "Test 2"), (phone.Host.Foreground.GetType(), phone.Host.Foreground.Title));
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void Info_ToggledPageRebuiltBySwipes_ShowsAndSendsTheStoredState()
        {
            using var phone = OpenInfo();
            var column = phone.Service.Store.Assignments.Single(x => x.AssignmentID == 504);
            phone.Host.Click("publicPrivate");
            phone.Host.Button("OK");
            phone.Host.Click("lockColumn");

            // Two pages away and back again builds page 0 anew from the stored state.
            phone.Host.Page("viewpager_container", 2);
            phone.Host.Page("viewpager_container", 0);
            Assert.Contains("lockColumn ImageView image mipmap/unlockcolumn", phone.Host.Screen());
            phone.Host.Click("lockColumn");
            // The lock was set by the first tap, so the tap after the rebuild turns it off, and
            // the public change made earlier stays off.
            Assert.Equal((false, false), (column.PublicAssignment, column.ColumnLock));
        }
    }
}
