/*
 * Loads annotation or special-score options for an expandable single-selection list, and passes on
 * the picked item and expanded group.
 */
using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.Score
{
    interface ISelectionPresenter
    {
        void GetAnnotations(Activity _activity, Context context);
        void GetSpecialScores(Activity _activity, Context context);
        void GetSelectedItem(SingleSelectionExpandableListModel selectedScore);
         void OnExpand(int position);
    }
}
