namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// AssignmentModel Request
    /// </summary>
    public class AssignmentModelRequest
    {
        /// <summary>
        /// Section ID
        /// </summary>
        public int sectionId { get; set; }
        /// <summary>
        /// Assignment Category Name
        /// </summary>
        public string assignmentCategory { get; set;}
        /// <summary>
        /// Short Name
        /// </summary>
        public string shortName { get; set; }
        /// <summary>
        /// Assignment Description
        /// </summary>
        public string assignmentDescription { get; set; }
        /// <summary>
        /// Assignment Category ID
        /// </summary>
        public int assignmentCategoryID { get; set; }
        /// <summary>
        /// Marking Period ID
        /// </summary>
        public int markingPeriodId { get; set; }
        /// <summary>
        /// Possible Points
        /// </summary>
        public decimal possiblePoints { get; set; }
        /// <summary>
        /// Column Weight
        /// </summary>
        public decimal columnWeight { get; set; }
        /// <summary>
        /// Add to All Section
        /// </summary>
        public bool isToAllSectionsOfCurrentCourse { get; set; }
        /// <summary>
        /// To All Section
        /// </summary>
        public bool toAllSection { get; set; }
        /// <summary>
        /// Lock Column
        /// </summary>
        public bool lockColumn { get; set; }
        /// <summary>
        /// Count In Average
        /// </summary>
        public bool countInAverage { get; set; }
        /// <summary>
        /// Public Assignment
        /// </summary>
        public bool publicAssignment { get; set; }
        /// <summary>
        /// Add to Portal
        /// </summary>
        public bool addToPortal { get; set; }
        /// <summary>
        /// Assignment Date
        /// </summary>
        public string assignmentDate { get; set; }
        /// <summary>
        /// Created Date
        /// </summary>
        public string createdDate { get; set; }
        /// <summary>
        /// Remarks
        /// </summary>
        public string remarks { get; set; }
        /// <summary>
        /// UserName
        /// </summary>
        public string userName { get; set; }
    }
} 
