/*
 * Sends an assignment header toggle to the gradebook server and, only when the server reports
 * success, mirrors it on the view by locking the column or changing its public/private state. Both
 * click handlers save the activity and pass a type tag to one shared async routine, which uses the
 * tag to pick the view call. A success also sets the isStatisticsModified flag, which comes in
 * through the static import of Constants. The bool-only overloads update the view directly, with
 * no server call.
 */
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;
using static Dralevik.GradeBook.Droid.Util.Constants;

namespace Dralevik.GradeBook.Droid.Common.Presenter
{
    class GBUpdateAssignmentHeaderTogglesPresenter : IGBUpdateAssignmentHeaderTogglesPresenter
    {
        IGBUpdateAssignmentHeaderTogglesView iView;
        /// <summary>
        /// Saved from the latest click so the service-exception handler can show its alert on that
        /// activity.
        /// </summary>
        Activity activity;

        /// <summary>
        /// Tags passed to AsyncUpdatePublicLock that choose which view method runs after a
        /// successful update.
        /// </summary>
        string TYPE_LOCK = "lock";
        string TYPE_PUBLIC = "public";

        public GBUpdateAssignmentHeaderTogglesPresenter(IGBUpdateAssignmentHeaderTogglesView view)
        {
            iView = view;
        }
        public void OnLockClick(Activity _activity, Context context, bool value, GBUpdateAssignmentHeaderModelRequest request)
        {
            activity = _activity;
            AsyncUpdatePublicLock(TYPE_LOCK, context, value, request);
        }

        public void OnPublicPrivateClick(Activity _activity, Context context, bool value, GBUpdateAssignmentHeaderModelRequest request)
        {
            activity = _activity;
            AsyncUpdatePublicLock(TYPE_PUBLIC, context, value, request);
        }

        /// <summary>
        /// Because this is async void, callers get no task and return before the server answers, so
        /// any exception has to be caught here.
        /// </summary>
        public async void AsyncUpdatePublicLock(string type,Context context, bool value, GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest)
        {
            try
            {
                IGradeBook _objIGradeBook = GradeBookFactory.GetInstance.CreateGradeBookInstance(GradeBookTypeEnum.Server);
                bool retVal = await _objIGradeBook.GBUpdateAssignmentHeaderToggles(gbUpdateAssignmentHeaderModelRequest);

                // A false result leaves both the view and the flag unchanged, and no message is
                // shown.
                if (retVal)
                {
                    if (type.Equals(TYPE_LOCK))
                    {
                        iView.LockColumn(value);
                        isStatisticsModified = true;
                    }
                    else if (type.Equals(TYPE_PUBLIC))
                    {
                        iView.MakeColumnPrivate(value);
                        isStatisticsModified = true;
                    }
                }
            }

            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        public void OnPublicPrivateClick(bool value)
        {
            iView.MakeColumnPrivate(value);
        }

        public void OnLockClick(bool value)
        {
            iView.LockColumn(value);
        }

    }
}
