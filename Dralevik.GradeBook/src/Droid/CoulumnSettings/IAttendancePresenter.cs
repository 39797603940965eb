using Android.App;
using Android.Content;

namespace Dralevik.GradeBook.Droid.CoulumnSettings
{
    interface IAttendancePresenter
    {
        /// <summary>
        /// Loads the section's students and their attendance codes for attDate (yyyy-MM-dd).
        /// </summary>
        void GetStudentAttendanceDetails(Activity _activity, Context context, int sectionId, string attDate, bool isWithdrawn);
        /// <summary>
        /// Submits the section's attendance of attDate.
        /// </summary>
        void SubmitAttendance(Activity _activity, Context context, int sectionId, string attDate, bool isWithdrawn);
    }
}
