/*
 * Loads the stored staff member's gradebooks, keeps a daily cache of student photos and reports
 * results to the gradebook view. GetAllGradeBooks and GetStudentsPhoto each store the activity for
 * the unauthorized alert and start an async void worker. The gradebook worker sends the staff id,
 * today's date and the stored marking period through AllGradebooks. The photo worker refetches
 * through GetAllStudentsPhoto only when the stored expiry for that staff member is missing or
 * past. The remaining methods forward gradebook taps to the view unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Utility.Factory;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Utility.Business;
using System.Threading.Tasks;
using System.Net.Sockets;
using Android.App;

namespace Dralevik.GradeBook.Droid.GradeBook
{
    class GradeBookPresenter : IGradeBookPresenter
    {
        IGradeBookView iView;
        GradeBookDBBL gradeBookDBBL;
        LocalDataSource localDataSource;
        /// <summary>
        /// Shared by both workers; whichever was started last sets the activity used for their
        /// alerts.
        /// </summary>
        Android.App.Activity activity;

        #region IGradeBookPresenter
        public GradeBookPresenter(IGradeBookView view)
        {
            iView = view;
        }
        /// <summary>
        /// The body is empty, so calling it has no effect.
        /// </summary>
        public void ErrorToLoadGradeBooks()
        {

        }
        #endregion

        #region SelectSchool
        public void GetAllGradeBooks(Android.App.Activity _activity, Context context)
        {
            activity = _activity;
            AsyncGetAllGradeBooks(context);
        }

        /// <summary>
        /// This is async void, so the caller cannot await it. Every failure is caught here: a
        /// rejected session shows its alert, and the view is told of any other failure.
        /// </summary>
        public async void AsyncGetAllGradeBooks(Context context)
        {

            try
            {
                List<SchoolInfoResponse> schoolData = new List<SchoolInfoResponse>();
                gradeBookDBBL = new GradeBookDBBL();
                // This local shadows the field, so this method leaves the field unset.
                LocalDataSource localDataSource;

                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception ex)
                {
                    localDataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(ex, context);
                }

                schoolData = gradeBookDBBL.GetAllSchoolInfo();

                int markingPeriodID = 0;

                // The stored marking period is a string: empty means 0, and anything else is
                // converted, e.g. "3" becomes 3. Text that is not a number, or that is outside the
                // Int16 range, throws and ends in the general catch with the unreachable message.
                markingPeriodID = localDataSource.GetMarkingPeriodID() != "" ? Convert.ToInt16(localDataSource.GetMarkingPeriodID()) : 0;

                GradeBookDetailResponse gradeBookData = await AllGradebooks(localDataSource.GetStaffId(),
                    DateFormatter.GetCurrentDateInFormat("yyyy-MM-dd"), markingPeriodID);
                // A null response falls into the else branch and is reported as an unreachable
                // server.
                if (gradeBookData != null && gradeBookData.ErrorMessage == null)
                {
                    // After a successful load the stored marking period is set back to 0, so a
                    // saved choice applies to a single load.
                    localDataSource.SaveMarkingPeriodID(0);
                    iView.ShowAllGradeBooks(gradeBookData);

                }
                else
                {
                    // A response that carries its own ErrorMessage is passed to the view as that
                    // message.
                    iView.OnErrorLoadingAllGradeBooks(gradeBookData?.ErrorMessage ?? Constants.UnreachableMessage);
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, including a failed marking period conversion, is logged and
                // reported as unreachable.
                UIHelper.LogException(ex, context);
                iView.OnErrorLoadingAllGradeBooks(Constants.UnreachableMessage);
            }
        }

        /// <summary>
        /// The date is sent exactly as given; AsyncGetAllGradeBooks passes today formatted as
        /// "yyyy-MM-dd". markingPeriodID defaults to 0.
        /// </summary>
        public async Task<GradeBookDetailResponse> AllGradebooks(int staffID, string attendanceDate, int markingPeriodID = 0)
        {
            AllGradebookRequest allGradebookRequest = new AllGradebookRequest();
            GradeBookFactory gradeBookFactory = GradeBookFactory.GetInstance;
            IGradeBook gradeBookObject = gradeBookFactory.CreateGradeBookInstance(GradeBookTypeEnum.GradeBook);
            allGradebookRequest.AttendanceDate = attendanceDate;
            allGradebookRequest.StaffId = staffID;
            return await gradeBookObject.AllGradebooks(allGradebookRequest, markingPeriodID);
        }

        /// <summary>
        /// The attendance implementation maps the status to button text and reports, through the
        /// out parameter, whether attendance is filled.
        /// </summary>
        public string GetAttendanceStatus(string attendanceStatus, out bool isAttendanceFilled)
        {
            AttendanceFactory attendanceFactory = AttendanceFactory.GetInstance;
            IAttendance attendanceObject = attendanceFactory.CreateAttendanceInstance(AttendanceTypeEnum.Attendace);
            return attendanceObject.GetAttendanceButtonText(attendanceStatus, out isAttendanceFilled);
        }
        #endregion

        public void ShowColumn(string gradebookName, int assignmentId, int sectionId, int columnCount, string columnWeight)
        {
            iView.OnGradeBookClick(gradebookName, assignmentId, sectionId, columnCount, columnWeight);
        }

        public void ShowAllColumn(string gradebookName, int sectionId, int columnCount, string columnWeight)
        {
            iView.OnAllColumnsClick(gradebookName, sectionId, columnCount, columnWeight);
        }

        public void ShowAllGrades(string gradebookName, int sectionId, int columnCount, string columnWeight, string sectiontype)
        {
            iView.OnAllGradesClick(gradebookName, sectionId, columnCount, columnWeight, sectiontype);
        }

        public void AddColumn(int sortOrder, string gradebookName, int sectionId, string columnWeight, int position)
        {
            iView.OnAddColumnClick(sortOrder, gradebookName, sectionId, columnWeight, position);
        }

        public void GetStudentsPhoto(Android.App.Activity _activity, Context context)
        {
            activity = _activity;
            AsyncGetStudentsPhoto(context);
        }

        /// <summary>
        /// Photos are cached per staff member. The expiry key is the StudentPhotoExpire string,
        /// then '#', then the staff id; for example, staff id 42 gives that string followed by
        /// "#42".
        /// </summary>
        public async void AsyncGetStudentsPhoto(Context context)
        {
            try
            {

                localDataSource = LocalDataSource.GetInstance();

            }
            catch (Java.Lang.Exception ex)
            {
                // Reached only for a Java.Lang.Exception from GetInstance; other exception types
                // are not caught by this block.
                localDataSource = LocalDataSource.InitializeInstance(context);
                UIHelper.LogException(ex, context);
            }
            try
            {

                string photoKey = localDataSource.GetPhotoExpiryValue(context.GetString(Resource.String.StudentPhotoExpire) + '#' +
                        localDataSource.GetStaffId());
                if (!string.IsNullOrEmpty(photoKey))
                {
                    // The expiry is written and read in the invariant culture, so parsing does not
                    // depend on the device locale. A past expiry triggers a refetch; a future one
                    // means nothing is fetched.
                    if (DateTime.Parse(photoKey, System.Globalization.CultureInfo.InvariantCulture) < DateTime.Now)
                    {
                        List<AllStudentsPhotoResponse> response = await GetAllStudentsPhoto();
                        if (response != null && response.Count > 0)
                        {
                            GradeBookDBBL gradeBookDBBL = new GradeBookDBBL();
                            gradeBookDBBL.InsertAllStudentsPhoto(response, localDataSource.GetStaffId());
                            // The new expiry is now plus one day, so photos are refetched at most
                            // once a day. It is saved only when photos arrived, so a null or empty
                            // response leaves the old state and the next call tries again.
                            localDataSource.SavePhotoExpiryValue(context.GetString(Resource.String.StudentPhotoExpire) + '#' +
                                localDataSource.GetStaffId(), DateTime.Now.AddDays(1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        return;
                    }
                }
                else
                {
                    // With no stored expiry the photos are always fetched, and the expiry is saved
                    // under the same rule as above.
                    List<AllStudentsPhotoResponse> response = await GetAllStudentsPhoto();
                    if (response != null && response.Count > 0)
                    {
                        GradeBookDBBL gradeBookDBBL = new GradeBookDBBL();
                        gradeBookDBBL.InsertAllStudentsPhoto(response, localDataSource.GetStaffId());
                        localDataSource.SavePhotoExpiryValue(context.GetString(Resource.String.StudentPhotoExpire) + '#' +
                        localDataSource.GetStaffId(), DateTime.Now.AddDays(1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            catch (CustomServiceException ex)
            {
                // A rejected session shows the alert; any other failure is only logged, and
                // nothing is sent to the view.
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }

        }

        public async Task<List<AllStudentsPhotoResponse>> GetAllStudentsPhoto()
        {
            // Photos are fetched through the account service's Login implementation.
            AccountFactory accountFactory = AccountFactory.GetInstance;
            IAccount accountObject = accountFactory.CreateAccountInstance(AccountTypeEnum.Login);
            return await accountObject.GetAllStudentsPhoto();

        }
    }
}
