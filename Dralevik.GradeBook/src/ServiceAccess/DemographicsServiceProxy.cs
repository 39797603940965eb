using Dralevik.GradeBook.Entity.Demographics;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Demographics calls of the gradebook service (route area "Demographics").
    /// </summary>
    public class DemographicsServiceProxy : ServiceProxyBase
    {
        public Task<StudentContactDetailsResponse> StudentContactDetails(int sectionId)
        {
            return PostAsync<StudentContactDetailsResponse>(new { sectionId });
        }
    }
}
