/*
 * Attaches a note code and text to one student's assignment in a section. Noteid is nullable, so
 * the request may carry no note id.
 */
namespace Dralevik.GradeBook.Entity.Score
{
    /// <summary>
    /// Update QuickNote Request
    /// </summary>
    public class UpdateQuickNoteRequest
    {
        public int? Noteid { get; set; }
        public int SectionID { get; set; }
        public int AssignmentId { get; set; }
        public int StudentId { get; set; }
        public string Code { get; set; }
        public string Note { get; set; }
    }
}
