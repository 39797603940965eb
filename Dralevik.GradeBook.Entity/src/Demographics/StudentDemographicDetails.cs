namespace Dralevik.GradeBook.Entity.Demographics
{
    /// <summary>
    /// One named field of a relation; FieldType "Phone" or "Email" makes the value dialable or
    /// mailable.
    /// </summary>
    public class StudentDemographicDetails
    {
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public string FieldValue { get; set; }
    }
}
