/*
 * Handles marking-period actions for a main view: it saves a chosen marking period through the
 * gradebook facade and fetches the current one. Results go back only through IMainView callbacks,
 * never as return values. UpdateMP starts an async void save and returns before the server
 * answers. Each public method stores the activity it was given, and the catch blocks use it to
 * show alerts, so the activity passed last is the one they use.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid
{
    class MainPresenter : IMainPresenter
    {
        private Activity activity;
        private IMainView iView;
        public MainPresenter(IMainView view)
        {
            iView = view;
        }
        /// <summary>
        /// update the marking period
        /// </summary>
        /// <param name="_activity"></param>
        /// <param name="context"></param>
        /// <param name="markingperiodID"></param>
        public void UpdateMP(Activity _activity, Context context, string markingperiodID)
        {
            // Stored so the CustomServiceException handler in UpdateMarkingPeriod has an activity
            // to show its alert on.
            activity = _activity;
            List<UpdateMarkingPeriodRequest> updateMarkingPeriodRequest = new List<UpdateMarkingPeriodRequest>();
            UpdateMarkingPeriodRequest updateMP = new UpdateMarkingPeriodRequest();
            // The marking period is saved as a teacher setting under this preference code, sent as
            // a one-item list.
            updateMP.PreferenceCode = "STMP";
            updateMP.PreferenceValue = markingperiodID;
            updateMarkingPeriodRequest.Add(updateMP);
            UpdateMarkingPeriod(context, updateMarkingPeriodRequest);
        }

        /// <summary>
        /// use to update the marking period
        /// </summary>
        /// <param name="context"></param>
        /// <param name="updateMarkingPeriodRequest"></param>
        private async void UpdateMarkingPeriod(Context context, List<UpdateMarkingPeriodRequest> updateMarkingPeriodRequest)
        {
            ErrorMessageModel updateResponse = null;
            try
            {
                GradeBookFactory gradeBookFactory = GradeBookFactory.GetInstance;
                var gradeBookFacade = gradeBookFactory.CreateGradeBookInstance(GradeBookTypeEnum.GradeBookFacade);
                updateResponse = await gradeBookFacade.UpdateTeacherSettings(updateMarkingPeriodRequest);
                // A null ErrorMessage means success; a null response throws here and ends up in
                // the general catch, which tells the view as for a refusal.
                if (updateResponse.ErrorMessage == null)
                {
                    iView.SuccessfullyUpdatedMarkingPeriod();
                    // Sets a shared flag that marks gradebook data as changed after a successful
                    // save.
                    Util.Constants.isGBDataModified = true;
                }
                else
                {
                    iView.ErrorOnChangingMarkingPeriod(updateResponse);
                }

            }
            catch (CustomServiceException dbException)
            {
                // A service exception shows an alert but sends no callback to the view.
                UIHelper.UnauthorizedAlertShow(activity, dbException.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                // Any other failure reaches the view as an error model carrying the unreachable
                // message.
                iView.ErrorOnChangingMarkingPeriod(new ErrorMessageModel { ErrorMessage = Constants.UnreachableMessage });
            }
        }

        /// <summary>
        /// get current marking period
        /// </summary>
        /// <param name="_activity"></param>
        public void GetCurrentMarkingPeriod(Activity _activity)
        {
            try
            {
                 activity = _activity;
                GradeBookFactory gradeBookFactory = GradeBookFactory.GetInstance;
                var gradeBookFacade = gradeBookFactory.CreateGradeBookInstance(GradeBookTypeEnum.GradeBookFacade);           
                // The facade is asked twice; the second call supplies CharName25 for display.
                if (gradeBookFacade.GetCurrentMarkingPeriod()!=null)
                {
                    iView.ShowCurrentMarkingPeriod(gradeBookFacade.GetCurrentMarkingPeriod().CharName25);
                }
                else
                {
                    iView.ErrorFetchingCurrentMarkingPeriod();
                }
            }
            catch (CustomServiceException dbException)
            {
                UIHelper.UnauthorizedAlertShow(activity, dbException.Message);
            }
            catch (Exception ex)
            {
                // Only logged; the view gets no error callback for a general exception here.
                UIHelper.LogException(ex, activity);
            }
        }

    }
}
