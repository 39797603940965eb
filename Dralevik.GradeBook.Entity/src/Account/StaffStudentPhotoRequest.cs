/*
 * Carries the staff and student ids for a photo lookup.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    public class StaffStudentPhotoRequest
    {
        public int staffID { get; set; }
       
            public int studentId { get; set; }
    }
}
