/*
 * Loads one column's details by assignment, section and marking period ids, and starts editing the
 * score of the student at a given position.
 */
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    interface IColumnDetailPresenter
    {
        void EditScore(IndividualColumnResponse individualColumnResponse, int studentPosition);
        void GetColumnDetails(Activity _activity, Android.Content.Context context, int assignmentId, int sectionId, int mpId);
        void OnErrorLoading(Android.Content.Context context);
    }
}
