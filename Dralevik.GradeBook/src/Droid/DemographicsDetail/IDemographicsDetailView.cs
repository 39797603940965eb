/*
 * Callbacks for the demographics detail screen: call, email and a load error.
 */
namespace Dralevik.GradeBook.Droid.DemographicsDetail
{
    public interface IDemographicsDetailView
    {

        void OnErrorLoadingAllGradeBooks();
        void OnCallClick(string phoneNumber); void OnEmailClick(string emailID);

    }
}
