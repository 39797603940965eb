using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevik.GradeBook.Core
{
    /// <summary>
    /// Local check of a score typed for a student.
    /// </summary>
    public class ScoreBL
    {
        private const string ExceedsPossiblePointsMessage = "Entered score exceeds the Possible Points. Do you want to keep the score?";
        private const string InvalidScoreMessage = "Please enter a valid score between 0 to 1000, or a predefined score symbol.";

        /// <summary>
        /// A number from 0 to 1000, or a symbol's code, name or shortcut (any case), is taken:
        /// status 0, or 1 (warning) for a number over possiblePoints unless
        /// scoreExceedWarnSetting is 0. Anything else is status 2 with no score details.
        /// </summary>
        public ScoreValidationResponse ValidateScore(StudentScoreDetails studentScoreDetails, string enteredScore, string previousScore,
            decimal possiblePoints, List<ScoreSymbol> gradeSymbolResponse, int scoreExceedWarnSetting)
        {
            string text = enteredScore.Trim();
            var response = new ScoreValidationResponse { StudentScoreDetails = studentScoreDetails };
            studentScoreDetails.PrevScore = previousScore;
            if (decimal.TryParse(text, out decimal score) && score >= 0 && score <= 1000)
            {
                studentScoreDetails.Score = text;
                if (score > possiblePoints && scoreExceedWarnSetting != 0)
                {
                    response.EnteredScoreStatus = 1;
                    response.ValidationMessage = ExceedsPossiblePointsMessage;
                }
                return response;
            }
            ScoreSymbol symbol = gradeSymbolResponse?.FirstOrDefault(x => string.Equals(x.SymbolCode, text, StringComparison.OrdinalIgnoreCase)
                || string.Equals(x.SymbolName, text, StringComparison.OrdinalIgnoreCase)
                || string.Equals(x.Shortcut, text, StringComparison.OrdinalIgnoreCase));
            if (symbol != null)
            {
                studentScoreDetails.Symbol = symbol.SymbolCode;
                studentScoreDetails.SymbolID = symbol.SymbolID;
                return response;
            }
            response.StudentScoreDetails = null;
            response.EnteredScoreStatus = 2;
            response.ValidationMessage = InvalidScoreMessage;
            return response;
        }
    }
}
