/*
 * Returns the assignment and section ids of a newly created assignment, or an error text.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// New Assignment Response
    /// </summary>
    public class NewAssignmentResponse
    {
        public NewAssignmentDetails NewAssignment { get; set; }
        public string ErrorMessage { get; set; }
    }
}
