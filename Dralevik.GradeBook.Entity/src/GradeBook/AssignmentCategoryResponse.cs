namespace Dralevik.GradeBook.Entity.GradeBook
{
    using System.Collections.Generic;

    /// <summary>
    /// Assignment Category Response
    /// </summary>
    public class AssignmentCategoryResponse
    {
        /// <summary>
        /// Assignment Category
        /// </summary>
        public List<AssignmentCategoryApiModel> AssignmentCategory { get; set; }
        /// <summary>
        /// Column Setting
        /// </summary>
        public ColumnSpecification ColumnSettings { get; set; }
        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Column Specification
    /// </summary>
    public class ColumnSpecification
    {
        /// <summary>
        /// Gets or sets a value indicating whether column weight is considered in scores.
        /// </summary>
        public bool IsColumnWeightConsidered { get; set; } 
        /// <summary>
        /// Gets or sets a value indicating whether to count it into the average.
        /// </summary>
        public bool CountInAverage { get; set; }
        /// <summary>
        /// To display at all section.
        /// </summary>
        public bool SharedColumn { get; set; }
        /// <summary>
        /// Shared coumn checkbox disable or enable.
        /// </summary>
        public bool SharedColumnIsEnabled { get; set; }
        /// <summary>
        /// Count In Average checkbox disable or enable
        /// </summary>
        public bool CountInAverageIsEnabled { get; set; }
        /// <summary>
        /// Gets a value indicating whether teacher allowed to create own category type.
        /// </summary>
        public bool AllowToAddOwnCategories { get; set; }

        /// <summary>
        /// Gets or sets the error messages.
        /// </summary>
        public string ErrorMessage { get; set;}
    }


    /// <summary>
    /// AssignmentCategory
    /// </summary>
   public class AssignmentCategoryApiModel
    {
        /// <summary>
        /// Assignment Category ID
        /// </summary>
        public int CategoryID { get; set; }
        /// <summary>
        /// Assignment Category
        /// </summary>
        public string Category { get; set; }
    }
}
