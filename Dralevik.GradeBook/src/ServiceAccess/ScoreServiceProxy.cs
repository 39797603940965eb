/*
 * Sends the score calls as POSTs to api/Score/{method name} via PostAsync.
 */
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Score;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Score calls of the gradebook service (route area "Score").
    /// </summary>
    public class ScoreServiceProxy : ServiceProxyBase
    {
        public Task<GradeSymbolResponse> GetGBScoreSymbolList()
        {
            // The two list fetches take no input and post an empty JSON object, {}, as their body,
            // still with the Authorization header.
            return PostAsync<GradeSymbolResponse>(new { });
        }

        public Task<QuickNoteListResponse> GBQuickNoteServicesList()
        {
            return PostAsync<QuickNoteListResponse>(new { });
        }

        public Task<bool> UpdateQuickNote(UpdateQuickNoteRequest updateQuickNoteRequest)
        {
            return PostAsync<bool>(updateQuickNoteRequest);
        }

        public Task<ErrorMessageModel> BatchStudentScoreUpdate(StudentsAssignmentScoreRequest studentsAssignmentScoreRequest)
        {
            // One request carries the whole batch, so a non-success status throws for the batch as
            // a whole when the task is awaited.
            return PostAsync<ErrorMessageModel>(studentsAssignmentScoreRequest);
        }
    }
}
