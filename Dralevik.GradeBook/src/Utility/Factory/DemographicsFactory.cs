using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.UtilityBL;

namespace Dralevik.GradeBook.Utility.Factory
{
    /// <summary>
    /// Singleton factory; the private constructor keeps GetInstance as the only way to reach it.
    /// </summary>
    public class DemographicsFactory
    {
        private DemographicsFactory()
        {
        }
        /// <summary>
        /// Returns the demographics instance
        /// </summary>
        public static DemographicsFactory GetInstance
        {
            get
            {
                return instance;
            }
        }
        private static readonly DemographicsFactory instance = new DemographicsFactory();

        /// <summary>
        /// Create & return demographics instance with corresponding demographics type
        /// </summary>
        /// <param name="demographicsType"></param>
        /// <returns>IDemographics</returns>
        public IDemographics CreateDemographicsInstance(DemographicsTypeEnum demographicsType)
        {
            // The demographics type is ignored and a DemographicsFacade is always returned.
            return new DemographicsFacade();
        }
    }
}
