namespace Dralevik.GradeBook.Entity.GradeBook
{
   /// <summary>
   /// DeleteAssignmentModel
   /// </summary>
   public class DeleteAssignmentModelRequest
    {
        /// <summary>
        /// Section ID
        /// </summary>
        public int SectionID { get; set; }
        /// <summary>
        /// Assignment ID
        /// </summary>
        public int AssignmentId { get; set; }
        /// <summary>
        /// Created Date/modified date
        /// </summary>
        public string AssignmentDeletedDate { get; set; }
        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// GradebookAdminId
        /// </summary>
        public int? GBAdminID { get; set; }
    }
}
