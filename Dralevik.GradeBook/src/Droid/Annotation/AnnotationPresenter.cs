/*
 * Loads the preset note list for AnnotationListFragment and reports back through IAnnotationView.
 * AnnotationListInformation must run first because it stores the activity used for the
 * unauthorized alert. A response counts as a success only when its Annotations list is present and
 * ErrorMessage is null; every other outcome goes to the view's error callback.
 */
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Factory;
using System;

namespace Dralevik.GradeBook.Droid.Annotation
{
    class AnnotationPresenter : IAnnotationPresenter
    {
        private IAnnotationView iView;
        /// <summary>
        /// Set by AnnotationListInformation and read only when the service raises
        /// CustomServiceException.
        /// </summary>
        Android.App.Activity activity;

        public AnnotationPresenter(IAnnotationView view)
        {
            iView = view;
        }

        public void ErrorToLoadGradeBooks(string errorMessage)
        {
            iView.OnErrorLoadingAllGradeBooks(errorMessage);
        }

        public void AnnotationListInformation(Android.App.Activity _activity, Android.Content.Context context)
        {
            activity = _activity;
            this.AnnotationData(context);
        }

        /// <summary>
        /// Async void, so the caller returns at once and the result reaches the view only through
        /// the callbacks below.
        /// </summary>
        async void AnnotationData(Android.Content.Context context)
        {
            try
            {
                var scoreFac = ScoreFactory.GetInstance;
                var scoreService = scoreFac.CreateScoreInstance(ScoreTypeEnum.Percentage);
                var response = await scoreService.GBQuickNoteServicesList();

                if (response?.Annotations != null && response.ErrorMessage == null)
                {
                    iView.ShowAnnotationData(response);
                }
                else
                {
                    // Reaches the view with a null message when there is no response, or
                    // Annotations is null and ErrorMessage is null.
                    iView.OnErrorLoadingAllGradeBooks(response?.ErrorMessage);
                }
            }
            catch (CustomServiceException CustomEx)
            {
                // An authorization failure shows its own alert and calls no view callback, so the
                // list screen's spinner is not hidden by this path.
                UIHelper.UnauthorizedAlertShow(activity, CustomEx.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
                // Other exceptions are logged and then passed to the view as an error message.
                iView.OnErrorLoadingAllGradeBooks(ex.Message);
            }
        }
    }
}
