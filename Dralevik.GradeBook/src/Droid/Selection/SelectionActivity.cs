using Android.App;
using Dralevik.GradeBook.Droid.Score;

namespace Dralevik.GradeBook.Droid.Selection
{
    /// <summary>
    /// Hosts SelectionFragment for the "selection_type" ("annotation" or "special_scores") and
    /// "student_name" extras; the fragment sets the result and finishes.
    /// </summary>
    [Activity(Label = "Selection", Theme = "@style/DialogTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SelectionActivity : FragmentHostActivity
    {
        protected override void ShowContent()
        {
            ShowFragment(SelectionFragment.NewInstance(Intent.GetStringExtra("selection_type"), Intent.GetStringExtra("student_name")));
        }
    }
}
