using Dralevik.GradeBook.Entity.Demographics;
using System.Collections.Generic;

namespace Dralevik.GradeBook.Droid.Demographics
{
    interface IDemographicsView
    {
        void OnStudentImageClick(int studentId);
        void OnClickCall(string phoneNumber);
        void OnClickEmail(string emailID);
        void OnErrorLoadingAllGradeBooks();
        void ShowDemographics(StudentContactDetailsResponse response_demographics);
        /// <summary>
        /// position picks the student whose alert fields are listed; height, the list row height,
        /// sizes the popup.
        /// </summary>
        void CallAlert(List<StudentContacts> data, int position, int height);


    }
}
