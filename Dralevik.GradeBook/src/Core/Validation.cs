using Dralevik.GradeBook.Entity.LocalEntity;
using System.Linq;

namespace Dralevik.GradeBook.Core
{
    /// <summary>
    /// Local password rules for the change-password screen.
    /// </summary>
    public class Validation
    {
        /// <summary>
        /// Shortest password the rules accept.
        /// </summary>
        private const int MinimumPasswordLength = 8;

        /// <summary>
        /// Checks each rule; a flag is true when its rule is NOT met, as the screen reads them
        /// (any true flag rejects the password and marks that hint).
        /// </summary>
        public ChangePswValidationResponse ValidatePsw(string psw)
        {
            return new ChangePswValidationResponse
            {
                HasLowerCase = !psw.Any(char.IsLower),
                HasUpperCase = !psw.Any(char.IsUpper),
                HasNumericValue = !psw.Any(char.IsDigit),
                HasMinimumCharacter = psw.Length < MinimumPasswordLength
            };
        }
    }
}
