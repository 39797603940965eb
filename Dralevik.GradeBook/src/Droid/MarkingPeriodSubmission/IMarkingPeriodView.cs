/*
 * Receives the marking period submission status returned for a section.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.MarkingPeriodSubmission
{
    interface IMarkingPeriodView
    {
        void GetMPSubmitStatus(MarkingPeriodStatusResponse markingPeriodStatusResponse);

    }
}
