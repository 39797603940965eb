using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.Score
{
    /// <summary>
    /// Presenter of one student's score page: checks and saves the score and the annotation of
    /// the student shown in ScoreViewPagerFragment, and reports back through IScoreView.
    /// </summary>
    class ScorePresenter : IScorePresenter
    {
        private IScoreView iView;
        Activity activity;

        public ScorePresenter(IScoreView view)
        {
            iView = view;
        }

        /// <summary>
        /// The activity is kept for the alerts of the later calls.
        /// </summary>
        public async void GetGBScoreGradeList(Activity _activity, Context context)
        {
            activity = _activity;
            try
            {
                GradeSymbolResponse response = await ScoreFactory.GetInstance.CreateScoreInstance(ScoreTypeEnum.Grading).GetGBScoreSymbolList();
                if (response != null && response.ErrorMessage == null)
                {
                    iView.UpdateGradeList(response);
                }
                else
                {
                    iView.OnErrorGettingGradeList();
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Checks the typed score against the column's possible points and warning setting and the
        /// symbols. An accepted score or symbol is filled into the request, with the shown score as
        /// the previous one.
        /// </summary>
        public void EditScoreValidation(UpdateScoreRequest request, string score, decimal possiblePoints, GradeSymbolResponse gradeList)
        {
            try
            {
                ScoreMPAvg row = ShownRow();
                IScore scoreFacade = ScoreFactory.GetInstance.CreateScoreInstance(ScoreTypeEnum.Grading);
                ScoreValidationResponse response = scoreFacade.ValidateScore(new StudentScoreDetails { StudentID = request.StudentId }, score,
                    string.IsNullOrEmpty(row.ManualGrade) ? row.SymbolCode : row.ManualGrade, possiblePoints, gradeList?.AddScoreSymbols,
                    ScoreViewPagerFragment.mAdapter.Response.scoreExceedMaxPossiblePointsWarn);
                StudentScoreDetails details = response.StudentScoreDetails;
                if (details != null)
                {
                    request.PrevScore = details.PrevScore;
                    request.Score = details.Score;
                    request.ActualScore = details.Score;
                    request.Symbol = details.Symbol;
                    request.SymbolId = details.SymbolID;
                }
                iView.ScoreValidationResponse(response);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, activity);
            }
        }

        /// <summary>
        /// Saves the request's score or symbol; symbolCode goes back to the view with the outcome.
        /// </summary>
        public async void UpdateScore(Context context, UpdateScoreRequest request, string symbolCode)
        {
            try
            {
                IScore scoreFacade = ScoreFactory.GetInstance.CreateScoreInstance(ScoreTypeEnum.DataService);
                ErrorMessageModel result = await scoreFacade.BatchStudentScoreUpdate(new StudentsAssignmentScoreRequest
                {
                    SectionID = request.SectionID,
                    AssignmentID = request.AssignmentId,
                    StudentsScoreEntries = new List<StudentScoreDetails>
                    {
                        new StudentScoreDetails
                        {
                            StudentID = request.StudentId,
                            PrevScore = request.PrevScore,
                            Score = request.Score,
                            ScoreRemarks = "Android Phone",
                            SymbolID = request.SymbolId,
                            Symbol = request.Symbol
                        }
                    }
                });
                bool updated = result != null && result.ErrorMessage == null;
                if (updated)
                {
                    Constants.isColumnDataModified = true;
                    ColumnDetail.ColumnDetailFragment.countInAverageClick = true;
                }
                iView.UpdateFinalScore(updated, symbolCode);
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// The view opens the annotation list to pick from.
        /// </summary>
        public void GetAnnotationList()
        {
            iView.OnAnnotationSelect();
        }

        public void UpdateAnnotation(string code, int noteId, string note)
        {
            SaveAnnotation(noteId, code, note, () => iView.UpdateAnnotation(code, noteId, note));
        }

        /// <summary>
        /// Asks for the free-form note in a dialog titled with the student's name, prefilled with
        /// the present one; a note that is not blank is saved with the code ">>".
        /// </summary>
        public void UpdateFreeFormAnnotation(string studentName, string freeFormAnnotation, Context context)
        {
            EditText noteText = new EditText(context) { Text = freeFormAnnotation };
            AlertDialog alert = new AlertDialog.Builder(context, Resource.Style.AlertDialogTheme).Create();
            alert.SetTitle(studentName);
            alert.SetView(noteText);
            alert.SetButton(context.GetString(Resource.String.Ok), (c, ev) =>
            {
                string note = noteText.Text;
                if (!string.IsNullOrWhiteSpace(note))
                {
                    SaveAnnotation(null, ">>", note, () => iView.UpdateFreeFormAnnotation(note));
                }
            });
            alert.SetButton2(context.GetString(Resource.String.Cancel), (c, ev) => alert.Dismiss());
            alert.Show();
        }

        public void RemoveAnnotation(Activity context, string annotation)
        {
            SaveAnnotation(0, null, null, () => iView.RemoveAnnotation(context, annotation));
        }

        public void UpdateListWithSpecialScore(string specialScore)
        {
            iView.UpdateSpecialScoresToList(specialScore);
        }

        /// <summary>
        /// The row of the student whose page is shown.
        /// </summary>
        private static ScoreMPAvg ShownRow()
        {
            return ScoreViewPagerFragment.mAdapter.Response.ScoreWithMPGrades[ScoreViewPagerFragment.mViewPager.CurrentItem];
        }

        /// <summary>
        /// Saves the shown student's annotation; a null code and note remove it. The view is told
        /// only once the service accepts, and the column reloads when shown again.
        /// </summary>
        private async void SaveAnnotation(int? noteId, string code, string note, Action onSaved)
        {
            try
            {
                ScoreMPAvg row = ShownRow();
                IScore scoreFacade = ScoreFactory.GetInstance.CreateScoreInstance(ScoreTypeEnum.Grading);
                bool saved = await scoreFacade.UpdateQuickNote(new UpdateQuickNoteRequest
                {
                    AssignmentId = row.AssignmentID,
                    SectionID = row.SectionID,
                    StudentId = row.StudentID,
                    Noteid = noteId,
                    Code = code,
                    Note = note
                });
                if (saved)
                {
                    ColumnDetail.ColumnDetailFragment.countInAverageClick = true;
                    onSaved();
                }
                else
                {
                    UIHelper.Alert(activity, activity.GetString(Resource.String.DraleVikAlert), activity.GetString(Resource.String.AnnotationClearNoResponse));
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, activity);
            }
        }
    }
}
