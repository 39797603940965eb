using Android.App;

namespace Dralevik.GradeBook.Droid.Score
{
    /// <summary>
    /// Hosts ScoreViewPagerFragment for the "response" (the column as JSON) and "position" (the
    /// student's row) extras.
    /// </summary>
    [Activity(Label = "Score", Theme = "@style/DialogTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScoreActivity : FragmentHostActivity
    {
        protected override void ShowContent()
        {
            ShowFragment(ScoreViewPagerFragment.NewInstance(Intent.GetStringExtra("response"), Intent.GetIntExtra("position", 0)));
        }
    }
}
