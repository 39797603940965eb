/*
 * Shows one gradebook section's students, with each student's average and marking-period grade, in
 * a RecyclerView, and lets the teacher override a grade from a popup list of grade symbols. Loads
 * come from the presenter and start from the posted refresh in OnCreateView, pull-to-refresh,
 * OnResume when markingPeriodChange is set, a confirmed marking-period switch, and GradeChange.
 * Most of these show the progress bar and block touches on the window first; DataUpdate or an
 * error method clears them again. A grade pick saves a snapshot of the row in listGradeCache,
 * edits the row in place and sends the change, and OnErrorGradeDetails puts the snapshot back if
 * the send fails. Much of the state is static, including the root view, presenter, progress bar,
 * row list, row adapter and the section and marking-period ids, so the nested adapters reach it
 * without a fragment reference, and a newer instance overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Icu.Text;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.DataAccess;
using Exception = System.Exception;
using String = System.String;

namespace Dralevik.GradeBook.Droid.Grades
{
    /// <summary>
    /// OnCreate passes this fragment as the view to both a GradesPresenter and a MainPresenter, so
    /// it implements both view interfaces.
    /// </summary>
    public class GradesFragment : Android.Support.V4.App.Fragment, IGradesView,IMainView
    {
        /// <summary>
        /// Static so the nested adapters can anchor snackbars on it; each OnCreateView replaces it
        /// with the newly inflated root.
        /// </summary>
        public static View view;

        TextView gbName, mpName, mpStatus;

        String extra_gb_name, extra_column_weight_status, section_type;
        /// <summary>
        /// The marking-period name and id are static because Grade_Alert_MP, the asterisk handler
        /// and GradeSelected read them from inside the nested adapters. The id is kept as a string:
        /// loads convert it with Convert.ToInt32, which yields 0 for null, while the adapters'
        /// int.Parse throws on null and their catch logs it.
        /// </summary>
        static String extra_mp_name, extra_marking_period_id;
        /// <summary>
        /// Holds -1 until OnCreate reads the section id from the activity's intent extras.
        /// </summary>
        static int extra_section_id = -1;

        bool GBLockStatus;
       
        string extra_marking_period_status;

        /// <summary>
        /// The presenter that the adapters and callbacks use. The most recently created fragment
        /// replaces it, and ownPresenter remembers which one this instance made, so OnDestroy
        /// clears only its own.
        /// </summary>
        private static GradesPresenter presenter;
        private GradesPresenter ownPresenter;

        /// <summary>
        /// Set by DataUpdate from the response's withdrawn color code and handed to each new row
        /// adapter.
        /// </summary>
        Color withdrawnColor;

        /// <summary>
        /// Null until ShowAllColumns stores a response. OnCreateView passes it to DataUpdate, so a
        /// recreated view shows the last response again without waiting for a load.
        /// </summary>
        private StudentAveragesAndGradesResponse allColumnDetails = null;

        RecyclerView recyclerView;

        /// <summary>
        /// Static so GradeSelected can refresh the rows after an in-place edit and
        /// OnErrorGradeDetails can reload them. DataUpdate replaces it with a new adapter on each
        /// response.
        /// </summary>
        static AllColumnsGradeAdapter madapter;
        /// <summary>
        /// Static so Grade_Click in the row adapter can show and hide it while it builds the popup.
        /// </summary>
        private static ProgressBar progressBar;
        SwipeRefreshLayout swipeRefresh;

        /// <summary>
        /// The rows currently shown. DataUpdate replaces it with a fresh list and hands that same
        /// list object to the new adapter, so GradeSelected's in-place edits by position appear in
        /// the adapter without copying.
        /// </summary>
        private static List<StudentAverageAndGradeModel> listGrade = new List<StudentAverageAndGradeModel>();

        /// <summary>
        /// Snapshots of rows taken just before a local grade edit, keyed by student id.
        /// OnErrorGradeDetails uses them to put a row back. Each send removes the student's old
        /// entry first, which keeps at most one entry per student.
        /// </summary>
        public static Dictionary<int, StudentAverageAndGradeModel> listGradeCache = new Dictionary<int, StudentAverageAndGradeModel>();
        /// <summary>
        /// Photos for this section only, filtered by section id in OnCreateView; the row adapter
        /// matches them to rows by student id.
        /// </summary>
        public List<AllStudentsPhotoResponse> allStudentsPhotoResponse;
        private GradeBookDBBL gradeBookDBBL;
        private List<GradebookDetail> gradebookDetail = new List<GradebookDetail>();
        private LocalDataSource localDataSource;
        private TextView txt_CurrentMp;

        private MainPresenter mainPresenter;

        /// <summary>
        /// Public and static so other code can ask for a reload. OnResume clears it only after it
        /// actually starts a load, so an offline or presenter-less resume leaves it set for the
        /// next resume.
        /// </summary>
        public static bool markingPeriodChange;

        /// <summary>
        /// All grade symbols from the last response. The popup filters this list by number-grade
        /// flag or by typed text.
        /// </summary>
        List<APGradeSymbols> masterGrades;
        /// <summary>
        /// Static copy of the marking-period lock from the last response. OnBindViewHolder reads it
        /// to decide whether a grade tap only shows the locked alert.
        /// </summary>
        private static bool markingperiodlock;

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (presenter != null && presenter == ownPresenter)
            {
                // Clearing the shared presenter makes callbacks that check for null skip their
                // loads once this fragment is gone. The click paths in the adapters call it
                // without a check. A newer fragment's presenter is left to that fragment.
                presenter = null;
            }
        }

        /// <summary>
        /// Creates both presenters before reading extras so the static presenter points at this
        /// instance's one from the start. The values come from the host activity's intent rather
        /// than fragment arguments, so every instance in that activity reads the same section and
        /// marking period.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                mainPresenter = new MainPresenter(this);
                presenter = ownPresenter = new GradesPresenter(this);
                GBLockStatus = false;
                Bundle extras = Activity.Intent.Extras;
                if (extras != null)
                {
                    extra_gb_name = extras.GetString("gradebook_title");
                    // Bundle.GetInt returns 0 when the key is absent, so a missing section id
                    // becomes 0, not the -1 start value. Missing string keys come back null.
                    extra_section_id = extras.GetInt("section_id");
                    extra_mp_name = extras.GetString("MPname");
                    extra_marking_period_id = extras.GetString("MPid");
                    extra_column_weight_status = extras.GetString("column_weight");
                    section_type = extras.GetString("selection_type");
                }

                // The local database objects have to exist before OnCreateView, which reads
                // student photos through them. If anything above throws, they stay null and
                // OnCreateView's own catch logs the failure.
                gradeBookDBBL = new GradeBookDBBL();
                localDataSource = LocalDataSource.GetInstance();
                gradebookDetail = gradeBookDBBL.GetGradebook();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Reloads only when markingPeriodChange has been set, using the ids as they stand now. If
        /// the presenter has been cleared, the same no-internet snackbar appears as when offline.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                if (markingPeriodChange)
                {
                    if (presenter != null && Utils.IsConnected(Activity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                        presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                        markingPeriodChange = false;
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// The view lookups have to come before DataUpdate, which writes to mpStatus and
        /// recyclerView. The progress bar and touch block set here stay in place until a load
        /// result or an error callback clears them, because DataUpdate does nothing with a null
        /// response.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_grades, container, false);

                swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.grade_refresher);

                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.grade_recycler_view);

                // Photos are loaded for the logged-in staff id and narrowed to the current
                // section. For example, with section 12, photos belonging to other sections are
                // dropped before rows are bound.
                allStudentsPhotoResponse = gradeBookDBBL.GetAllStudentsPhoto(localDataSource.GetStaffId())
                    .Where(x => x.SectionID == extra_section_id).ToList();


                LinearLayout ll_mp_spinner = view.FindViewById<LinearLayout>(Resource.Id.mark_spinner);
                txt_CurrentMp = view.FindViewById<TextView>(Resource.Id.txt_CurrentMp);

                progressBar = (ProgressBar)view.FindViewById(Resource.Id.timeline_progress_bar);
                progressBar.Visibility = ViewStates.Visible;
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                gbName = view.FindViewById<TextView>(Resource.Id.gb_title_name);
                mpName = view.FindViewById<TextView>(Resource.Id.mp_name);
                mpStatus = view.FindViewById<TextView>(Resource.Id.mp_status);

                gbName.Text = extra_gb_name;
                mpName.Text = extra_mp_name;

                // On first creation allColumnDetails is null and this call does nothing. On a
                // recreated view it rebuilds the rows from the stored response and clears the
                // progress bar.
                DataUpdate(allColumnDetails);

                // Needed so the framework calls OnCreateOptionsMenu and OnOptionsItemSelected for
                // this fragment.
                HasOptionsMenu = true;

                ll_mp_spinner.Click += delegate {
                    UIHelper.ShowPopUpWindow(Activity, this);
                };


                // Posting delays the first load until the view is attached and laid out.
                // Refreshing is set to true and back to false inside the same block, so the swipe
                // spinner barely shows, and the progress bar is what marks the load.
                swipeRefresh.Post(() =>
                {
                    swipeRefresh.Refreshing = true;
                    if (presenter != null && Utils.IsConnected(Activity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                        presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                    }
                    swipeRefresh.Refreshing = false;
                });
                if (swipeRefresh != null)
                {
                    // Pull-to-refresh repeats the load using whatever section and marking-period
                    // ids are current, which OnMarkingPeriodSelection may have changed since
                    // creation.
                    swipeRefresh.Refresh += delegate (object sender, EventArgs e)
                    {

                        if (Utils.IsConnected(Activity))
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                            presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                        }
                        // The spinner is stopped as soon as the request is started; from then on
                        // the progress bar tracks the load.
                        swipeRefresh.Refreshing = false;
                    };
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

            return view;
        }

        /// <summary>
        /// Takes no arguments, because the fragment reads its section, gradebook and marking period
        /// from the host activity's intent in OnCreate.
        /// </summary>
        internal static GradesFragment NewInstance()
        {
            return new GradesFragment();
        }

        /// <summary>
        /// Rebuilds the whole list from a response. It sets the status line, symbols, lock flag and
        /// withdrawn color, then creates a new row adapter and layout manager, and finally releases
        /// the progress bar and the touch block. A null response changes nothing, so any progress
        /// bar already showing stays.
        /// </summary>
        public void DataUpdate(StudentAveragesAndGradesResponse _response)
        {
            try
            {
                if (_response != null)
                {
                    // A null detail array becomes an empty list, giving zero rows instead of an
                    // exception. ToList makes a new list, so later edits to rows change listGrade
                    // and the adapter's list but not the response's array.
                    listGrade = _response.StudentAvgGradeDetails != null ? _response.StudentAvgGradeDetails.ToList() : new List<StudentAverageAndGradeModel>();
                    SetMarkingPeriodStatusString(_response.IntMPStatus, _response.MarkingperiodStatus, _response.MPSubmittedDate, _response.MPReceivedDate, _response.MarkingperiodLockStatus);

                    masterGrades = _response.MasterGradeSymbols != null ? _response.MasterGradeSymbols.ToList() : new List<APGradeSymbols>();
                    // Set before the adapter is built, because binding picks each row's tap
                    // handler from this value.
                    markingperiodlock = _response.MarkingperiodLockStatus;

                    // A code of R gives red and G gives gray. Any other value, null included,
                    // gives black, since a switch on a null string falls to default.
                    switch (_response.WithdrawnColorCode)
                    {
                        case "R":
                            withdrawnColor = Color.Red;
                            break;
                        case "G":
                            withdrawnColor = Color.Gray;
                            break;
                        default:
                            withdrawnColor = Color.Black;
                            break;
                    }

                    // The new adapter gets listGrade itself, not a copy, which is what lets
                    // GradeSelected and OnErrorGradeDetails change rows through the static list.
                    madapter = new AllColumnsGradeAdapter(Activity, listGrade, masterGrades, withdrawnColor, allStudentsPhotoResponse, section_type);

                    recyclerView.SetAdapter(madapter);
                    Android.Support.V7.Widget.RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);
                    recyclerView.SetLayoutManager(mLayoutManager);

                    madapter.NotifyDataSetChanged();

                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Builds the status line from the server's text. Code 0 sets black text with nothing
        /// added; 1 adds the submitted date and 2 adds the received date, both in
        /// CommonGradeBookGreen; any other code keeps the text and the color left by the last call.
        /// Dates use MM-dd-yyyy with the invariant culture, and a null date leaves empty
        /// parentheses. For example, text S with code 2, a null received date and the lock set
        /// gives "S () (Locked)".
        /// </summary>
        public void SetMarkingPeriodStatusString(int intMPStatus, String markingPeriodStatus, DateTime? submittedDate, DateTime? receivedDate, bool lockStatus)
        {
            try
            {
                String status = markingPeriodStatus;
                if (intMPStatus == 0)
                {
                    mpStatus.SetTextColor(Color.Black);
                }
                else if (intMPStatus == 1)
                {
                    status = status + " (" + submittedDate?.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) + ")";
                    mpStatus.SetTextColor(Constants.CommonGradeBookGreen);
                }
                else if (intMPStatus == 2)
                {
                    status = status + " (" + receivedDate?.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) + ")";
                    mpStatus.SetTextColor(Constants.CommonGradeBookGreen);
                }
                if (lockStatus)
                {
                    status = status + " (Locked)";
                }
                mpStatus.Text = status;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Clears the progress bar and touch block and shows the message. The rows from the
        /// previous load stay on screen.
        /// </summary>
        public void OnErrorLoadingAllColumns(String errorMesg)
        {
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.Alert(Activity, "Error !", errorMesg);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// A null response is ignored and leaves the progress bar as it was. Otherwise the response
        /// is stored for view recreation, the main presenter is asked for the current marking
        /// period, and DataUpdate rebuilds the rows and hides the bar when it finishes.
        /// </summary>
        public void ShowAllColumns(StudentAveragesAndGradesResponse response)
        {
            try
            {
                if (response != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    allColumnDetails = response;
                    mainPresenter.GetCurrentMarkingPeriod(Activity);
                    DataUpdate(allColumnDetails);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.common_menu, menu);
        }

        /// <summary>
        /// The submission item opens MarkingPeriodActivity with the gradebook title and section id
        /// only. It returns true even when offline, so the item counts as handled either way; other
        /// items go to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.mark_submission)
            {
                if (Utils.IsConnected(Activity)) {
                    Intent intent = new Intent(Activity, typeof(Dralevik.GradeBook.Droid.MarkingPeriodSubmission.MarkingPeriodActivity));
                    intent.PutExtra("gradebook_title", extra_gb_name);
                    intent.PutExtra("section_id", extra_section_id);
                    StartActivity(intent);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                }
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The index passed in becomes the marking-period id directly. For example, index 3 is
        /// stored as "3", and later loads turn it into 3 with Convert.ToInt32.
        /// </summary>
        public void OnMarkingPeriodSelection(string markingPeriod, int markingPeriodIndex)
        {
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    // The name and id are updated right away, before the server confirms the
                    // change. SuccessfullyUpdatedMarkingPeriod then reloads with the new id. The
                    // error callback hides the progress bar, so a failed change still leaves the
                    // new name showing.
                    mainPresenter.UpdateMP(Activity, Activity, markingPeriodIndex.ToString());
                    extra_mp_name = markingPeriod;
                    mpName.Text = markingPeriod;
                    extra_marking_period_id = Convert.ToString(markingPeriodIndex);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Undoes the progress bar and touch block set by OnMarkingPeriodSelection. If error is
        /// null, reading its message throws after the bar is already hidden, and the catch logs it.
        /// </summary>
        public void ErrorOnChangingMarkingPeriod(ErrorMessageModel error)
        {
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.Alert(Activity, "Error !", error.ErrorMessage);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// The IsAdded and Activity check skips the reload when the answer comes after the fragment
        /// has left its activity. It does not show the progress bar itself; it relies on the bar
        /// that OnMarkingPeriodSelection already showed.
        /// </summary>
        public void SuccessfullyUpdatedMarkingPeriod()
        {
            try
            {
                if (IsAdded && Activity != null)
                {
                    if (presenter != null && Utils.IsConnected(Activity))
                    {
                        // Loads with the id that OnMarkingPeriodSelection stored before the change
                        // was sent.
                        presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Compares the shown marking-period name with the server's current one, ignoring case, so
        /// "mp 1" matches "MP 1". On a match the current-period label appears and the name gets one
        /// fixed color; otherwise the label is hidden and the name gets another.
        /// </summary>
        public void ShowCurrentMarkingPeriod(string mp)
        {
            try
            {
                if (string.Equals(extra_mp_name, mp, StringComparison.OrdinalIgnoreCase))
                {
                    txt_CurrentMp.Visibility = ViewStates.Visible;
                    mpName.SetTextColor(Color.ParseColor("#0093b2"));
                }
                else
                {
                    txt_CurrentMp.Visibility = ViewStates.Gone;
                    mpName.SetTextColor(Color.ParseColor("#FF0000"));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Only releases the progress bar and touch block. Unlike the other callbacks it has no
        /// try/catch, so an exception here is not logged by UIHelper.
        /// </summary>
        public void ErrorFetchingCurrentMarkingPeriod()
        {
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
        }

        public void OnGradeBookSelection(string gradebookName, int gradebookSectionId)
        {
        }

        /// <summary>
        /// Binds one row per student and chooses what a tap on the grade area does. Grade_Click
        /// builds the full-screen grade popup and wires its handlers. The adapter also serves as
        /// the touch listener for the popup's symbol list.
        /// </summary>
        private class AllColumnsGradeAdapter : RecyclerView.Adapter, View.IOnTouchListener
        {
            public Activity context;
            Color withdrawnColor;
            int position;
            private List<StudentAverageAndGradeModel> gradeResponse = new List<StudentAverageAndGradeModel>();
            private List<APGradeSymbols> masterGrades;
            private List<AllStudentsPhotoResponse> listphoto;
            /// <summary>
            /// The symbol list the popup currently shows. Each popup handler replaces it and passes
            /// it to the popup adapter through UpdateList.
            /// </summary>
            private List<APGradeSymbols> GradesData = new List<APGradeSymbols>();
            /// <summary>
            /// These fields hold the most recently opened popup's keyboard service, root view,
            /// number-switch row and text box, so OnTouch and hideKeyboard always act on that
            /// popup.
            /// </summary>
            private InputMethodManager imm;
            private View popupView;
            private RelativeLayout numberlayout;
            public EditText gradeText;
            string sectionType;

            public override int ItemCount
            {
                get { return gradeResponse.Count; }
            }

            /// <summary>
            /// Swaps the list reference and redraws. The context is used only for logging an
            /// exception.
            /// </summary>
            public void UpdateList(Activity context, List<StudentAverageAndGradeModel> newlistGrade)
            {
                try
                {
                    gradeResponse = newlistGrade;
                    NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
            /// <summary>
            /// Stores references, not copies, so changes made through GradesFragment.listGrade show
            /// up here when it is the same list.
            /// </summary>
            public AllColumnsGradeAdapter(Activity _context, List<StudentAverageAndGradeModel> listGradeResponse, List<APGradeSymbols> listMasterGrades, Color withdrawnColor, List<AllStudentsPhotoResponse> listphotoList, string _sectionType)
            {
                context = _context;
                gradeResponse = listGradeResponse;
                masterGrades = listMasterGrades;
                listphoto = listphotoList;
                this.withdrawnColor = withdrawnColor;
                sectionType = _sectionType;
            }
            /// <summary>
            /// OnCreateViewHolder passes a method group, which binds to the Action&lt;int&gt;
            /// constructor below. The object constructor finds no views and leaves every view
            /// property null.
            /// </summary>
            public class AllColumnsGradeHolder : RecyclerView.ViewHolder
            {
                object onClick;

                public AllColumnsGradeHolder(View itemView, object onClick) : base(itemView)
                {
                    this.onClick = onClick;
                }
                public TextView mCollumnname { get; private set; }
                public TextView mAvgNum { get; private set; }
                public TextView mAvgText { get; private set; }
                public TextView mGradePer { get; private set; }
                public TextView mGradeText { get; private set; }
                public ImageView mProfileImage { get; private set; }
                public LinearLayout mLinearAverage { get; private set; }
                public LinearLayout mLinearGrade { get; private set; }

                public AllColumnsGradeHolder(View itemView, Action<int> listener) : base(itemView)
                {
                    mCollumnname = itemView.FindViewById<TextView>(Resource.Id.column_name);
                    mAvgNum = itemView.FindViewById<TextView>(Resource.Id.Avg_number);
                    mAvgText = itemView.FindViewById<TextView>(Resource.Id.Avg_Text);
                    mGradePer = itemView.FindViewById<TextView>(Resource.Id.grade_per);
                    mGradeText = itemView.FindViewById<TextView>(Resource.Id.grade_text);
                    mProfileImage = itemView.FindViewById<ImageView>(Resource.Id.profile_image);
                    mLinearAverage = itemView.FindViewById<LinearLayout>(Resource.Id.avg_linner_layout);
                    mLinearGrade = itemView.FindViewById<LinearLayout>(Resource.Id.grade_linner_layout);
                    // A row tap passes the holder's position to the listener. OnClick ignores it,
                    // so only the grade area's own handler reacts to taps.
                    itemView.Click += (sender, e) => { listener.Invoke(Position); };
                }

            }
            /// <summary>
            /// Binding also changes the model. When the photo list is non-empty, the row's Photo is
            /// replaced by the matching photo, or by null if no student id matches. When the photo
            /// list is empty, the model's existing photo is kept.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    this.position = position;
                    var vh = holder as AllColumnsGradeHolder;
                    var studentAverageAndGrade = gradeResponse[position];
                    if (listphoto != null && listphoto.Count > 0)
                    {
                        var photo = listphoto.FirstOrDefault(x => x.StudentID == studentAverageAndGrade.StudentID)?.Photo;
                        studentAverageAndGrade.Photo = photo;
                    }
                    if (studentAverageAndGrade.Photo != null)
                    {
                        try
                        {
                            byte[] bitmapdata = studentAverageAndGrade.Photo;
                            // DecodeByteArray returns null for bytes it cannot decode, which
                            // leaves the image view empty instead of showing the placeholder
                            // portrait.
                            Bitmap bitmap = BitmapFactory.DecodeByteArray(bitmapdata, 0, bitmapdata.Length);
                            vh.mProfileImage.SetImageBitmap(bitmap);
                        }
                        catch (Exception ex)
                        {
                            UIHelper.LogException(ex, context);
                        }
                    }
                    else
                    {
                        vh.mProfileImage.SetImageResource(Resource.Drawable.ic_StudenPortait);
                    }
                    vh.mCollumnname.Text = studentAverageAndGrade.StudentName;
                    var deleteStatus = studentAverageAndGrade.DeleteStatus;
                    switch (deleteStatus)
                    {
                        case "D":
                            vh.mCollumnname.SetTextColor(this.withdrawnColor);
                            break;
                        case "W":
                            vh.mCollumnname.SetTextColor(this.withdrawnColor);
                            break;
                        case "I":
                            vh.mCollumnname.SetTextColor(this.withdrawnColor);
                            break;
                        default:
                            vh.mCollumnname.SetTextColor(Color.Black);
                            break;
                    }
                    // Standard sections hide the average column. Other types show AutoAverage
                    // formatted N2 in the current culture, so 1234.5 becomes "1,234.50" under
                    // en-US, and a null average shows " -- ".
                    if (sectionType != null && sectionType.Equals("Standard"))
                    {
                        vh.mLinearAverage.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        vh.mLinearAverage.Visibility = ViewStates.Visible;
                        if (studentAverageAndGrade.AutoAverage != null)
                        {
                            decimal value = (decimal) studentAverageAndGrade.AutoAverage;
                            vh.mAvgNum.Text = value.ToString("N2");
                        }
                        else
                        {
                            vh.mAvgNum.Text = " -- ";
                        }
                    }
                    
                    if (studentAverageAndGrade.Grade != null)
                    {    
                        vh.mGradePer.Text = studentAverageAndGrade.Grade.ToString();
                    }
                    else
                    {
                        vh.mGradePer.Text = " -- ";
                    }
                    // An overridden grade is always drawn in CommonGradeBookGreen. Otherwise
                    // Standard and Hybrid sections draw it in black and any other type in a fixed
                    // color.
                    if(studentAverageAndGrade.Overrided == true)
                    {
                        vh.mGradePer.SetTextColor(Constants.CommonGradeBookGreen);
                    }
                        else if (sectionType != null && sectionType.Equals("Standard"))
                        {
                            vh.mGradePer.SetTextColor(Color.Black);
                        }
                        else if (sectionType != null && sectionType.Equals("Hybrid"))
                        {
                            vh.mGradePer.SetTextColor(Color.Black);
                        }
                        else
                        {
                            vh.mGradePer.SetTextColor(Color.ParseColor("#0093b2"));
                        }

                    // The position stored in the tags is what Grade_Click uses to index
                    // gradeResponse. Each bind rewrites it, so a recycled view always points at
                    // its current row.
                    vh.mGradePer.Tag = position;
                    vh.mLinearGrade.Tag = position;

                    // The lock is checked first, so in a locked marking period even an editable
                    // section only shows the alert. Removing each handler before adding it keeps
                    // rebinding a recycled view from stacking several copies of the same handler.
                    if (markingperiodlock)
                    {
                        vh.mLinearGrade.Click -= Grade_Alert_MP;
                        vh.mLinearGrade.Click += Grade_Alert_MP;
                    }
                    else
                    {
                        // Standard and Hybrid sections are view-only on this screen; every other
                        // section type opens the edit popup.
                        if (sectionType != null && (sectionType.Equals("Standard") || sectionType.Equals("Hybrid")))
                        {
                            vh.mLinearGrade.Click -= Grade_Alert;
                            vh.mLinearGrade.Click += Grade_Alert;
                        }
                        else
                        {
                            vh.mLinearGrade.Click -= Grade_Click;
                            vh.mLinearGrade.Click += Grade_Click;
                        }
                    }


                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Reads the static marking-period name when tapped, so the alert names the period
            /// currently selected, even if it changed after the row was bound.
            /// </summary>
            private void Grade_Alert_MP(object sender, EventArgs e)
            {
                try
                {
                    String title = "Information";
                    String message = GradesFragment.extra_mp_name + " has been locked by office/manager. Please contact your office/manager to unlock.";
                    UIHelper.Alert(context,title,message);
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Standard gets its own title and text; any other section type reaching here gets the
            /// Hybrid wording.
            /// </summary>
            private void Grade_Alert(object sender, EventArgs e)
            {
                try
                {
                    String title = sectionType.Equals("Standard") ? "Standard Enabled Gradebook" : "Hybrid Gradebook";
                    String message = sectionType.Equals("Standard") ? "In TeacherPlus for Phones, you can only view the data in Standard enabled gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application." : "In TeacherPlus for Phones, you can only view the data in Hybrid gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application.";
                    UIHelper.Alert(context, title, message);
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Builds the grade popup for the tapped row. The progress bar and touch block cover
            /// the construction, and the popup's handlers for typing, focus, keys, the asterisk and
            /// the number switch are wired after it is shown. The row index comes from the Tag of
            /// either the grade layout or the grade text.
            /// </summary>
            private void Grade_Click(object sender, EventArgs e)
            {
                try
                {
                    
                    GradesFragment.progressBar.Visibility = ViewStates.Visible;
                    context.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    int id;
                    var detail = sender as LinearLayout;
                    if (detail == null)
                    {
                        var tvSender = (TextView)sender;
                        id = (int)tvSender.Tag;
                    }
                    else
                    {
                        id = (int)detail.Tag;
                    }
                    imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);

                    var displayMetrics = context.Resources.DisplayMetrics;

                    var windowManager = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                    var lInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    
                    popupView = lInflater.Inflate(Resource.Layout.popup_grade, null);
                    TextView tvField = (TextView)popupView.FindViewById(Resource.Id.column_Name);
                    if (gradeResponse[id].StudentName != null)
                    {
                        tvField.Text = gradeResponse[id].StudentName;
                    }

                    TextView closeButton = (TextView)popupView.FindViewById(Resource.Id.close_btn);
                    TextView overrideAsterix = (TextView)popupView.FindViewById(Resource.Id.override_triks_text);
                    Android.Support.V7.Widget.SwitchCompat numberGrade = popupView.FindViewById<Android.Support.V7.Widget.SwitchCompat>(Resource.Id.numbergrade);
                    RelativeLayout el = (RelativeLayout)popupView.FindViewById(Resource.Id.edittextlayout);
                    numberlayout = (RelativeLayout)popupView.FindViewById(Resource.Id.numberlayout);
                    gradeText = (EditText)popupView.FindViewById(Resource.Id.enternumber);
                    gradeText.ClearFocus();
                    if (gradeResponse[id].Grade != null)
                    {
                        // Upper-casing the current grade makes it match the symbol list's case
                        // once TextChanged filters on the upper-cased text.
                        gradeText.Text = gradeResponse[id].Grade.ToString().ToUpper();
                    }
                    else
                    {
                        gradeText.Text = "";
                    }
                    if (gradeResponse[id].Overrided == true)
                    {
                        overrideAsterix.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        overrideAsterix.Visibility = ViewStates.Gone;
                    }
                    // The popup fills the screen and is focusable, so its text box can take
                    // keyboard input and Back closes it.
                    var alertCodePopup = new PopupWindow(popupView, displayMetrics.WidthPixels, displayMetrics.HeightPixels, true);

                    RecyclerView gradeView = (RecyclerView)popupView.FindViewById(Resource.Id.grades_recyclerview);

                    var mLayoutManager = new LinearLayoutManager(context);
                    gradeView.SetLayoutManager(mLayoutManager);

                    // The list opens with non-number symbols only; the number switch or typed text
                    // brings number grades in.
                    GradesData = masterGrades.Where(grade => grade.IsNumberGrade == false).ToList();

                    // An empty list is replaced by a single placeholder row so the popup never
                    // opens blank.
                    if (GradesData.Count == 0 || GradesData == null)
                    {
                        GradesData = new List<APGradeSymbols>();
                        GradesData.Add(new APGradeSymbols() { GradeSymbol = "No Grades found." });
                    }

                    // The popup adapter gets the popup, its root view, the row index and the
                    // student id so a pick can close the popup, edit that row and send the grade.
                    PopupGradesAdapter codeAdapter = new PopupGradesAdapter(context, GradesData, alertCodePopup, popupView, id, gradeResponse[id].StudentID);

                    gradeView.SetAdapter(codeAdapter);

                    var rlOptions = (RelativeLayout)popupView.FindViewById(Resource.Id.leftright);
                    // The box is 5/6 of the screen width and wraps its height. With more than six
                    // symbols it becomes 3/4 of the screen height, the close button is pinned
                    // bottom right, and the list sits between the asterisk and the close button.
                    // For example, a 1080x1920 screen gives a 900 by 1440 box.
                    RelativeLayout.LayoutParams params1 = new RelativeLayout.LayoutParams(displayMetrics.WidthPixels * 5 / 6, RelativeLayout.LayoutParams.WrapContent);

                    if (GradesData.Count > 6)
                    {
                        params1 = new RelativeLayout.LayoutParams(displayMetrics.WidthPixels * 5 / 6, displayMetrics.HeightPixels * 3 / 4);
                        RelativeLayout.LayoutParams param_close = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                        param_close.AddRule(LayoutRules.AlignParentBottom);
                        param_close.AddRule(LayoutRules.AlignParentRight);
                        closeButton.LayoutParameters = param_close;
                        RelativeLayout.LayoutParams param_list = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
                        param_list.AddRule(LayoutRules.Below, Resource.Id.override_triks_text);
                        param_list.AddRule(LayoutRules.Above, Resource.Id.close_btn);
                        gradeView.LayoutParameters = param_list;
                    }
                    params1.AddRule(LayoutRules.CenterHorizontal);
                    params1.AddRule(LayoutRules.CenterVertical);
                    rlOptions.LayoutParameters = params1;
                    // The bar is hidden just before the popup appears, so the touch block does not
                    // reach the popup.
                    GradesFragment.progressBar.Visibility = ViewStates.Gone;
                    context.Window.ClearFlags(WindowManagerFlags.NotTouchable);

                    alertCodePopup.ShowAtLocation(popupView, GravityFlags.Center, 0, 0);

                    closeButton.Click += delegate (object s, EventArgs args)
                    {
                        alertCodePopup.Dismiss();
                    };

                    // Whitespace is removed only to test for emptiness; the filter uses the full
                    // upper-cased text with an ordinal, case-sensitive Contains over all symbols,
                    // number grades included. Typing "b" lists every symbol containing "B". Text
                    // made only of spaces counts as empty and goes back to the list chosen by the
                    // number switch.
                    gradeText.TextChanged += (s, args) =>
                    {
                        try
                        {
                            string onlyLetters = Regex.Replace(gradeText.Text, @"\s+", String.Empty);
                            if (onlyLetters.Length > 0)
                            {
                                numberlayout.Visibility = ViewStates.Gone;
                                GradesData = masterGrades.Where(grade => grade.GradeSymbol.Contains(gradeText.Text.ToUpper())).ToList();
                            }
                            else
                            {
                                numberlayout.Visibility = ViewStates.Visible;
                                if (numberGrade.Checked)
                                {
                                    GradesData = masterGrades;
                                }
                                else
                                {
                                    GradesData = masterGrades.Where(grade => grade.IsNumberGrade == false).ToList();
                                }
                            }
                            // A filter with no matches shows one placeholder row quoting the
                            // upper-cased text, turns the border red and hides the number switch.
                            // Because the placeholder begins with "No grade", the popup adapter
                            // draws it in red and ignores taps on it.
                            if (GradesData.Count == 0 || GradesData == null)
                            {
                                GradesData = new List<APGradeSymbols>();
                                GradesData.Add(new APGradeSymbols() { GradeSymbol = "No grades matching '" + gradeText.Text.ToUpper() + "'" });
                                el.SetBackgroundColor(Color.ParseColor("#FFE8E6"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border_red);
                                numberlayout.Visibility = ViewStates.Gone;
                            }
                            else
                            {

                                el.SetBackgroundColor(Color.ParseColor("#E4F8FC"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border);
                            }

                            codeAdapter.UpdateList(context, GradesData);
                            codeAdapter.NotifyDataSetChanged();
                        }
                        catch (Exception ex)
                        {
                            UIHelper.LogException(ex, context);
                        }
                    };

                    // Either way the number switch row is shown again. Losing focus also hides the
                    // keyboard and grays the border; clearing focus from Enter, Search, OnTouch or
                    // the asterisk tap all end up here.
                    gradeText.FocusChange += (s, args) =>
                    {
                        try
                        {
                            if (args.HasFocus)
                            {
                                el.SetBackgroundColor(Color.ParseColor("#E4F8FC"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border);
                                //for number transition
                                numberlayout.Visibility = ViewStates.Visible;

                            }
                            else
                            {
                                el.SetBackgroundColor(Color.ParseColor("#E9E9E9"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border_gray);
                                //for number transition
                                numberlayout.Visibility = ViewStates.Visible;
                                imm.HideSoftInputFromWindow(popupView.WindowToken, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            UIHelper.LogException(ex, context);
                        }
                    };

                    // KeyPress fires on both key-down and key-up, so the filter below runs twice
                    // for each key.
                    gradeText.KeyPress += (s, args) =>
                    {
                        try
                        {
                            // Enter and Search close the keyboard and clear focus, which applies
                            // the gray unfocused style through FocusChange.
                            if (args.KeyCode == Keycode.Search || args.KeyCode == Keycode.Enter)
                            {
                                imm.HideSoftInputFromWindow(popupView.WindowToken, 0);
                                {
                                    gradeText.ClearFocus();
                                }
                            }
                            // Back is left to the popup, which closes on it.
                            args.Handled = args.KeyCode != Keycode.Back;
                            if (args.KeyCode == Keycode.Del && args.Event.Action == KeyEventActions.Down)
                            {
                                // Delete is handled by hand, once a press (on its key-down): the
                                // character before the cursor is removed, and then the filter runs
                                // again below. Setting Text also raises TextChanged, so the filter
                                // runs twice for this key.
                                int cursorPosition = gradeText.SelectionEnd;

                                if (cursorPosition > 0)
                                {
                                    SpannableStringBuilder stringBuilder = new SpannableStringBuilder(gradeText.Text);

                                    stringBuilder.Replace(cursorPosition - 1, cursorPosition, "");

                                    gradeText.Text = stringBuilder.ToString();

                                    gradeText.SetSelection(cursorPosition - 1);
                                }
                            }
                            // This filter ignores the number switch and searches all symbols.
                            // Unlike TextChanged it shows the number switch row when there are
                            // matches. Empty text matches every symbol, since Contains of an empty
                            // string is true.
                            GradesData = masterGrades.Where(grade => grade.GradeSymbol.Contains(gradeText.Text.ToUpper())).ToList();
                            if (GradesData.Count == 0 || GradesData == null)
                            {
                                GradesData = new List<APGradeSymbols>();
                                // The placeholder here quotes the text as typed, without
                                // upper-casing.
                                GradesData.Add(new APGradeSymbols() { GradeSymbol = "No grades matching '" + gradeText.Text + "'"});
                                el.SetBackgroundColor(Color.ParseColor("#FFE8E6"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border_red);
                                numberlayout.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                el.SetBackgroundColor(Color.ParseColor("#E4F8FC"));
                                el.SetBackgroundResource(Resource.Drawable.grade_edittext_border);
                                numberlayout.Visibility = ViewStates.Visible;

                            }

                            codeAdapter.UpdateList(context, GradesData);
                            codeAdapter.NotifyDataSetChanged();
                        }
                        catch (Exception) { }
                    };

                    // Tapping the asterisk restores the computed grade by sending AutoGrade with
                    // the flag set to false. The row is not changed before the answer, so an older
                    // snapshot of the student is dropped and OnErrorGradeDetails only alerts.
                    overrideAsterix.Click += delegate (object s, EventArgs args)
                    {
                        try
                        {
                            // The popup is closed before the request is sent, so the row keeps
                            // showing the override until the server answers.
                            gradeText.ClearFocus();
                            imm.HideSoftInputFromWindow(popupView.WindowToken, 0);
                            alertCodePopup.Dismiss();
                            if (Utils.IsConnected(context))
                            {
                                GradesFragment.listGradeCache.Remove(gradeResponse[id].StudentID);
                                presenter.UpdateGrade(context, extra_section_id, int.Parse(extra_marking_period_id), gradeResponse[id].StudentID, false, gradeResponse[id].AutoGrade, context.GetString(Resource.String.no_asterix));
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(context, view, context.GetString(Resource.String.err_no_internet));
                            }
                        }
                        catch (Exception ex)
                        {
                            UIHelper.LogException(ex, context);
                        }
                    };

                    // Checked shows every symbol, unchecked only non-number ones. An empty result
                    // gets the same placeholder as when the popup opens.
                    numberGrade.CheckedChange += delegate (object s, Android.Widget.CompoundButton.CheckedChangeEventArgs args)
                    {
                        try
                        {
                            if (args.IsChecked)
                            {
                                GradesData = masterGrades;
                            }
                            else
                            {
                                GradesData = masterGrades.Where(grade => grade.IsNumberGrade == false).ToList();
                            }
                            if (GradesData.Count == 0 || GradesData == null)
                            {
                                GradesData = new List<APGradeSymbols>();
                                GradesData.Add(new APGradeSymbols() { GradeSymbol = "No Grades found." });
                            }

                            codeAdapter.UpdateList(context, GradesData);
                            codeAdapter.NotifyDataSetChanged();
                        }
                        catch (Exception ex)
                        {
                            UIHelper.LogException(ex, context);
                        }
                    };

                    // Touching the symbol list clears the text box focus and hides the keyboard
                    // through OnTouch.
                    gradeView.SetOnTouchListener(this);

                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = Android.Views.LayoutInflater.From(parent.Context).
                       Inflate(Resource.Layout.all_columns_grades, parent, false);
                // The empty OnClick is passed so the Action<int> holder constructor, which looks
                // up the row views, is the one used.
                return new AllColumnsGradeHolder(itemView, OnClick);
            }
            void OnClick(int obj)
            {
            }
            /// <summary>
            /// Returns false so the list still scrolls and its rows still get their clicks after
            /// the focus and keyboard are dealt with.
            /// </summary>
            public bool OnTouch(View v, MotionEvent e)
            {
                gradeText.ClearFocus();
                numberlayout.Visibility = ViewStates.Visible;
                hideKeyboard();
                return false;
            }

            /// <summary>
            /// Uses the latest popup's window token, so it acts on the most recently opened popup.
            /// </summary>
            public void hideKeyboard()
            {
                try
                {
                    InputMethodManager keyboard = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                    keyboard.HideSoftInputFromWindow(popupView.WindowToken, 0);
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
        }

        /// <summary>
        /// Lists grade symbols inside the popup. Tapping a real symbol closes the popup and applies
        /// the grade to the selected student, locally and on the server.
        /// </summary>
        public class PopupGradesAdapter : RecyclerView.Adapter
        {
            Activity context;
            public List<APGradeSymbols> alertFieldDetails = new List<APGradeSymbols>();
            PopupGradesAdapterViewHolder vh;
            private View itemView;
            private View parentview;
            private PopupWindow popupV;
            /// <summary>
            /// The position indexes GradesFragment.listGrade, which matches the row adapter's list
            /// when that adapter was built from listGrade; the student id is the one sent to the
            /// server.
            /// </summary>
            int selectedStudentPosition, selectedStudentID;
            internal PopupGradesAdapter(Activity context, List<APGradeSymbols> alertFieldDetails, PopupWindow _popupV, View _parentview, int _selectedStudentPosition, int _selectedStudentID)
            {
                this.context = context;
                this.alertFieldDetails = alertFieldDetails;
                this.popupV = _popupV;
                this.selectedStudentPosition = _selectedStudentPosition;
                this.selectedStudentID = _selectedStudentID;
                this.parentview = _parentview;
            }
            public class PopupGradesAdapterViewHolder : RecyclerView.ViewHolder
            {
                public TextView fieldGrade { get; set; }
                public PopupGradesAdapterViewHolder(View itemView) : base(itemView)
                {
                    fieldGrade = itemView.FindViewById<TextView>(Resource.Id.column_Name);
                }
            }
            public override int ItemCount
            {
                get { return alertFieldDetails.Count; }
            }

            /// <summary>
            /// Replaces the shown list and redraws; the context is used only for logging.
            /// </summary>
            public void UpdateList(Activity context, List<APGradeSymbols> alertFieldDetails2)
            {
                try
                {
                    alertFieldDetails = alertFieldDetails2;
                    NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                itemView = LayoutInflater.From(parent.Context).
                       Inflate(Resource.Layout.popup_grade_each_row, parent, false);
                vh = new PopupGradesAdapterViewHolder(itemView);
                return vh;
            }

            /// <summary>
            /// Rows whose first eight characters are exactly "No grade" are treated as placeholders
            /// and drawn in red; a text of seven characters or fewer can never match. For example,
            /// "No grades matching 'Z'" is red, while "A+" is black.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    var vh = holder as PopupGradesAdapterViewHolder;
                    vh.fieldGrade.Text = alertFieldDetails[vh.AdapterPosition].GradeSymbol;

                    // The tag holds the row's position, which GradeSelected uses to look up the
                    // symbol.
                    vh.fieldGrade.Tag = position;
                    string noGrade = "";
                    if (vh.fieldGrade.Text.Length > 7)
                    {
                        noGrade = vh.fieldGrade.Text.Substring(0, 8);
                    }
                    if (noGrade == "No grade")
                    {
                        vh.fieldGrade.SetTextColor(Color.ParseColor("#F23535"));
                    }
                    else
                    {
                        vh.fieldGrade.SetTextColor(Color.ParseColor("#000000"));
                    }
                    
                    // Removing before adding keeps a recycled row from firing GradeSelected more
                    // than once per tap.
                    vh.fieldGrade.Click -= GradeSelected;
                    vh.fieldGrade.Click += GradeSelected;

                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// A placeholder tap does nothing and leaves the popup open. A real symbol closes the
            /// popup; when offline only a snackbar appears and the row keeps its grade.
            /// </summary>
            private void GradeSelected(object sender, EventArgs e)
            {
                try
                {
                    var grd = (TextView)sender;
                    int id = (int)grd.Tag;

                    InputMethodManager keyboard = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                    keyboard.HideSoftInputFromWindow(parentview.WindowToken, 0);
                    string enteredText = alertFieldDetails[id].GradeSymbol;

                    string noGrade = "";
                    if (enteredText.Length > 7)
                    {
                        noGrade = enteredText.Substring(0, 8);
                    }

                    if(noGrade != "No grade")
                    {
                        popupV.Dismiss();
                        if (Utils.IsConnected(context))
                        {
                            // The student's older snapshot is removed first, so the Add below
                            // cannot throw on a duplicate key and the snapshot kept is the state
                            // just before this edit.
                            GradesFragment.listGradeCache.Remove(GradesFragment.listGrade[selectedStudentPosition].StudentID);
                            // The snapshot is a new object built from the listed fields, so the
                            // in-place edits that follow do not reach it. Fields not listed here
                            // keep their defaults in the snapshot.
                            StudentAverageAndGradeModel student = new StudentAverageAndGradeModel()
                            {
                                Grade = GradesFragment.listGrade[selectedStudentPosition].Grade,
                                AutoAverage = GradesFragment.listGrade[selectedStudentPosition].AutoAverage,
                                AutoGrade = GradesFragment.listGrade[selectedStudentPosition].AutoGrade,
                                FirstName = GradesFragment.listGrade[selectedStudentPosition].FirstName,
                                LastName = GradesFragment.listGrade[selectedStudentPosition].LastName,
                                CharName25 = GradesFragment.listGrade[selectedStudentPosition].CharName25,
                                DeleteStatus = GradesFragment.listGrade[selectedStudentPosition].DeleteStatus,
                                ManualGrade = GradesFragment.listGrade[selectedStudentPosition].ManualGrade,
                                MarkingPeriodID = GradesFragment.listGrade[selectedStudentPosition].MarkingPeriodID,
                                MarkingperiodType = GradesFragment.listGrade[selectedStudentPosition].MarkingperiodType,
                                Overrided = GradesFragment.listGrade[selectedStudentPosition].Overrided,
                                Photo = GradesFragment.listGrade[selectedStudentPosition].Photo,
                                StudentID = GradesFragment.listGrade[selectedStudentPosition].StudentID,
                                StudentName = GradesFragment.listGrade[selectedStudentPosition].StudentName
                            };
                            GradesFragment.listGradeCache.Add(GradesFragment.listGrade[selectedStudentPosition].StudentID, student);
                            // The row shows the new grade and the override mark at once, before
                            // the server answers; a failure is undone from the snapshot in
                            // OnErrorGradeDetails.
                            GradesFragment.listGrade[selectedStudentPosition].Grade = enteredText;
                            GradesFragment.listGrade[selectedStudentPosition].Overrided = true;
                            GradesFragment.madapter.NotifyDataSetChanged();
                            presenter.UpdateGrade(context, extra_section_id, int.Parse(extra_marking_period_id), selectedStudentID, true, enteredText, context.GetString(Resource.String.asterix));
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(context, GradesFragment.view, context.GetString(Resource.String.err_no_internet));
                        }
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
        }

        /// <summary>
        /// A null message does nothing. Otherwise any saved snapshot replaces the row, the list is
        /// redrawn, and a fixed alert appears in place of the server's message. The snapshot stays
        /// in listGradeCache until the next send for that student removes it.
        /// </summary>
        public void OnErrorGradeDetails(Context context, string errormsg, int studentId)
        {
            try
            {
                if (errormsg != null)
                {
                    // A snapshot saved by GradeSelected for this student puts the row back; the
                    // asterisk restore saves none, as it changes no row before the answer.
                    if (listGradeCache.TryGetValue(studentId, out StudentAverageAndGradeModel student))
                    {
                        // FindIndex returns -1 if the student is no longer in the list; the
                        // indexer then throws, and the catch logs it without showing the alert.
                        var studentIndex = listGrade.FindIndex(y => y.StudentID == studentId);
                        listGrade[studentIndex] = student;
                    }
                    // A null row list becomes an empty one, so the adapter shows zero rows.
                    if (listGrade != null)
                        madapter.UpdateList(Activity, listGrade);
                    else
                    {
                        listGrade = new List<StudentAverageAndGradeModel>();
                        madapter.UpdateList(Activity, listGrade);
                    }
                    madapter.NotifyDataSetChanged();
                    UIHelper.Alert(Activity, "Error !", "Unable to reach server. Please try again after sometime.");
                }

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Reloads every row from the server for the current section and marking period, so
        /// DataUpdate replaces locally edited rows with the server's values. Snapshots in
        /// listGradeCache are left as they are.
        /// </summary>
        public void GradeChange()
        {
            try
            {

                if (Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.err_no_internet));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }
    }
}
