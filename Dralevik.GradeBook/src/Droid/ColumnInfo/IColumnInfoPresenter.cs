/*
 * Requests info for one column, identified by assignment and section ids.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    interface IColumnInfoPresenter
    {
        void GetColumnsInfo(Context context, int assignmentId, int sectionId);
    }
}
