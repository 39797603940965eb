/*
 * Fetches gradebook data from the gradebook service, shapes part of it for display and keeps a
 * local copy of sections and marking periods. AllGradebooks is the only method that writes to the
 * local database: it caches each section's id and description and adds the marking periods the
 * service returns. GetCurrentMarkingPeriod later reads those stored marking periods and lets
 * Core.GradebookBL pick the current one. GBAllColumnDetails pads and reorders column statistics to
 * match the column headers. Most other methods build a fresh GradeBookServiceProxy and return the
 * service result unchanged.
 */
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.ServiceAccess;
using System.Linq;
using System.Threading.Tasks;
using DBBL = Dralevik.GradeBook.Utility.DataAccess;

namespace Dralevik.GradeBook.Utility.UtilityBL
{
    public class GradeBookFacade : Dralevik.GradeBook.Utility.Contracts.IGradeBook
    {
        /// <summary>
        /// AllGradebooks and GetCurrentMarkingPeriod share this field, and each assigns a new
        /// instance before use, so no state carries over between calls.
        /// </summary>
        DBBL.GradeBookDBBL gradeBookDBBL;
        /// <summary>
        /// markingPeriodID defaults to 0 and is forwarded to the service as given.
        /// </summary>
        public async Task<GradeBookDetailResponse> AllGradebooks(AllGradebookRequest allGradebookRequest, int markingPeriodID = 0)
        {
            GradeBookDetailResponse gradeBookDetailResponse = null;
            GradeBookServiceProxy gradeBookServiceProxy = null;

            gradeBookServiceProxy = new GradeBookServiceProxy();
            gradeBookDetailResponse = await gradeBookServiceProxy.AllGradebooks(allGradebookRequest, markingPeriodID);
            // This is created even when the service answer is empty, because the marking period
            // step below also uses it.
            gradeBookDBBL = new DBBL.GradeBookDBBL();
            if (gradeBookDetailResponse != null && gradeBookDetailResponse.SectionassignmentDetails != null && gradeBookDetailResponse.SectionassignmentDetails.Count > 0)
            {
                // Sections are sorted by SortOrder before they are cached and returned, so the
                // caller sees them in that order.
                gradeBookDetailResponse.SectionassignmentDetails = gradeBookDetailResponse.SectionassignmentDetails.OrderBy(x => x.SortOrder).ToList();
                // Only SectionID and SectionDescription go into the local cache; the rest of each
                // section stays in the response.
                var gradebookDetails = gradeBookDetailResponse.SectionassignmentDetails.Select(x => new GradebookDetail
                {
                    SectionID = x.SectionID,
                    SectionDescription = x.SectionDescription
                }).ToList();
                gradeBookDBBL.InsertGradebook(gradebookDetails);
            }

            var markingData = gradeBookDBBL.GetMarkingPeriod();
            if (markingData != null || markingData.Count != 0)
            {
                // Marking periods are added to the local store only when the service returned a
                // non-empty list, so an empty answer leaves stored periods untouched.
                if (gradeBookDetailResponse != null && gradeBookDetailResponse.MarkingPeriodList != null && gradeBookDetailResponse.MarkingPeriodList.Count > 0)
                {
                    gradeBookDBBL.AddMarkingPeriod(gradeBookDetailResponse.MarkingPeriodList);
                }
            }

            return gradeBookDetailResponse;
        }

        public async Task<AllColumnDetailsResponse> GBAllColumnDetails(AllColumnRequest allColumnRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;
            AllColumnDetailsResponse allColumnDetailsResponse = null;
            gbookServiceProxy = new GradeBookServiceProxy();
            allColumnDetailsResponse = await gbookServiceProxy.GBAllColumnDetails(allColumnRequest);
            // No answer, or one without headers, is handed back for the caller to report.
            if (allColumnDetailsResponse?.GBheaders == null)
            {
                return allColumnDetailsResponse;
            }

            // Finds header assignment ids that have no statistics entry. For example, headers A, B
            // and C with statistics only for B give A and C.
            var notPresent = allColumnDetailsResponse.GBheaders.Select(x => x.AssignmentID).Except(allColumnDetailsResponse.ColumnStatistics.Select(y => y.AssignmentID)).ToList();

            if (notPresent != null && notPresent.Count > 0)
            {
                foreach (var assignmentID in notPresent)
                {
                    // Placeholder statistics with every measure null and StudentCount 0, so each
                    // header column has a matching entry.
                    ColumnStatistics columnStat = new ColumnStatistics()
                    {
                        AssignmentID = assignmentID,
                        BottomQuartile = null,
                        HighScore = null,
                        InterQuartile = null,
                        LowScore = null,
                        Mean = null,
                        Median = null,
                        Range = null,
                        StandardDeviation = null,
                        TopQuartile = null,
                        Variance = null,
                        StudentCount = 0
                    };
                    allColumnDetailsResponse.ColumnStatistics.Add(columnStat);
                }
            }

            // Reorders the statistics to follow the header order, using each entry's index in
            // GBheaders. For example, headers A, B, C with statistics in the order B, A, C end as
            // A, B, C. An entry whose id is absent from the headers gets index -1 and sorts first.
            // OrderBy is stable, so entries with equal indexes keep their relative order.
            allColumnDetailsResponse.ColumnStatistics = allColumnDetailsResponse.ColumnStatistics.OrderBy(columnStat => allColumnDetailsResponse.GBheaders.FindIndex(gbHead => gbHead.AssignmentID == columnStat.AssignmentID)).ToList();

            return allColumnDetailsResponse;
        }

        public async Task<IndividualColumnResponse> GBIndividualColumnDetails(IndividualColumnRequest individualColumnRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            IndividualColumnResponse individualColumnResponse = await gbookServiceProxy.GBIndividualColumnDetails(individualColumnRequest);

            return individualColumnResponse;
        }

        /// <summary>
        /// Sends the whole list of marking period requests in one service call and returns the
        /// service's error model as is.
        /// </summary>
        public async Task<ErrorMessageModel> UpdateTeacherSettings(System.Collections.Generic.List<UpdateMarkingPeriodRequest> updateMarkingPeriodRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            ErrorMessageModel teacherSettingResponse = await gbookServiceProxy.UpdateTeacherSettings(updateMarkingPeriodRequest);

            return teacherSettingResponse;
        }

        public async Task<NewAssignmentResponse> InsertAssignment(AssignmentModelRequest assignmentModelRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            var res = await gbookServiceProxy.InsertAssignment(assignmentModelRequest);
            return res;
        }

        public async Task<bool> UpdateAssignment(UpdateAssignmentModelRequest updateAssignmentModelRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            var res = await gbookServiceProxy.UpdateAssignment(updateAssignmentModelRequest);
            return res;
        }

        public async Task<bool> DeleteAssignment(DeleteAssignmentModelRequest deleteAssignmentModelRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            var res = await gbookServiceProxy.DeleteAssignment(deleteAssignmentModelRequest);
            return res;
        }

        public async Task<AssignmentCategoryResponse> GetCategoryList(AssignmentCategoryRequest assignmentCategoryRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            var res = await gbookServiceProxy.GetCategoryList(assignmentCategoryRequest);
            return res;
        }
        public async Task<bool> GBUpdateAssignmentHeaderToggles(GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            var res = await gbookServiceProxy.GBUpdateAssignmentHeaderToggles(gbUpdateAssignmentHeaderModelRequest);
            return res;
        }

        /// <summary>
        /// Works only from the locally stored marking periods, the list AllGradebooks adds to, with
        /// no service call. Core.GradebookBL chooses the current one from that list.
        /// </summary>
        public MarkingPeriod GetCurrentMarkingPeriod()
        {
            gradeBookDBBL = new DBBL.GradeBookDBBL();
            var markingData = gradeBookDBBL.GetMarkingPeriod();
            Core.GradebookBL gradebookBl = new Core.GradebookBL();
            return gradebookBl.GetCurrentMarkingPeriod(markingData);
        }

        /// <summary>
        /// The section id is passed separately from its list of specifications, and both go to the
        /// service in one call.
        /// </summary>
        public async Task<ErrorMessageModel> UpdateSectionSettings(int sectionID, System.Collections.Generic.List<SectionSpecificationRequest> sectionSpecificationRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            ErrorMessageModel teacherSettingResponse = await gbookServiceProxy.UpdateSectionSettings(sectionID, sectionSpecificationRequest);

            return teacherSettingResponse;
        }

        public async Task<MarkingPeriodStatusResponse> GetMarkingPeriodStatus(int sectionID)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            MarkingPeriodStatusResponse markingPeriodStatusResponse = await gbookServiceProxy.GetMarkingPeriodStatus(sectionID);
            return markingPeriodStatusResponse;
        }

        /// <summary>
        /// All four values are forwarded unchanged, and the service's answer is returned as is.
        /// </summary>
        public async Task<MarkingPeriodStatusResponse> SubmitMarkingPeriodStatus(int sectionID, int markingPeriodID, int markingPeriodStatus, 
            bool isSemFinalCalculate)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            MarkingPeriodStatusResponse markingPeriodStatusResponse = await 
                gbookServiceProxy.SubmitMarkingPeriodStatus(sectionID, markingPeriodID, markingPeriodStatus, isSemFinalCalculate);
            return markingPeriodStatusResponse;
        }

        /// <summary>
        /// Local logic only: Core.GradebookBL builds the message from the column specification and
        /// the two flags without a service call.
        /// </summary>
        public UpdateColumnProperty GetColumnSettingMessage(ColumnSpecification columnSpec, bool countInAverage, bool columnStatus)
        {
            Core.GradebookBL gradeBookBl = new Core.GradebookBL();
            return gradeBookBl.GetColumnSettingMessage(columnSpec, countInAverage, columnStatus);
        }

        public async Task<StudentAveragesAndGradesResponse> GetStudentAveragesAndGrades(int sectionID, int markingPeriodID)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            StudentAveragesAndGradesResponse studentAveragesAndGradesResponse = await gbookServiceProxy.GetStudentAveragesAndGrades(sectionID, markingPeriodID);
            return studentAveragesAndGradesResponse;
        }

        /// <summary>
        /// Passes the override request through and returns the service's error model; nothing is
        /// changed locally.
        /// </summary>
        public async Task<ErrorMessageModel> UpdateOverriddenMPGrade(OverrideMPGradeRequest overrideMPGradeRequest)
        {
            GradeBookServiceProxy gbookServiceProxy = null;

            gbookServiceProxy = new GradeBookServiceProxy();
            ErrorMessageModel teacherSettingResponse = await gbookServiceProxy.UpdateOverriddenMPGrade(overrideMPGradeRequest);

            return teacherSettingResponse;
        }
    }
}
