/*
 * Shows one student's score and annotation as a page of the score pager, taking its row by
 * position from a list of ScoreMPAvg rows. An edit turns off pager paging as soon as the text
 * differs from oldScore. Pressing Done or tapping the scroll area runs ValidateScoreEdit, which
 * builds an UpdateScoreRequest and passes it to ScorePresenter; the validation result and the
 * final update result come back through ScoreValidationResponse and UpdateFinalScore, which commit
 * or restore the text and turn paging back on. Special scores and list annotations are picked in
 * SelectionActivity and routed to the presenter from OnActivityResult. Score and annotation
 * changes are also written to the shared ScoreViewPagerFragment.mAdapter at this page's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Text;
using Newtonsoft.Json;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.ServiceAccess;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Selection;
using Android.Support.V4.App;
using System.Text.RegularExpressions;

namespace Dralevik.GradeBook.Droid.Score
{
    public class StudentScoreFragment : Android.Support.V4.App.Fragment, IScoreView
    {
        private ImageView studentImage;
        private TextView studentName;
        private EditText studentScoreValue;
        private TextView specialScore;
        private TextView annotationId;
        private TextView annotationValue;
        private TextView freeFormAnnotation;
        private TextView annotationFromList;
        private ScorePresenter presenter;
        private GradeSymbolResponse gradeList;
        /// <summary>
        /// Kept so SoftKeyboardDisable can use its window token.
        /// </summary>
        private View view;
        private LocalDataSource localDataSource;
        private RelativeLayout rlAnnotationView;
        private View viewLine;
        /// <summary>
        /// Index of this student both in responseData and in the pager adapter's rows.
        /// </summary>
        private int position;
        private TextView removeAnnotation;
        /// <summary>
        /// Built by ValidateScoreEdit and read again by ScoreValidationResponse and its dialog
        /// buttons, so it must be set before a validation result is handled.
        /// </summary>
        private UpdateScoreRequest updateScoreRequest;
        private ScoreMPAvg studentScoreModel;
        /// <summary>
        /// Last committed score text, used as the baseline for change detection, for restoring the
        /// field after a rejected or failed edit, and for skipping validation when nothing changed.
        /// </summary>
        private string oldScore;
        private LinearLayout llScroll_Score;
        private List<ScoreMPAvg> responseData;
        private IndividualColumnResponse fullData;

        /// <summary>
        /// The student list is handed over through SetResult rather than the bundle, so it is not
        /// restored with Arguments; a recreated fragment takes the pager's rows in OnCreateView.
        /// </summary>
        public static StudentScoreFragment NewInstance(int index, List<ScoreMPAvg> individualColumnResponse, string _fullData)
        {
            StudentScoreFragment fragment = new StudentScoreFragment();
            Bundle bundle = new Bundle();
            // "response" carries the column as a JSON string, which OnCreateView deserializes into
            // fullData for the possible points.
            bundle.PutInt("position", index);
            bundle.PutString("response", _fullData);
            fragment.SetResult(individualColumnResponse);

            fragment.Arguments = bundle;

            return fragment;
        }

        /// <summary>
        /// Stores the list reference itself; the row at position is read from it again when a
        /// request is built.
        /// </summary>
        private void SetResult(List<ScoreMPAvg> individualColumnResponse)
        {
            this.responseData = individualColumnResponse;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                this.presenter = new ScorePresenter(this);
                // The symbol list arrives later through UpdateGradeList; until then gradeList is
                // null and Done checks the typed text without the symbols.
                presenter.GetGBScoreGradeList(Activity, Activity);
                HasOptionsMenu = true;
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.view = inflater.Inflate(Resource.Layout.student_score_fragment, container, false);
            try
            {
                llScroll_Score = view.FindViewById<LinearLayout>(Resource.Id.llScroll);
                studentImage = view.FindViewById<ImageView>(Resource.Id.scoreStudentImage);
                studentName = (TextView)view.FindViewById(Resource.Id.studentName);
                studentScoreValue = (EditText)view.FindViewById(Resource.Id.studentScoreValue);
                specialScore = (TextView)view.FindViewById(Resource.Id.specialScore);
                annotationId = (TextView)view.FindViewById(Resource.Id.annotationId);
                annotationValue = (TextView)view.FindViewById(Resource.Id.annotationValue);
                freeFormAnnotation = (TextView)view.FindViewById(Resource.Id.freeFormAnnotation);
                annotationFromList = (TextView)view.FindViewById(Resource.Id.annotationFromList);
                rlAnnotationView = (RelativeLayout)view.FindViewById(Resource.Id.rlAnnotationView);
                removeAnnotation = (TextView)view.FindViewById(Resource.Id.removeAnnotation);
                viewLine = view.FindViewById(Resource.Id.viewLine);

                llScroll_Score.Click += LlScroll_Score_Click;

                // An index outside responseData throws here, and the outer catch returns the view
                // with only the earlier fields bound.
                this.position = Arguments.GetInt("position");
                string _fullData = Arguments.GetString("response");

                this.fullData = JsonConvert.DeserializeObject<IndividualColumnResponse>(_fullData);
                responseData = responseData ?? ScoreViewPagerFragment.mAdapter.Response.ScoreWithMPGrades;
                this.studentScoreModel = responseData[position];

                this.studentName.Text = string.IsNullOrEmpty(studentScoreModel.StudentName) ? string.Empty : studentScoreModel.StudentName;
                // A manual grade takes precedence over a symbol code; whichever is shown becomes
                // oldScore, so an unchanged field never triggers validation.
                if(!string.IsNullOrEmpty(studentScoreModel.ManualGrade))
                {
                    this.studentScoreValue.Text = studentScoreModel.ManualGrade;
                    oldScore = studentScoreModel.ManualGrade;
                }
                else
                {
                    this.studentScoreValue.Text = string.IsNullOrEmpty(studentScoreModel.SymbolCode) ? string.Empty : studentScoreModel.SymbolCode.ToString();
                    oldScore = studentScoreValue.Text;
                }

                // The annotation block is hidden only when both the note and the code are empty;
                // either one alone shows it.
                if (string.IsNullOrEmpty(studentScoreModel.DetachedNote) && string.IsNullOrEmpty(studentScoreModel.DetachedCode))
                {
                    this.rlAnnotationView.Visibility = ViewStates.Gone;
                    this.viewLine.Visibility = ViewStates.Gone;
                    this.removeAnnotation.Visibility = ViewStates.Gone;

                }

                else
                {
                    this.removeAnnotation.Visibility = ViewStates.Visible;
                    this.viewLine.Visibility = ViewStates.Visible;

                    this.annotationId.Text = studentScoreModel.DetachedCode;
                    // The ">>" code marks a free-form note, shown without the " - " separator that
                    // list annotations get; for example code ">>" and note "Late" show "Late",
                    // while any other code shows " - Late".
                    if (">>".Equals(studentScoreModel.DetachedCode))
                        this.annotationValue.Text = studentScoreModel.DetachedNote;
                    else
                        this.annotationValue.Text = " - " + studentScoreModel.DetachedNote;
                    // A null or zero NoteID also counts as free-form here, so the button offers
                    // removal of free-form annotations.
                    if ((studentScoreModel.NoteID == null) || (studentScoreModel.NoteID == 0))
                    {
                        this.freeFormAnnotation.SetText(Resource.String.RemoveFreeFormAnnotations);
                    }
                }

                localDataSource = null;
                // If GetInstance throws, the data source is initialized with this fragment's
                // activity instead.
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception)
                {
                    localDataSource = LocalDataSource.InitializeInstance(Activity);
                }

                studentScoreValue.TextChanged += StudentScoreValue_TextChanged; ;

                // Validation runs on the text as typed, before it is replaced by a matched symbol
                // code. The match ignores case and compares against the symbol's code, name and
                // shortcut, so typing "a" where a symbol's code is "A" shows "A". Without a loaded
                // gradeList no replacement happens.
                studentScoreValue.EditorAction += delegate (object sender, TextView.EditorActionEventArgs args)
                {
                    args.Handled = false;
                    if (args.ActionId == ImeAction.Done)
                    {
                        args.Handled = true;
                        ValidateScoreEdit();                         
                        if (gradeList != null && gradeList.AddScoreSymbols.Any(x => x.SymbolCode.ToLower().Equals(studentScoreValue.Text.ToLower())
                        || x.SymbolName.ToLower().Equals(studentScoreValue.Text.ToLower())
                        || x.Shortcut.ToLower().Equals(studentScoreValue.Text.ToLower())))
                        {                               
                            var grade = gradeList.AddScoreSymbols.FirstOrDefault(x => x.SymbolCode.ToLower().Equals(studentScoreValue.Text.ToLower())
                            || x.SymbolName.ToLower().Equals(studentScoreValue.Text.ToLower())
                            || x.Shortcut.ToLower().Equals(studentScoreValue.Text.ToLower()));

                            studentScoreValue.Text = grade.SymbolCode.ToString();
                        }                      
                    }                    
                    
                    // The keyboard is hidden after every editor action, not only after Done.
                    SoftKeyboardDisable();
                };

                // Both selection screens use request code 123; OnActivityResult tells them apart
                // by the returned "selection_type" extra.
                this.specialScore.Click += delegate (object sender, EventArgs args) {
                    Intent intent = new Intent(this.Activity, typeof(SelectionActivity));
                    intent.PutExtra("selection_type", "special_scores");
                    intent.PutExtra("student_name", this.studentName.Text);
                    this.StartActivityForResult(intent, 123);
                };

                this.annotationFromList.Click += delegate (object sender, EventArgs args) {
                    Intent intent = new Intent(this.Activity, typeof(SelectionActivity));
                    intent.PutExtra("selection_type", "annotation");
                    intent.PutExtra("student_name", this.studentName.Text);
                    this.StartActivityForResult(intent, 123);
                };

                // The current note is offered for editing only while the annotation block is
                // visible and the button is not labelled UpdateAnnotation, which is the label a
                // list-picked annotation sets; otherwise an empty string is passed.
                this.freeFormAnnotation.Click += delegate (object s, EventArgs e) {
                    var existingAnnotation = string.Empty;
                    if (rlAnnotationView.Visibility == ViewStates.Visible && !freeFormAnnotation.Text.Equals(GetString(Resource.String.UpdateAnnotation)))
                    {
                        existingAnnotation = annotationValue.Text;
                    }
                    presenter.UpdateFreeFormAnnotation(studentScoreModel.StudentName, existingAnnotation, this.Activity);
                };

                this.removeAnnotation.Click += delegate (object sender, EventArgs e) {
                    // Every hyphen is removed before trimming, so " - Late" is sent as "Late", and
                    // a note that itself contains hyphens loses them too.
                    presenter.RemoveAnnotation(this.Activity, annotationValue.Text.Contains("-") ? annotationValue.Text.Replace("-", "").Trim() : annotationValue.Text.Trim());
                };
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return view;
        }
        private void SoftKeyboardDisable()
        {
            try
            {
                InputMethodManager inputMethodManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(this.view.WindowToken, 0);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Paging is only turned off here; it is turned back on by the validation, dialog and
        /// update callbacks below, which keeps the user on this page until the edit is resolved.
        /// </summary>
        private void StudentScoreValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (oldScore != e.Text.ToString())
                    ScoreViewPagerFragment.mViewPager.SetPagingEnabled(false);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Does nothing when the text equals oldScore. The request carries the staff ID, the row's
        /// marking period, assignment, section and student IDs, and a "Last, First" user name, but
        /// no score or symbol; the typed text, the column's possible points and gradeList, which
        /// may still be null, go to EditScoreValidation separately.
        /// </summary>
        private void ValidateScoreEdit()
        {
            try
            {
                if (oldScore != studentScoreValue.Text)
                {
                    this.updateScoreRequest = new UpdateScoreRequest()
                    {
                        GBAdminID = null,
                        StaffId = localDataSource.GetStaffId(),
                        MarkingPeriodID = responseData[position].MarkingPeriodID,
                        AssignmentId = responseData[position].AssignmentID,
                        SectionID = responseData[position].SectionID,
                        StudentId = responseData[position].StudentID,
                        UserName = localDataSource.GetUserLastName() + ", " + localDataSource.GetUserFirstName()
                    };
                    presenter.EditScoreValidation(updateScoreRequest, studentScoreValue.Text, fullData.ScoreColumnDetails.PossiblePoints, gradeList);
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Tapping the scroll area outside the field also commits a pending edit.
        /// </summary>
        private void LlScroll_Score_Click(object sender, EventArgs e)
        {
            ValidateScoreEdit();          
        }

        /// <summary>
        /// A null message means the value passed and is sent at once. The sent value depends on
        /// whether the request's SymbolId is null: Score if it is, Symbol if not. The two warnings
        /// are recognised only by these exact strings; any other message takes no branch.
        /// </summary>
        public void ScoreValidationResponse(ScoreValidationResponse scoreValidationResponse)
        {
            try
            {
                if (scoreValidationResponse.ValidationMessage == null)
                {
                    this.oldScore = studentScoreValue.Text;
                    ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);
                    SoftKeyboardDisable();
                    presenter.UpdateScore(Activity, updateScoreRequest, updateScoreRequest.SymbolId == null ? updateScoreRequest.Score : updateScoreRequest.Symbol);
                }
                else if (scoreValidationResponse.ValidationMessage.Equals("Entered score exceeds the Possible Points. Do you want to keep the score?"))
                {
                    // Prepare the AlertDialog
                    Android.App.AlertDialog.Builder alertDialogBuilder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogTheme);
                    Android.App.AlertDialog alert = alertDialogBuilder.Create();
                    alert.SetTitle("Alert");
                    alert.SetMessage("Entered score exceeds the Possible Points. Do you want to keep the score?");
                    // Keeping an over-limit score sends it as a plain number: PrevScore is the
                    // model's manual grade, Score and ActualScore are the typed text, and both
                    // symbol fields are cleared.
                    alert.SetButton("Yes", (c, ev) =>
                    {
                        this.oldScore = studentScoreValue.Text;
                        ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);

                        this.updateScoreRequest.PrevScore = studentScoreModel.ManualGrade;
                        this.updateScoreRequest.Score = studentScoreValue.Text;
                        this.updateScoreRequest.ActualScore = studentScoreValue.Text;
                        this.updateScoreRequest.Symbol = null;
                        this.updateScoreRequest.SymbolId = null;
                        presenter.UpdateScore(Activity, updateScoreRequest, studentScoreValue.Text);
                        alert.Dispose();

                    });
                    alert.SetButton2("No", (c, ev) =>
                    {
                        // Restoring oldScore fires TextChanged with an unchanged value, so paging
                        // is not turned off again before it is re-enabled.
                        studentScoreValue.Text = oldScore;
                        alert.Dispose();
                        ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);
                    });
                    alert.Show();
                    SoftKeyboardDisable();
                }
                else if (scoreValidationResponse.ValidationMessage.Equals("Please enter a valid score between 0 to 1000, or a predefined score symbol."))
                {
                    // Prepare the AlertDialog
                    Android.App.AlertDialog.Builder alertDialogBuilder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogTheme);
                    Android.App.AlertDialog alert = alertDialogBuilder.Create();
                    alert.SetTitle("Alert");
                    alert.SetMessage("Please enter a valid score between 0 to 1000, or a predefined score symbol.");
                    alert.SetButton("Ok", (c, ev) =>
                    {
                        studentScoreValue.Text = oldScore;
                        alert.Dispose();
                        ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);

                    });
                    alert.Show();
                    SoftKeyboardDisable();
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// On failure the field returns to oldScore after the alert is shown. On success the model
        /// is updated by the kind of value: a decimal such as "92" becomes ManualGrade and clears
        /// the symbol code, ID and name, while text such as "A" becomes SymbolCode and clears
        /// ManualGrade, leaving SymbolID as it was. The returned value then becomes the new
        /// oldScore.
        /// </summary>
        public void UpdateFinalScore(bool isScoreUpdated, string symbolCode)
        {
            try
            {
                if (!isScoreUpdated)
                {
                    Android.App.AlertDialog.Builder alertDialogBuilder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogTheme);
                    Android.App.AlertDialog alert = alertDialogBuilder.Create();
                    alert.SetTitle("Alert");
                    alert.SetMessage("Unable to update score for " + studentScoreModel.StudentName + ".Please try again after sometime");
                    alert.SetButton("Ok", (c, ev) =>
                    {
                        alert.Dispose();
                    });
                    alert.Show();
                    studentScoreValue.Text = oldScore;
                    ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);
                }
                else if (isScoreUpdated)
                {
                    studentScoreValue.Text = symbolCode;
                    decimal d;
                    if (decimal.TryParse(symbolCode, out d))
                    {
                        studentScoreModel.ManualGrade = d.ToString();
                        studentScoreModel.SymbolCode = null;
                        studentScoreModel.SymbolID = 0;
                        studentScoreModel.SymbolName = null;
                    }
                    else
                    {
                        studentScoreModel.SymbolCode = symbolCode;
                        studentScoreModel.ManualGrade = null;
                    }

                    oldScore = symbolCode;
                    ScoreViewPagerFragment.mViewPager.SetPagingEnabled(true);
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Home is reported as handled without any action here.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int i = item.ItemId;
            if (i == Android.Resource.Id.Home)
            {
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// IScoreView members with no behavior in this fragment.
        /// </summary>
        public void OnScoreEdit()
        {
        }

        public void OnScoreSelect()
        {
        }

        public void OnAnnotationEdit()
        {
        }

        public void OnAnnotationSelect()
        {
        }

        public void UpdateGradeList(GradeSymbolResponse gradeList)
        {
            this.gradeList = gradeList;
        }

        /// <summary>
        /// Without the symbol list the screen closes; the toast is shown with the finishing
        /// activity as its context.
        /// </summary>
        public void OnErrorGettingGradeList()
        {
            Activity.Finish();
            Toast.MakeText(this.Activity, "Unable to get scores", ToastLength.Short).Show();
        }

        /// <summary>
        /// The block is shown only if both it and the line are hidden. Runs of two or more spaces
        /// collapse to one, so "late  by   two" becomes "late by two". Because the code was just
        /// set to "&gt;&gt;", the button always gets the free-form removal label, and the adapter
        /// receives note ID 0.
        /// </summary>
        public void UpdateFreeFormAnnotation(string annotation)
        {
            try
            {
                if (rlAnnotationView.Visibility == ViewStates.Gone && viewLine.Visibility == ViewStates.Gone)
                {
                    this.rlAnnotationView.Visibility = ViewStates.Visible;
                    this.viewLine.Visibility = ViewStates.Visible;
                    this.removeAnnotation.Visibility = ViewStates.Visible;
                }

                this.annotationId.Text = ">>";

                RegexOptions options = RegexOptions.None;
                Regex regex = new Regex("[ ]{2,}", options);
                annotation = regex.Replace(annotation, " ");
                this.annotationValue.Text = annotation;

                if (annotationId.Text.Equals(">>"))
                    freeFormAnnotation.SetText(Resource.String.RemoveFreeFormAnnotations);
                else
                    freeFormAnnotation.SetText(Resource.String.UpdateAnnotation);

                ScoreViewPagerFragment.mAdapter.UpdateAnnotation(annotationId.Text, 0, annotationValue.Text, position);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Hides the annotation block and clears this row's annotation in the adapter with a null
        /// code and note and note ID 0.
        /// </summary>
        public void RemoveAnnotation(Activity context, string annotation)
        {
            try
            {
                this.rlAnnotationView.Visibility = ViewStates.Gone;
                this.viewLine.Visibility = ViewStates.Gone;
                this.removeAnnotation.Visibility = ViewStates.Gone;
                ScoreViewPagerFragment.mAdapter.UpdateAnnotation(null, 0, null, position);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// requestCode is not checked; any OK result carrying a "selection_type" extra is routed by
        /// that extra's value.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Cancelled selections are ignored.
                if (resultCode == (int)Result.Ok && data.GetStringExtra("selection_type") != null)
                {
                    string type = data.GetStringExtra("selection_type");
                    if (type.Equals("special_scores"))
                    {
                        string score = data.GetStringExtra("special_scores");
                        presenter.UpdateListWithSpecialScore(score);
                    }
                    else if (type.Equals("annotation"))
                    {
                        string code = data.GetStringExtra("code");
                        string note = data.GetStringExtra("note");
                        // A missing "noteId" extra defaults to 0, the same value used for
                        // free-form notes.
                        int noteId = data.GetIntExtra("noteId", 0);
                        presenter.UpdateAnnotation(code, noteId, note);
                    }
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Setting the text fires StudentScoreValue_TextChanged, so paging turns off if the special
        /// score differs from oldScore; oldScore itself is not updated here.
        /// </summary>
        public void UpdateSpecialScoresToList(string specialScore)
        {
            try
            {
                studentScoreValue.Text = specialScore;
                ScoreViewPagerFragment.mAdapter.UpdateScore(specialScore, position);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// A list-picked annotation is shown with the " - " separator and the UpdateAnnotation
        /// label, and its note ID is stored in the adapter row.
        /// </summary>
        public void UpdateAnnotation(string code, int noteId, string note)
        {
            try
            {
                this.rlAnnotationView.Visibility = ViewStates.Visible;
                this.viewLine.Visibility = ViewStates.Visible;
                this.removeAnnotation.Visibility = ViewStates.Visible;
                this.annotationId.Text = code;
                this.annotationValue.Text = " - " + note;
                this.freeFormAnnotation.Text = GetString(Resource.String.UpdateAnnotation);
                ScoreViewPagerFragment.mAdapter.UpdateAnnotation(code, noteId, note, position);
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
    }
}
