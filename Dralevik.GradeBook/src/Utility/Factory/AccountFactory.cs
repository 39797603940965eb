using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.UtilityBL;

namespace Dralevik.GradeBook.Utility.Factory
{
    /// <summary>
    /// Singleton factory; the single instance is built once when the type is first used.
    /// </summary>
    public class AccountFactory
    {
        private AccountFactory()
        {
        }
        /// <summary>
        /// Returns the account instance
        /// </summary>
        public static AccountFactory GetInstance
        {
            get
            {
                return instance;
            }
        }
        private static readonly AccountFactory instance = new AccountFactory();

        /// <summary>
        /// Create & return account instance with corresponding account type
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns>IAccount</returns>
        public IAccount CreateAccountInstance(AccountTypeEnum accountType)
        {
            // The account type is ignored and an AccountFacade is always returned.
            return new AccountFacade();
        }
    }
}
