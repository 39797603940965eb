/*
 * Loads and submits a section's attendance for a date through the NGA attendance facade from
 * AttendanceFactory, and reports the outcome to an IAttendanceView. Each public method stores the
 * activity, then starts an async void worker and returns before the request completes. Both
 * workers get the LocalDataSource singleton, creating it from the context if GetInstance throws,
 * and put its staff id in the request. A CustomServiceException raises an alert on the stored
 * activity. Any other exception is logged and reported to the view as a failure.
 */
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Attendance;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;

namespace Dralevik.GradeBook.Droid.CoulumnSettings
{
    class AttendancePresenter : IAttendancePresenter
    {
        private IAttendanceView iView;
        LocalDataSource localDataSource;
        /// <summary>
        /// Holds the activity from the most recent public call and is used only for the alert. A
        /// later call overwrites it while an earlier request may still be running.
        /// </summary>
        Activity activity;
        public AttendancePresenter(IAttendanceView view)
        {
            iView = view;
        }

        public void GetStudentAttendanceDetails(Activity _activity, Context context, int sectionId, string attDate, bool isWithdrawn)
        {
            activity = _activity;
            AsyncGetStudentAttendanceDetails(context, sectionId, attDate, isWithdrawn);
        }

        public void SubmitAttendance(Activity _activity, Context context, int sectionId, string attDate, bool isWithdrawn)
        {
            activity = _activity;
            AsyncSubmitAttendance(context, sectionId, attDate, isWithdrawn);
        }

        /// <summary>
        /// Being async void, this cannot be awaited by callers. Every outcome reaches the view only
        /// through the iView callbacks or the catch blocks below.
        /// </summary>
        private async void AsyncSubmitAttendance(Context context, int sectionId, string attDate, bool isWithdrawn)
        {
            try
            {

                try
                {
                    // GetInstance throwing is treated as the singleton not existing yet: it is
                    // created from the context, and the exception is still logged.
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception ex)
                {
                    localDataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }
                var factory = AttendanceFactory.GetInstance;
                IAttendance attendanceFacade = factory.CreateAttendanceInstance(AttendanceTypeEnum.NGA);
                bool isSubmitted = false;
                SubmitAttendanceStatusModelRequest submitAttendanceStatusModelRequest = new SubmitAttendanceStatusModelRequest();
                submitAttendanceStatusModelRequest.AttDate = attDate;
                submitAttendanceStatusModelRequest.DateofSubmit = DateTime.Now;
                submitAttendanceStatusModelRequest.IncludeWithdrawn = isWithdrawn;
                submitAttendanceStatusModelRequest.SectionID = sectionId;
                submitAttendanceStatusModelRequest.StaffID = localDataSource.GetStaffId();

                isSubmitted = await attendanceFacade.SubmitAttendanceStatus(submitAttendanceStatusModelRequest);
                if (isSubmitted)
                {
                    iView.Submitted(true);
                    // Only a successful submit sets the shared Constants.isGBDataModified flag; a
                    // failure leaves it unchanged.
                    Util.Constants.isGBDataModified = true;
                }
                else
                    iView.Submitted(false);

            }
            catch (CustomServiceException ex)
            {
                // Shows the exception message in an alert on the stored activity and skips
                // iView.Submitted, so the view gets no result for this request.
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                iView.Submitted(false);
            }
        }

        private async void AsyncGetStudentAttendanceDetails(Context context, int sectionId, string attDate, bool isWithdrawn)
        {
            try
            {
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception ex)
                {
                    localDataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }

                StudentAttendanceInfoResponse studentAttendanceInfo = new StudentAttendanceInfoResponse();
                var factory = AttendanceFactory.GetInstance;
                IAttendance attendanceFacade = factory.CreateAttendanceInstance(AttendanceTypeEnum.NGA);

                StudentAttendanceInfoModelRequest studentAttendanceInfoModelRequest = new StudentAttendanceInfoModelRequest();
                studentAttendanceInfoModelRequest.AttDate = attDate;
                studentAttendanceInfoModelRequest.IncludeWithdrawn = isWithdrawn;
                studentAttendanceInfoModelRequest.SectionID = sectionId;
                studentAttendanceInfoModelRequest.StaffId = localDataSource.GetStaffId();
                studentAttendanceInfoModelRequest.DateofSubmit = DateTime.Now;

                studentAttendanceInfo = await attendanceFacade.GetStudentAttendance(studentAttendanceInfoModelRequest);
                // There are three outcomes. A null response is passed on as
                // StudentAttendanceDetails(null, null). A non-null ErrorMessage goes to
                // OnErrorLoadingStudentsAttendance. Otherwise the facade turns AttSubmitStatus
                // into the button text that is sent along with the data.
                if (studentAttendanceInfo != null)
                {
                    if (studentAttendanceInfo.ErrorMessage == null)
                    {
                        bool isSubmitStatusEnabled;
                        string buttonText = attendanceFacade.GetAttendanceButtonText(studentAttendanceInfo.AttSubmitStatus, out isSubmitStatusEnabled);

                        iView.StudentAttendanceDetails(studentAttendanceInfo, buttonText);
                    }
                    else
                    {
                        iView.OnErrorLoadingStudentsAttendance(studentAttendanceInfo.ErrorMessage);
                    }
                }
                else
                {
                    iView.StudentAttendanceDetails(null, null);
                }

            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                // The exception message is used as the error text passed to the view.
                iView.OnErrorLoadingStudentsAttendance(ex.Message);
            }
        }
    }
}
