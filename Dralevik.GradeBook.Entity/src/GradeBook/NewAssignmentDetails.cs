namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// New Assignment Details
    /// </summary>
    public class NewAssignmentDetails
    {
        /// <summary>
        /// AssignmentId
        /// </summary>
        public int AssignmentID { get; set; }
        /// <summary>
        /// SectionId
        /// </summary>
        public int SectionID { get; set; }
    }
}
