namespace Dralevik.GradeBook.Entity.Demographics
{
    /// <summary>
    /// One alert field of a student, shown in the alert popup.
    /// </summary>
    public class AlertFieldDetails
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}
