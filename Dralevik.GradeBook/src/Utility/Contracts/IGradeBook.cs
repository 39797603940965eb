/*
 * Gradebook services: listing gradebooks, reading all columns or one column, adding, updating,
 * deleting and toggling assignments, category lists, teacher and section settings, marking period
 * status and submission, and students' averages with grade overrides. Most members return Tasks;
 * GetCurrentMarkingPeriod and GetColumnSettingMessage return directly.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.Contracts
{
    public interface IGradeBook
    {
        /// <summary>
        /// Callers may omit markingPeriodID, which then passes 0.
        /// </summary>
        Task<GradeBookDetailResponse> AllGradebooks(AllGradebookRequest allGradebookRequest, int markingPeriodID = 0);
        Task<AllColumnDetailsResponse> GBAllColumnDetails(AllColumnRequest allColumnRequest);

        Task<IndividualColumnResponse> GBIndividualColumnDetails(IndividualColumnRequest individualColumnRequest);

        /// <summary>
        /// Takes a list, so several marking period settings go in one call.
        /// </summary>
        Task<ErrorMessageModel> UpdateTeacherSettings(List<UpdateMarkingPeriodRequest> updateMarkingPeriodRequest);
        Task<NewAssignmentResponse> InsertAssignment(AssignmentModelRequest assignmentModelRequest);
        Task<bool> UpdateAssignment(UpdateAssignmentModelRequest updateAssignmentModelRequest);
        Task<bool> DeleteAssignment(DeleteAssignmentModelRequest deleteAssignmentModelRequest);
        Task<AssignmentCategoryResponse> GetCategoryList(AssignmentCategoryRequest assignmentCategoryRequest);
        Task<bool> GBUpdateAssignmentHeaderToggles(GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest);

        MarkingPeriod GetCurrentMarkingPeriod();

        Task<ErrorMessageModel> UpdateSectionSettings(int sectionID, List<SectionSpecificationRequest> sectionSpecificationRequest);

        Task<MarkingPeriodStatusResponse> GetMarkingPeriodStatus(int sectionID);
        /// <summary>
        /// Sends the section, marking period and status to set, plus isSemFinalCalculate, and
        /// returns the resulting status in the same type GetMarkingPeriodStatus uses.
        /// </summary>
        Task<MarkingPeriodStatusResponse> SubmitMarkingPeriodStatus(int sectionID, int markingPeriodID, int markingPeriodStatus, bool isSemFinalCalculate);

        /// <summary>
        /// Builds an UpdateColumnProperty from a column spec and the two flags, without a Task.
        /// </summary>
        UpdateColumnProperty GetColumnSettingMessage(ColumnSpecification columnSpec, bool countInAverage, bool columnStatus);

        Task<StudentAveragesAndGradesResponse> GetStudentAveragesAndGrades(int sectionID, int markingPeriodID);
        Task<ErrorMessageModel> UpdateOverriddenMPGrade(OverrideMPGradeRequest overrideMPGradeRequest);
    }
}
