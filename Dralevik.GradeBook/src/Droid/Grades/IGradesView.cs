/*
 * Receives students' averages and grades, a grade-change notice, or an error, the grade-detail one
 * naming a student id.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.Grades
{
    interface IGradesView
    {
        void OnErrorLoadingAllColumns(string errorMesg);
        void ShowAllColumns(StudentAveragesAndGradesResponse response);
        void GradeChange();
        void OnErrorGradeDetails(Android.Content.Context context, string errormsg, int studentId);

    }
}
