/*
 * Holds one student's marking-period average and grade: a nullable automatic average, automatic
 * and manual grades, an override flag, the resulting grade, and an error text.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    public class StudentAverageAndGrade
    {
        public int StudentID { get; set; }
        public bool Overrided { get; set; }
        public decimal? AutoAverage { get; set; }
        public string Grade { get; set; }
        public int MarkingPeriodID { get; set; }
        public string CharName25 { get; set; }
        public string MarkingperiodType { get; set; }
        public string AutoGrade { get; set; }
        public string ManualGrade { get; set; }
        public string ErrorMessage { get; set; }
    }
}
