/*
 * Loads all grades for one section and marking period, or reports a load failure.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.Grades
{
    interface IGradesPresenter
    {
        void GetAllColumns(Activity _activity,Context context, int sectionId, int mpId);
        void ErrorToLoadAllColumns();
    }
}
