namespace Dralevik.GradeBook.Entity.Score
{
    using System.Collections.Generic;
    /// <summary>
    /// QuickNote List Response
    /// </summary>
    public class QuickNoteListResponse
    {
        /// <summary>
        /// Quick Note 
        /// </summary>
        public List<QuickNoteList> Annotations { get; set; }
        /// <summary>
        /// Filled when the call fails; Annotations may then be null.
        /// </summary>
        public string ErrorMessage { get; set; }

    }
}
