/*
 * Holds one quick note row: its code and text, the creator and year, the deletion and global
 * flags, and extra row data such as RowNumber, ConcatNote and Counts.
 */
namespace Dralevik.GradeBook.Entity.Score
{
    public class QuickNoteList
    {
        public int RowNumber { get; set; }
        public int NoteID { get; set; }
        public string Code { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// A null CreatorID is allowed.
        /// </summary>
        public int? CreatorID { get; set; }
        public int YearID { get; set; }
        public bool DeleteStatus { get; set; }
        public bool GlobalQuickNote { get; set; }
        /// <summary>
        /// IsDeletable is an int, unlike the bool DeleteStatus.
        /// </summary>
        public int IsDeletable { get; set; }
        public string ConcatNote { get; set; }
        public int Counts { get; set; }
    }
}
