namespace Dralevik.GradeBook.Entity.LocalEntity
{
    using Dralevik.GradeBook.Entity.Score;

    /// <summary>
    /// Score Validation Response
    /// </summary>
    public class ScoreValidationResponse
    {
        /// <summary>
        /// Student Score Details
        /// </summary>
        public StudentScoreDetails StudentScoreDetails{get; set;}
        /// <summary>
        /// Entered Score Status
        /// </summary>
        public int EnteredScoreStatus { get; set; }
        /// <summary>
        /// Validation Message
        /// </summary>
        public string ValidationMessage { get; set; }
    }
}
