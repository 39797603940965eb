using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.AllColumns
{
    interface IAllColumnsPresenter
    {
        /// <summary>
        /// Opens one column by assignment id inside its section.
        /// </summary>
        void ShowColumn(string allcolumnname, int assignmentid, int sectionid);
        /// <summary>
        /// mpId picks the marking period; sectionid picks the gradebook.
        /// </summary>
        void GetAllColumns(Activity _activity, Context context, int mpId, int sectionid);
        void ErrorToLoadAllColumns();
    }
}
