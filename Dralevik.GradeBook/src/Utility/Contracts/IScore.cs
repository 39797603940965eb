/*
 * Score services: saving a batch of student scores, loading grade symbols and quick notes,
 * updating a quick note, and validating an entered score.
 */
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.Contracts
{
    public interface IScore
    {
        Task<ErrorMessageModel> BatchStudentScoreUpdate(StudentsAssignmentScoreRequest studentsAssignmentScoreRequest);

        Task<GradeSymbolResponse> GetGBScoreSymbolList();

        Task<QuickNoteListResponse> GBQuickNoteServicesList();
        Task<bool> UpdateQuickNote(UpdateQuickNoteRequest updateQuickNoteRequest);

        /// <summary>
        /// Synchronous; gets the entered and previous score, possible points, the symbol list and a
        /// score-exceed warning setting.
        /// </summary>
        ScoreValidationResponse ValidateScore(StudentScoreDetails studentScoreDetails, string enteredScore,
             string previousScore, decimal possiblePoints, List<ScoreSymbol> gradeSymbolResponse, int scoreExceedWarnSetting);
    }
}
