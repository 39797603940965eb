namespace Dralevik.GradeBook.Entity.Score
{
    /// <summary>
    /// Student Score Details
    /// </summary>
    public class StudentScoreDetails
    {
        /// <summary>
        /// Student ID
        /// </summary>
        public int StudentID { get; set; }
        /// <summary>
        /// Prev Score
        /// </summary>
        public string PrevScore { get; set; }

        /// <summary>
        /// Student Score
        /// </summary>
        public string Score { get; set; }

        /// <summary>
        /// Score Remarks
        /// </summary>
        public string ScoreRemarks { get; set; }

        /// <summary>
        /// Symbol Id
        /// </summary>
        public int? SymbolID { get; set; }

        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; }
    }

}
