/*
 * Carries a password change request: the user name, the current and new passwords, and the staff,
 * school and year ids.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    public class PswChangeRequest
    {
        public string Username { get; set; }

        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }

        public int StaffId { get; set; }

        public int SchoolId { get; set; }

        public int YearId { get; set; }
    }
}
