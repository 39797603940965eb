/*
 * Carries one student's marking-period grade override for a section: the Overridded flag, the
 * manual grade as text, and remarks.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// OverrideMPGrade Request
    /// </summary>
    public class OverrideMPGradeRequest
    {
        public int SectionID { get; set; }
        public int MarkingPeriodID  { get; set; }       
        public int StaffID { get; set; }
        public int StudentID { get; set; }
        public bool Overridded { get; set; }
        public string ManualGrade { get; set; }
        public string Remarks { get; set; }
    }
}
