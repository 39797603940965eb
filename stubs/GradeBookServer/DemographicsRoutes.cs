// Stand-in for the school's gradebook service: the Demographics route (a section's students with
// their contacts, relations, demographic and alert fields).
using Dralevik.GradeBook.Entity.Demographics;

namespace GradeBookServer
{
    /// <summary>
    /// POST /api/Demographics/{method}.
    /// </summary>
    internal static class DemographicsRoutes
    {
        internal static void Map(WebApplication app, SchoolStore store)
        {
            app.Route<SectionBody>(store, "Demographics", "StudentContactDetails", (session, body) => StudentContactDetails(store, session, body.sectionId));
        }

        /// <summary>
        /// The section's students; each one's own demographics come first as relation "Student",
        /// then the contacts. Null for a section the staff member does not teach.
        /// </summary>
        private static StudentContactDetailsResponse StudentContactDetails(SchoolStore store, Session session, int sectionId)
        {
            Section section = store.SectionOf(session, sectionId);
            return section == null ? null : new StudentContactDetailsResponse
            {
                StudentContacts = store.Roster(section, section.IncludeWithdrawn).Select(x => x.Student).Select(x => new StudentContacts
                {
                    StudentID = x.StudentID, StudentName = x.LastName + ", " + x.FirstName, FirstName = x.FirstName, LastName = x.LastName, Phone = x.Phone, Email = x.Email,
                    Photo = x.Photo, IsAlertFieldPresent = x.AlertFields.Count > 0,
                    AlertFieldDetails = x.AlertFields.Select(y => new AlertFieldDetails { FieldName = y.FieldName, FieldValue = y.FieldValue }).ToList(),
                    RelationContactDetails = x.Relations.Prepend(new Relation { Name = "Student", Fields = x.Demographics }).Select(y => new RelationContactDetails
                    {
                        Relation = y.Name, PrimaryContact = y.PrimaryContact,
                        RelationsDemographicDetails = y.Fields.Select(z => new StudentDemographicDetails { FieldName = z.FieldName, FieldType = z.FieldType, FieldValue = z.FieldValue }).ToList()
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>Body of the call keyed by section.</summary>
        private class SectionBody
        {
            public int sectionId { get; set; }
        }
    }
}
