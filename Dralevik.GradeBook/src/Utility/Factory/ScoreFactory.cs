using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.UtilityBL;

namespace Dralevik.GradeBook.Utility.Factory
{
    /// <summary>
    /// Singleton factory; the private constructor keeps GetInstance as the only way to reach it.
    /// </summary>
    public class ScoreFactory
    {
        private ScoreFactory()
        {
        }
        /// <summary>
        /// Returns the score instance
        /// </summary>
        public static ScoreFactory GetInstance
        {
            get
            {
                return instance;
            }
        }
        private static readonly ScoreFactory instance = new ScoreFactory();

        /// <summary>
        /// Create & return score instance with corresponding score type
        /// </summary>
        /// <param name="scoreType"></param>
        /// <returns>IScore</returns>
        public IScore CreateScoreInstance(ScoreTypeEnum scoreType)
        {
            // The score type is ignored; each call returns a new ScoreFacade that creates its own
            // GradeBookDBBL.
            return new ScoreFacade();
        }
    }
}
