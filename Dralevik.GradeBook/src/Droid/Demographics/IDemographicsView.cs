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
        /// value and height are used to size and place the contact list alert.
        /// </summary>
        void CallAlert(List<StudentContacts> data, int value, int height);


    }
}
