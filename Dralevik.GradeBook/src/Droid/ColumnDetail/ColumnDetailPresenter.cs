/*
 * Runs the column detail screen of a grade book. Taps on scores and annotations go straight to the
 * view. Three service calls go through the online grade book that GradeBookFactory creates:
 * loading a column's details, changing a section setting, and deleting a column. Each call starts
 * from an async void method that catches its own exceptions, so results reach the caller only
 * through view callbacks. The LocalDataSource singleton supplies the staff id and user email, and
 * is initialized from the context when GetInstance throws InvalidOperationException.
 */
namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    using Org.Json;
    using Dralevik.GradeBook.Droid.LocalData;
    using Dralevik.GradeBook.Droid.Util;
    using Dralevik.GradeBook.Utility.Factory;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Dralevik.GradeBook.Entity.GradeBook;
    using Java.Security;
    using Java.Math;
    using Dralevik.GradeBook.Utility.Contracts;
    using Dralevik.GradeBook.Entity.Common;
    using System.Globalization;
    using Dralevik.GradeBook.Entity;
    using Newtonsoft.Json;

    /// <summary>
    /// Colunm Detail Screen Presenter
    /// </summary>
    class ColumnDetailPresenter : IColumnDetailPresenter
    {
        /// <summary>
        /// Receives every result and error; set once by the constructor.
        /// </summary>
        private IColumnDetailView iView;
        /// <summary>
        /// Replaced with a new one-entry list on every GetUpdateSectionInclude call.
        /// </summary>
        private List<SectionSpecificationRequest> sectionSpecificationRequest;
        /// <summary>
        /// Set by GetColumnDetails and DeleteColumn, and read only when showing the unauthorized
        /// alert for a CustomServiceException.
        /// </summary>
        Activity activity;
        public ColumnDetailPresenter(IColumnDetailView view)
        {
            this.iView = view;
        }

        /// <summary>
        /// Makes no service call; the view handles the score edit itself.
        /// </summary>
        public void EditScore(IndividualColumnResponse individualColumnResponse, int studentPosition)
        {
            iView.OnScoreClick(individualColumnResponse, studentPosition);
        }

        /// <summary>
        /// Call the API, to get the column details for the selected assignement id.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assignmentId"></param>
        /// <param name="sectionId"></param>
        /// <param name="mpId"></param>
        public void GetColumnDetails(Activity _activity, Context context, int assignmentId, int sectionId, int mpId)
        {
            // Stored before the async work starts so the CustomServiceException handler in
            // AsyncGetColumnDetail has an activity to show its alert on.
            activity =_activity;
            LocalDataSource dataSource = null;
            try
            {
                dataSource = LocalDataSource.GetInstance();
            }
            catch (System.InvalidOperationException ex)
            {
                // When the singleton has not been created yet, it is created from this context,
                // and the exception is still logged.
                dataSource = LocalDataSource.InitializeInstance(context);
                UIHelper.LogException(ex, context);
            }
            // Only StaffID comes from local data; the other three ids are passed through from the
            // caller.
            var columnDetailRequest = new IndividualColumnRequest()
            {
                AssignmentId = assignmentId,
                SectionID = sectionId,
                MarkingPeriodID = mpId,
                StaffID = dataSource.GetStaffId()
            };
            // Not awaited: AsyncGetColumnDetail is async void, so this method returns before the
            // response arrives.
            AsyncGetColumnDetail(context, columnDetailRequest);
        }

        /// <summary>
        /// Any exception from the service call is handled here and never reaches the caller.
        /// </summary>
        public async void AsyncGetColumnDetail(global::Android.Content.Context context, IndividualColumnRequest request)
        {
            try
            {
                IndividualColumnResponse result = null;
                LocalDataSource dataSource = null;
                  
                try
                {
                    dataSource = LocalDataSource.GetInstance();
                }
                catch (System.InvalidOperationException ex)
                {
                    dataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }
               

                result = await GetColumnDetails(context,request);

                // Success needs both a non-null result and a null ErrorMessage.
                if (result != null && result.ErrorMessage == null)
                {
                    iView.LoadColumnDetails(result);
                    // The field is static, so each successful load replaces the snapshot for every
                    // ColumnDetailFragment.
                    ColumnDetailFragment.tempServiceData = JsonConvert.SerializeObject(result); //used for compariing if any data has changed for refreshing the column screen later
                }
                else
                {
                    // Reached when the service returns no result or returns one with an error
                    // message; a null result gives the view a null message.
                    iView.OnErrorColumnDetails(context, result?.ErrorMessage);
                }

            }
            catch (CustomServiceException ex)
            {
                // Only CustomServiceException produces an alert; other exceptions are just logged,
                // and the view gets no callback.
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);

            }
        }
        /// <summary>
        /// Builds a new online grade book on each call and returns its response unchanged, so
        /// exceptions pass straight to the caller.
        /// </summary>
        public async Task<IndividualColumnResponse> GetColumnDetails(global::Android.Content.Context context, IndividualColumnRequest individualColumnRequest)
        {
            GradeBookFactory gbFactory = GradeBookFactory.GetInstance;
            IGradeBook gBook = gbFactory.CreateGradeBookInstance(GradeBookTypeEnum.Online);
            return await gBook.GBIndividualColumnDetails(individualColumnRequest);

        }
        /// <summary>
        /// to be used if in case error is requested to be shown on the Grade screens
        /// </summary>
        /// <param name="context"></param>
        public void OnErrorLoading(Context context)
        {
            
        }

        public void ShowAnnotation(int selectedPosition)
        {
            iView.OnAnnotationClick(selectedPosition);
        }

        /// <summary>
        /// Completes through the view: SwitchChange when the service returns no error message, and
        /// OnErrorColumnDetails otherwise.
        /// </summary>
        public async void UpdateSection(Activity context ,int sectionId, bool isWithdrawn)
        {
            try
            {
                ErrorMessageModel result;
                result = await GetUpdateSectionInclude(context, sectionId, isWithdrawn);
                if (result.ErrorMessage == null)
                {
                    iView.SwitchChange();
                }
                else
                {
                    iView.OnErrorColumnDetails(context, result.ErrorMessage);
                }
            }
            catch (CustomServiceException ex)
            {
                // Unlike the other handlers, this one shows the alert on the activity passed in,
                // not on the stored field.
                UIHelper.UnauthorizedAlertShow(context, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }
        /// <summary>
        /// Switch on/off the Specification code include in averages call API.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sectionId"></param>
        /// <param name="isWithdrawn"></param>
        /// <returns></returns>
        public async Task<ErrorMessageModel> GetUpdateSectionInclude(Activity context, int sectionId, bool isWithdrawn)
        {
            // The list always holds exactly one specification, built here.
            sectionSpecificationRequest = new List<SectionSpecificationRequest>();
            var specification = new SectionSpecificationRequest();
            specification.SpecificationCode = "SDS";
            // A true isWithdrawn sends "Y" and a false one sends "N".
            specification.SpecificationValue = isWithdrawn ? "Y" : "N";
            sectionSpecificationRequest.Add(specification);
            GradeBookFactory gbFactory = GradeBookFactory.GetInstance;
            IGradeBook gBook = gbFactory.CreateGradeBookInstance(GradeBookTypeEnum.Online);
            return await gBook.UpdateSectionSettings(sectionId, sectionSpecificationRequest);
        }

        /// <summary>
        /// Records the activity for the alert and then starts the delete without waiting for it.
        /// </summary>
        public void DeleteColumn(Activity _activity, Context context, int sectionId, int AssignmentId)
        {
            try
            {
                activity = _activity;
                // DeleteSelectedColumn is async void and catches its own exceptions, so the catch
                // below only sees failures raised before the delete is started.
                DeleteSelectedColumn(context, sectionId, AssignmentId);
            }
            catch (Exception ex)
            {
                //Log the exception.
                UIHelper.LogException(ex, context);
            }
        }

        private async void DeleteSelectedColumn(Context context, int sectionId, int assignmentId)
        {
            try
            {
                LocalDataSource dataSource = null;
                try
                {
                    dataSource = LocalDataSource.GetInstance();
                }
                catch (System.InvalidOperationException ex)
                {
                    dataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }
                GradeBookFactory gbFactory = GradeBookFactory.GetInstance;
                IGradeBook gbook = gbFactory.CreateGradeBookInstance(GradeBookTypeEnum.Online);
                // The deletion date is the device's local date, written as two-digit month and day
                // and four-digit year separated by slashes, using invariant culture so the digits
                // and separators do not depend on the device locale.
                var deleteAssignment = new DeleteAssignmentModelRequest()
                {
                    SectionID = sectionId,
                    AssignmentId = assignmentId,
                    AssignmentDeletedDate = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    UserName = dataSource.GetUserEmailId(),
                    GBAdminID = null
                };
                // A false response is treated as a failed delete, not as an exception.
                bool response = await gbook.DeleteAssignment(deleteAssignment);
                if (response)
                {
                    iView.DeleteColumn(true);
                    // Both modification flags are set only after a successful delete.
                    Constants.isGBDataModified = true;
                    Constants.isColumnDataModified = true;
                }
                else
                    iView.DeleteColumn(false);

            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                // The generic handler here also notifies the view, so a failed delete does not
                // leave the screen waiting for an answer.
                iView.OnErrorColumnSettings();
            }

        }
    }

}
