using Android.App;

namespace Dralevik.GradeBook.Droid.CoulumnSettings
{
    /// <summary>
    /// Hosts AttendanceFragment, which reads "section_id" and "selection_type" from this
    /// activity's intent.
    /// </summary>
    [Activity(Label = "Attendance", Theme = "@style/DialogTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AttendanceActivity : FragmentHostActivity
    {
        protected override void ShowContent()
        {
            ShowFragment(AttendanceFragment.NewInstance());
        }
    }
}
