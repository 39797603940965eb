/*
 * Callbacks for the all-columns list: showing the response, opening one column, opening
 * statistics, and a load error.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.AllColumns
{
    interface IAllColumnsView
    {
        void OnAllColumnClick(string gradebookName, int assignmentId, int sectionId);
        void OnErrorLoadingAllColumns(string errorMesg);
        void ShowAllColumns(AllColumnDetailsResponse response);
        void CallColumnStatistics();
    }
}
