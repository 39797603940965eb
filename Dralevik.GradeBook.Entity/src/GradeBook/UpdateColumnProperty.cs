/*
 * Carries two column flags, public assignment and count in average, together with a message text.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Update Column 
    /// </summary>
    public class UpdateColumnProperty
    {
        public bool PublicAssignment { get; set; }
        public bool CountInAverage { get; set; }
        public string Message { get; set; }
    }
}
