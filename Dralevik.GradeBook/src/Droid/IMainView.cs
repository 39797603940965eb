/*
 * Callbacks for the main screen: marking period and gradebook selection, the current marking
 * period, and the outcome of changing it.
 */
using Dralevik.GradeBook.Entity.Common;

namespace Dralevik.GradeBook.Droid
{
    interface IMainView
    {
        void OnMarkingPeriodSelection(string markingPeriod, int markingPeriodIndex);
        void ErrorOnChangingMarkingPeriod(ErrorMessageModel error);
        void SuccessfullyUpdatedMarkingPeriod();
        void ShowCurrentMarkingPeriod(string mp);
        void ErrorFetchingCurrentMarkingPeriod();
        void OnGradeBookSelection(string gradebookName, int gradebookSectionId);
    }

}
