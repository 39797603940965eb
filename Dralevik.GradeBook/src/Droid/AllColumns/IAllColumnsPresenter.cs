using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.AllColumns
{
    interface IAllColumnsPresenter
    {
        /// <summary>
        /// Opens one column by assignment id inside its section.
        /// </summary>
        void ShowColumn(string gradebookName, int assignmentid, int sectionid);
        /// <summary>
        /// sectionId picks the gradebook; mpId picks the marking period.
        /// </summary>
        void GetAllColumns(Activity _activity, Context context, int sectionId, int mpId);
        void ErrorToLoadAllColumns();
    }
}
