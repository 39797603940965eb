/*
 * Describes one gradebook assignment column as sent back to a client: its header details, its
 * statistics, per-student scores with marking-period grades, default column settings, and data for
 * showing withdrawn students. StaticValue and HeaderDetail use decimal for their numbers, while
 * Scores uses double for the same kinds of values, so moving data between them needs explicit
 * conversion. MpAvg keeps AutoAverage as a string, unlike the decimal? in ScoreMPAvg, so reading
 * it as a number means parsing it and handling null or empty text.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Individual Column Response
    /// </summary>
    public class IndividualColumnResponse
    {
        /// <summary>
        /// Statistics for the column. Each entry's AssignmentID ties it back to
        /// ScoreColumnDetails.AssignmentID.
        /// </summary>
        public List<StaticValue> StaticsValue { get; set; }
        public HeaderDetail ScoreColumnDetails { get; set; }
        public ColumnSpecification DefaultColumnSettings { get; set; }
        public List<ScoreMPAvg> ScoreWithMPGrades { get; set;}
        public bool IncludeWithdrawn { get; set; }
        public string WithdrawnColorCode { get; set; }
        public int WithdrawnStudentsCount { get; set; }
        public string ErrorMessage { get; set; }
        public bool MarkingPeriodLockStatus { get; set; }
        /// <summary>
        /// This is an int rather than a bool, and nothing here limits its range or gives meaning to
        /// particular values.
        /// </summary>
        public int scoreExceedMaxPossiblePointsWarn { get; set;}
        /// <summary>
        /// The decimal-place count is not range-checked here, so zero or a negative value passes
        /// through unchanged.
        /// </summary>
        public int NumberOfDecimalPlaces { get; set; }

        public string SectionType { get; set; }
    }

    /// <summary>
    /// StaticValue
    /// </summary>
    public class StaticValue
    {
        public int AssignmentID { get; set; }
        /// <summary>
        /// Each statistic is nullable, so a column with no numeric scores can report null instead
        /// of zero. StudentCount is not nullable and would then be 0.
        /// </summary>
        public decimal? Mean { get; set; }
        public decimal? Median { get; set; }
        public int StudentCount { get; set; }
        /// <summary>
        /// Range and InterQuartile are stored values and are not computed from HighScore, LowScore
        /// or the quartiles, so whoever fills them must keep them consistent. For example, a high
        /// of 95 and a low of 60 mean a range of 35.
        /// </summary>
        public decimal? Range { get; set; }
        public decimal? StandardDeviation { get; set; }
        public decimal? Variance { get; set; }
        public decimal? InterQuartile { get; set; }
        public decimal? HighScore { get; set; }
        public decimal? LowScore { get; set; }
        public decimal? TopQuartile { get; set; }
        public decimal? BottomQuartile { get; set; }
    }

    public class HeaderDetail
    {
        public int AssignmentID { get; set; }
        public string ShortName { get; set; }
        public string AssignmentDescription { get; set; }
        public int MarkingPeriodID { get; set; }
        public string CharName25 { get; set; }
        public string CharName5 { get; set; }
        public string CharName3 { get; set; }
        public int AssignmentCategoryID { get; set; }
        public decimal CategoryWeight { get; set; }
        public string AssignmentCategory { get; set; }
        public string ColorCode { get; set; }
        public string StringAssignmentDate { get; set; }
        /// <summary>
        /// StringAssignmentDate and AssignmentDate hold the same date in two forms, and nothing
        /// here keeps them in sync.
        /// </summary>
        public DateTime AssignmentDate { get; set; }
        /// <summary>
        /// AssignmentWeight and CategoryWeight are separate decimals, and no combined weight is
        /// derived from them here.
        /// </summary>
        public decimal AssignmentWeight { get; set; }
        public decimal PossiblePoints { get; set; }
        public bool PublicAssignment { get; set; }
        public bool ColumnLock { get; set; }
        public bool CountInAverage { get; set; }
        public bool HomeWorkLinkStatus { get; set; }
    }


    /// <summary>
    /// MPAVGIndividualColumn
    /// </summary>
    public class MpAvg
    {
         public int StudentID { get; set; }
         public  bool Overrided { get; set; }
         /// <summary>
         /// AutoAverage is text here, so "" and null both need handling before any numeric use.
         /// </summary>
         public string AutoAverage { get; set; }
         public string Grade { get; set; }
         public int MarkingPeriodID { get; set; }
         public string CharName25 { get; set; }
         public string MarkingperiodType { get; set; }
         public string AutoGrade { get; set; }
         public string ManualGrade { get; set; }
    }

    /// <summary>
    /// Scores of SP 
    /// </summary>
    public class Scores
    {
        /// <summary>
        /// Scores uses double for weights and averages, so a decimal value such as 0.1 may not
        /// round-trip exactly when copied from the decimal types.
        /// </summary>
        public int StudentID { get; set; }
        public string StudentName { get; set; }
        public int AssignmentCategoryID { get; set; }
        public string AssignmentCategory { get; set; }
        public double CategoryWeight { get; set; }
        public int SectionID { get; set; }
        public int AssignmentID { get; set; }
        public int MarkingPeriodID { get; set; }
        public string CharName25 { get; set; }
        /// <summary>
        /// AssignmentGrade is a string, which lets it hold either a number or a symbol.
        /// </summary>
        public string AssignmentGrade { get; set; }
        public int SymbolID { get; set; }
        public string SymbolName { get; set; }

        public string SymbolCode { get; set; }
        public string Shortcut { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// NoteID is a string here, but it is int? in ScoreMPAvg and int in QuickNoteList, so
        /// matching notes across these types needs parsing.
        /// </summary>
        public string NoteID { get; set; }
        public string Code { get; set; }
        public double AssignmentAverage { get; set; }
        public bool GradeOverrided { get; set; }
        public double AutoAverage { get; set; }
        public string Grade { get; set; }
        public string Note { get; set; }
    }

}
