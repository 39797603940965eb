/*
 * Loads contact details for the students of one section, by section id.
 */
using Dralevik.GradeBook.Entity.Demographics;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.Contracts
{
    public interface IDemographics
    {
        Task<StudentContactDetailsResponse> StudentContactDetails(int sectionId);
    }
}
