/*
 * Presenter for the all-columns screen. It loads the column details for one section and marking
 * period from the mobile gradebook service and passes either the result or the error message to
 * the view. GetAllColumns stores the activity and then starts the load without awaiting it, so the
 * call returns before any data arrives. ShowColumn and GetColumnStatistics pass straight through
 * to the view.
 */
namespace Dralevik.GradeBook.Droid.AllColumns
{
    using Android.App;
    using Android.Content;
    using Dralevik.GradeBook.Droid.LocalData;
    using Dralevik.GradeBook.Entity;
    using Dralevik.GradeBook.Entity.Common;
    using Dralevik.GradeBook.Entity.GradeBook;
    using Dralevik.GradeBook.Utility.Factory;
    using System.Collections.Generic;

    class AllColumnsPresenter : IAllColumnsPresenter
    {
        /// <summary>
        /// Replaced on every GetAllColumns call and read only to host the unauthorized alert.
        /// </summary>
        Activity activity;
        IAllColumnsView iView;
        public AllColumnsPresenter(IAllColumnsView view)
        {
            iView = view;
        }

        public void ErrorToLoadAllColumns()
        {
        }

        public void GetAllColumns(Activity _activity, Context context, int sectionId, int mpId)
        {
            activity = _activity;
            GBAllColumnDetails(context, sectionId, mpId);

        }

        public void OnGradeBookClick()
        {
        }

        public void ShowColumn(string gradebookName, int assignmentid, int sectionid)
        {
            iView.OnAllColumnClick(gradebookName, assignmentid, sectionid);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see its failures, so it catches
        /// everything itself. An unauthorized error shows an alert, and any other exception is only
        /// logged. In both cases the view gets no error callback.
        /// </summary>
        async void GBAllColumnDetails(Context context, int sectionId, int mpId)
        {
            AllColumnDetailsResponse allColumnDetailsResponse = null;
            AllColumnRequest allColumnRequest = new AllColumnRequest();
            try
            {
                GradeBookFactory GradeBookfactory = GradeBookFactory.GetInstance;
                var _gradeBook = GradeBookfactory.CreateGradeBookInstance(GradeBookTypeEnum.Mobile);
                LocalDataSource myPreference;

                // If GetInstance throws, the local store is set up from the given context so the
                // staff id can still be read, and the exception is logged.
                try
                {
                    myPreference = LocalDataSource.GetInstance();
                }
                catch (System.Exception ex)
                {
                    myPreference = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }
                allColumnRequest.MarkingPeriodID = mpId;
                allColumnRequest.SectionID = sectionId;
                allColumnRequest.StaffID = myPreference.GetStaffId();

                allColumnDetailsResponse = await _gradeBook.GBAllColumnDetails(allColumnRequest);
                // A load only counts as a success when the response exists and has no error
                // message. A null response reaches the view as a null message through the ?.
                // operator.
                if (allColumnDetailsResponse != null && allColumnDetailsResponse.ErrorMessage == null)
                {
                    iView.ShowAllColumns(allColumnDetailsResponse);
                }
                else
                {
                    iView.OnErrorLoadingAllColumns(allColumnDetailsResponse?.ErrorMessage);
                }
            }
            catch (CustomServiceException unAuthorized)
            {
                UIHelper.UnauthorizedAlertShow(activity, unAuthorized.Message);
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Get Column statistics Data
        /// </summary>
        public void GetColumnStatistics()
        {
            iView.CallColumnStatistics();
        }

    }

}
