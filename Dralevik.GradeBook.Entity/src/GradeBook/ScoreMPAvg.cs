namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// ScoreMPAvgSP Values
    /// </summary>
   public class ScoreMPAvg
   {
       /// <summary>
       /// Gets or sets the AssignmentID
       /// </summary>
        public int AssignmentID { get; set; }

        /// <summary>
        /// Each row combines a student's score in one column with that student's marking period
        /// average and grade.
        /// </summary>
        public string ShortName { get; set; }

        public int MarkingPeriodID { get; set; }

       /// <summary>
       /// Gets or sets the CharacterName25
       /// </summary>
        public string CharName25 { get; set; }
        /// <summary>
        /// Gets or sets the StudentName
        /// </summary>
        public string StudentName { get; set; }
        /// <summary>
        /// Gets or sets the StudentID
        /// </summary>
        public int StudentID { get; set; }
        /// <summary>
        /// Gets or sets the GradeSymbol
        /// </summary>
        public string SymbolName { get; set; }
        /// <summary>
        /// Gets or sets the SymbolCode
        /// </summary>
        public string SymbolCode { get; set; }
        /// <summary>
        /// Gets or sets the SValue
        /// </summary>
        public string SValue { get; set; }

        /// <summary>
        /// Gets or sets the SymbolID
        /// </summary>
        public int? SymbolID { get; set; }
        /// <summary>
        /// Gets or sets the AssignmentGrade
        /// </summary>
        public decimal? AssignmentGradeValue { get; set; }
        /// <summary>
        /// Gets or sets the NoteID
        /// </summary>
        public int?  NoteID { get; set; }
        /// <summary>
        /// Gets or sets the Code
        /// </summary>
        public string DetachedCode { get; set; }
        /// <summary>
        /// Gets or sets the Note
        /// </summary>
        public string DetachedNote { get; set; }
        /// <summary>
        /// Gets or sets the AutoAverage
        /// </summary>
        public decimal? AutoAverage { get; set; }
        /// <summary>
        /// Gets or sets the AutoGrade
        /// </summary>
        public string AutoGrade { get; set; }
        /// <summary>
        /// Gets or sets the ManualGrade
        /// </summary>
        public string ManualGrade { get; set; }
        /// <summary>
        /// Represents sp query result
        /// </summary>
        public bool Overrided { get; set; }
        /// <summary>
        /// Represents sp query result
        /// </summary>
        public string Grade { get; set; }
        /// <summary>
        /// Represents sp query result
        /// </summary>
        public string DeleteStatus { get; set; }

        /// <summary>
        /// Represents sp query result
        /// </summary>
        public int SectionID { get; set; }
        /// <summary>
        /// Photo bytes as returned with the row; may be null.
        /// </summary>
        public byte[] Photo { get; set; }
    }
}
