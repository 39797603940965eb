using Android.App;
using Android.Widget;
using Dralevik.GradeBook.Droid.AddColumn;
using Dralevik.GradeBook.Droid.AllColumns;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.ColumnInfo;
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
        private const string Home = "Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity";

        /// <summary>
        /// Signed in at the home, then the columns of the section in the home's row opened.
        /// </summary>
        private static TestPhone OpenColumns(int row = 0)
        {
            var phone = new TestPhone();
            phone.StartSignedIn(Home);
            phone.Host.Click("LV_column@" + row);
            Assert.IsType<AllColumnsActivity>(phone.Host.Foreground);
            return phone;
        }

        private static string Text(TestPhone phone, string view) => phone.Host.Run(() => ((TextView)phone.Host.Find(view)).Text);

        private static string[] Texts(TestPhone phone, string id) => phone.Host.Run(() =>
            Enumerable.Range(0, 99).Select(i => { try { return ((TextView)phone.Host.Find(id + "@" + i)).Text; } catch (Exception) { return null; } }).TakeWhile(x => x != null).ToArray());

        [Fact]
        public void Edit_FromColumnDetailMenu_ShowsColumnAsStored_SaveChangesIt()
        {
            using var phone = OpenColumns();
            phone.Host.Click("ll_listitem_main@1");
            Assert.IsType<ColumnDetailActivity>(phone.Host.Foreground);
            phone.Host.Menu("Edit Column");

            Assert.IsType<AddColumnActivity>(phone.Host.Foreground);
            Assert.Equal(("Quiz 2", "Quiz", "Quarter 2", "20", "11/20/2026"), (Text(phone, "column_name_et"), Text(phone, "category_tv"), Text(phone, "mark_name_tv"), Text(phone, "max_points_et"), Text(phone, "date_et")));
            phone.Host.Type("column_name_et", "Quiz 2b");
            phone.Host.Type("max_points_et", "25");
            phone.Host.Click("save_button");

            Assert.IsType<ColumnDetailActivity>(phone.Host.Foreground);
            var column = phone.Service.Store.Assignments.Single(x => x.AssignmentID == 505);
            Assert.Equal(("Quiz 2b", 25m, 402, 302), (column.ShortName, column.PossiblePoints, column.CategoryID, column.MarkingPeriodID));
            Assert.Empty(phone.Host.Crashes);
        }
    }
}
