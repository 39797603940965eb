namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// Update Marking period request
    /// </summary>
    public class UpdateMarkingPeriodRequest
    {
        /// <summary>
        /// A generic code and value pair sent to update a preference.
        /// </summary>
        public string PreferenceCode { get; set; }
        public string PreferenceValue { get; set; }
    }
}
