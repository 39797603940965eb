/*
 * Returns per-student averages and grades for a marking period, along with the master list of
 * grade symbols, the marking-period status as text and as an int, the submitted and received
 * dates, the lock state, data for showing withdrawn students, the student sort order and an error
 * text.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
using System;
using System.Collections.Generic;
    public class StudentAveragesAndGradesResponse
    {
        public List<StudentAverageAndGradeModel> StudentAvgGradeDetails { get; set; }
        public List<APGradeSymbols> MasterGradeSymbols { get; set; }
        public string MarkingperiodStatus { get; set; }
        public int IntMPStatus { get; set; }
        public DateTime? MPSubmittedDate { get; set; }
        public DateTime? MPReceivedDate { get; set; }
        public bool MarkingperiodLockStatus { get; set; }
        public string WithdrawnColorCode { get; set; }
        public int WithdrawnStudentsCount { get; set; }
        public string SortStudentBy { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class APGradeSymbols
    {
        public int GradeTableID { get; set; }
        public string GradeSymbol { get; set; }
        public int APGradeTableID { get; set; }
        /// <summary>
        /// QualityPoint is nullable, so a symbol can exist without any point value.
        /// </summary>
        public decimal? QualityPoint { get; set; }
        public bool IsNumberGrade { get; set; }
    }
}
