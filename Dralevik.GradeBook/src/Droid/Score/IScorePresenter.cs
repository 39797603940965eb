/*
 * Score-entry presenter: saves scores, loads the grade symbol and annotation lists, edits quick
 * and free-form annotations, and validates typed scores against possible points and the grade
 * list.
 */
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Entity.Score;

namespace Dralevik.GradeBook.Droid.Score
{
    interface IScorePresenter
    {
        /// <summary>
        /// symbolCode is handed back through IScoreView.UpdateFinalScore after the save.
        /// </summary>
        void UpdateScore(Context context, UpdateScoreRequest request, string symbolCode);
        void GetGBScoreGradeList(Activity _activity, Context context);
        void GetAnnotationList();
        void UpdateAnnotation(string code, int noteId, string note);
        void UpdateFreeFormAnnotation(string studentName, string freeFormAnnotation,Context context);
        void RemoveAnnotation(Activity context, string annotation);
        void UpdateListWithSpecialScore(string specialScore);
        /// <summary>
        /// Gets the raw typed score plus possible points and the grade symbol list to check it
        /// against.
        /// </summary>
        void EditScoreValidation(UpdateScoreRequest request, string score,
            decimal possiblePoints, GradeSymbolResponse gradeList);
    }
}
