namespace Dralevik.GradeBook.Entity.Attendance
{
    /// <summary>
    /// Class absent and tardy totals after one student's code was saved.
    /// </summary>
    public class SubmitAttendanceCodeResponse
    {
        public int absentTotalCount { get; set; }
        public int tardyTotalCount { get; set; }
    }
}
