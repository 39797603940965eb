namespace Dralevik.GradeBook.Entity.Demographics
{
    using System.Collections.Generic;

    /// <summary>
    /// Contact details of every student in a section.
    /// </summary>
    public class StudentContactDetailsResponse
    {
        public List<StudentContacts> StudentContacts { get; set; }
    }
}
