/*
 * Reports which password rules a candidate passed: lower case, upper case, a digit and minimum
 * length.
 */
namespace Dralevik.GradeBook.Entity.LocalEntity
{
    public class ChangePswValidationResponse
    {
        public bool HasLowerCase { get; set; }
        public bool HasUpperCase { get; set; }
        public bool HasNumericValue { get; set; }
        public bool HasMinimumCharacter { get; set; }
    }
}
