/*
 * Fetches the current marking period for the given activity.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid
{
    interface IMainPresenter
    {
        void GetCurrentMarkingPeriod(Activity activity);
    }
}
