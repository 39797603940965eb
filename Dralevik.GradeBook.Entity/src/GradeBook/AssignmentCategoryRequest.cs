namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Assignment Category Request
    /// </summary>
    public class AssignmentCategoryRequest
    {
        /// <summary>
        /// Section and staff used to look up categories.
        /// </summary>
        public int SectionID { get; set; }
        public int StaffId { get; set; }
    }
}
