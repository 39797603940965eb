namespace Dralevik.GradeBook.Entity.Score
{
    using System.Collections.Generic;

    /// <summary>
    /// Save Student Score Request
    /// </summary>
    public class StudentsAssignmentScoreRequest
    {
        /// <summary>
        /// Section ID
        /// </summary>
        public int SectionID { get; set; }
        /// <summary>
        /// Assignment ID
        /// </summary>
        public int AssignmentID { get; set; }
        /// <summary>
        /// Score Entries
        /// </summary>
        public List<StudentScoreDetails> StudentsScoreEntries { get; set; }
    }
}
