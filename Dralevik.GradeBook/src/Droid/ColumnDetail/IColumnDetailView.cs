/*
 * Callbacks for the column-detail screen: showing the column, recalculated averages and grades,
 * score and annotation taps, deletion and settings results, a switch change and two error paths.
 */
using Dralevik.GradeBook.Entity.GradeBook;
using static Dralevik.GradeBook.Entity.GradeBook.IndividualColumnResponse;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    interface IColumnDetailView
    {
        void OnScoreClick(IndividualColumnResponse individualColumnResponse, int studentPosition);
        void LoadColumnDetails(IndividualColumnResponse response);
        void RecalculatedResponse(StudentAveragesAndGradesResponse response);
        void OnError(Android.Content.Context context);
        void OnErrorColumnDetails(Android.Content.Context context, string errormsg);
        void OnAnnotationClick(int selectedPosition);
        void DeleteColumn(bool response);
        void OnErrorColumnSettings();
        void SwitchChange();
    }
}
