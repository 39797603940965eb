/*
 * Loads and changes marking period submission status through the REST gradebook service and hands
 * each result to the view. MPSubmitStatus stores the section id and then loads.
 * SubmitMarkingPeriod reuses that stored id, so it has to follow a load. Both methods are async
 * void, and both report either a response or null through IMarkingPeriodView.GetMPSubmitStatus. A
 * successful submit also raises shared static flags that mark grades and gradebook data as
 * changed.
 */
using System;
using Android.App;
using Android.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.MarkingPeriodSubmission
{
    class MarkingPeriodPresenter
    {
        private IMarkingPeriodView iView;
        private Dralevik.GradeBook.Droid.LocalData.LocalDataSource localDataSource;
        /// <summary>
        /// Set by MPSubmitStatus and read by SubmitMarkingPeriod; it is 0 until a load has started.
        /// </summary>
        private int sectionId;

        public MarkingPeriodPresenter(IMarkingPeriodView view)
        {
            iView = view;
        }

        public void MPSubmitStatus(Activity context, int sectionId)
        {
            this.sectionId = sectionId;
            GetMPeriodStatus(context, sectionId);
        }

        /// <summary>
        /// This is async void, so exceptions are caught here. A null response reaches the view
        /// too, which empties the list and hides the spinner.
        /// </summary>
        async private void GetMPeriodStatus(Activity context, int sectionId)
        {
            try
            {
                MarkingPeriodStatusResponse markingPeriodStatusResponse = null;
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                IGradeBook iGradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.Rest);
                markingPeriodStatusResponse = await iGradeBook.GetMarkingPeriodStatus(sectionId);

                if (markingPeriodStatusResponse != null)
                {
                    iView.GetMPSubmitStatus(markingPeriodStatusResponse);
                }
                else
                {
                    iView.GetMPSubmitStatus(null);
                }
            }
            catch (CustomServiceException e)
            {
                // CustomServiceException is shown as an authorization alert. All other errors are
                // logged and reach the view as no response.
                UIHelper.UnauthorizedAlertShow(context, e.Message);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, context);
                iView.GetMPSubmitStatus(null);
            }
        }

        /// <summary>
        /// mpStatus 1 submits and 0 un-submits, as SubmitMp passes them. The request carries the
        /// stored section id, the period id and IsMPLinkedWithRC. The returned status list
        /// refreshes the view exactly as a load does.
        /// </summary>
        async public void SubmitMarkingPeriod(Activity context, MarkingPeriodStatus markingPeriodStatus, int mpStatus)
        {
            try
            {
                MarkingPeriodStatusResponse markingPeriodStatusResponse = null;
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                IGradeBook iGradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.Rest);
                markingPeriodStatusResponse = await iGradeBook.SubmitMarkingPeriodStatus(sectionId, markingPeriodStatus.MarkingperiodID, mpStatus, markingPeriodStatus.IsMPLinkedWithRC);

                if (markingPeriodStatusResponse != null)
                {
                    iView.GetMPSubmitStatus(markingPeriodStatusResponse);

                    // Set only after a non-null response, so other screens reload their data. A
                    // null response clears markingPeriodChange alone and leaves the two Constants
                    // flags as they were.
                    Dralevik.GradeBook.Droid.Grades.GradesFragment.markingPeriodChange = true;
                    Dralevik.GradeBook.Droid.Util.Constants.isGBDataModified = true;
                    Dralevik.GradeBook.Droid.Util.Constants.isColumnDataModified = true;
                }
                else
                {
                    iView.GetMPSubmitStatus(null);
                    Dralevik.GradeBook.Droid.Grades.GradesFragment.markingPeriodChange = false;
                }
            }
            catch (CustomServiceException e)
            {
                // Handled the same way as a failed load: an authorization alert, with no view
                // callback.
                UIHelper.UnauthorizedAlertShow(context, e.Message);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, context);
                iView.GetMPSubmitStatus(null);
            }
        }
    }
}
