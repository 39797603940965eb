/*
 * Requests the annotation list, given an activity and a context.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.Annotation
{
    interface IAnnotationPresenter
    {
        void AnnotationListInformation(Activity _activity, Context context);

    }
}
