using System;
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.Grades
{
    /// <summary>
    /// Presenter for the grades screen: loads the students' averages and grades of a section and
    /// marking period, and saves or removes an overridden grade.
    /// </summary>
    class GradesPresenter : IGradesPresenter
    {
        IGradesView iView;
        Activity activity;

        public GradesPresenter(IGradesView view)
        {
            iView = view;
        }

        public void ErrorToLoadAllColumns()
        {
            iView.OnErrorLoadingAllColumns(Constants.UnreachableMessage);
        }

        /// <summary>
        /// The activity is kept for the unauthorized alert of the load.
        /// </summary>
        public void GetAllColumns(Activity _activity, Context context, int sectionId, int mpId)
        {
            activity = _activity;
            AveragesAndGrades(context, sectionId, mpId);
        }

        async void AveragesAndGrades(Context context, int sectionId, int mpId)
        {
            try
            {
                IGradeBook gradeBook = GradeBookFactory.GetInstance.CreateGradeBookInstance(GradeBookTypeEnum.Online);
                StudentAveragesAndGradesResponse response = await gradeBook.GetStudentAveragesAndGrades(sectionId, mpId);
                if (response == null)
                {
                    ErrorToLoadAllColumns();
                }
                else if (response.ErrorMessage == null)
                {
                    iView.ShowAllColumns(response);
                }
                else
                {
                    iView.OnErrorLoadingAllColumns(response.ErrorMessage);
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

        /// <summary>
        /// Overrides the student's marking-period grade with grade, or with overridden false puts
        /// the computed grade back; marker goes as the remarks. The view reloads on success and
        /// restores its snapshot of the student on failure.
        /// </summary>
        public async void UpdateGrade(Activity context, int sectionId, int mpId, int studentId, bool overridden, string grade, string marker)
        {
            try
            {
                IGradeBook gradeBook = GradeBookFactory.GetInstance.CreateGradeBookInstance(GradeBookTypeEnum.Online);
                ErrorMessageModel result = await gradeBook.UpdateOverriddenMPGrade(new OverrideMPGradeRequest
                {
                    SectionID = sectionId,
                    MarkingPeriodID = mpId,
                    StaffID = LocalDataSource.InitializeInstance(context).GetStaffId(),
                    StudentID = studentId,
                    Overridded = overridden,
                    ManualGrade = grade,
                    Remarks = marker
                });
                if (result != null && result.ErrorMessage == null)
                {
                    iView.GradeChange();
                }
                else
                {
                    iView.OnErrorGradeDetails(context, result?.ErrorMessage ?? Constants.UnreachableMessage, studentId);
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(context, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }
    }
}
