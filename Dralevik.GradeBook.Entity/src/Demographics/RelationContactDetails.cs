namespace Dralevik.GradeBook.Entity.Demographics
{
    using System.Collections.Generic;

    /// <summary>
    /// One relation of a student (the student, a parent, a guardian...) with its fields.
    /// </summary>
    public class RelationContactDetails
    {
        public string Relation { get; set; }
        public bool PrimaryContact { get; set; }
        public List<StudentDemographicDetails> RelationsDemographicDetails { get; set; }
    }
}
