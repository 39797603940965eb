/*
 * Carries the full set of editable fields for one assignment, plus IsColumnPropertyChanged to flag
 * that column properties were edited.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Update Assignment 
    /// </summary>
    public class UpdateAssignmentModelRequest
    {
        public int AssignmentId { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public int MarkingPeriodID { get; set; }
        public int AssignmentCategoryId { get; set; }
        /// <summary>
        /// Assignmentdate is a string, and no date format is enforced here.
        /// </summary>
        public string Assignmentdate { get; set; }
        public decimal ColumnWeight { get; set; }
        /// <summary>
        /// possiblePoints is a string while ColumnWeight is a decimal, so whoever reads this
        /// request must parse the points. An empty or non-numeric value is not rejected here.
        /// </summary>
        public string possiblePoints { get; set; }
        public bool PublicAssignment { get; set; }
        public bool CountInAverage { get; set; }
        public bool ColumnLock { get; set; }
        public int SectionID { get; set; }
        public bool AddToPortal { get; set; }
        public bool IsColumnPropertyChanged { get; set; }
    }
}
