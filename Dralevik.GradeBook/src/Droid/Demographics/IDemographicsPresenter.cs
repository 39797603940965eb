/*
 * Requests student demographics for one section, by section id.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.Demographics
{
    interface IDemographicsPresenter
    {
        void DemographicsInformation(Activity _activity, Context context, int sectionID);
    }
}
