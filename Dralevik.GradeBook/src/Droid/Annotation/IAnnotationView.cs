/*
 * Receives the annotation list as a QuickNoteListResponse, or an error message if loading fails.
 */
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.Score;

namespace Dralevik.GradeBook.Droid.Annotation
{
    interface IAnnotationView

    {
        void OnErrorLoadingAllGradeBooks(string message);
        void ShowAnnotationData(QuickNoteListResponse response_Annotation);
    }
}
