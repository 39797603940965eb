namespace Dralevik.GradeBook.Entity.GradeBook
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// All columns of a section for one marking period, with per-column statistics and per-student
    /// averages and grades.
    /// </summary>
    public class AllColumnDetailsResponse
    {
        public List<Gbheaders> GBheaders { get; set;}
        public List<ColumnStatistics> ColumnStatistics { get; set; }
        public ColumnSpecification DefaultColumnSettings { get; set; }
        public List<StudentAverageAndGradeModel> StudentAvgGradeDetails { get; set; }
        public bool IncludeWithdrawn { get; set; }
        public string WithdrawnColorCode { get; set; }
        public int  WithdrawnStudentsCount { get; set; }
        public bool MPLockStatus { get; set; }
        public string MarkingperiodStatus { get; set; }
        /// <summary>
        /// Nullable dates, so a marking period that has not been submitted or received can be left
        /// null.
        /// </summary>
        public DateTime? MPSubmittedDate { get; set; }
        public DateTime? MPReceivedDate { get; set; }
        public int IntMPStatus { get; set; }
        public string SectionType { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// StudentAverageAndGradeModel
    /// </summary>
    public class StudentAverageAndGradeModel
    {
        /// <summary>
        /// Initializes a new instance of the StudentAverageAndGradeModel class.
        /// </summary>
        public StudentAverageAndGradeModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StudentAverageAndGradeModel class.
        /// </summary>
        /// <param name="studentAverageAndGradeModel">Datatype of StudentAverageAndGradeModel</param>
        public StudentAverageAndGradeModel(StudentAverageAndGradeModel studentAverageAndGradeModel)
        {
            // Copy constructor; every property is copied. Photo is an array, so the copy shares
            // the same byte array as the source.
            this.StudentID = studentAverageAndGradeModel.StudentID;
            this.Overrided = studentAverageAndGradeModel.Overrided;
            this.AutoAverage = studentAverageAndGradeModel.AutoAverage;
            this.Grade = studentAverageAndGradeModel.Grade;
            this.MarkingPeriodID = studentAverageAndGradeModel.MarkingPeriodID;
            this.CharName25 = studentAverageAndGradeModel.CharName25;
            this.MarkingperiodType = studentAverageAndGradeModel.MarkingperiodType;
            this.AutoGrade = studentAverageAndGradeModel.AutoGrade;
            this.ManualGrade = studentAverageAndGradeModel.ManualGrade;
            this.DeleteStatus = studentAverageAndGradeModel.DeleteStatus;

            this.StudentName = studentAverageAndGradeModel.StudentName;
            this.Photo = studentAverageAndGradeModel.Photo;
            this.LastName = studentAverageAndGradeModel.LastName;
            this.FirstName = studentAverageAndGradeModel.FirstName;
        }

        /// <summary>
        /// Gets or sets the student ID
        /// </summary>
        public int StudentID { get; set; }

        /// <summary>
        /// Gets or sets the Overrided flag
        /// </summary>
        public bool Overrided { get; set; }

        /// <summary>
        /// Gets or sets the AutoAverage
        /// </summary>
        public decimal? AutoAverage { get; set; }

        /// <summary>
        /// Gets or sets the Grade
        /// </summary>
        public string Grade { get; set; }

        /// <summary>
        /// Gets or sets the MarkingPeriodID
        /// </summary>
        public int MarkingPeriodID { get; set; }

        /// <summary>
        /// Gets or sets the CharName25
        /// </summary>
        public string CharName25 { get; set; }

        /// <summary>
        /// Gets or sets the MarkingperiodType
        /// </summary>
        public string MarkingperiodType { get; set; }

        /// <summary>
        /// Gets or sets the AutoGrade
        /// </summary>
        public string AutoGrade { get; set; }

        /// <summary>
        /// Gets or sets the ManualGrade
        /// </summary>
        public string ManualGrade { get; set; }

        /// <summary>
        /// Gets or sets the Deletestatus 
        /// </summary>
        public string DeleteStatus { get; set; }

        /// <summary>
        /// Gets or sets the StudentName
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// Gets or sets the Photo
        /// </summary>
        public byte[] Photo { get; set; }

        /// <summary>
        /// Gets or sets the LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the FirstName
        /// </summary>
        public string FirstName { get; set; }
    }

    /// <summary>
    /// Column header for the all-columns view. Weights and points are double here but decimal in
    /// HeaderDetail.
    /// </summary>
    public class Gbheaders
    {
        public int AssignmentID { get; set; }
        public string ShortName { get; set; }
        public string AssignmentDescription { get; set; }
        public int MarkingPeriodID { get; set; }
        public string CharName25 { get; set; }        

        public int AssignmentCategoryID { get; set; }
        public double CategoryWeight { get; set; }
        public string AssignmentCategory { get; set; }
        public string StringAssignmentDate { get; set; }
        public DateTime AssignmentDate { get; set; }


        public double AssignmentWeight { get; set; }
        public double PossiblePoints { get; set; }
        public bool PublicAssignment { get; set; }
        public bool ColumnLock { get; set; }
        public string ColorCode { get; set; }
        /// <summary>
        /// CountInAverage sets whether this column takes part in the student average.
        /// </summary>
        public bool CountInAverage { get; set; }
    }

    /// <summary>
    /// ColumnStatistics
    /// </summary>
    public class ColumnStatistics
    {
        /// <summary>
        /// Statistics for one column, keyed by AssignmentID. Each value is nullable, so a column
        /// without enough scores can carry no value.
        /// </summary>
        public int AssignmentID { get; set; }
        public double? Mean { get; set; }
        public double? Median { get; set; }
        public int StudentCount { get; set; }
        public double? Range { get; set; }
        public double? StandardDeviation { get; set; }
        public double? Variance { get; set; }
        public double? InterQuartile { get; set; }
        public double? HighScore { get; set; }
        public double? LowScore { get; set; }
        public double? TopQuartile { get; set; }
        public double? BottomQuartile { get; set; }       
    }
}
