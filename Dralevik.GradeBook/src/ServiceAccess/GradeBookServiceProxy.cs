/*
 * Wraps the gradebook calls of the service, each a POST to api/GradeBook/{method name} made by
 * PostAsync. Methods taking one request model send it as the whole body. Those taking loose values
 * or two arguments bundle them into an anonymous object whose keys are the parameter names, so the
 * casing of sectionID or markingPeriodID is what reaches the service. A list argument given alone,
 * as in UpdateTeacherSettings, goes as a bare JSON array.
 */
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Gradebook calls of the gradebook service (route area "GradeBook").
    /// </summary>
    public class GradeBookServiceProxy : ServiceProxyBase
    {
        public Task<GradeBookDetailResponse> AllGradebooks(AllGradebookRequest allGradebookRequest, int markingPeriodID)
        {
            // The body nests the request under "allGradebookRequest" beside "markingPeriodID",
            // rather than sending the request's own fields at the top level.
            return PostAsync<GradeBookDetailResponse>(new { allGradebookRequest, markingPeriodID });
        }

        public Task<AllColumnDetailsResponse> GBAllColumnDetails(AllColumnRequest allColumnRequest)
        {
            return PostAsync<AllColumnDetailsResponse>(allColumnRequest);
        }

        public Task<IndividualColumnResponse> GBIndividualColumnDetails(IndividualColumnRequest individualColumnRequest)
        {
            return PostAsync<IndividualColumnResponse>(individualColumnRequest);
        }

        public Task<ErrorMessageModel> UpdateTeacherSettings(List<UpdateMarkingPeriodRequest> updateMarkingPeriodRequest)
        {
            // Sends the list as a top-level JSON array, e.g. [{…},{…}]; an empty list posts [].
            return PostAsync<ErrorMessageModel>(updateMarkingPeriodRequest);
        }

        public Task<NewAssignmentResponse> InsertAssignment(AssignmentModelRequest assignmentModelRequest)
        {
            return PostAsync<NewAssignmentResponse>(assignmentModelRequest);
        }

        public Task<bool> UpdateAssignment(UpdateAssignmentModelRequest updateAssignmentModelRequest)
        {
            return PostAsync<bool>(updateAssignmentModelRequest);
        }

        public Task<bool> DeleteAssignment(DeleteAssignmentModelRequest deleteAssignmentModelRequest)
        {
            return PostAsync<bool>(deleteAssignmentModelRequest);
        }

        public Task<AssignmentCategoryResponse> GetCategoryList(AssignmentCategoryRequest assignmentCategoryRequest)
        {
            return PostAsync<AssignmentCategoryResponse>(assignmentCategoryRequest);
        }

        public Task<bool> GBUpdateAssignmentHeaderToggles(GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest)
        {
            return PostAsync<bool>(gbUpdateAssignmentHeaderModelRequest);
        }

        public Task<ErrorMessageModel> UpdateSectionSettings(int sectionID, List<SectionSpecificationRequest> sectionSpecificationRequest)
        {
            // Both values go under their parameter names, so the list is nested as
            // "sectionSpecificationRequest": [...] next to "sectionID".
            return PostAsync<ErrorMessageModel>(new { sectionID, sectionSpecificationRequest });
        }

        public Task<MarkingPeriodStatusResponse> GetMarkingPeriodStatus(int sectionID)
        {
            return PostAsync<MarkingPeriodStatusResponse>(new { sectionID });
        }

        public Task<MarkingPeriodStatusResponse> SubmitMarkingPeriodStatus(int sectionID, int markingPeriodID, int markingPeriodStatus, bool isSemFinalCalculate)
        {
            // All four values go as top-level fields named as the parameters, e.g.
            // {"sectionID":12,"markingPeriodID":3,"markingPeriodStatus":1,"isSemFinalCalculate":false}.
            return PostAsync<MarkingPeriodStatusResponse>(new { sectionID, markingPeriodID, markingPeriodStatus, isSemFinalCalculate });
        }

        public Task<StudentAveragesAndGradesResponse> GetStudentAveragesAndGrades(int sectionID, int markingPeriodID)
        {
            return PostAsync<StudentAveragesAndGradesResponse>(new { sectionID, markingPeriodID });
        }

        public Task<ErrorMessageModel> UpdateOverriddenMPGrade(OverrideMPGradeRequest overrideMPGradeRequest)
        {
            return PostAsync<ErrorMessageModel>(overrideMPGradeRequest);
        }
    }
}
