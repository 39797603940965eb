/*
 * Gives one shared factory that hands out gradebook facades behind the IGradeBook interface. The
 * instance is built once in a static readonly field and reached through GetInstance, since the
 * constructor is private.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.UtilityBL;

namespace Dralevik.GradeBook.Utility.Factory
{
    public class GradeBookFactory
    {
        private GradeBookFactory()
        {
        }
        /// <summary>
        /// Returns the GradeBook instance
        /// </summary>
        public static GradeBookFactory GetInstance
        {
            get
            {
                // Every caller gets the same factory object.
                return instance;
            }
        }
        private static readonly GradeBookFactory instance = new GradeBookFactory();

        /// <summary>
        /// Create & return GradeBook instance with corresponding GradeBook type
        /// </summary>
        /// <param name="gradeBookType"></param>
        /// <returns>IGradeBook</returns>
        public IGradeBook CreateGradeBookInstance(GradeBookTypeEnum gradeBookType)
        {
            // The gradeBookType argument is ignored; each call returns a new GradeBookFacade.
            return new GradeBookFacade();
        }
    }
}
