/*
 * Shows the preset note list for ColumnDetailFragment.selectedScore and sends the chosen note, or
 * a clear, to the score service. OnCreateView builds the presenter, an empty adapter and a
 * spinner; OnStart then asks AnnotationPresenter for the list. The presenter calls back
 * ShowAnnotationData or OnErrorLoadingAllGradeBooks, and each hides the spinner. Tapping a row's
 * radio button or text makes the nested adapter create a new AnnotationListFragment and call
 * AnnotationListDataUpdate with the activity, so that request, its dialogs and the finish all go
 * through the activity argument. The clear link follows the same request-then-finish path with
 * emptied values.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Factory;
using AlertDialog = Android.App.AlertDialog;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.Util;
using Android.App;
using Android.Views.InputMethods;

namespace Dralevik.GradeBook.Droid.Annotation
{
    public class AnnotationListFragment : Android.Support.V4.App.Fragment, IAnnotationView
    {
        /// <summary>
        /// Root of the inflated layout, used as the anchor for the offline snackbar.
        /// </summary>
        View view1;
        TextView tv_ClearAnnotation_List;
        RecyclerView recyclerview_Annotation;
        AnnotationAdapter adapter_Annotation;
        private AnnotationPresenter presenter;

        /// <summary>
        /// The empty list handed to the adapter at creation; rows appear only after the adapter is
        /// given the loaded list.
        /// </summary>
        List<QuickNoteList> _annotationList = new List<QuickNoteList>();
        /// <summary>
        /// Static, and set by the adapter constructor to the list it was created with.
        /// </summary>
        public static List<QuickNoteList> annotation_Data;

        InputMethodManager imm;
        /// <summary>
        /// Created and shown in OnCreateView, then hidden by whichever presenter callback or
        /// offline branch runs first.
        /// </summary>
        ProgressDialog progress;

        public static AnnotationListFragment NewInstance()
        {
            return new AnnotationListFragment();
        }

        /// <summary>
        /// Android calls OnCreateView before OnStart, so the presenter and spinner used here
        /// already exist. Each start reloads the list when online.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                if (Utils.IsConnected(Activity))
                {
                    // Starts an async load; the result arrives later through ShowAnnotationData or
                    // OnErrorLoadingAllGradeBooks.
                    presenter.AnnotationListInformation(Activity, Activity.ApplicationContext);
                }
                else
                {
                    // When offline no list is asked for, so the spinner shown in OnCreateView is
                    // hidden here.
                    progress.Hide();
                    UIHelper.ShowSnackBar(Activity, view1, Resources.GetString(Resource.String.internetConnection));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view1 = inflater.Inflate(Resource.Layout.fragment_annotation_list, container, false);

            try
            {
                tv_ClearAnnotation_List = view1.FindViewById<TextView>(Resource.Id.tv_ClearAnnotation_List);
                recyclerview_Annotation = view1.FindViewById<RecyclerView>(Resource.Id.recyclerview_Annotation);
                // The presenter is built before the adapter because the adapter keeps a reference
                // to it.
                presenter = new AnnotationPresenter(this);

                imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                // Closes any soft keyboard left open from the previous screen.
                imm.HideSoftInputFromWindow(view1.WindowToken, 0);

                tv_ClearAnnotation_List.Click += Tv_ClearAnnotation_List_Click;

                progress = new ProgressDialog(Activity);
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage("Please wait...");
                progress.SetCancelable(false);
                // Shown at creation so the screen is blocked until the list arrives or the offline
                // branch in OnStart hides it.
                progress.Show();

                RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);
                recyclerview_Annotation.SetLayoutManager(mLayoutManager);
                adapter_Annotation = new AnnotationAdapter(Activity, _annotationList, presenter);
                recyclerview_Annotation.SetAdapter(adapter_Annotation);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

            return view1;
        }

        /// <summary>
        /// Clears the score's note from the list screen, reusing the spinner field instead of
        /// creating a new one.
        /// </summary>
        private async void Tv_ClearAnnotation_List_Click(object sender, EventArgs e)
        {
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    progress.Show();

                    // With no stored note there is nothing to remove, and the activity closes
                    // without a request.
                    if (!String.IsNullOrEmpty(ColumnDetailFragment.selectedScore.DetachedNote))
                    {
                        // A note ID of 0 with a null code and a null note is the removal shape
                        // this screen sends.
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
                            // Mirrors the removal in ColumnDetailFragment before the activity
                            // closes.
                            columnDetailFragment.UpdateAnnotationRecycler(0, null, null);
                            progress.Hide();
                            Activity.Finish();
                        }
                        else
                        {
                            progress.Hide();
                            AlertDialog.Builder dialog = new AlertDialog.Builder(Activity);
                            AlertDialog alert = dialog.Create();
                            alert.SetTitle(GetString(Resource.String.DraleVikAlert));
                            alert.SetMessage(GetString(Resource.String.AnnotationClearNoResponse));
                            alert.SetButton(GetString(Resource.String.Ok), (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                            // Returns early so the user stays on the list after dismissing the
                            // alert.
                            return;
                        }
                    }
                    else
                    {
                        // The spinner shown above is not hidden on this branch; the activity
                        // closes directly.
                        Activity.Finish();
                    }

                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view1, GetString(Resource.String.internetConnection));
                }
            }
            catch (CustomServiceException CustomEx)
            {
                // The null-conditional call covers an exception raised before the spinner exists.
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
                // Inflates the toolbar_next menu; this fragment's OnOptionsItemSelected handles
                // none of its items itself.
                inflater.Inflate(Resource.Menu.toolbar_next, menu);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Called by the presenter when loading fails; the message can be null when the service
        /// returned no response or no list.
        /// </summary>
        public void OnErrorLoadingAllGradeBooks(string errorMessage)
        {
            try
            {
                progress.Hide();
                UIHelper.Alert(Activity, "Error !", errorMessage);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public void ShowAnnotationData(QuickNoteListResponse response_Annotation)
        {
            try
            {
                // A response with a null Annotations list only clears the spinner, so the adapter
                // keeps whatever rows it already had.
                if (response_Annotation.Annotations != null)
                {

                    // The adapter replaces its list reference with the response's list, which
                    // NotifyDataSetChanged then redraws.
                    adapter_Annotation.UpdateAnnotationList(response_Annotation);

                    adapter_Annotation.NotifyDataSetChanged();

                    progress.Hide();
                }
                else
                {
                    progress.Hide();
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Sends the note the user picked from the list. It runs on a new fragment created by the
        /// adapter, so it makes its own spinner from the activity argument and uses that activity
        /// for dialogs and the finish.
        /// </summary>
        async void AnnotationListDataUpdate(Android.App.Activity activity, int noteID, string code, string note)
        {
            try
            {
                if (Utils.IsConnected(activity))
                {

                    progress = new ProgressDialog(activity);
                    progress.Indeterminate = true;
                    progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progress.SetMessage("Please wait...");
                    progress.SetCancelable(false);
                    progress.Show();

                    // The request is skipped when the picked note's text equals the stored
                    // detached note; then the screen just closes.
                    if (note != ColumnDetailFragment.selectedScore.DetachedNote)
                    {
                        // Unlike the free-form screen, this request carries the preset note's own
                        // ID and code alongside its text.
                        var updateQuickNoteRequest = new Entity.Score.UpdateQuickNoteRequest
                        {
                            AssignmentId = ColumnDetailFragment.selectedScore.AssignmentID,
                            SectionID = ColumnDetailFragment.selectedScore.SectionID,
                            StudentId = ColumnDetailFragment.selectedScore.StudentID,
                            Noteid = noteID,
                            Code = code,
                            Note = note,
                        };

                        bool success = await UpdateAndRemoveAnnotation(updateQuickNoteRequest);
                        if (success)
                        {
                            var columnDetailFragment = new ColumnDetailFragment();
                            // Passes the picked note's ID, code and text on to
                            // ColumnDetailFragment before the activity closes.
                            columnDetailFragment.UpdateAnnotationRecycler(noteID, code, note);
                            progress.Hide();
                            activity.Finish();
                        }
                        else
                        {
                            progress.Hide();
                            AlertDialog.Builder dialog = new AlertDialog.Builder(activity);
                            AlertDialog alert = dialog.Create();
                            alert.SetTitle(activity.GetString(Resource.String.DraleVikAlert));
                            alert.SetMessage(activity.GetString(Resource.String.AnnotationClearNoResponse));
                            alert.SetButton(activity.GetString(Resource.String.Ok), (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                            // Returns early so the list stays open for another choice after the
                            // alert is dismissed.
                            return;
                        }

                    }

                    else
                    {
                        progress.Hide();
                        activity.Finish();
                    }
                }
                else
                {
                    // Offline, this path shows an alert built from a fixed message rather than a
                    // snackbar.
                    UIHelper.Alert(activity, "Alert", "No Internet Connection.Please check your internet connection.");
                }
            }
            catch (CustomServiceException CustomEx)
            {
                progress?.Hide();
                UIHelper.UnauthorizedAlertShow(activity, CustomEx.Message);
            }
            catch (Exception ex)
            {
                progress?.Hide();
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Shared by the clear and pick paths; the bool comes from the Percentage score service,
        /// and its exceptions reach the callers' catch blocks.
        /// </summary>
        async System.Threading.Tasks.Task<bool> UpdateAndRemoveAnnotation(Entity.Score.UpdateQuickNoteRequest updateQuickNoteRequest)
        {
            var scoreFact = ScoreFactory.GetInstance;
            var scoreService = scoreFact.CreateScoreInstance(Entity.Common.ScoreTypeEnum.Percentage);
            return await scoreService.UpdateQuickNote(updateQuickNoteRequest);
        }

        /// <summary>
        /// Binds each preset note to a row holding a text view and a radio button. It keeps the
        /// radio buttons acting as a single choice across rows through lastCheckedRB.
        /// </summary>
        internal class AnnotationAdapter : RecyclerView.Adapter
        {
            /// <summary>
            /// The radio button most recently checked in any row; it is unchecked before another
            /// row's button is checked.
            /// </summary>
            RadioButton lastCheckedRB;
            public event EventHandler<int> ItemClick;

            public List<QuickNoteList> annotationList = new List<QuickNoteList>();
            Android.App.Activity context;
            AnnotationPresenter _presenter;

            /// <summary>
            /// The fragment's starting list is stored both here and in the static annotation_Data.
            /// </summary>
            public AnnotationAdapter(Android.App.Activity context, List<QuickNoteList> annotationList, AnnotationPresenter presenter)
            {
                this.context = context;
                this.annotationList = annotationList;
                AnnotationListFragment.annotation_Data = annotationList;
                this._presenter = presenter;
            }

            public override int ItemCount
            {
                // Reads the current list reference, which UpdateAnnotationList may have replaced.
                get { return annotationList.Count; }
            }

            public void UpdateAnnotationList(QuickNoteListResponse annotationUpdatedList)
            {
                try
                {
                    // A non-null response swaps in its list. A null response instead empties the
                    // list the adapter holds at that moment.
                    if (annotationUpdatedList != null)
                    {
                        annotationList = annotationUpdatedList.Annotations;
                        NotifyDataSetChanged();
                    }
                    else
                    {
                        annotationList.Clear();
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                AnnotationHolder viewholder;

                try
                {
                    viewholder = holder as AnnotationHolder;

                    // Every bound row is first reset to unchecked, because recycled rows keep the
                    // state of their previous item.
                    viewholder.mAnnotationText.Text = annotationList[position].Note;
                    viewholder.mCBAnnotation.Checked = false;

                    // The row whose note ID matches the score's current note starts checked and
                    // becomes lastCheckedRB.
                    if (annotationList[position].NoteID == ColumnDetailFragment.selectedScore.NoteID)
                    {
                        viewholder.mCBAnnotation.Checked = true;
                        lastCheckedRB = viewholder.mCBAnnotation;
                    }
                    else
                    {
                        viewholder.mCBAnnotation.Checked = false;
                    }

                    // A rebound row swaps the handlers of its last bind for these, so one tap
                    // sends one request.
                    viewholder.mCBAnnotation.Click -= viewholder.radioClick;
                    viewholder.mAnnotationText.Click -= viewholder.textClick;
                    // The row position is read from AdapterPosition when the tap happens, not when
                    // the row was bound, so a row moved after binding still sends its current
                    // item.
                    viewholder.radioClick = async (sender, args) =>
                    {
                        if (lastCheckedRB != null)
                            lastCheckedRB.Checked = false;

                        // The radio button has already checked itself on the tap, so only the
                        // tracking reference needs updating.
                        lastCheckedRB = viewholder.mCBAnnotation;
                        var fm = new AnnotationListFragment();
                        fm.AnnotationListDataUpdate(context, annotationList[viewholder.AdapterPosition].NoteID, annotationList[viewholder.AdapterPosition].Code, annotationList[viewholder.AdapterPosition].Note);
                    };
                    viewholder.mCBAnnotation.Click += viewholder.radioClick;

                    viewholder.textClick = async (sender, args) =>
                    {
                        if (lastCheckedRB != null)
                            lastCheckedRB.Checked = false;

                        // A tap on the text does not change the radio button, so it is checked
                        // here by hand.
                        viewholder.mCBAnnotation.Checked = true;
                        lastCheckedRB = viewholder.mCBAnnotation;
                        var fm = new AnnotationListFragment();
                        fm.AnnotationListDataUpdate(context, annotationList[viewholder.AdapterPosition].NoteID, annotationList[viewholder.AdapterPosition].Code, annotationList[viewholder.AdapterPosition].Note);
                    };
                    viewholder.mAnnotationText.Click += viewholder.textClick;

                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder gets OnClick, which turns a whole-row tap into an ItemClick event
                // carrying the position.
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.annotation_list_cell, parent, false);
                return new AnnotationHolder(itemView, OnClick);
            }

            void OnClick(int position)
            {
                // Nothing is raised when no handler is subscribed.
                if (ItemClick != null)
                {
                    ItemClick(this, position);
                }
            }

            /// <summary>
            /// Holds one row's views plus the two handlers last attached to them, so
            /// OnBindViewHolder can detach those before adding new ones.
            /// </summary>
            public class AnnotationHolder : RecyclerView.ViewHolder
            {
                public TextView mAnnotationText { get; private set; }
                public RadioButton mCBAnnotation { get; private set; }
                public EventHandler radioClick { get; set; }
                public EventHandler textClick { get; set; }

                public AnnotationHolder(View itemView, Action<int> listener) : base(itemView)
                {
                    mAnnotationText = itemView.FindViewById<TextView>(Resource.Id.tv_AnnotationText);
                    mCBAnnotation = itemView.FindViewById<RadioButton>(Resource.Id.cb_Annotation);

                    // The row reports its position from the moment of the tap through the listener
                    // passed in by OnCreateViewHolder.
                    itemView.Click += (sender, e) => listener(base.Position);
                }
            }
        }
    }
}
