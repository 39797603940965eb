namespace Dralevik.GradeBook.Entity.Demographics
{
    using System.Collections.Generic;

    /// <summary>
    /// One student with photo, contact fields, alert fields and one entry per relation.
    /// </summary>
    public class StudentContacts
    {
        public int StudentID { get; set; }
        public string StudentName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Photo image bytes; null when there is none.
        /// </summary>
        public byte[] Photo { get; set; }
        public bool IsAlertFieldPresent { get; set; }
        public List<AlertFieldDetails> AlertFieldDetails { get; set; }
        /// <summary>
        /// The student's own details (Relation containing "Student") and those of each relation.
        /// </summary>
        public List<RelationContactDetails> RelationContactDetails { get; set; }
    }
}
