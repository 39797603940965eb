using Android.Content;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Factory;
using Android.App;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using System;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    /// <summary>
    /// Holds the view for column-info actions; the type strings are not used.
    /// </summary>
    class ColumnInfoPresenter : IColumnInfoPresenter
    {
        IColumnInfoView iView;
        string TYPE_LOCK = "lock", TYPE_PUBLIC = "public";

        public ColumnInfoPresenter(IColumnInfoView view)
        {
            this.iView = view;
        }

        /// <summary>
        /// The column's details give its marking period, whose columns of the section are then
        /// fetched with their statistics. The context is the screen's activity, where errors and
        /// the unauthorized alert show; async void, so every failure is handled here.
        /// </summary>
        public async void GetColumnsInfo(Context context, int assignmentId, int sectionId)
        {
            try
            {
                // InitializeInstance returns the data source already set up, if any.
                int staffId = LocalDataSource.InitializeInstance(context).GetStaffId();
                IGradeBook gradeBook = GradeBookFactory.GetInstance.CreateGradeBookInstance(GradeBookTypeEnum.Online);
                IndividualColumnResponse column = await gradeBook.GBIndividualColumnDetails(new IndividualColumnRequest
                {
                    AssignmentId = assignmentId,
                    SectionID = sectionId,
                    StaffID = staffId
                });
                AllColumnDetailsResponse response = null;
                string errorMessage = column.ErrorMessage;
                if (errorMessage == null)
                {
                    response = await gradeBook.GBAllColumnDetails(new AllColumnRequest
                    {
                        SectionID = sectionId,
                        MarkingPeriodID = column.ScoreColumnDetails.MarkingPeriodID,
                        StaffID = staffId
                    });
                    errorMessage = response.ErrorMessage;
                }
                if (errorMessage == null)
                {
                    iView.ShowColumnsInfo(response);
                }
                else
                {
                    UIHelper.Alert((Activity)context, "Error !", errorMessage);
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow((Activity)context, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }
    }
}
