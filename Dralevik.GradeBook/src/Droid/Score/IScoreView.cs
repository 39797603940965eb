/*
 * Callbacks a score editing screen implements: it receives the grade symbol list or a load error,
 * annotation and special score updates, score validation results and the outcome of a save.
 */
using Android.App;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;

namespace Dralevik.GradeBook.Droid.Score
{
    interface IScoreView
    {
        void OnScoreEdit();
        void OnScoreSelect();
        void OnAnnotationEdit();
        void OnAnnotationSelect();
        void UpdateGradeList(GradeSymbolResponse gradeList);
        void OnErrorGettingGradeList();
        void UpdateFreeFormAnnotation(string annotation);
        void UpdateAnnotation(string code, int noteId, string note);
        /// <summary>
        /// Takes the Activity as well as the annotation text, matching
        /// IScorePresenter.RemoveAnnotation.
        /// </summary>
        void RemoveAnnotation(Activity context,string annotation);
        void UpdateSpecialScoresToList(string specialScore);
        void ScoreValidationResponse(ScoreValidationResponse response);
        /// <summary>
        /// isScoreUpdated reports whether the save succeeded; symbolCode is the code sent with the
        /// update.
        /// </summary>
        void UpdateFinalScore(bool isScoreUpdated, string symbolCode);
    }
}
