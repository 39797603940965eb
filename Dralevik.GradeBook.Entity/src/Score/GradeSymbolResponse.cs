using System.Collections.Generic;

namespace Dralevik.GradeBook.Entity.Score
{
    /// <summary>
    /// Score Symbol Response
    /// </summary>
    public  class GradeSymbolResponse
    {
        /// <summary>
        /// List of all Grade Symbol
        /// </summary>
        public  List<ScoreSymbol> AddScoreSymbols { get; set; }
        /// <summary>
        /// Error Message
        /// </summary>
        public  string ErrorMessage { get; set; }
    }
}
