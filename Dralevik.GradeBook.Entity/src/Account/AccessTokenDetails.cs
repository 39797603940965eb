/*
 * Holds sign-in data as plain properties with no logic. UserCredential carries the user name and
 * password sent in. AccessTokenDetails carries back the token, the times it was issued and
 * expires, the staff, school and year ids, the staff name and an error text.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    using System;
    /// <summary>
    /// Access-Token details
    /// </summary>
    public class AccessTokenDetails
    {
        public int StaffId { get; set; }
        public string AuthToken { get; set; }
        public DateTime Issued { get; set; }
        public DateTime Expires { get; set; }
        public int SchoolId { get; set; }
        public int YearId { get; set; }
        public string FirstName { get; set; }

        public string LastName { get; set; }
        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// UserCredential
    /// </summary>
    public class UserCredential
    {
        public string UserName { get; set; }
        public string Psw { get; set; }
    }
}
