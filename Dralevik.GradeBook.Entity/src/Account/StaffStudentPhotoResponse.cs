/*
 * Carries staff and student photos as raw bytes, plus a separate Base64String text field that
 * nothing here fills from either array.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    public class StaffStudentPhotoResponse
    {
        public int StudentID { get; set; }
        public int StaffID { get; set; }
        public byte[] StaffPhoto { get; set; }
        public byte[] StudentPhoto { get; set; }
        public string Base64String{ get; set; }
    }
}
