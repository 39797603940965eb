/*
 * Lets the user write, save or clear a free-form note on the score held in
 * ColumnDetailFragment.selectedScore, marking it with the code ">>". OnCreateView fills the box
 * from that score when its code is already ">>", then wires the clear link and the live character
 * counter. The toolbar Next item saves the note and the clear link removes it. Both paths build an
 * UpdateQuickNoteRequest from the score's assignment, section and student IDs and send it through
 * UpdateAndRemoveAnnotation. On success they update ColumnDetailFragment and finish the activity;
 * on failure they show an alert, hiding the spinner on every exit once it is shown.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Utility.Factory;
using System.Linq;

namespace Dralevik.GradeBook.Droid.Annotation
{
    public class AnnotationFreeFormFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Root of the inflated layout, kept so the offline snackbars have a view to anchor to.
        /// </summary>
        View view;
        public EditText et_FreeAnnotation;
        /// <summary>
        /// Static, so one field is shared by every instance of this fragment; each OnCreateView
        /// points it at the newest counter view.
        /// </summary>
        public static TextView tv_Count;
        TextView tv_ClearAnnotation;
        InputMethodManager imm;
        /// <summary>
        /// Replaced by a new dialog each time the clear link or the Next item runs, so it always
        /// refers to the latest spinner.
        /// </summary>
        ProgressDialog progress;

        public static AnnotationFreeFormFragment NewInstance()
        {
            return new AnnotationFreeFormFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated before the try block, so a failure while finding or wiring views still
            // returns a layout instead of null.
            view = inflater.Inflate(Resource.Layout.fragment_annotation_freeform, container, false);

            try
            {
                et_FreeAnnotation = view.FindViewById<EditText>(Resource.Id.et_FreeAnnotation);
                tv_Count = view.FindViewById<TextView>(Resource.Id.tv_Count);
                tv_ClearAnnotation = view.FindViewById<TextView>(Resource.Id.tv_ClearAnnotation);

                // Only a note already stored under the free-form code ">>" is loaded; a score
                // carrying any other code opens with an empty box and no counter text.
                if (ColumnDetailFragment.selectedScore.DetachedCode == ">>")
                {
                    et_FreeAnnotation.Text = ColumnDetailFragment.selectedScore.DetachedNote;
                    // The count is the number of characters, taken with LINQ Count over the
                    // string. A 12-character note shows "12 of " followed by the limit resource
                    // string.
                    tv_Count.Text = et_FreeAnnotation.Text.Count().ToString() + " of " + Resources.GetString(Resource.String.AnnotationNoteRowLength);
                    // Places the cursor after the last character so typing continues the existing
                    // note.
                    et_FreeAnnotation.SetSelection(et_FreeAnnotation.Text.Count());
                }
                imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                // Closes any soft keyboard left open from the previous screen.
                imm.HideSoftInputFromWindow(view.WindowToken, 0);

                tv_ClearAnnotation.Click += Tv_ClearAnnotation_Click;
                et_FreeAnnotation.TextChanged += Et_FreeAnnotation_TextChanged;

                // Set last inside the try block, so an exception in an earlier step leaves the
                // fragment without its Next menu.
                HasOptionsMenu = true;
            }
            catch (Exception ex)
            {
                // Errors during setup are logged and the partly wired view is still returned.
                UIHelper.LogException(ex, Activity);
            }
            return view;
        }

        private void Et_FreeAnnotation_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // e.Text is the whole current text, so the counter tracks every edit; typing
                // "Late" shows "4 of 200".
                tv_Count.Text = (e.Text.Count().ToString() + " of 200");
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Clears the free-form note on the server, but only when the score has a stored note; with
        /// none it just closes the screen. When offline it shows a snackbar and never creates the
        /// spinner.
        /// </summary>
        private async void Tv_ClearAnnotation_Click(object sender, EventArgs e)
        {
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    progress = new ProgressDialog(Activity);
                    progress.Indeterminate = true;
                    progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progress.SetMessage("Please wait...");
                    progress.SetCancelable(false);
                    progress.Show();
                    // An empty or null stored note means there is nothing to remove, so no request
                    // is sent.
                    if (!String.IsNullOrEmpty(ColumnDetailFragment.selectedScore.DetachedNote))
                    {
                        // A note ID of 0 with a null code and a null note is the request shape
                        // this screen uses to remove the note.
                        var updateQuickNoteRequest = new Entity.Score.UpdateQuickNoteRequest
                        {
                            AssignmentId = ColumnDetailFragment.selectedScore.AssignmentID,
                            SectionID = ColumnDetailFragment.selectedScore.SectionID,
                            StudentId = ColumnDetailFragment.selectedScore.StudentID,
                            Noteid = 0,
                            Code = null,
                            Note = null,
                        };

                        bool success = await UpdateAndRemoveAnnotation(updateQuickNoteRequest);
                        if (success)
                        {
                            var columnDetailFragment = new ColumnDetailFragment();
                            // Passes the same cleared values to ColumnDetailFragment so its
                            // annotation list reflects the removal before this activity closes.
                            columnDetailFragment.UpdateAnnotationRecycler(0, null, null);
                            progress.Hide();
                            Activity.Finish();
                        }
                        else
                        {
                            progress.Hide();
                            Android.App.AlertDialog.Builder dialog = new AlertDialog.Builder(Activity);
                            AlertDialog alert = dialog.Create();
                            alert.SetTitle(GetString(Resource.String.DraleVikAlert));
                            alert.SetMessage(GetString(Resource.String.AnnotationClearNoResponse));
                            alert.SetButton(GetString(Resource.String.Ok), (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                            // Returns early so the activity stays open and the user can retry
                            // after dismissing the alert.
                            return;
                        }
                    }
                    else
                    {
                        progress.Hide();
                        Activity.Finish();
                    }
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.internetConnection));
                }
            }
            catch (CustomServiceException CustomEx)
            {
                // The null-conditional call covers an exception raised before the spinner was
                // created.
                progress?.Hide();
                UIHelper.UnauthorizedAlertShow(Activity, CustomEx.Message);
            }
            catch (Exception ex)
            {
                progress?.Hide();
                UIHelper.LogException(ex, Activity);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            try
            {
                // Adds the toolbar_next menu, whose action_Next item triggers the save in
                // OnOptionsItemSelected.
                inflater.Inflate(Resource.Menu.toolbar_next, menu);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                // Returning true marks the Next tap as handled here, so base handling is skipped
                // for that item.
                case (Resource.Id.action_Next):
                    updateFreeAnnotation();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Saves the typed text as the free-form note. The connectivity check sits outside the try
        /// block, so the offline snackbar path runs without any spinner.
        /// </summary>
        async void updateFreeAnnotation()
        {
            if (Utils.IsConnected(Context))
            {
                try
                {
                    progress = new ProgressDialog(Activity);
                    progress.Indeterminate = true;
                    progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progress.SetMessage("Please wait...");
                    progress.SetCancelable(false);
                    progress.Show();

                    // A request is sent only when the text differs from the stored note and is not
                    // blank. Stored "Late" with typed "Late", or typed "   ", closes the screen
                    // without a call.
                    if (et_FreeAnnotation.Text != ColumnDetailFragment.selectedScore.DetachedNote && et_FreeAnnotation.Text.Trim() != "")
                    {
                        // A null note ID together with the ">>" code makes this a free-form note
                        // rather than a pick from the preset list.
                        var updateQuickNoteRequest = new Entity.Score.UpdateQuickNoteRequest
                        {
                            AssignmentId = ColumnDetailFragment.selectedScore.AssignmentID,
                            SectionID = ColumnDetailFragment.selectedScore.SectionID,
                            StudentId = ColumnDetailFragment.selectedScore.StudentID,
                            Noteid = null,
                            Code = ">>",
                            Note = et_FreeAnnotation.Text,
                        };

                        bool success = await this.UpdateAndRemoveAnnotation(updateQuickNoteRequest);
                        if (success)
                        {
                            var columnDetailFragment = new ColumnDetailFragment();
                            // Passes the same null ID, ">>" code and text on so
                            // ColumnDetailFragment shows the saved note.
                            columnDetailFragment.UpdateAnnotationRecycler(null, ">>", et_FreeAnnotation.Text);
                            progress.Hide();
                            Activity.Finish();
                        }
                        else
                        {
                            progress.Hide();
                            Android.App.AlertDialog.Builder dialog = new AlertDialog.Builder(Activity);
                            AlertDialog alert = dialog.Create();
                            alert.SetTitle(GetString(Resource.String.DraleVikAlert));
                            alert.SetMessage(GetString(Resource.String.AnnotationClearNoResponse));
                            alert.SetButton(GetString(Resource.String.Ok), (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                            return;
                        }
                    }
                    else
                    {
                        // Reached when nothing changed or the text is blank; the screen closes
                        // with the stored note left as it was.
                        progress.Hide();
                        Activity.Finish();
                    }
                }
                catch (CustomServiceException CustomEx)
                {
                    progress?.Hide();
                    UIHelper.UnauthorizedAlertShow(Activity, CustomEx.Message);
                }
                catch (Exception ex)
                {
                    progress?.Hide();
                    UIHelper.LogException(ex, Activity);
                }
            }
            else
            {
                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.internetConnection));
            }
        }

        /// <summary>
        /// Shared by the save and clear paths. Success or failure is the bool the score service
        /// returns, and service exceptions propagate to the callers' catch blocks.
        /// </summary>
        async System.Threading.Tasks.Task<bool> UpdateAndRemoveAnnotation(Entity.Score.UpdateQuickNoteRequest updateQuickNoteRequest)
        {
            var scoreFact = ScoreFactory.GetInstance;
            // The Percentage score service instance is the one used here to send note updates.
            var scoreService = scoreFact.CreateScoreInstance(Entity.Common.ScoreTypeEnum.Percentage);
            return await scoreService.UpdateQuickNote(updateQuickNoteRequest);
        }
    }
}
