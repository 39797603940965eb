namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// SectionSpecificationRequest
    /// </summary>
    public class SectionSpecificationRequest
    {
        /// <summary>
        /// Specification Code CourseNumEntryFormat or ShowGPA
        /// </summary>
        public string SpecificationCode { get; set; }
        /// <summary>
        /// Specification Value
        /// </summary>
        public string SpecificationValue { get; set; }
    }
}
