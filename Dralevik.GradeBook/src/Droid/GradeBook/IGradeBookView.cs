/*
 * Callbacks for the gradebook list: showing the response, a load error, and taps that open one
 * column, all columns, all grades or the add-column screen; each tap passes the gradebook name,
 * section id and column weight.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.GradeBook
{
    interface IGradeBookView
    {
        void OnGradeBookClick(string gradebookName, int assignmentId, int sectionId, int columnCount, string columnWeight);
        void OnAllColumnsClick(string gradebookName, int sectionId, int columnCount, string columnWeight);
        void OnAddColumnClick(int sortOrder, string gradebookName, int sectionId, string columnWeight, int position);
        void ShowAllGradeBooks(GradeBookDetailResponse response);
        void OnAllGradesClick(string gradebookName, int sectionId, int columnCount, string columnWeight, string sectiontype);
        void OnErrorLoadingAllGradeBooks(string errormsg);
    }
}
