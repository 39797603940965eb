/*
 * Carries a staff id and an attendance date, with the date kept as a string.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// GradeBook Request
    /// </summary>
    public class AllGradebookRequest
    {
        public int StaffId { get; set; }
        public string AttendanceDate { get; set; }
    }
}
