/*
 * Handles the public/private and lock toggles of a column header.
 */
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.Common.Presenter
{
    interface IGBUpdateAssignmentHeaderTogglesPresenter
    {
        void OnPublicPrivateClick(Activity _activity, Context context, bool value, GBUpdateAssignmentHeaderModelRequest request);
        void OnLockClick(Activity _activity, Context context, bool value, GBUpdateAssignmentHeaderModelRequest request);

        /// <summary>
        /// Overloads taking only the new value, with no activity, context or request to send.
        /// </summary>
        void OnPublicPrivateClick(bool value);
        void OnLockClick(bool value);
    }
}
