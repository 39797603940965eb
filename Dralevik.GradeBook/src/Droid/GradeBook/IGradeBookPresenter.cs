/*
 * Loads all gradebooks and opens one column with its gradebook name, ids, column count and weight.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.GradeBook
{
    interface IGradeBookPresenter
    {
        void ShowColumn(string gradebookName, int assignmentId, int sectionId, int columnCount, string columnWeight);
        void GetAllGradeBooks(Activity activity, Context context);
        void ErrorToLoadGradeBooks();
    }
}
