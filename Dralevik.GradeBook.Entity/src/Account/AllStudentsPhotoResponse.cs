/*
 * Carries one student's photo as raw bytes, together with the student and section ids.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    public class AllStudentsPhotoResponse
    {
        public int StudentID { get; set; }
        public int SectionID { get; set; }
        public byte[] Photo { get; set; }
    }
}
