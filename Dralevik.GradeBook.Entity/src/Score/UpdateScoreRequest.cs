/*
 * Carries a single score change for one student and assignment in a section, with the previous and
 * new score, remarks, an optional grade symbol and the acting user.
 */
namespace Dralevik.GradeBook.Entity.Score
{
    /// <summary>
    /// Update Student Score Request
    /// </summary>
    public class UpdateScoreRequest
    {
        /// <summary>
        /// Gradebook admin Id
        /// </summary>
        public int? GBAdminID { get; set; }
        public  int StaffId { get; set; }
        public int MarkingPeriodID { get; set; }
        public string UserName { get; set; }
        public string PrevScore { get; set; }
        public string ScoreRemarks { get; set; }
        /// <summary>
        /// ActualScore and Score are both strings, and nothing here defines how they differ or
        /// keeps them consistent.
        /// </summary>
        public string ActualScore { get; set; }
        public string Score { get; set; }
        public int StudentId { get; set; }
        public int AssignmentId { get; set; }
        public int SectionID { get; set; }
        public string Symbol { get; set; }
        public int? SymbolId { get; set; }
    }
}
