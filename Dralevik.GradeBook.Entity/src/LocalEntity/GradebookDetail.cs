namespace Dralevik.GradeBook.Entity.LocalEntity
{
    /// <summary>
    /// Gradebook Details
    /// </summary>
    public class GradebookDetail
    {
        /// <summary>
        /// Section ID 
        /// </summary>
        public int SectionID { get; set; }
        /// <summary>
        /// Section Description
        /// </summary>
        public string SectionDescription { get; set; }
        /// <summary>
        /// Is Selected
        /// </summary>
        public bool IsSelected { get; set; }

    }
}
