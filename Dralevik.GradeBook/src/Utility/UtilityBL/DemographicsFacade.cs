/*
 * Passes a section id to the demographics service through a new DemographicsServiceProxy and
 * returns that section's student contact details as received.
 */
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.ServiceAccess;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Utility.UtilityBL
{
    public class DemographicsFacade : Dralevik.GradeBook.Utility.Contracts.IDemographics
    {
        public async Task<StudentContactDetailsResponse> StudentContactDetails(int sectionId)
        {
            DemographicsServiceProxy demographicsServiceProxy = new DemographicsServiceProxy();
            StudentContactDetailsResponse studentdetails = await demographicsServiceProxy.StudentContactDetails(sectionId);
            return studentdetails;
        }
    }
}
