/*
 * Carries the header settings to change for one assignment: public visibility, counting in the
 * average, the column lock and a decimal column weight.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Gradebook Update Assignment Header 
    /// </summary>
    public class GBUpdateAssignmentHeaderModelRequest
    {
        public int AssignmentId { get; set; }
        public bool PublicAssignment { get; set; }
        public bool CountInAverage { get; set; }
        public bool ColumnLock { get; set; }
        public decimal ColumnWeight { get; set; }
    }
}
