namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Get Individual ColumnDetail Inputs
    /// </summary>
    public class IndividualColumnRequest
    {
        /// <summary>
        /// All four IDs identify a single column view.
        /// </summary>
        public int AssignmentId { get; set; }
        public int SectionID { get; set; }
        public int MarkingPeriodID { get; set; }
        public int StaffID { get; set; }
    }
}
