/*
 * Drives the add/edit column screen: it loads assignment categories for a section, creates or
 * updates an assignment through the remote grade book, and reads the current marking period,
 * reporting each result to the IAddColumnView. Public entry points store the calling activity
 * first and then start async void workers, so callers cannot await them and every failure is
 * handled inside the worker. A response with a null ErrorMessage, or true from the update, goes to
 * the view's success callback, and anything else goes to an error callback. Service authorization
 * failures raise an alert on the stored activity; other exceptions are only logged.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.AddColumn
{
    /// <summary>
    /// Each entry point overwrites the activity field, so the catch handler of a slower earlier
    /// call uses whichever activity was stored most recently.
    /// </summary>
    class AddColumnPresenter
    {
        /// <summary>
        /// Receives every success and error callback; it is set once in the constructor.
        /// </summary>
        IAddColumnView iView;
        Android.App.Activity activity;
        public AddColumnPresenter(IAddColumnView view)
        {
            iView = view;
        }

        /// <summary>
        /// The activity is stored first so the catch handlers of the async load can show alerts
        /// against it.
        /// </summary>
        public void CategoryList(Activity _activity, Context context, int sectionId)
        {
            activity = _activity;
            GetCategoryList(context, sectionId);

        }

        /// <summary>
        /// Builds a category request from the section and the staff id held by the local data
        /// source, awaits the remote grade book, and passes either the response or its error
        /// message to the view. It is public, but its catch handlers rely on CategoryList having
        /// stored the activity first.
        /// </summary>
        public async void GetCategoryList(Context context, int sectionId)
        {
            try
            {
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                LocalDataSource localDataSource = null;
                // If GetInstance throws, the singleton is created from the context instead and the
                // exception is logged, so the request still goes ahead.
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception e)
                {
                    localDataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(e, context);
                }
                IGradeBook gradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.REMOTE_FILE);
                AssignmentCategoryRequest categoryRequest = new AssignmentCategoryRequest();
                categoryRequest.SectionID = sectionId;
                categoryRequest.StaffId = localDataSource.GetStaffId();
                AssignmentCategoryResponse assignmentCategoryModel = await gradeBook.GetCategoryList(categoryRequest);

                // A null ErrorMessage is the only success test; a null response would throw into
                // the general catch below.
                if (assignmentCategoryModel.ErrorMessage == null)
                {
                    iView.GetCategoryList(assignmentCategoryModel);
                }
                else
                {
                    iView.OnErrorLoadingAddColumns(assignmentCategoryModel.ErrorMessage);
                }
            }
            catch (CustomServiceException unauthorized)
            {
                UIHelper.UnauthorizedAlertShow(activity,unauthorized.Message);

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, activity);
            }
        }

        /// <summary>
        /// Entry point for creating a column: it stores the activity for the catch handlers, then
        /// starts InsertAssignment without waiting for it. addColumnModelList must hold at least
        /// four switches in the fixed order InsertAssignment reads.
        /// </summary>
        public void InsertColumn(Activity _activity, Context context, string columnName, string desp,
                                 AssignmentCategory assignmentCategory, int sectionId, int markingPeriodID,
                                 string date, string assignmentWeight, string colweight, string maxPoints,
                                 bool allGbCurrentCourse, List<AddColumnModel> addColumnModelList)
        {
            activity = _activity;
            InsertAssignment(context, columnName, desp, assignmentCategory, sectionId, markingPeriodID, date,
                             assignmentWeight, colweight, maxPoints, allGbCurrentCourse, addColumnModelList);
        }

        /// <summary>
        /// Entry point for editing an existing column identified by assignmentId; of the two
        /// weights, only colweight reaches EditAssignment.
        /// </summary>
        public void UpdateColumn(Activity _activity, Context context, string columnName, string desp,
                                 AssignmentCategory assignmentCategory, int sectionId, int assignmentId, int markingPeriodID,
                                 string date, string assignmentWeight, string colweight, string maxPoints,
                                 bool allGbCurrentCourse, List<AddColumnModel> addColumnModelList)
        {
            activity = _activity;
            EditAssignment(context, columnName, desp, assignmentCategory, sectionId, assignmentId, markingPeriodID, date,
                           colweight, maxPoints, allGbCurrentCourse, addColumnModelList);
        }

        /// <summary>
        /// Maps the form fields onto an AssignmentModelRequest, sends it, and on success notifies
        /// the view and raises both modified flags in Constants.
        /// </summary>
        async void InsertAssignment(Context context, string columnName, string desp, AssignmentCategory assignmentCategory,
                                    int sectionId, int markingPeriodId, string date, string assignmentWeight, string colweight,
                                    string maxPoints, bool allGbCurrentCourse, List<AddColumnModel> addColumnModelList)
        {
            try
            {
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                IGradeBook gradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.REMOTE_FILE);
                LocalDataSource localDataSource = null;
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception e)
                {
                    localDataSource = LocalDataSource.InitializeInstance(context);
                    UIHelper.LogException(e, context);
                }
                // Switches are read by position: 0 lock column, 1 add to portal, 2 count in
                // average, 3 public, and a list shorter than four throws
                // ArgumentOutOfRangeException before anything is sent. Convert.ToDecimal parses
                // with the current culture: maxPoints "100" becomes 100m and a null string becomes
                // 0, while "abc" throws FormatException, which the general catch logs without
                // calling the view. createdDate reuses the assignment date, and userName comes
                // from the local data source.
                AssignmentModelRequest assignmentModeRequest = new AssignmentModelRequest()
                {
                    shortName = columnName,
                    assignmentDescription = desp,
                    assignmentCategoryID = assignmentCategory.CategoryID,
                    sectionId = sectionId,
                    markingPeriodId = markingPeriodId,
                    assignmentDate = date,
                    possiblePoints = Convert.ToDecimal(maxPoints),
                    columnWeight = Convert.ToDecimal(colweight),
                    isToAllSectionsOfCurrentCourse = allGbCurrentCourse,
                    toAllSection = false,
                    lockColumn = addColumnModelList[0].isEnabled,
                    countInAverage = addColumnModelList[2].isEnabled,
                    publicAssignment = addColumnModelList[3].isEnabled,
                    addToPortal = addColumnModelList[1].isEnabled,
                    assignmentCategory = assignmentCategory.Category,
                    userName = localDataSource.GetUserEmailId(),
                    createdDate = date,
                    remarks = "ANDROID MOBILE"

                };
                NewAssignmentResponse newAssignmentResponse = await gradeBook.InsertAssignment(assignmentModeRequest);
                if (newAssignmentResponse.ErrorMessage == null)
                {
                    // The view callback runs first, and both flags are set only after a successful
                    // insert.
                    iView.AddColumnResponse(newAssignmentResponse);
                    Droid.Util.Constants.isColumnDataModified = true;
                    Droid.Util.Constants.isGBDataModified = true;
                }
                else
                    iView.OnErrorLoadingAddColumns(newAssignmentResponse.ErrorMessage);
            }
            catch (CustomServiceException unauthorized)
            {
                UIHelper.UnauthorizedAlertShow(activity,unauthorized.Message);

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, activity);
            }

        }

        /// <summary>
        /// Follows the same flow as InsertAssignment for an existing assignment, but it needs no
        /// local data source and treats the boolean reply as the only success signal; a false reply
        /// calls OnErrorUpdatingColumn with no message.
        /// </summary>
        async void EditAssignment(Context context, string columnName, string desp, AssignmentCategory assignmentCategory,
                                  int sectionId, int assignmentId, int markingPeriodId, string date, string colWeight, string maxPoints,
                                  bool allGbCurrentCourse, List<AddColumnModel> addColumnModelList)
        {
            try
            {
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                IGradeBook gradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.REMOTE_FILE);

                // Uses the same switch indices as the insert. colWeight "2.5" becomes 2.5m where
                // the culture's decimal separator is a period, and a non-numeric value throws
                // before the update is sent; maxPoints is passed on as text.
                UpdateAssignmentModelRequest updateAssignmentRequest = new UpdateAssignmentModelRequest()
                {
                    ShortName = columnName,
                    Description = desp,
                    AssignmentId = assignmentId,
                    AssignmentCategoryId = assignmentCategory.CategoryID,
                    SectionID = sectionId,
                    MarkingPeriodID = markingPeriodId,
                    Assignmentdate = date,
                    ColumnWeight = Convert.ToDecimal(colWeight),
                    possiblePoints = maxPoints,
                    ColumnLock = addColumnModelList[0].isEnabled,
                    CountInAverage = addColumnModelList[2].isEnabled,
                    PublicAssignment = addColumnModelList[3].isEnabled,
                    AddToPortal = addColumnModelList[1].isEnabled
                };

                bool isUpdated = await gradeBook.UpdateAssignment(updateAssignmentRequest);
                if (isUpdated)
                {
                    // As on the insert path, the flags are raised only on a true reply.
                    iView.EditColumnResponse(isUpdated);
                    Droid.Util.Constants.isColumnDataModified = true;
                    Droid.Util.Constants.isGBDataModified = true;
                }
                else
                    iView.OnErrorUpdatingColumn();

            }
            catch (CustomServiceException unauthorized)
            {
                UIHelper.UnauthorizedAlertShow(activity,unauthorized.Message);

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, activity);
            }

        }

        /// <summary>
        /// Runs synchronously, unlike the other calls, and stores the activity inside the try so
        /// the catch handlers can use it.
        /// </summary>
        public void GetCurrentMarkingPeriod(Activity _activity)
        {
            try
            {
                activity = _activity;
                GradeBookFactory factory = GradeBookFactory.GetInstance;
                IGradeBook gradeBook = factory.CreateGradeBookInstance(GradeBookTypeEnum.REMOTE_FILE);
                // GetCurrentMarkingPeriod is called twice, once for the null check and once for
                // the value, and only its CharName25 text reaches the view; a null result sends a
                // fixed error message instead.
                if (gradeBook.GetCurrentMarkingPeriod() != null)
                {
                    iView.GetCurrentMP(gradeBook.GetCurrentMarkingPeriod().CharName25);
                }
                else
                {
                    iView.OnErrorLoadingAddColumns("Unable to get current marking period.");
                }
            }

            catch (CustomServiceException unauthorized)
            {
                UIHelper.UnauthorizedAlertShow(activity,unauthorized.Message);

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, activity);
            }
        }

    }
}
