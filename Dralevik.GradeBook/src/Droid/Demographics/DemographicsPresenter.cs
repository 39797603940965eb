/*
 * Sits between the demographics view and the demographics service. DemographicsInformation records
 * the activity and starts an asynchronous load of a section's student contacts, then hands the
 * result or an error to the view. The click methods forward taps on photos, phone numbers, email
 * addresses and restricted rows straight to the view.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Utility.Factory;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Droid.Util;
using Android.Graphics;
using Dralevik.GradeBook.Entity.Attendance;
using System.Net.Http;
using Org.Json;
#endregion


namespace Dralevik.GradeBook.Droid.Demographics
{
    class DemographicsPresenter : IDemographicsPresenter
    {
        IDemographicsView iView;
        public StudentContactDetailsResponse demographicsResponse;
        /// <summary>
        /// Used only to show the unauthorized alert, so DemographicsInformation must set it before
        /// a load can fail with a CustomServiceException.
        /// </summary>
        Android.App.Activity activity;
       

        #region  DemographicsGradeBook
        public DemographicsPresenter(IDemographicsView view)
        {
            iView = view;
        }

        public void ErrorToLoadGradeBooks()
        {
            iView.OnErrorLoadingAllGradeBooks();
        }
        #endregion


        #region DemographicsData
        public void DemographicsInformation(Android.App.Activity _activity, Context context, int sectionID)
        {
            activity = _activity;
            DemographicsData(context, sectionID);
        }
        /// <summary>
        /// Declared async void, so the caller gets no task and every exception must be caught here.
        /// A rejected session shows an alert with the exception's message and does not call the
        /// view's error method.
        /// </summary>
        private async void DemographicsData(Context context, int sectionID)
        {
            StudentContactDetailsResponse demographicsResponse = null;
            try
            {
                DemographicsFactory demographicFactory = DemographicsFactory.GetInstance;
                // The factory picks the implementation for the Demographic type, and the call
                // below fetches the contacts of the given section.
                IDemographics demographicObject = demographicFactory.CreateDemographicsInstance(DemographicsTypeEnum.Demographic);

                demographicsResponse = await demographicObject.StudentContactDetails(sectionID);
                if (demographicsResponse != null)
                {
                    iView.ShowDemographics(demographicsResponse);
                }
                else
                {
                    // A null response is reported through the same error callback as a failed
                    // call.
                    iView.OnErrorLoadingAllGradeBooks();
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                iView.OnErrorLoadingAllGradeBooks();
            }
        }
        #endregion

        #region StudentImageClick
        public void OnStudentImageClick(int studentID)
        {
            iView.OnStudentImageClick(studentID);
        }
        #endregion

        #region CallNumber
        public void OnClickCall(String phoneNumber)
        {
            iView.OnClickCall(phoneNumber);
        }
        #endregion

        #region EmailClient
        public void OnClickEmail(String emailId)
        {
            iView.OnClickEmail(emailId);
        }
        #endregion

        #region RestrictionAlert
        /// <summary>
        /// Passes the rows, the tapped row's position and the row height straight to the view.
        /// </summary>
        public void OnAlertClick(List<StudentContacts> data, int position, int height)
        {
            iView.CallAlert(data, position, height);
        }
        #endregion

    }
}
