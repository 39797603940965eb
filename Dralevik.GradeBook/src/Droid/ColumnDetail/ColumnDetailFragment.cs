/*
 * Shows one gradebook column as a list of students and their scores, and lets the teacher edit
 * those scores in place with the in-layout MyKeyboard. OnCreateView wires the views and asks
 * ColumnDetailPresenter for the column. LoadColumnDetails then stores the response in a static
 * field, rounds and sorts the scores, snapshots them as JSON in tempScores and hands them to the
 * nested ColumnAdapter. In each row, text changes are validated through the IScore facade, and on
 * focus loss a changed value is written to a pending local table through GradeBookDBBL instead of
 * being sent at once. Done, or save-and-exit from the Cancel dialog, leaves edit mode, uploads the
 * pending rows in one batch through FinalScoreUpdate and reloads on success. The fragment and
 * adapter share most state through static fields (the response, edit and warning flags, and
 * views), so LoadColumnDetails must have run before the row handlers or the upload use it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Droid.AddColumn;
using Dralevik.GradeBook.Droid.Annotation;
using Dralevik.GradeBook.Droid.AllColumns;
using Dralevik.GradeBook.Droid.Common.Presenter;
using Dralevik.GradeBook.Droid.GradeBook;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Score;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    /// <summary>
    /// Passes itself as the view to ColumnDetailPresenter and
    /// GBUpdateAssignmentHeaderTogglesPresenter, and receives touches on the student list through
    /// OnTouch. Many members are static so the nested ColumnAdapter can reach them without holding
    /// a reference to the fragment.
    /// </summary>
    public class ColumnDetailFragment : Android.Support.V4.App.Fragment, IColumnDetailView, IGBUpdateAssignmentHeaderTogglesView, View.IOnTouchListener
    {
        /// <summary>
        /// These static fields are shared by every instance of the fragment and by the nested
        /// adapter. They keep their values after the fragment is destroyed, until reassigned.
        /// </summary>
        private static int appBarHeight = 0;
        /// <summary>
        /// Together with appBarHeight, this holds the header height captured from the laid-out view
        /// before edit mode shrinks the header to 0. ExitEditMode writes it back. A value of 0
        /// means nothing has been captured yet.
        /// </summary>
        private static int headerLayoutHeight = 0;
        private static int warningLayoutHeight = 0;
        private static bool isFirstTimeLoad = true;
        /// <summary>
        /// The column currently shown. LoadColumnDetails replaces it on every load and passes the
        /// same object to the new adapter. The adapter's handlers read possible points, decimal
        /// places, the warn setting and the score list from this field rather than from their own
        /// columnDetail.
        /// </summary>
        private static IndividualColumnResponse individualColumnResponse = null;
        /// <summary>
        /// The adapter attached to the list. A new one replaces it on every load, and
        /// RecalculatedResponse and UpdateAnnotationRecycler act on whichever one is current.
        /// </summary>
        private static ColumnAdapter adapter;
        /// <summary>
        /// Recreated on every reload in CallingServiceMethod and set to null in OnDestroy. The
        /// adapter keeps the instance it was built with, and its annotation and item handlers call
        /// that one.
        /// </summary>
        private ColumnDetailPresenter presenter;
        private static EditText tempET;
        private GBUpdateAssignmentHeaderTogglesPresenter gbUpdateTogglesPresenter;
        /// <summary>
        /// The launching activity's intent extras, read in OnCreateView. DeleteColumn reads
        /// activity_name from it again after a successful delete.
        /// </summary>
        private Bundle bundle;
        /// <summary>
        /// These extra_ fields start from the intent extras. When isFromColumnInfoFragment is set,
        /// CallingServiceMethod overwrites them from ColumnInfoBundleData before reloading. They
        /// are also passed on to the edit and column info screens.
        /// </summary>
        private int extra_assignment_id;
        private String extra_gradebook_Name;
        private int extra_section_id;
        private string extra_from_activity;
        private string extra_column_weight;
        private string extra_viewing_column_name;
        /// <summary>
        /// First set from the MPid extra, then replaced on each load by the marking period name in
        /// CharName25. It is sent as MPname when the edit screen opens.
        /// </summary>
        string ViewingMarkingPeriodname;
        private int extra_withdrawn_count;
        private string extra_mp_name;
        private string extra_mp_id;
        private bool extra_isWithdrawn;
        private string extra_withdrawn_color_code;
        private View view;
        private bool extra_is_column_locked;
        ImageView publicPrivate;
        ImageView lockColumn;
        /// <summary>
        /// Done and Cancel sit in the activity's edit header. Their full or dimmed-and-disabled
        /// state is changed only through the Done/Cancel helper methods below.
        /// </summary>
        private static ImageView doneImageView;
        private static ImageView cancelImageView;
        private TextView possiblePointsTv;
        private TextView possiblePoints_EditScore;
        private TextView columnWeightTv;
        /// <summary>
        /// Shown and hidden together with the window's NotTouchable flag, so while it is visible
        /// the whole screen ignores touches.
        /// </summary>
        private ProgressBar progressBar;
        /// <summary>
        /// The shared local settings store. It supplies the staff ID for the photo query and holds
        /// the include-withdrawn preference that OnDestroy resets.
        /// </summary>
        LocalDataSource localDataSource;
        public static LinearLayout headerLayout;
        /// <summary>
        /// True while a validation warning or error is displayed. While set, other score fields
        /// give up focus, list touches shake the faulty row and keep the keyboard up, and focus
        /// loss skips reformatting. Ignore, ExitEditMode and a valid or blank entry clear it.
        /// </summary>
        private static bool isErrorOrWarning = false;
        /// <summary>
        /// Local database access, recreated in OnCreateView. It holds the pending score rows
        /// between a focus-loss commit and the batch upload, and also supplies the gradebook and
        /// the student photos.
        /// </summary>
        private static GradeBookDBBL gradeBookDBBL;
        /// <summary>
        /// Counts focus losses since the last warning was raised. 0 means the next focus loss
        /// records its own row as warningElement.
        /// </summary>
        private static int isAlreadyShaked = 0;
        private static TextView errorMessageTextView;
        private static TextView warningMessageTextView;
        /// <summary>
        /// Pull-to-refresh reloads the column. Edit mode disables it; ExitEditMode, a finished Done
        /// and the app bar offset handler enable it again.
        /// </summary>
        private static SwipeRefreshLayout swipeRefresh;
        /// <summary>
        /// The row layout of the field with the pending warning or error. OnTouch and focus losses
        /// in other rows replay the shake animation on it. ExitEditMode sets it back to null.
        /// </summary>
        private static LinearLayout warningElement = null;
        private static bool allowWarning = false;
        private static bool handlingColorsForEditText;
        /// <summary>
        /// Reset to true at the end of every LoadColumnDetails call, so a freshly loaded column
        /// never brings up the Cancel dialog until a score is typed.
        /// </summary>
        public static bool isEditScoreDataNotChanged = true;
        /// <summary>
        /// The Cancel dialog. Each of its three choices dismisses it first, because
        /// SetCancelable(false) leaves no other way to close it.
        /// </summary>
        public AlertDialog ad;
        /// <summary>
        /// Used only to hide the system keyboard in OnActivityCreated.
        /// </summary>
        private static InputMethodManager imm;
        /// <summary>
        /// The latest validation result from any row. A focus-loss commit takes the score, symbol
        /// and symbol ID from here, so it relies on the text-change or focus-gain validation of the
        /// same field having run last.
        /// </summary>
        private static ScoreValidationResponse scoreValidationResponse;
        /// <summary>
        /// Recreated from ScoreFactory before each validation. ValidateScore is called on whichever
        /// instance was created last.
        /// </summary>
        private static IScore scoreFacade;
        public static bool countInAverageClick = false;
        /// <summary>
        /// TempEditText collects every score field the adapter has bound. It is used to enable or
        /// disable them as a group and is cleared when edit mode ends.
        /// </summary>
        public static List<EditText> TempEditText = new List<EditText>();

        //Added For Keyboard
        public static MyKeyboard keyboard;
        /// <summary>
        /// The input connection of the focused score field, through which MyKeyboard types into it.
        /// It is replaced each time a field gains focus with no warning pending.
        /// </summary>
        private static BaseInputConnection inputConnection;
        /// <summary>
        /// The field that last gained focus with no warning pending. Ignore restores its
        /// focused-style background, and ExitEditMode clears its focus and cursor.
        /// </summary>
        private static EditText currentEditText = null;
        /// <summary>
        /// Scratch value for the focus-loss commit: the stored number as text, else the stored
        /// symbol, else empty. It is rewritten on every commit attempt.
        /// </summary>
        public static string currentValue = string.Empty;
        /// <summary>
        /// Photos for the current section. They are passed to each new adapter, which copies the
        /// matching photo onto each row's score when it binds the row.
        /// </summary>
        public List<AllStudentsPhotoResponse> allStudentsPhotoResponse;
        private List<GradebookDetail> gradebookDetail;
        /// <summary>
        /// Static so the adapter's handlers and OnClick can reach the list, its layout manager and
        /// its padding.
        /// </summary>
        private static RecyclerView recyclerView;
        /// <summary>
        /// The activity's app bar. Edit mode sets its height to 0, and ExitEditMode restores it
        /// from appBarHeight.
        /// </summary>
        private static AppBarLayout appBarLayout;
        /// <summary>
        /// errorLayout holds the red error bar and warningLayout the orange warning bar. Each
        /// branch that shows one of them hides the other, so at most one is visible after a
        /// validation pass.
        /// </summary>
        public static LinearLayout errorLayout;
        public static LinearLayout warningLayout;
        /// <summary>
        /// The compact header shown while editing. While it is visible, the app bar offset handler
        /// keeps pull-to-refresh disabled.
        /// </summary>
        private static LinearLayout headerEditScore;
        /// <summary>
        /// JSON copy of the rounded, sorted scores taken at load time. A successful upload triggers
        /// a reload, so the copy then moves to the newly stored scores.
        /// </summary>
        private static string tempScores;
        public static bool recyclerviewPadding = true;
        /// <summary>
        /// The Ignore button in the warning/error bar. Its click handler is attached in
        /// OnCreateView.
        /// </summary>
        private static Button ignoreButton;
        public static bool defaultErrorOrWarningMessageHandling = false;
        public static int count = 1;
        /// <summary>
        /// The column rebuilt from tempServiceData when the Cancel dialog's discard option reloads
        /// the screen.
        /// </summary>
        public static IndividualColumnResponse temdataforExitWithoutSave;
        public static int? selectedSymbolID;
        /// <summary>
        /// When true, the next CallingServiceMethod takes its parameters from
        /// ColumnInfoFragment.ColumnInfoBundleData instead of the current extra_ fields. This class
        /// only ever clears it.
        /// </summary>
        public static bool isFromColumnInfoFragment = false;
        /// <summary>
        /// The column's short name, shown in the delete confirmation. It stays empty until a load
        /// with a non-null ShortName.
        /// </summary>
        private String columnName = "";
        /// <summary>
        /// True when the column or its marking period is locked, as set by LoadColumnDetails.
        /// OnCreateOptionsMenu, row binding and annotation taps read it to block edits.
        /// </summary>
        public static bool handlingLockChange;
        /// <summary>
        /// The score row whose annotation was tapped last. UpdateAnnotationRecycler writes the new
        /// note into the adapter row with the same StudentID.
        /// </summary>
        public static ScoreMPAvg selectedScore;
        /// <summary>
        /// The annotation label tapped last. UpdateAnnotationRecycler does nothing until a tap has
        /// set it.
        /// </summary>
        private static TextView tempTextview;
        /// <summary>
        /// Reloaded on every row bind. The latest instance is used for all shakes.
        /// </summary>
        public static Animation shake = null;
        /// <summary>
        /// The include-withdrawn switch from the activity layout. Toggling it asks the server to
        /// change the section setting.
        /// </summary>
        private Switch switchWithdrawn;
        /// <summary>
        /// Kept so ChangeMenuColor can recolor the items once the menu exists. It stays null until
        /// OnCreateOptionsMenu runs, and ChangeMenuColor does nothing before then.
        /// </summary>
        private IMenu mOptionsMenu;
        /// <summary>
        /// One scroller reused for every focus and validation scroll. Each use sets TargetPosition
        /// before starting it.
        /// </summary>
        static RecyclerView.SmoothScroller customSmoothScroller;
        /// <summary>
        /// JSON for a whole column response. The discard option deserializes it to reload the
        /// screen; this class reads it but never assigns it.
        /// </summary>
        public static string tempServiceData;
        /// <summary>
        /// The divider and possible-points block in the header. A load hides them for Standard
        /// sections.
        /// </summary>
        LinearLayout img_deviderForPossiblePoints;
        LinearLayout ll_PossiblePoints;
        /// <summary>
        /// Takes no arguments because every input comes from the activity's intent extras.
        /// </summary>
        public static ColumnDetailFragment NewInstance()
        {
            return new ColumnDetailFragment();
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The row picked by a smooth scroll snaps to the top of the list.
        /// </summary>
        public class CustomSmoothScroller : LinearSmoothScroller
        {
            public CustomSmoothScroller(Context context) : base(context) { }

            protected override int VerticalSnapPreference
            {
                get
                {
                    return SnapToStart;
                }
            }

            protected override void OnStart()
            {
                base.OnStart();

                Task.Delay(1);
            }
        }

        /// <summary>
        /// countInAverageClick is a static flag set outside this method. When it is set on resume,
        /// the column is reloaded once and the flag is cleared.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                if (countInAverageClick == true)
                {
                    // Touches stay blocked until the reload is applied; LoadColumnDetails hides
                    // the bar and clears the flag.
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                    CallingServiceMethod();

                    countInAverageClick = false;
                }
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                this.presenter = null;
                this.gbUpdateTogglesPresenter = null;
                // Leaving the screen resets the stored include-withdrawn preference to false.
                localDataSource.SaveIncludeWithdrawn(false);

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// While a score warning or error is shown, vertical scrolling is switched off so the
        /// faulty row stays in view.
        /// </summary>
        public class CustomLayoutManager : LinearLayoutManager
        {
            /// <summary>
            /// Starts enabled. The validation handler turns it off while a warning or error is
            /// shown, and turns it on again when the row becomes valid, blank or ignored.
            /// </summary>
            private bool isScrollEnabled = true;
            public CustomLayoutManager(Context context) : base(context)
            {
            }
            /// <summary>
            /// Callers change the flag and then assign the same manager to the list again.
            /// </summary>
            public void SetScrollEnabled(bool flag)
            {
                this.isScrollEnabled = flag;
            }

            public override bool CanScrollVertically()
            {
                // Scrolling needs both the local flag and the base class's own check.
                return isScrollEnabled && base.CanScrollVertically();
            }
        }

        /// <summary>
        /// Runs after OnCreateView, so view is already inflated and has a window token for hiding
        /// the keyboard.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            try
            {
                imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                // The soft keyboard is hidden because score entry uses the in-layout MyKeyboard.
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                base.OnActivityCreated(savedInstanceState);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }
        
        /// <summary>
        /// Builds the screen in a fixed order: inflate the layout and block input, set up the list
        /// and keyboard, read the extras and request the column, prepare local data, then find the
        /// activity's header views and attach handlers. The column itself arrives later through
        /// LoadColumnDetails. Any exception skips the remaining setup and is only logged, and the
        /// inflated view is still returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_columndetail, container, false);
                // Makes the activity call OnCreateOptionsMenu for this fragment, which adds the
                // edit, delete and column info items.
                HasOptionsMenu = true;


                progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressbar_columndetail);

                progressBar.Visibility = ViewStates.Visible;
                // The whole window ignores touches until the first load or an error clears the
                // flag.
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresh);

                handlingColorsForEditText = true;
                var focusedView = Activity.CurrentFocus;
                if (focusedView != null)
                {
                    focusedView.ClearFocus();
                }
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.columndetail_recycler_students);
                // Touches on the list go to OnTouch, which either shakes the faulty row or
                // unfocuses all score fields.
                recyclerView.SetOnTouchListener(this);


                // The large cache keeps bound rows out of the recycle pool, so each EditText and
                // its handlers stay with one row while scrolling.
                recyclerView.SetItemViewCacheSize(10000);

                keyboard = view.FindViewById<MyKeyboard>(Resource.Id.keyboard);
                keyboard.Visibility = ViewStates.Gone;


                // The custom manager lets validation freeze vertical scrolling while a warning is
                // up.
                RecyclerView.LayoutManager layoutManager = new CustomLayoutManager(Activity);
                // Prefetch is off, so rows are bound only when they are laid out.
                layoutManager.ItemPrefetchEnabled = false;
                recyclerView.SetLayoutManager(layoutManager);





                // LocalDataSource is a shared instance obtained from GetInstance.
                localDataSource = LocalDataSource.GetInstance();
                // Extras may be null. In that case no request is made and the progress bar stays
                // visible.
                bundle = Activity.Intent.Extras;

                presenter = new ColumnDetailPresenter(this);

                // Without a connection, nothing is requested and the progress bar stays up.
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    if (bundle != null)
                    {
                        // Missing integer extras read as 0, and with both IDs at 0 no request is
                        // sent below.
                        extra_gradebook_Name = bundle.GetString("gradebook_title");
                        extra_assignment_id = bundle.GetInt("assignment_id");
                        extra_section_id = bundle.GetInt("section_id");
                        extra_from_activity = bundle.GetString("activity_name");
                        extra_column_weight = bundle.GetString("column_weight");
                        ViewingMarkingPeriodname = bundle.GetString("MPid");
                        extra_mp_name = bundle.GetString("MPname");
                        extra_mp_id = bundle.GetString("MPid");

                        // A request is sent only when at least one of the assignment ID and the
                        // section ID is non-zero. extra_mp_id must parse as an integer.
                        if (extra_assignment_id != 0 || extra_section_id != 0)
                        {
                            // Convert.ToInt32 gives 0 for a null MPid but throws for non-numeric
                            // text. The catch then logs it and the rest of the setup is skipped.
                            presenter.GetColumnDetails(Activity, Activity, extra_assignment_id, extra_section_id, Convert.ToInt32(extra_mp_id));
                        }
                    }
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }

                // A new database helper is created for each fragment and stored in the shared
                // static field.
                gradeBookDBBL = new GradeBookDBBL();
                // Scores left pending by a column closed without Done are not sent with this one.
                gradeBookDBBL.DeleteAllStudentsScore();
                gbUpdateTogglesPresenter = new GBUpdateAssignmentHeaderTogglesPresenter(this);

                gradebookDetail = gradeBookDBBL.GetGradebook();
                
                // The photos for this section are loaded from the local database. Rows with no
                // matching photo show the default icon.
                allStudentsPhotoResponse = gradeBookDBBL.GetAllStudentsPhoto(localDataSource.GetStaffId()).Where(x => x.SectionID == extra_section_id).ToList();

                // These header views belong to the activity's layout, so they are looked up on
                // Activity and not on the fragment's view.
                appBarLayout = Activity.FindViewById<AppBarLayout>(Resource.Id.app_bar_layout);
                ignoreButton = Activity.FindViewById<Button>(Resource.Id.ignoreButton);
                errorMessageTextView = Activity.FindViewById<TextView>(Resource.Id.errorMessageTextView);
                warningMessageTextView = Activity.FindViewById<TextView>(Resource.Id.warningMessageTextView);
                headerEditScore = Activity.FindViewById<LinearLayout>(Resource.Id.headerEditMode);
                errorLayout = Activity.FindViewById<LinearLayout>(Resource.Id.errorLayout);
                warningLayout = Activity.FindViewById<LinearLayout>(Resource.Id.warningLayout);
                // headerLayout is the only header part found in the fragment's own view.
                headerLayout = view.FindViewById<LinearLayout>(Resource.Id.header_layout);
                // Focus moves to the app bar so that no score field holds it when the list first
                // appears.
                appBarLayout.RequestFocus();

                //Withdrawn 
                switchWithdrawn = Activity.FindViewById<Switch>(Resource.Id.switch_btn);
                // Checked is set before the handler is attached, so this assignment sends no
                // request. LoadColumnDetails later sets Checked with the handler attached, so a
                // differing value there does call UpdateSection.
                switchWithdrawn.Checked = extra_isWithdrawn;
                // Removing the handler before adding it prevents it from being attached twice.
                switchWithdrawn.CheckedChange -= SwitchWithdrawn_CheckedChange;
                switchWithdrawn.CheckedChange += SwitchWithdrawn_CheckedChange;

                possiblePointsTv = Activity.FindViewById<TextView>(Resource.Id.textview_possiblepoints);
                columnWeightTv = Activity.FindViewById<TextView>(Resource.Id.textview_columnweight);
                LinearLayout imvWeighted = Activity.FindViewById<LinearLayout>(Resource.Id.layoutWeighted);
                img_deviderForPossiblePoints = Activity.FindViewById<LinearLayout>(Resource.Id.img_deviderForPossiblePoints);
                ll_PossiblePoints = Activity.FindViewById<LinearLayout>(Resource.Id.ll_PossiblePoints);
                possiblePoints_EditScore = Activity.FindViewById<TextView>(Resource.Id.textview_possiblepoints_editscore);
                TextView tvPossiblePoints = Activity.FindViewById<TextView>(Resource.Id.textview_possiblepoints_title);

                // Created once per fragment and shared with the adapter through the static field.
                customSmoothScroller = new CustomSmoothScroller(Activity);

                // Only the exact string "Y" marks a weighted column. Null or any other value hides
                // the weight views.
                if ("Y".Equals(extra_column_weight))
                {
                    columnWeightTv.Visibility = ViewStates.Visible;
                    tvPossiblePoints.Visibility = ViewStates.Visible;
                    imvWeighted.Visibility = ViewStates.Visible;
                }
                else
                {
                    columnWeightTv.Visibility = ViewStates.Gone;
                    tvPossiblePoints.Visibility = ViewStates.Gone;
                    imvWeighted.Visibility = ViewStates.Gone;
                }



                // publicPrivate and lockColumn are the header toggles. Their images and enabled
                // state are set on each load, and their clicks send the change through the toggles
                // presenter.
                publicPrivate = Activity.FindViewById<ImageView>(Resource.Id.imageview_type);
                lockColumn = Activity.FindViewById<ImageView>(Resource.Id.imageview_lock);

                doneImageView = Activity.FindViewById<ImageView>(Resource.Id.doneImageView);
                cancelImageView = Activity.FindViewById<ImageView>(Resource.Id.cancelImageView);



                // Done uploads the pending scores. Cancel leaves edit mode, or first asks if
                // anything changed.
                doneImageView.Click += DoneImageClick;
                cancelImageView.Click += CancelImageClick;

                lockColumn.Click += LockButtonClick;
                publicPrivate.Click += PublicPrivateClick;


                swipeRefresh.Post(() =>
                {
                });

                if (swipeRefresh != null)
                {

                    // Each pull reloads through CallingServiceMethod, which also takes
                    // ColumnInfoBundleData first if isFromColumnInfoFragment is set.
                    swipeRefresh.Refresh += (object sender, EventArgs e) =>
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                        CallingServiceMethod();

                        // The swipe spinner stops at once; the progress bar shows the reload
                        // instead.
                        swipeRefresh.Refreshing = false;
                    };
                }

                // Pull-to-refresh is allowed only with the app bar fully expanded (offset 0) and
                // never while the edit header is visible.
                appBarLayout.OffsetChanged += (object sender, AppBarLayout.OffsetChangedEventArgs args) =>
                {
                    // While the edit header is shown, pull-to-refresh stays off, so a reload
                    // cannot replace the list while a score is being edited.
                    if (headerEditScore.Visibility == ViewStates.Visible)
                    {
                        swipeRefresh.Enabled = false;
                    }
                    else
                    {
                        swipeRefresh.Enabled = (Math.Abs(args.VerticalOffset) == 0);
                    }
                };

                // Ignore accepts the shown warning or error. It re-enables all fields and
                // scrolling and sets allowWarning so the next validation pass does not show the
                // warning again.
                ignoreButton.Click += (a, c) =>
                {
                    errorLayout.Visibility = ViewStates.Gone;
                    warningLayout.Visibility = ViewStates.Gone;
                    DoneAndCancelIconVisible();
                    allowWarning = true;

                    foreach (var edit in TempEditText)
                    {
                        edit.Enabled = true;
                    }

                    if (currentEditText != null)
                    {
                        currentEditText.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle);
                    }
                    isErrorOrWarning = false;

                    // The cast expects the manager set in OnCreateView to still be in place. The
                    // same manager is set again after scrolling is enabled.
                    var layout = (CustomLayoutManager)recyclerView.GetLayoutManager();
                    layout.SetScrollEnabled(true);
                    recyclerView.SetLayoutManager(layout);

                };

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }

            return view;
        }

        /// <summary>
        /// "Invisible" here means dimmed to half alpha and disabled; the views stay in the layout.
        /// </summary>
        public static void DoneAndCancelIconVisible()
        {
            DoneIconVisible();
            CancelIconVisible();
        }

        public static void DoneAndCancelIconInvisible()
        {
            DoneIconInvisible();
            CancelIconInvisible();
        }

        /// <summary>
        /// Enables Done at full opacity. Besides a changed score, Ignore and list touches also
        /// enable it through DoneAndCancelIconVisible.
        /// </summary>
        public static void DoneIconVisible()
        {
            doneImageView.Alpha = 1.0f;
            doneImageView.Enabled = true;
        }

        /// <summary>
        /// Dims Done, so after a load or ExitEditMode there is nothing to save until a score
        /// changes again.
        /// </summary>
        public static void DoneIconInvisible()
        {
            doneImageView.Alpha = 0.5f;
            doneImageView.Enabled = false;
        }

        /// <summary>
        /// Cancel is dimmed while a warning or error is up, and enabled again when the row becomes
        /// valid, blank or ignored.
        /// </summary>
        public static void CancelIconVisible()
        {
            cancelImageView.Alpha = 1.0f;
            cancelImageView.Enabled = true;
        }

        public static void CancelIconInvisible()
        {
            cancelImageView.Alpha = 0.5f;
            cancelImageView.Enabled = false;
        }

        /// <summary>
        /// Hides both message bars without touching field backgrounds, scrolling or
        /// isErrorOrWarning. Callers reset those themselves.
        /// </summary>
        public static void WarningAndErrorViewInvisible()
        {
            errorLayout.Visibility = ViewStates.Gone;
            warningLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Sends the new include-withdrawn state for the section. The progress bar stays up until a
        /// later reload or error clears it. SwitchChange is one such reload.
        /// </summary>
        void SwitchWithdrawn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                    presenter.UpdateSection(Activity, extra_section_id, e.IsChecked);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(Activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Reloads the column after the include-withdrawn setting changes, so the list can gain or
        /// lose withdrawn students.
        /// </summary>
        public void SwitchChange()
        {
            CallingServiceMethod();
        }

        /// <summary>
        /// Called on a list touch with no pending warning or error. It drops focus from every score
        /// field and draws them with the white background.
        /// </summary>
        public void DisableEditTextCursor()
        {
            try
            {
                DoneAndCancelIconVisible();


                if (TempEditText != null && TempEditText.Count() > 0)
                {
                    foreach (var edit in TempEditText)
                    {
                        // Fields whose Text is null are skipped. The others lose focus, and that
                        // also runs their focus-loss commit.
                        if (edit.Text != null)
                        {
                            edit.ClearFocus();
                            edit.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        /// <summary>
        /// Rounds a score to the column's decimal places by formatting and parsing it again. 0
        /// means no decimals, 1 means one decimal, any other value means two. For example, 7.456
        /// with one decimal place gives 7.5. If parsing fails the result is 0.
        /// </summary>
        public decimal SetDecimalPlaceSettingForScore(decimal studentScore)
        {
            decimal returnResult = new decimal();

            try
            {
                // The N formats use the current culture and insert group separators; for example,
                // 1234.5 with one decimal place gives "1,234.5" in an English culture.
                // Convert.ToDecimal parses with the same culture, so the value survives the round
                // trip. Before any load the static response is null, the access throws, and 0 is
                // returned.
                returnResult = Convert.ToDecimal(individualColumnResponse.NumberOfDecimalPlaces == 0
                                ? studentScore.ToString("N0")
                                : (individualColumnResponse.NumberOfDecimalPlaces == 1
                                    ? studentScore.ToString("N1")
                                    : studentScore.ToString("N2")));
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }

            return returnResult;
        }

        /// <summary>
        /// The menu may be created before or after the first load. Passing !handlingLockChange
        /// applies the lock state from the last load, and LoadColumnDetails recolors the items
        /// again when it runs.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            mOptionsMenu = menu;
            inflater.Inflate(Resource.Menu.add_score_menu, menu);
            ChangeMenuColor(!handlingLockChange);
        }

        /// <summary>
        /// value true means the column can be edited. In the non-Standard branch only the delete
        /// title is recolored; the edit item changes only through SetEnabled.
        /// </summary>
        public void ChangeMenuColor(bool value)
        {
            try
            {
                if (mOptionsMenu != null)
                {
                    // In Standard and Hybrid gradebooks, edit and delete are always greyed out,
                    // whatever the lock state.
                    if (individualColumnResponse != null &&
                        individualColumnResponse.SectionType != null &&
                        (individualColumnResponse.SectionType.Equals("Standard") ||
                        individualColumnResponse.SectionType.Equals("Hybrid")))
                    {
                        IMenuItem edit = mOptionsMenu.FindItem(Resource.Id.action_edit);
                        IMenuItem delete = mOptionsMenu.FindItem(Resource.Id.action_delete);

                        // The items' ToString gives their title text, which is wrapped in a span
                        // to tint it.
                        SpannableString s1 = new SpannableString(edit.ToString());
                        SpannableString s2 = new SpannableString(delete.ToString());
                        s1.SetSpan(new ForegroundColorSpan(Color.LightGray), 0, s1.Length(), 0);
                        s2.SetSpan(new ForegroundColorSpan(Color.LightGray), 0, s2.Length(), 0);
                        edit.SetTitle(s1);
                        delete.SetTitle(s2);
                        edit.SetEnabled(false);
                        delete.SetEnabled(false);
                    }
                    else
                    {
                        IMenuItem edit = mOptionsMenu.FindItem(Resource.Id.action_edit);
                        IMenuItem delete = mOptionsMenu.FindItem(Resource.Id.action_delete);

                        SpannableString s = new SpannableString(delete.ToString());

                        // Otherwise, value false (column or marking period locked) greys out and
                        // disables both items, and true shows delete in red.
                        if (value)
                        {
                            s.SetSpan(new ForegroundColorSpan(Color.Red), 0, s.Length(), 0);
                        }
                        else
                        {
                            s.SetSpan(new ForegroundColorSpan(Color.LightGray), 0, s.Length(), 0);
                        }

                        delete.SetTitle(s);

                        edit.SetEnabled(value);
                        delete.SetEnabled(value);
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Every branch returns true, including unknown items, so no item is passed on to the base
        /// handling.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_edit:
                    try
                    {
                        if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                        {
                            // Opens the add/edit column screen in edit mode for this assignment,
                            // with the gradebook and marking period extras this screen holds.
                            Intent intent = new Intent(Activity, typeof(AddColumnActivity));

                            intent.PutExtra("gradebook_title", extra_gradebook_Name);
                            intent.PutExtra("MPname", ViewingMarkingPeriodname);
                            intent.PutExtra("MPid", extra_mp_id);
                            intent.PutExtra("section_id", extra_section_id);
                            intent.PutExtra("column_weight", extra_column_weight);
                            intent.PutExtra("column_add_or_edit", "edit");
                            intent.PutExtra("assignment_id", extra_assignment_id);

                            // Request code 111 is shared with the column info screen.
                            StartActivityForResult(intent, 111);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        UIHelper.LogException(ex, this.Context);
                    }

                    return true;

                case Resource.Id.action_delete:
                    try
                    {
                        AlertDialog.Builder delete_db_alert = new AlertDialog.Builder(this.Activity);
                        AlertDialog alert = delete_db_alert.Create();
                        alert.SetTitle("Alert");
                        // columnName is the short name from the last load, or empty if no load has
                        // set it.
                        alert.SetMessage("Are you sure you want to delete column \"" + columnName + "\" ?");

                        // Yes sends the delete only when online. Offline it shows the snackbar,
                        // and the dialog closes without deleting.
                        alert.SetButton("Yes", (c, ev) =>
                        {
                            if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                            {
                                presenter.DeleteColumn(Activity, Activity, extra_section_id, extra_assignment_id);
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                            }
                        });

                        alert.SetButton2("No", (c, ev) =>
                        {
                            alert.Dismiss();
                            return;
                        });

                        alert.Show();
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Context);
                    }

                    return true;
                case Resource.Id.action_columninfo:
                    try
                    {
                        if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                        {
                            // Opens the column info screen with the current IDs and names plus the
                            // marking period lock state.
                            Intent intent = new Intent(Activity, typeof(ColumnInfo.ColumnInfoActivity));

                            intent.PutExtra("gradebook_title", extra_gradebook_Name);
                            intent.PutExtra("assignment_id", extra_assignment_id);
                            intent.PutExtra("section_id", extra_section_id);
                            intent.PutExtra("column_name", extra_viewing_column_name);
                            intent.PutExtra("activity_name", extra_from_activity);
                            intent.PutExtra("column_weight", extra_column_weight);
                            intent.PutExtra("MPid", extra_mp_id);
                            intent.PutExtra("MPname", extra_mp_name);
                            // The lock status is passed to the column info screen as a string.
                            intent.PutExtra("MPlock", individualColumnResponse.MarkingPeriodLockStatus.ToString() ?? "");

                            StartActivityForResult(intent, 111);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        UIHelper.LogException(ex, Context);
                    }

                    return true;
                default:

                    return true;
            }
        }

        /// <summary>
        /// Writes the picked symbol code into tempET, the last focused score field. Setting Text
        /// runs that field's TextChanged handler, so the symbol is validated like typed text.
        /// Clearing focus then runs the focus-loss commit if the field still had focus.
        /// </summary>
        public void UpdateRecycler(int itemPosition, int symbolID, string symbolCode)
        {
            try
            {
                if (tempET != null)
                    tempET.Text = symbolCode;
                tempET.ClearFocus();

                tempET.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);
                tempET.Enabled = true;
                tempET.Focusable = true;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Needs an earlier annotation tap, which sets tempTextview and selectedScore. The note is
        /// copied into the adapter's row for that student and the whole list is rebound.
        /// </summary>
        public void UpdateAnnotationRecycler(int? noteId, string code, string annotationText)
        {
            try
            {
                if (tempTextview != null)
                {
                    adapter.updateRecyclerAnnotation(selectedScore, noteId, code, annotationText);
                    adapter.NotifyDataSetChanged();
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Asks the facade what a public/private switch would mean for this column and shows that
        /// in a confirmation dialog. Nothing is sent until Continue is pressed.
        /// </summary>
        void PublicPrivateClick(object sender, EventArgs e)
        {
            // Public/private can be changed only when the marking period is unlocked, sharing is
            // enabled and the column is unlocked. In any other case the tap does nothing.
            if (individualColumnResponse != null && individualColumnResponse.MarkingPeriodLockStatus == false
                && individualColumnResponse.DefaultColumnSettings.SharedColumnIsEnabled
                && individualColumnResponse.ScoreColumnDetails.ColumnLock == false)


            {
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    try
                    {
                        GradeBookFactory gradeFactory = GradeBookFactory.GetInstance;
                        IGradeBook gradeBookFacade = gradeFactory.CreateGradeBookInstance(GradeBookTypeEnum.DataService);
                        // The negated PublicAssignment is the requested new state. The facade
                        // returns the message and the resulting public and count-in-average flags.
                        UpdateColumnProperty updateColumnProperty =
                            gradeBookFacade.GetColumnSettingMessage(individualColumnResponse.DefaultColumnSettings, individualColumnResponse.ScoreColumnDetails.CountInAverage, !individualColumnResponse.ScoreColumnDetails.PublicAssignment);
                        AlertPrivatePublicChange(updateColumnProperty);
                    }
                    catch (CustomServiceException ex)
                    {
                        UIHelper.UnauthorizedAlertShow(Activity, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Context);
                    }
                }
                else
                {


                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
        }

        /// <summary>
        /// An async void handler, so the click returns at the first await, and exceptions after it
        /// are caught only by this try. FinalScoreUpdate catches its own failures, so the lines
        /// after the await normally run and hide the progress bar.
        /// </summary>
        async void DoneImageClick(object sender, EventArgs e)
        {
            try
            {
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                    // ExitEditMode collapses edit mode, clears TempEditText and restores the
                    // header heights before the upload is awaited, so the layout is back to normal
                    // even if the upload fails.
                    ExitEditMode();

                    await FinalScoreUpdate();
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                    swipeRefresh.Enabled = true;
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
            catch (Exception ex)
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.LogException(ex, Context);
            }
        }

        void CancelImageClick(object sender, EventArgs e)
        {
            try
            {
                // With no edits the screen leaves edit mode directly. Otherwise the three-way
                // dialog offers continue, discard, or save and exit.
                if (isEditScoreDataNotChanged == true)
                {
                    ExitEditMode();
                }
                else
                {
                    ShowCancelButtonPopUp();
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// SetCancelable(false) means one of the three options must be chosen. The handlers go on
        /// views inflated fresh for this dialog, so each dialog has one set.
        /// </summary>
        public void ShowCancelButtonPopUp()
        {
            try
            {
                ad = new AlertDialog.Builder(Context).Create();
                LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
                View customview = inflater.Inflate(Resource.Layout.editscore_alert_layout, null);

                TextView txt_Continue = (TextView)customview.FindViewById(Resource.Id.txt_Continue);
                TextView txt_WithoutSave = (TextView)customview.FindViewById(Resource.Id.txt_WithoutSave);
                TextView txt_WithSaveAndExit = (TextView)customview.FindViewById(Resource.Id.txt_WithSaveAndExit);

                ad.SetView(customview);
                ad.SetCancelable(false);
                ad.Show();

                txt_Continue.Click += Txt_Continue_Click;

                txt_WithoutSave.Click += Txt_WithoutSave_Click;

                txt_WithSaveAndExit.Click += Txt_WithSaveAndExit_ClickAsync;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// ExitEditMode already re-enables pull-to-refresh, so only the progress bar and the touch
        /// flag are reset after the upload.
        /// </summary>
        private async void Txt_WithSaveAndExit_ClickAsync(object sender, EventArgs e)
        {
            try
            {
                ad.Dismiss();

                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                    // This is the same order as DoneImageClick: leave edit mode first, then send
                    // the pending rows.
                    ExitEditMode();

                    await FinalScoreUpdate();
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
            catch (Exception ex)
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// No connection check is made, because discarding uses only local data and the stored
        /// JSON.
        /// </summary>
        private void Txt_WithoutSave_Click(object sender, EventArgs e)
        {
            try
            {
                ad.Dismiss();


                progressBar.Visibility = ViewStates.Visible;
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                ExitEditMode();
                // Discarding drops the pending local rows and reloads the screen from the JSON
                // kept in tempServiceData, replacing the edited in-memory values with that copy.
                gradeBookDBBL.DeleteAllStudentsScore();
                // Deserializing builds fresh row objects, so edits made to the old response's rows
                // are not carried over.
                temdataforExitWithoutSave = JsonConvert.DeserializeObject<IndividualColumnResponse>(tempServiceData);
                LoadColumnDetails(temdataforExitWithoutSave);

            }
            catch (Exception ex)
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Keeps edit mode and all unsaved changes. Pull-to-refresh stays off so a reload cannot
        /// replace them.
        /// </summary>
        private void Txt_Continue_Click(object sender, EventArgs e)
        {
            try
            {
                ad.Dismiss();
                swipeRefresh.Enabled = false;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Returns the header to its normal layout and forgets which fields were bound. Pending
        /// local rows are left alone; each caller decides whether to upload or delete them.
        /// </summary>
        private void ExitEditMode()
        {
            try
            {

                ViewGroup.LayoutParams params_appBarlayout = appBarLayout.LayoutParameters;
                ViewGroup.LayoutParams params_headerLayout = headerLayout.LayoutParameters;

                if (TempEditText != null)
                {
                    // After clearing, fields are added again only when rows are bound again, so
                    // group enable and disable skip them until then.
                    TempEditText.Clear();
                }



                if (currentEditText != null)
                {
                    currentEditText.ClearFocus();
                    currentEditText.SetCursorVisible(false);
                }

                // The heights come from the static values captured in OnCreateViewHolder or on the
                // first focus.
                params_appBarlayout.Height = appBarHeight;
                params_headerLayout.Height = headerLayoutHeight;
                appBarLayout.LayoutParameters = params_appBarlayout;
                headerEditScore.Visibility = ViewStates.Gone;
                headerLayout.LayoutParameters = params_headerLayout;
                warningLayout.Visibility = ViewStates.Gone;
                warningElement = null;
                isErrorOrWarning = false;
                if (currentEditText != null)
                {
                    currentEditText.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);
                }
                DoneIconInvisible();

                swipeRefresh.Enabled = true;
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }
        
        /// <summary>
        /// Toggles the column lock on the server through the toggles presenter. The request repeats
        /// the current public, count-in-average and weight values.
        /// </summary>
        void LockButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The lock toggle does nothing while the marking period is locked.
                if (individualColumnResponse.MarkingPeriodLockStatus == false)
                {
                    if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                        GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest = new GBUpdateAssignmentHeaderModelRequest();
                        // The request names the column by the AssignmentID from the loaded
                        // response, not by extra_assignment_id.
                        gbUpdateAssignmentHeaderModelRequest.AssignmentId = individualColumnResponse.ScoreColumnDetails.AssignmentID;
                        gbUpdateAssignmentHeaderModelRequest.PublicAssignment = individualColumnResponse.ScoreColumnDetails.PublicAssignment;
                        gbUpdateAssignmentHeaderModelRequest.CountInAverage = individualColumnResponse.ScoreColumnDetails.CountInAverage;
                        // Only ColumnLock is flipped; the other properties are resent unchanged.
                        gbUpdateAssignmentHeaderModelRequest.ColumnLock = !individualColumnResponse.ScoreColumnDetails.ColumnLock;
                        gbUpdateAssignmentHeaderModelRequest.ColumnWeight = Convert.ToDecimal(individualColumnResponse.ScoreColumnDetails.AssignmentWeight);

                        // The new lock state is passed twice: as its own argument and inside the
                        // request.
                        gbUpdateTogglesPresenter.OnLockClick(Activity, Activity, !individualColumnResponse.ScoreColumnDetails.ColumnLock, gbUpdateAssignmentHeaderModelRequest);
                    }
                    else
                    {
                        progressBar.Visibility = ViewStates.Gone;
                        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                        UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                    }
                }
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        /// <summary>
        /// Opens the single-student score screen with the whole column serialized to JSON and the
        /// student's index in it.
        /// </summary>
        public void OnScoreClick(IndividualColumnResponse individualColumnResponse, int studentPosition)
        {
            try
            {
                // A locked marking period shows an explanation. A locked column is ignored without
                // a message.
                if (individualColumnResponse.MarkingPeriodLockStatus == false)
                {
                    if (individualColumnResponse.ScoreColumnDetails.ColumnLock == false)
                    {
                        Intent intent = new Intent(Activity, typeof(ScoreActivity));

                        // The receiving screen gets a JSON copy, so its edits do not touch this
                        // fragment's objects.
                        intent.PutExtra("response", JsonConvert.SerializeObject(individualColumnResponse));
                        intent.PutExtra("position", studentPosition);

                        StartActivity(intent);
                    }
                }
                else
                {
                    // The message names the marking period from the MPname extra or from
                    // ColumnInfoBundleData.
                    UIHelper.Alert(Activity, "Information", extra_mp_name + " has been locked by office/manager. Please contact your office/manager to unlock.");
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Called with the delete result. On failure an alert is shown and the screen stays open.
        /// </summary>
        public void DeleteColumn(bool deleted)
        {
            try
            {
                if (deleted == true)
                {
                    // Result Ok goes back to the calling screen named by activity_name,
                    // "gradebook" or "allcolumns". Any other value leaves this screen open after
                    // the delete.
                    if (bundle.GetString("activity_name").Equals("gradebook"))
                    {
                        Intent intent = new Intent(Activity, typeof(GradeBookActivity));
                        Activity.SetResult(Result.Ok, intent);
                        Activity.Finish();
                    }
                    else if (bundle.GetString("activity_name").Equals("allcolumns"))
                    {
                        Intent intent = new Intent(Activity, typeof(AllColumnsActivity));
                        Activity.SetResult(Result.Ok, intent);
                        Activity.Finish();
                    }


                }
                else
                {
                    UnableToDeleteColumn();
                }
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        /// <summary>
        /// Shows a generic error alert when the column settings cannot be shown.
        /// </summary>
        public void OnErrorColumnSettings()
        {
            try
            {
                UIHelper.Alert(this.Activity, "Error !", "Problem in showing the details. Please try again later.");

            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        private void UnableToDeleteColumn()
        {
            try
            {
                UIHelper.Alert(this.Activity, "Alert", "Unable to delete the column");
            }
            catch (System.Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        /// <summary>
        /// The shared reload path. Pull-to-refresh, OnResume, SwitchChange, MakeColumnPrivate,
        /// LockColumn and a successful upload all reload through here. Callers usually show the
        /// progress bar first; offline, this hides it again.
        /// </summary>
        public void CallingServiceMethod()
        {
            try
            {
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    //Swith on and off from the info fragment.
                    if (isFromColumnInfoFragment)
                    {
                        // ColumnInfoBundleData is read by position. Index 6 feeds both
                        // ViewingMarkingPeriodname and extra_mp_id. The flag is cleared so these
                        // values are taken only once.
                        extra_gradebook_Name = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[0];
                        extra_assignment_id = Convert.ToInt32(ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[1]);
                        extra_section_id = Convert.ToInt32(ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[2]);
                        extra_from_activity = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[3];
                        extra_column_weight = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[4];
                        ViewingMarkingPeriodname = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[6];
                        extra_mp_name = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[5];
                        extra_mp_id = ColumnInfo.ColumnInfoFragment.ColumnInfoBundleData[6];
                        isFromColumnInfoFragment = false;
                    }



                    // A new presenter is created for every reload.
                    presenter = new ColumnDetailPresenter(this);
                    // The reload reuses extra_assignment_id, extra_section_id and extra_mp_id, so
                    // it targets the same column unless ColumnInfoBundleData replaced them above.
                    presenter.GetColumnDetails(Activity, Activity, extra_assignment_id, extra_section_id, Convert.ToInt32(extra_mp_id));
                }
                else
                {
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                    
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Applies a column response to the whole screen. The static response is set first because
        /// SetDecimalPlaceSettingForScore reads its NumberOfDecimalPlaces. The row list, header
        /// labels, toggle icons, menu state and points display then follow from the same response.
        /// </summary>
        public void LoadColumnDetails(IndividualColumnResponse response)
        {
            try
            {
                if (response != null)
                {
                    individualColumnResponse = null;
                    individualColumnResponse = response;

                    // A new adapter is created for every response, so per-row handlers from the
                    // previous load are left behind with the old rows.
                    adapter = new ColumnAdapter(Activity, Activity, presenter, individualColumnResponse, allStudentsPhotoResponse);
                    recyclerView.SetAdapter(adapter);

                    // Standard and Hybrid sections dim and disable the public/private and lock
                    // icons.
                    if (response.SectionType != null && (response.SectionType.Equals("Standard") || response.SectionType.Equals("Hybrid")))
                    {
                        publicPrivate.Alpha = 0.5f;
                        lockColumn.Alpha = 0.5f;
                        publicPrivate.Enabled = false;
                        lockColumn.Enabled = false;
                    }
                    else
                    {
                        publicPrivate.Alpha = 1.0f;
                        lockColumn.Alpha = 1.0f;
                        publicPrivate.Enabled = true;
                        lockColumn.Enabled = true;
                    }

                    // Possible points are hidden only for Standard sections.
                    if (response.SectionType != null && response.SectionType.Equals("Standard"))
                    {
                        img_deviderForPossiblePoints.Visibility = ViewStates.Gone;
                        ll_PossiblePoints.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        img_deviderForPossiblePoints.Visibility = ViewStates.Visible;
                        ll_PossiblePoints.Visibility = ViewStates.Visible;
                    }

                    // Only numeric scores are rounded, and symbol-only scores keep a null value.
                    // For example, with 0 decimal places 88.6 becomes 89.
                    foreach (ScoreMPAvg studentScore in individualColumnResponse.ScoreWithMPGrades)
                    {
                        if (studentScore.AssignmentGradeValue.HasValue)
                        {
                            studentScore.AssignmentGradeValue = SetDecimalPlaceSettingForScore(studentScore.AssignmentGradeValue.Value);
                        }
                    }

                    // Sorting and the rounding above happen before tempScores is written, so the
                    // snapshot holds the same values that are displayed.
                    individualColumnResponse.ScoreWithMPGrades = individualColumnResponse.ScoreWithMPGrades.OrderBy(x => x.StudentName).ToList();
                    // The adapter was built before this sort, so UpdateColumnValues sorts again
                    // into the adapter's own list and notifies it, which puts its rows in name
                    // order.
                    adapter.UpdateColumnValues(individualColumnResponse);
                    tempScores = JsonConvert.SerializeObject(individualColumnResponse.ScoreWithMPGrades);

                    // The activity title shows the column's short name.
                    Activity.Title = response.ScoreColumnDetails.ShortName;
                    // The full header shows day, month and year, and the edit header shows only
                    // month and day. Both use the invariant culture and upper case.
                    Activity.FindViewById<TextView>(Resource.Id.textview_assignmentdate).Text = response.ScoreColumnDetails.AssignmentDate.ToString("dd MMM yyyy", CultureInfo.InvariantCulture).ToUpper();
                    Activity.FindViewById<TextView>(Resource.Id.textview_assignmentdate_editscore).Text = response.ScoreColumnDetails.AssignmentDate.ToString("MMM dd", CultureInfo.InvariantCulture).ToUpper();

                    // With a null ShortName, the class name labels and columnName keep their
                    // previous values.
                    if (response.ScoreColumnDetails.ShortName != null)
                    {
                        Activity.FindViewById<TextView>(Resource.Id.textview_classname).Text = extra_gradebook_Name;
                        Activity.FindViewById<TextView>(Resource.Id.textview_classname_editscore).Text = extra_gradebook_Name;
                        columnName = response.ScoreColumnDetails.ShortName;
                    }

                    ViewingMarkingPeriodname = response.ScoreColumnDetails.CharName25;
                    extra_viewing_column_name = columnName;
                    extra_withdrawn_count = individualColumnResponse.WithdrawnStudentsCount;

                    TextView withdrawnTextView = Activity.FindViewById<TextView>(Resource.Id.textview_withdrawn);
                    // For example, 3 withdrawn students shows "Include", a new line, then
                    // "Withdrawn (3)".
                    withdrawnTextView.Text = "Include\nWithdrawn (" + extra_withdrawn_count.ToString() + ")";

                    switchWithdrawn.Checked = individualColumnResponse.IncludeWithdrawn;
                    extra_isWithdrawn = individualColumnResponse.IncludeWithdrawn;
                    extra_withdrawn_color_code = individualColumnResponse.WithdrawnColorCode;
                    extra_is_column_locked = response.ScoreColumnDetails.ColumnLock;

                    // The same views are looked up again, replacing the references taken in
                    // OnCreateView.
                    publicPrivate = Activity.FindViewById<ImageView>(Resource.Id.imageview_type);
                    lockColumn = Activity.FindViewById<ImageView>(Resource.Id.imageview_lock);

                    // A locked marking period always shows the disabled icons, whatever the column
                    // settings.
                    if (individualColumnResponse.MarkingPeriodLockStatus == false)
                    {
                        // With sharing off, the icon still shows the current state but in its
                        // disabled style; PublicPrivateClick also ignores taps then.
                        if (individualColumnResponse.DefaultColumnSettings.SharedColumnIsEnabled)
                        {
                            publicPrivate.SetImageResource(individualColumnResponse.ScoreColumnDetails.PublicAssignment ? Resource.Drawable.ic_public : Resource.Drawable.ic_private);
                        }
                        else
                        {
                            publicPrivate.SetImageResource(individualColumnResponse.ScoreColumnDetails.PublicAssignment ? Resource.Drawable.ic_public_disabled : Resource.Drawable.ic_private_disabled);
                        }
                    }
                    else
                    {
                        publicPrivate.SetImageResource(individualColumnResponse.ScoreColumnDetails.PublicAssignment ? Resource.Drawable.ic_public_disabled : Resource.Drawable.ic_private_disabled);
                    }

                    if (individualColumnResponse.MarkingPeriodLockStatus == false)
                    {
                        if (response.ScoreColumnDetails.ColumnLock)
                        {
                            lockColumn.SetImageResource(Resource.Drawable.ic_lock_closed);
                            // handlingLockChange carries the lock state into binding, where it
                            // stops score fields from taking focus.
                            handlingLockChange = true;
                            ChangeMenuColor(false);
                        }
                        else
                        {
                            lockColumn.SetImageResource(Resource.Drawable.ic_lock_open);
                            handlingLockChange = false;
                            ChangeMenuColor(true);
                        }
                    }
                    else
                    {
                        // A locked marking period counts as locked even when the column itself is
                        // open.
                        lockColumn.SetImageResource(Resource.Drawable.ic_lock_disabled);
                        handlingLockChange = true;
                        ChangeMenuColor(false);
                    }

                    // A column that does not count in the average shows its points and weight in
                    // parentheses and in red.
                    if (response.ScoreColumnDetails.CountInAverage == false)
                    {
                        // N2 always shows two decimals. For example, 100 possible points reads
                        // "(100.00)" here and "100.00" when the column counts.
                        possiblePointsTv.Text = "(" + response.ScoreColumnDetails.PossiblePoints.ToString("N2") + ")";
                        possiblePointsTv.SetTextColor(Color.Red);
                        possiblePoints_EditScore.Text = "(" + response.ScoreColumnDetails.PossiblePoints.ToString("N2") + ")";
                        possiblePoints_EditScore.SetTextColor(Color.Red);
                        columnWeightTv.Text = "(" + response.ScoreColumnDetails.AssignmentWeight.ToString("N2") + ")";
                        columnWeightTv.SetTextColor(Color.Red);
                    }
                    else
                    {
                        possiblePointsTv.Text = response.ScoreColumnDetails.PossiblePoints.ToString("N2");
                        possiblePointsTv.SetTextColor(Color.White);
                        possiblePoints_EditScore.Text = response.ScoreColumnDetails.PossiblePoints.ToString("N2");
                        possiblePoints_EditScore.SetTextColor(Color.Black);
                        columnWeightTv.Text = response.ScoreColumnDetails.AssignmentWeight.ToString("N2");
                        columnWeightTv.SetTextColor(Color.White);
                    }

                    Activity.FindViewById<TextView>(Resource.Id.textview_markingperiod).Text = response.ScoreColumnDetails.CharName25;
                    string markingPeriodName = response.ScoreColumnDetails.CharName25;
                    Activity.FindViewById<TextView>(Resource.Id.textview_markingperiod_editscore).Text = markingPeriodName;
                    Activity.FindViewById<TextView>(Resource.Id.textview_category).Text = response.ScoreColumnDetails.AssignmentCategory == null ? "" : response.ScoreColumnDetails.AssignmentCategory;
                    // The same count appears on both sides, for example 24 students shows
                    // "(24/24)".
                    Activity.FindViewById<TextView>(Resource.Id.textview_students).Text = GetString(Resource.String.Label_Students) + "  (" + response.ScoreWithMPGrades.Count().ToString() + "/" + response.ScoreWithMPGrades.Count().ToString() + ")";

                    // After a load nothing is waiting to be saved, so Done is dimmed while Cancel
                    // stays usable.
                    DoneIconInvisible();
                    CancelIconVisible();
                }

                // This and the lines below also run for a null response. The adapter must already
                // exist from an earlier load.
                adapter.NotifyDataSetChanged();
                // A discard reload also passes here, so after discarding, Cancel leaves edit mode
                // without asking.
                isEditScoreDataNotChanged = true;

                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Alert for a failed recalculation of averages and grades. It also unblocks the screen.
        /// </summary>
        public void OnError(Context context)
        {
            try
            {
                UIHelper.Alert(Activity, "Error !", "Problem in recalculating the average and grade. Please try again later.");
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Shows the server's message for a failed column request and unblocks the screen.
        /// </summary>
        public void OnErrorColumnDetails(Context context, string errormsg)
        {
            UIHelper.Alert(Activity, "Error !", errormsg);
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
        }

        /// <summary>
        /// Opens the annotation screen for the tapped row's position, passed as AselectedID, only
        /// when online.
        /// </summary>
        public void OnAnnotationClick(int selectedPosition)
        {
            try
            {
                if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                {
                    Intent intent = new Intent(Activity, typeof(AnnotationActivity));
                    intent.PutExtra("AselectedID", selectedPosition);
                    StartActivity(intent);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Context);
            }
        }

        /// <summary>
        /// Sends the toggle request straight through the gradebook facade, without the presenter
        /// and without a reload. CustomServiceException goes to UnauthorizedAlertShow; other errors
        /// are logged.
        /// </summary>
        public async void AsyncUpdatePublicLock(Context context, GBUpdateAssignmentHeaderModelRequest gbUpdateAssignmentHeaderModelRequest)
        {
            try
            {
                GradeBookFactory gradeFactory = GradeBookFactory.GetInstance;
                IGradeBook gradeBookFacade = gradeFactory.CreateGradeBookInstance(GradeBookTypeEnum.DataService);
                bool isUpdated = await gradeBookFacade.GBUpdateAssignmentHeaderToggles(gbUpdateAssignmentHeaderModelRequest);
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(Activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Blocks the screen and reloads the column from the server.
        /// </summary>
        public void MakeColumnPrivate(bool isPublic)
        {
            try
            {
                progressBar.Visibility = ViewStates.Visible;
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                CallingServiceMethod();
            }
            catch (Exception ex)
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Applies a lock result. With the marking period open, the icon and the loaded column
        /// follow value and the column reloads. With it locked, the column is marked locked without
        /// a reload.
        /// </summary>
        public void LockColumn(bool value)
        {
            try
            {
                if (individualColumnResponse.MarkingPeriodLockStatus == false)
                {
                    if (value)
                    {
                        lockColumn.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_lock_closed));
                        individualColumnResponse.ScoreColumnDetails.ColumnLock = true;
                        extra_is_column_locked = true;
                        CallingServiceMethod();
                    }
                    else
                    {
                        lockColumn.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_lock_open));
                        individualColumnResponse.ScoreColumnDetails.ColumnLock = false;
                        extra_is_column_locked = false;
                        CallingServiceMethod();
                    }
                }
                else
                {
                    lockColumn.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_lock_disabled));
                    individualColumnResponse.ScoreColumnDetails.ColumnLock = true;
                    extra_is_column_locked = true;
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Shows the facade's message before a public/private change. Continue sends the public and
        /// count-in-average flags the facade returned, so count-in-average may change along with
        /// the public state.
        /// </summary>
        private void AlertPrivatePublicChange(UpdateColumnProperty updateColumnProperty)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                AlertDialog alert = builder.Create();

                // The title is chosen by exact match on the message text. Any other text, even for
                // a public change, gets the Private title.
                if (updateColumnProperty.Message.Equals("This column will be shared on the PlusPortals and will count in the students' averages.") ||
                    updateColumnProperty.Message.Equals("This column will be shared on the PlusPortals yet will not count in the students' averages."))
                {
                    alert.SetTitle("Column Status Change: Public");
                }
                else
                {
                    alert.SetTitle("Column Status Change: Private");
                }

                alert.SetMessage(updateColumnProperty.Message);

                // The lock state and weight are resent unchanged from the current column.
                alert.SetButton("Continue", (c, ev) =>
                {
                    // The request is built when Continue is pressed, so it uses the column state
                    // current at that moment.
                    GBUpdateAssignmentHeaderModelRequest request = new GBUpdateAssignmentHeaderModelRequest();
                    request.AssignmentId = individualColumnResponse.ScoreColumnDetails.AssignmentID;
                    request.PublicAssignment = updateColumnProperty.PublicAssignment;
                    request.CountInAverage = updateColumnProperty.CountInAverage;
                    request.ColumnLock = individualColumnResponse.ScoreColumnDetails.ColumnLock;
                    request.ColumnWeight = Convert.ToDecimal(individualColumnResponse.ScoreColumnDetails.AssignmentWeight);

                    if (Dralevik.GradeBook.Droid.Util.Utils.IsConnected(Activity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                        // The new public state is passed both as an argument and in the request.
                        gbUpdateTogglesPresenter.OnPublicPrivateClick(Activity, Activity, request.PublicAssignment, request);
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, appBarLayout, Activity.GetString(Resource.String.Label_NoInternet));
                    }
                });

                alert.SetButton2("Cancel", (c, ev) =>
                {
                    alert.Dismiss();
                });

                alert.Show();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Copies recalculated averages and grades onto the matching score rows by StudentID and
        /// rebinds. A null response changes nothing.
        /// </summary>
        public void RecalculatedResponse(StudentAveragesAndGradesResponse response)
        {
            try
            {
                if (response != null && individualColumnResponse.ScoreWithMPGrades != null)
                {
                    // The join keeps only students present in both lists. A student missing from
                    // the recalculation drops out of ScoreWithMPGrades.
                    var joinedScores = individualColumnResponse.ScoreWithMPGrades.Join(response.StudentAvgGradeDetails,
                        studentScore => studentScore.StudentID,
                        average => average.StudentID,
                        (studentScore, average) => new { studentScore, average });

                    foreach (var joined in joinedScores)
                    {
                        joined.studentScore.AutoAverage = joined.average.AutoAverage;
                        joined.studentScore.AutoGrade = joined.average.AutoGrade;
                    }

                    // Join keeps the order of ScoreWithMPGrades, and a StudentID that appears
                    // twice in the recalculation yields that row twice.
                    individualColumnResponse.ScoreWithMPGrades = joinedScores.Select(x => x.studentScore).ToList();

                    // The adapter sorts by name again, so the row order on screen does not depend
                    // on the join.
                    adapter.UpdateColumnValues(individualColumnResponse);
                    adapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Binds one row per student and owns the per-row editing logic: validation on each text
        /// change, edit mode on focus gain, and a local commit on focus loss. Positions index into
        /// scores, a name-sorted list of the same row objects the response holds, while commits
        /// look rows up in the static response by StudentID.
        /// </summary>
        private class ColumnAdapter : RecyclerView.Adapter, View.IOnClickListener
        {
            private Context context;
            private ColumnDetailPresenter presenter;
            /// <summary>
            /// The response this adapter was built with, replaced by UpdateColumnValues. Section
            /// type, withdrawn color and count-in-average are read from it.
            /// </summary>
            private IndividualColumnResponse columnDetail;
            private Activity activity;
            private int itemPosition;
            private int symbolID;
            private string symbolCode;
            /// <summary>
            /// Special score symbols, fetched before each validation. The list stays at the last
            /// good result when a fetch returns nothing or fails, and it is null until the first
            /// success.
            /// </summary>
            private List<ScoreSymbol> specialScoreSymbols;
            /// <summary>
            /// Name-sorted rows. Every position and Tag in this adapter refers to this list.
            /// </summary>
            private List<ScoreMPAvg> scores = new List<ScoreMPAvg>();
            private List<AllStudentsPhotoResponse> listphoto;


            /// <summary>
            /// scores first refers to the response's own list, unsorted. UpdateColumnValues
            /// replaces it with a sorted copy.
            /// </summary>
            public ColumnAdapter(Activity _activity, Context _context, ColumnDetailPresenter _presenter, IndividualColumnResponse _columnDetail, List<AllStudentsPhotoResponse> listphotoList)
            {
                this.activity = _activity;
                this.context = _context;
                this.presenter = _presenter;
                this.columnDetail = _columnDetail;
                this.listphoto = listphotoList;
                scores = _columnDetail == null ? new List<ScoreMPAvg>() : _columnDetail.ScoreWithMPGrades;
            }

            /// <summary>
            /// This constructor sets only the symbol fields. scores keeps its empty initial list,
            /// so such an adapter has no rows.
            /// </summary>
            public ColumnAdapter(Activity _activity, int itemPosition, int symbolID, string symbolCode)
            {
                this.activity = _activity;
                this.itemPosition = itemPosition;
                this.symbolID = symbolID;
                this.symbolCode = symbolCode;
            }

            public override int ItemCount
            {
                get { return scores.Count(); }
            }

            /// <summary>
            /// Finds the row by StudentID. A student not in the list is ignored.
            /// </summary>
            public void updateRecyclerAnnotation(ScoreMPAvg updatedScore, int? noteid, string code, string note)
            {
                try
                {
                    // FirstOrDefault gives null when no row matches, and IndexOf then returns -1.
                    ScoreMPAvg scoreToindex = scores.Where(a => a.StudentID == updatedScore.StudentID).FirstOrDefault();
                    int list_index = scores.IndexOf(scoreToindex);

                    if (list_index != -1)
                    {
                        scores[list_index].DetachedNote = note;
                        scores[list_index].NoteID = noteid;
                        scores[list_index].DetachedCode = code;
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }

            }

            /// <summary>
            /// Binds one student row. Besides showing name, photo, score and annotation, it
            /// registers the field in TempEditText and attaches new text-change and focus closures
            /// over this holder.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ColumnHolder vh = null;

                Color itemColor = new Color();
                try
                {
                    vh = holder as ColumnHolder;

                    // The row position is stored in Tag. The handlers read it back to find the
                    // ScoreMPAvg for the field they fire on.
                    vh.mStudentScore.Tag = position;
                    vh.mAnnotation.Tag = position;

                    vh.mStudentScore.FocusableInTouchMode = true;
                    // The list is created again if something set it to null, and each field is
                    // added only once.
                    TempEditText = TempEditText != null ? TempEditText : new List<EditText>();
                    if (!TempEditText.Contains(vh.mStudentScore))
                    {
                        TempEditText.Add(vh.mStudentScore);
                    }

                    if (position > -1)
                    {
                        ScoreMPAvg score = scores[position];

                        switch (columnDetail.WithdrawnColorCode)
                        {
                            case "R":
                                itemColor = Color.Red;
                                break;
                            case "G":
                                itemColor = Color.Gray;
                                break;
                            default:
                                itemColor = Color.Black;
                                break;
                        }

                        switch (score.DeleteStatus)
                        {
                            case "D":
                                vh.mStudentName.SetTextColor(itemColor);
                                break;
                            case "W":
                                vh.mStudentName.SetTextColor(itemColor);
                                break;
                            case "I":
                                vh.mStudentName.SetTextColor(itemColor);
                                vh.mStudentName.Text += "!";
                                break;
                            default:
                                vh.mStudentName.SetTextColor(Color.Black);
                                break;
                        }

                        // When the section has photos, each bind overwrites the row's Photo with
                        // the photo for this StudentID, or with null when there is none.
                        if (listphoto != null && listphoto.Count > 0)
                        {
                            var photo = listphoto.FirstOrDefault(x => x.StudentID == score.StudentID);
                            score.Photo = photo?.Photo;
                        }

                        // Photos are raw image bytes decoded into a bitmap. A null photo uses the
                        // default account icon.
                        if (score.Photo != null && score.Photo.ToString() != "" && score.Photo.ToString() != " ")
                        {
                            byte[] imageAsBytes = score.Photo;
                            Bitmap bmp = BitmapFactory.DecodeByteArray(imageAsBytes, 0, imageAsBytes.Length);
                            vh.mStudentPhoto.SetImageBitmap(bmp);
                        }
                        else
                        {
                            vh.mStudentPhoto.SetImageResource(Resource.Drawable.ic_account_circle_black_48dp);
                        }

                        vh.mStudentName.Text = score.StudentName;


                        String mAvg = (score.AutoAverage.ToString() != null ? score.AutoAverage.ToString() : " " + context.GetString(Resource.String.Label_NA) + " ");
                        String mGrade = (score.AutoGrade != null ? score.AutoGrade : " " + context.GetString(Resource.String.Label_NA) + " ");

                        // A numeric score takes precedence over a symbol. Decimal ToString keeps
                        // the stored scale, so a score rounded to one decimal shows as 7.5.
                        if (score.AssignmentGradeValue.HasValue)
                        {
                            vh.mStudentScore.Text = score.AssignmentGradeValue.ToString();

                        }
                        else if (score.SymbolCode != null && score.SymbolCode != "")
                        {
                            // Only the display is shortened; the model keeps the full symbol code.
                            // A code of four characters or fewer is shown as it is.
                            vh.mStudentScore.Text = score.SymbolCode.Length > 4 ? score.SymbolCode.Substring(0,4)+".." : score.SymbolCode;
                        }
                        else
                        {
                            vh.mStudentScore.Text = "";
                        }

                        // Scores in a column that does not count in the average are drawn in red.
                        if (columnDetail.ScoreColumnDetails.CountInAverage == false)
                        {
                            vh.mStudentScore.SetTextColor(Color.Red);
                        }
                        else
                        {
                            vh.mStudentScore.SetTextColor(Color.ParseColor("#0093B2"));
                        }

                        vh.mStudentScore.SetTextIsSelectable(true);
                        vh.mStudentScore.SetRawInputType(InputTypes.TextFlagNoSuggestions);

                        if (score.DetachedNote != null)
                        {
                            vh.mAnnotation.Text = score.DetachedNote;
                            vh.mAnnotation.SetTextColor(Color.ParseColor("#0093B2"));
                        }
                        else
                        {
                            // A row with no note shows the add prompt in grey; a note is shown in
                            // the score color.
                            vh.mAnnotation.Text = "+ Add annotation";
                            vh.mAnnotation.SetTextColor(Color.ParseColor("#989898"));
                        }


                        // Removing the handler before adding it keeps one annotation handler per
                        // row across rebinds.
                        vh.mAnnotation.Click -= MAnnotation_Click;
                        vh.mAnnotation.Click += MAnnotation_Click;

                        // A tap on the student opens the single-student score screens.
                        vh.mItem.Tag = position;
                        vh.mItem.Click -= MItem_Click;
                        vh.mItem.Click += MItem_Click;


                        

                        // After a bind the field starts unfocused.
                        vh.mStudentScore.ClearFocus();

                        shake = AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.shake);

                        // This runs on every text change of a score field, including text set by
                        // code. allowWarning is cleared at the start and again at the end, so an
                        // Ignore press covers at most one pass. EnteredScoreStatus 0 means OK, 1
                        // means warning and 2 means error. A rebound row swaps the handler of its
                        // last bind for this one, so the field keeps one.
                        vh.mStudentScore.TextChanged -= vh.scoreTextChanged;
                        vh.scoreTextChanged = async (sender, args) =>
                        {
                            allowWarning = false;

                            // The row is found from the sender's Tag, which the latest bind set,
                            // rather than from the captured holder's position.
                            EditText scoreField = (EditText)sender;
                            int rowPosition = (int)scoreField.Tag;
                            ScoreMPAvg scoreMP = scores[rowPosition];
                            // Any text that differs from both the stored number and the stored
                            // symbol enables Done and marks the screen as changed. This flag is
                            // what makes Cancel ask before leaving.
                            if ((vh.mStudentScore.Text.ToString() != scoreMP.AssignmentGradeValue.ToString()) && (vh.mStudentScore.Text.ToString() != scoreMP.SymbolCode))
                            {
                                DoneIconVisible();
                                isEditScoreDataNotChanged = false;
                            }

                            // Blank text skips both the symbol fetch and the validation.
                            if (vh.mStudentScore.Text.Trim() != "")
                            {

                                    StudentScoreDetails studentScoreDetails = new StudentScoreDetails();
                                    // Only the StudentID is filled in. ValidateScore's result
                                    // carries the parsed score and the symbol back in its own
                                    // StudentScoreDetails.
                                    studentScoreDetails.StudentID = scoreMP.StudentID;

                                

                                    try
                                    {
                                        ScoreFactory scoreFactory = ScoreFactory.GetInstance;
                                        scoreFacade = scoreFactory.CreateScoreInstance(ScoreTypeEnum.DataService);

                                        // The symbol list is fetched before each validation. If
                                        // the response is empty or fails, the previously loaded
                                        // specialScoreSymbols stay in use.
                                        GradeSymbolResponse firstResponse = await scoreFacade.GetGBScoreSymbolList();
                                        if (firstResponse != null && firstResponse.AddScoreSymbols != null && firstResponse.AddScoreSymbols.Count != 0)
                                        {
                                            specialScoreSymbols = firstResponse.AddScoreSymbols;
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

                                
                                

                                // Text equal to the stored number skips validation and forces
                                // status 0, so restoring the original value clears any warning. A
                                // null stored value gives an empty string here, which never equals
                                // the non-blank text in this branch.
                                if (scores[rowPosition].AssignmentGradeValue.ToString() == vh.mStudentScore.Text)
                                {
                                    if (scoreValidationResponse != null)
                                    {
                                        // Status 0 is written into the last result instead of a
                                        // new one, so the branches below see a valid score.
                                        scoreValidationResponse.EnteredScoreStatus = 0;
                                        defaultErrorOrWarningMessageHandling = false;
                                    }
                                }
                                else
                                {
                                    // Validation gets the typed text, the stored value as text,
                                    // the column's possible points, the current symbol list and
                                    // the warn setting. The result replaces the shared
                                    // scoreValidationResponse.
                                    scoreValidationResponse = scoreFacade.ValidateScore(studentScoreDetails, vh.mStudentScore.Text, scores[rowPosition].AssignmentGradeValue.ToString(), individualColumnResponse.ScoreColumnDetails.PossiblePoints, specialScoreSymbols, individualColumnResponse.scoreExceedMaxPossiblePointsWarn);
                                }


                                // handlingColorsForEditText is true while no score field has
                                // focus. It is set on focus loss and in OnCreateView, and cleared
                                // on focus gain. Text set by binding or by focus-loss reformatting
                                // therefore resets the row to neutral instead of showing warnings.
                                if (!handlingColorsForEditText)
                                {
                                    switch (scoreValidationResponse.EnteredScoreStatus)
                                    {
                                        case 0:
                                            // A valid score re-arms the one-time extra padding for
                                            // the last row.
                                            recyclerviewPadding = true;
                                            WarningAndErrorViewInvisible();
                                            CancelIconVisible();

                                            vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle);
                                            
                                            isErrorOrWarning = false;

                                            var layout = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                            layout.SetScrollEnabled(true);
                                            recyclerView.SetLayoutManager(layout);

                                            break;
                                        case 1://Warning
                                            if (individualColumnResponse != null)
                                            {
                                                // The column's scoreExceedMaxPossiblePointsWarn
                                                // decides how a warning is treated. 0 accepts it
                                                // silently, 1 shows the orange warning unless Ignore
                                                // was just pressed, and 2 escalates it to the red
                                                // error. Any other value leaves the UI unchanged.
                                                switch (individualColumnResponse.scoreExceedMaxPossiblePointsWarn)
                                                {
                                                    case 0:
                                                        recyclerviewPadding = true;

                                                        WarningAndErrorViewInvisible();
                                                        vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle);
                                                        isErrorOrWarning = false;
                                                        CancelIconVisible();

                                                        var layout1 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                                        layout1.SetScrollEnabled(true);
                                                        recyclerView.SetLayoutManager(layout1);
                                                        
                                                        break;
                                                    case 1:
                                                        // allowWarning is true only right after Ignore. In
                                                        // that case the warning is consumed once instead of
                                                        // being shown again.
                                                        if (allowWarning == false)
                                                        {
                                                            warningMessageTextView.Text = scoreValidationResponse.ValidationMessage;
                                                            errorLayout.Visibility = ViewStates.Gone;
                                                            warningLayout.Visibility = ViewStates.Visible;
                                                            DoneAndCancelIconInvisible();

                                                            vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_orange);
                                                            isErrorOrWarning = true;

                                                            var layout6 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                                            // While a warning or error is up, scrolling is
                                                            // frozen and the offending row is remembered in
                                                            // warningElement. Touches on the list (OnTouch) then
                                                            // shake that row again.
                                                            layout6.SetScrollEnabled(false);
                                                            recyclerView.SetLayoutManager(layout6);

                                                            warningElement = vh.mRecyclerViewRow;

                                                            warningElement.StartAnimation(shake);
                                                            // isAlreadyShaked is reset so the next focus loss
                                                            // records this row before it shakes any other row.
                                                            isAlreadyShaked = 0;

                                                        }
                                                        else
                                                        {
                                                            allowWarning = false;
                                                        }

                                                        break;
                                                    case 2:

                                                        errorMessageTextView.Text = scoreValidationResponse.ValidationMessage;
                                                        
                                                        warningLayout.Visibility = ViewStates.Gone;
                                                        errorLayout.Visibility = ViewStates.Visible;

                                                        vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_red);
                                                        DoneAndCancelIconInvisible();
                                                        isErrorOrWarning = true;

                                                        

                                                        var layout7 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                                        layout7.SetScrollEnabled(false);
                                                        recyclerView.SetLayoutManager(layout7);

                                                        warningElement = vh.mRecyclerViewRow;

                                                        warningElement.StartAnimation(shake);
                                                        isAlreadyShaked = 0;

                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            break;
                                        case 2://Error
                                            errorMessageTextView.Text = scoreValidationResponse.ValidationMessage;
                                            
                                            warningLayout.Visibility = ViewStates.Gone;
                                            errorLayout.Visibility = ViewStates.Visible;

                                            vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_red);
                                            DoneAndCancelIconInvisible();
                                            isErrorOrWarning = true;
                                            
                                            

                                            var layout8 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                            layout8.SetScrollEnabled(false);
                                            recyclerView.SetLayoutManager(layout8);

                                            warningElement = vh.mRecyclerViewRow;

                                            warningElement.StartAnimation(shake);
                                            isAlreadyShaked = 0;

                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    recyclerviewPadding = true;
                                    WarningAndErrorViewInvisible();
                                    vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);
                                    CancelIconVisible();
                                    isErrorOrWarning = false;

                                    var layout9 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                    layout9.SetScrollEnabled(true);
                                    recyclerView.SetLayoutManager(layout9);
                                }
                            }
                            else
                            {
                                // Clearing the field while a warning or error is shown dismisses
                                // it. A blank field is valid and is not sent for validation.
                                if (isErrorOrWarning == true)
                                {
                                    recyclerviewPadding = true;
                                    WarningAndErrorViewInvisible();
                                    vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle);
                                    CancelIconVisible();
                                    isErrorOrWarning = false;
                                    var layout10 = (CustomLayoutManager)recyclerView.GetLayoutManager();
                                    layout10.SetScrollEnabled(true);
                                    recyclerView.SetLayoutManager(layout10);
                                }
                            }


                            // While a message bar is visible, the active row is scrolled to the
                            // top. Bottom padding gives the last rows enough room to get there.
                            if (warningLayout.Visibility == ViewStates.Visible ||
                                errorLayout.Visibility == ViewStates.Visible)
                            {

                                // The first visible child gives the row height for the padding
                                // math, and every row is taken to be that tall.
                                var child = recyclerView.GetChildAt(0);

                                var height = (child.Bottom - child.Top);
                                var firstVisiblePosition = recyclerView.GetChildAdapterPosition(child);

                                var viewAtPosition = recyclerView.GetChildAt(
                                    vh.AdapterPosition - firstVisiblePosition);
                                customSmoothScroller.TargetPosition = vh.AdapterPosition;
                                (recyclerView.GetLayoutManager() as LinearLayoutManager).StartSmoothScroll(customSmoothScroller);

                                // c counts the rows from this one to the end, including this one.
                                // For example, with 20 items and this row at position 18, c = 2.
                                var c = adapter.ItemCount - vh.AdapterPosition;

                                // Padding is added only when the remaining rows are shorter than
                                // the list. With MeasuredHeight 1000 and a row height of 100: c =
                                // 2 gives padding 800. c = 1 gives d = 2*500/6 = 166 (integer
                                // division) and padding 834. The c = 1 case applies once until
                                // recyclerviewPadding is set true again.
                                if ((recyclerView.MeasuredHeight) - c * height > 0)
                                {
                                    if (c == 2)
                                    {
                                        recyclerView.SetPadding(0, 0, 0, recyclerView.MeasuredHeight - (2 * height));
                                    }
                                    if (c == 1 && recyclerviewPadding == true)
                                    {
                                            int d = (2 * (height * 5) / 6);
                                            recyclerView.SetPadding(0, 0, 0, recyclerView.MeasuredHeight - d);
                                            recyclerviewPadding = false;
                                    }
                                    
                                }
                                else
                                {
                                    recyclerView.SetPadding(0, 0, 0, 0);
                                }
                            }

                            //Disabling edit text other than selected one
                            if (TempEditText != null && TempEditText.Count() > 0)
                            {
                                // While an error or warning is visible, every other score field is
                                // disabled so the bad value must be fixed or ignored first.
                                // Otherwise all fields are enabled again.
                                List<EditText> list = TempEditText.Where(s => s != vh.mStudentScore).ToList();

                                if (errorLayout.Visibility == ViewStates.Visible || warningLayout.Visibility == ViewStates.Visible)
                                {
                                    foreach (var edit in list)
                                    {
                                        edit.Enabled = false;
                                    }
                                }
                                else
                                {
                                    foreach (var edit in TempEditText)
                                    {
                                        edit.Enabled = true;
                                    }
                                }
                            }

                            allowWarning = false;
                        };
                        // The closure is stored in the holder before it is attached, so the next
                        // bind can remove exactly this handler.
                        vh.mStudentScore.TextChanged += vh.scoreTextChanged;

                        // The focus handler is attached only while the field has no click
                        // listeners. No click listener is added in this file. The handler of the
                        // row's last bind is removed first.
                        vh.mStudentScore.FocusChange -= vh.scoreFocusChange;
                        if (!vh.mStudentScore.HasOnClickListeners)
                        {
                            // When the column or marking period is locked (handlingLockChange),
                            // score fields cannot take focus by touch, so they cannot be edited.
                            if (handlingLockChange)
                            {
                                // Every registered field loses touch focus, not only this row's,
                                // so a locked column cannot be edited from any bound row.
                                foreach (var edit in TempEditText)
                                {
                                    edit.FocusableInTouchMode = false;
                                }
                            }
                            else
                            {
                                // Handles both focus gain and focus loss for this field. Loss
                                // commits the value; gain validates the current value, attaches
                                // MyKeyboard and scrolls the row to the top. For editable sections
                                // the header collapse at the end runs on gain and loss alike,
                                // unless gain returned early because a warning is pending.
                                vh.scoreFocusChange = async (sender, args) =>
                                {
                                    // Standard and Hybrid gradebooks are view-only on this screen.
                                    // Focus is dropped at once and an explanation is shown.
                                    if (columnDetail.SectionType != null && (columnDetail.SectionType.Equals("Standard") || columnDetail.SectionType.Equals("Hybrid")))
                                    {
                                        if (args.HasFocus)
                                        {
                                            // Dropping focus runs this handler again with HasFocus
                                            // false, which does nothing for these sections.
                                            vh.mStudentScore.ClearFocus();

                                            String columnType = columnDetail.SectionType.Equals("Standard") ? "Standard Enabled Gradebook" : "Hybrid Gradebook";
                                            String message = columnDetail.SectionType.Equals("Standard") ? "In TeacherPlus for Phones, you can only view the data in Standard enabled gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application." : "In TeacherPlus for Phones, you can only view the data in Hybrid gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application.";
                                            UIHelper.Alert(activity, columnType, message);
                                        }
                                    }
                                    else
                                    {
                                        EditText scoreField = (EditText)sender;
                                        int rowPosition = (int)scoreField.Tag;
                                        // scoreMP is the shared row object, so the commit below
                                        // changes the row data directly.
                                        ScoreMPAvg scoreMP = scores[rowPosition];

                                        keyboard.Visibility = ViewStates.Visible;

                                        // On focus loss the header returns to normal, the custom
                                        // keyboard hides, and the entered value is committed if it
                                        // differs from the stored one.
                                        if (args.HasFocus == false)
                                        {
                                            handlingColorsForEditText = true;
                                            appBarLayout.Visibility = ViewStates.Visible;
                                            headerEditScore.Visibility = ViewStates.Gone;
                                            keyboard.Visibility = ViewStates.Gone;

                                            if (!isErrorOrWarning)
                                            {
                                                // Only a value with no pending warning or error is
                                                // reformatted. For example, with one decimal place,
                                                // "7.46" becomes "7.5".
                                                if (decimal.TryParse(vh.mStudentScore.Text, out decimal parsedScore))
                                                {
                                                    // Setting Text here fires the text-change handler.
                                                    // handlingColorsForEditText was set just above, so
                                                    // that pass shows no warning.
                                                    vh.mStudentScore.Text = SetDecimalPlaceSettingForScore(parsedScore).ToString();
                                                }
                                            }

                                            // The first focus loss after a new warning records the
                                            // row. If a later focus loss comes from another row,
                                            // the recorded row shakes again to point back at it.
                                            if (isErrorOrWarning == true)
                                            {
                                                if (isAlreadyShaked == 0)
                                                {
                                                    warningElement = vh.mRecyclerViewRow;
                                                    isAlreadyShaked++;
                                                }

                                                if (warningElement != null && warningElement != vh.mRecyclerViewRow)
                                                {
                                                    warningElement.StartAnimation(shake);
                                                    isAlreadyShaked++;
                                                }

                                                // Cancel stays dimmed while the warning is pending.
                                                CancelIconInvisible();
                                            }

                                            // Committing needs a validation result for this field.
                                            // Without one, nothing is written.
                                            if (scoreValidationResponse != null && scoreValidationResponse.StudentScoreDetails != null)
                                            {
                                                // call method to store in local db rather than in id value
                                                string tmptext = null;
                                                StudentScoreDetails tmpStudentScoreDetails = null;

                                                // Blank text counts as null, so clearing a field
                                                // compares as "no score" against an empty
                                                // currentValue.
                                                tmptext = vh.mStudentScore.Text.Trim() == "" ? null : vh.mStudentScore.Text;
                                                if (scoreMP.AssignmentGradeValue != null)
                                                {
                                                    currentValue = scoreMP.AssignmentGradeValue.ToString();
                                                }
                                                else if (scoreMP.SymbolCode != null && scoreMP.SymbolCode != "")
                                                {
                                                    currentValue = scoreMP.SymbolCode;
                                                }
                                                else
                                                {
                                                    currentValue = "";
                                                }
                                                // The text is compared with the stored number, else
                                                // the stored symbol, else "". A match means nothing
                                                // changed and nothing is written.
                                                if (tmptext != currentValue)
                                                {
                                                    tmpStudentScoreDetails = new StudentScoreDetails();

                                                    if (tmptext != null)
                                                    {
                                                        bool specialScoreBoolValue;
                                                        // A score that parses as a decimal is stored rounded
                                                        // and clears the symbol path. Anything else is a
                                                        // special symbol: the number is cleared and the
                                                        // symbol from the validation result is kept.
                                                        if (scoreValidationResponse.StudentScoreDetails.Score != null &&
                                                            decimal.TryParse(scoreValidationResponse.StudentScoreDetails.Score, out decimal decimalValue))
                                                        {
                                                            // For example, with two decimal places a validated
                                                            // "9.999" is stored as 10.00.
                                                            scoreMP.AssignmentGradeValue = SetDecimalPlaceSettingForScore(decimalValue);
                                                            specialScoreBoolValue = false;
                                                        }
                                                        else
                                                        {
                                                            scoreMP.AssignmentGradeValue = null;
                                                            specialScoreBoolValue = true;
                                                        }
                                                        // Symbol and SymbolID come from the validation
                                                        // result in both cases, so a numeric score stores
                                                        // whatever symbol fields the validation returned.
                                                        scoreMP.SymbolCode = scoreValidationResponse.StudentScoreDetails.Symbol;
                                                        scoreMP.SymbolID = scoreValidationResponse.StudentScoreDetails.SymbolID;
                                                        tmpStudentScoreDetails = scoreValidationResponse.StudentScoreDetails;

                                                        // Writes the change to the pending table, or removes
                                                        // the pending row when the value is back to what was
                                                        // loaded.
                                                        UpdateScoreInLocalDBAndReload(scoreMP, tmpStudentScoreDetails, specialScoreBoolValue);
                                                    }
                                                    else
                                                    {
                                                        // A blank field clears the score: number, symbol and
                                                        // symbol ID all become null, and details holding
                                                        // only the StudentID are written.
                                                        scoreMP.AssignmentGradeValue = null;
                                                        scoreMP.SymbolCode = null;
                                                        scoreMP.SymbolID = null;

                                                        tmpStudentScoreDetails.StudentID = scoreMP.StudentID;
                                                        tmpStudentScoreDetails.Score = null;
                                                        tmpStudentScoreDetails.Symbol = null;
                                                        tmpStudentScoreDetails.SymbolID = null;

                                                        UpdateScoreInLocalDBAndReload(scoreMP, tmpStudentScoreDetails, false);
                                                    }

                                                }

                                            }


                                            // After a commit the cell is redrawn from the model.
                                            // Symbols longer than four characters are shortened,
                                            // for example "ABCDEF" becomes "ABCD..".
                                            vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);


                                            // The bottom padding added for focus scrolling is
                                            // removed once the field loses focus.
                                            recyclerView.SetPadding(0, 0, 0, 0);

                                            if (scoreMP.AssignmentGradeValue != null)
                                            {
                                                vh.mStudentScore.Text = scoreMP.AssignmentGradeValue.ToString();

                                            }
                                            else if (scoreMP.SymbolCode != null && scoreMP.SymbolCode != "")
                                            {
                                                vh.mStudentScore.Text = scoreMP.SymbolCode.Length > 4 ? scoreMP.SymbolCode.Substring(0, 4) + ".." : scoreMP.SymbolCode;
                                            }
                                            else
                                            {
                                                vh.mStudentScore.Text = "";
                                            }
                                        }

                                        if (args.HasFocus)
                                        {
                                            if (vh.mStudentScore.Text.Trim() != "")
                                            {
                                                StudentScoreDetails studentScoreDetails = new StudentScoreDetails();
                                                studentScoreDetails.StudentID = scoreMP.StudentID;

                                                try
                                                {
                                                    ScoreFactory scoreFactory = ScoreFactory.GetInstance;
                                                    scoreFacade = scoreFactory.CreateScoreInstance(ScoreTypeEnum.DataService);

                                                    // The same symbol refresh as in the text-change
                                                    // handler runs before the focus-gain validation.
                                                    GradeSymbolResponse symbolResponse = await scoreFacade.GetGBScoreSymbolList();
                                                    if (symbolResponse != null && symbolResponse.AddScoreSymbols != null && symbolResponse.AddScoreSymbols.Count != 0)
                                                    {
                                                        specialScoreSymbols = symbolResponse.AddScoreSymbols;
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

                                                // On focus gain the existing value is validated only
                                                // to prime scoreValidationResponse. A non-zero
                                                // status is reset to 0, so an old out-of-range value
                                                // does not show a warning until the user types.
                                                scoreValidationResponse = scoreFacade.ValidateScore(studentScoreDetails, vh.mStudentScore.Text, scoreMP.AssignmentGradeValue.ToString(), individualColumnResponse.ScoreColumnDetails.PossiblePoints, specialScoreSymbols, individualColumnResponse.scoreExceedMaxPossiblePointsWarn);

                                                if (scoreValidationResponse.EnteredScoreStatus != 0)
                                                {
                                                    defaultErrorOrWarningMessageHandling = true;
                                                    scoreValidationResponse.EnteredScoreStatus = 0;
                                                    count = 1;
                                                }
                                            }

                                            // While focused, the full symbol code is shown rather
                                            // than the shortened one, so it can be edited and
                                            // compared exactly.
                                            if (scoreMP.AssignmentGradeValue != null)
                                            {
                                                vh.mStudentScore.Text = scoreMP.AssignmentGradeValue.ToString();
                                            }
                                            else if (scoreMP.SymbolCode != null && scoreMP.SymbolCode != "")
                                            {
                                                vh.mStudentScore.Text = scoreMP.SymbolCode;
                                            }
                                            else
                                            {
                                                vh.mStudentScore.Text = "";
                                            }

                                            // Selecting all lets the first key replace the old
                                            // value. Clearing handlingColorsForEditText here turns
                                            // warning display back on for typed text.
                                            vh.mStudentScore.SelectAll();
                                            handlingColorsForEditText = false;
                                            swipeRefresh.Enabled = false;
                                            // While another row has a warning or error, this field
                                            // gives up focus, and the method returns before the
                                            // keyboard is attached.
                                            if (isErrorOrWarning == true)
                                            {
                                                CancelIconInvisible();

                                                if (warningElement != vh.mRecyclerViewRow)
                                                {
                                                    vh.mStudentScore.ClearFocus();
                                                    vh.mStudentScore.SetCursorVisible(false);
                                                }

                                                // Returning here means neither the keyboard nor the
                                                // header collapse below runs for this field.
                                                return;
                                            }
                                            else
                                            {
                                                CancelIconVisible();
                                                vh.mStudentScore.SetCursorVisible(true);
                                                currentEditText = vh.mStudentScore;

                                                // The on-screen MyKeyboard writes through this
                                                // field's input connection. The system soft keyboard
                                                // stays hidden because ShowSoftInputOnFocus is false
                                                // in ColumnHolder.
                                                inputConnection = (BaseInputConnection)vh.mStudentScore.OnCreateInputConnection(new EditorInfo());
                                                // MyKeyboard is pointed at this field before it is
                                                // shown, so its keys edit this row.
                                                keyboard.SetInputConnection(inputConnection);
                                                keyboard.Visibility = ViewStates.Visible;

                                                customSmoothScroller.TargetPosition = vh.AdapterPosition;
                                                (recyclerView.GetLayoutManager() as LinearLayoutManager).StartSmoothScroll(customSmoothScroller);

                                                // selectedSymbolID holds the current symbol only when the
                                                // score is a symbol. A numeric or empty score leaves
                                                // it null.
                                                selectedSymbolID = null;

                                                if (scoreMP.AssignmentGradeValue != null)
                                                {
                                                    selectedSymbolID = null;
                                                }
                                                else if (!string.IsNullOrEmpty(scoreMP.SymbolCode))
                                                {
                                                    selectedSymbolID = scoreMP.SymbolID;
                                                }

                                                // tempET is the field UpdateRecycler writes a picked
                                                // symbol into.
                                                tempET = vh.mStudentScore;

                                                vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle);

                                                // The first visible child again supplies the row
                                                // height for the padding below.
                                                var child = recyclerView.GetChildAt(0);
                                                var top = child.Top;

                                                var height = (child.Bottom - child.Top);
                                                var pos = recyclerView.GetChildAdapterPosition(child);

                                                var viewAtPosition = recyclerView.GetChildAt(
                                                    vh.AdapterPosition - pos);
                                                var topMargin = viewAtPosition.Top;

                                                customSmoothScroller.TargetPosition = vh.AdapterPosition;
                                                (recyclerView.GetLayoutManager() as LinearLayoutManager).StartSmoothScroll(customSmoothScroller);

                                                var c = adapter.ItemCount - vh.AdapterPosition;



                                                // The bottom padding lets the focused row snap to
                                                // the top even near the end of the list. For
                                                // example, with MeasuredHeight 1000, a row height of
                                                // 100 and c = 3, the padding is 700.
                                                if ((recyclerView.MeasuredHeight) - (c * height) > 0)
                                                {
                                                    // The padding is the room left below the remaining
                                                    // rows. When they already fill the list, the padding
                                                    // is 0.
                                                    recyclerView.SetPadding(0, 0, 0, recyclerView.MeasuredHeight - c * height);
                                                }
                                                else
                                                {
                                                    recyclerView.SetPadding(0, 0, 0, 0);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // On focus loss the field goes back to the white,
                                            // unfocused background.
                                            vh.mStudentScore.SetBackgroundResource(Resource.Drawable.padding_editview_roundcorner_rectangle_white);
                                        }


                                        ViewGroup.LayoutParams params_appBarlayout = appBarLayout.LayoutParameters;
                                        ViewGroup.LayoutParams params_headerLayout = headerLayout.LayoutParameters;

                                        // The expanded app bar height is recorded before it is
                                        // collapsed to 0. ExitEditMode restores appBarHeight
                                        // and headerLayoutHeight from these static values.
                                        if (appBarHeight == 0)
                                        {
                                            // Once recorded, the value is kept, so later collapses
                                            // do not overwrite it.
                                            appBarHeight = appBarLayout.Height;
                                        }


                                        // Edit mode hides the app bar and the normal header by
                                        // setting their heights to 0, shows the compact edit
                                        // header, and disables pull-to-refresh.
                                        params_appBarlayout.Height = 0;
                                        params_headerLayout.Height = 0;
                                        appBarLayout.LayoutParameters = params_appBarlayout;
                                        headerEditScore.Visibility = ViewStates.Visible;
                                        swipeRefresh.Enabled = false;
                                        headerLayout.LayoutParameters = params_headerLayout;

                                        // Only the local reference is cleared; the row object in
                                        // scores is unchanged.
                                        scoreMP = null;
                                        
                                    }
                                };
                                vh.mStudentScore.FocusChange += vh.scoreFocusChange;
                            }
                        }

                    }
                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, this.context);
                }
            }

            /// <summary>
            /// Records which annotation label and row were tapped before the presenter is asked, so
            /// a later update can find both.
            /// </summary>
            private void MAnnotation_Click(object sender, EventArgs e)
            {
                try
                {
                    tempTextview = (TextView)sender;
                    TextView annotationView = (TextView)sender;
                    int position = (int)annotationView.Tag;

                    selectedScore = scores[position];

                    // On a locked column an annotation tap opens nothing and only makes the score
                    // fields non-focusable.
                    if (handlingLockChange)
                    {
                        foreach (var edit in TempEditText)
                        {
                            edit.FocusableInTouchMode = false;
                        }
                    }
                    else
                    {

                        presenter.ShowAnnotation(position);
                    }
                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, this.context);
                }
            }

            /// <summary>
            /// The tapped row's Tag is a position in the sorted scores. IndexOf finds the same
            /// object in columnDetail's list, whose order can differ, and passes that index to
            /// EditScore. A row that is not found gives -1.
            /// </summary>
            private void MItem_Click(object sender, EventArgs e)
            {
                try
                {
                    presenter.EditScore(columnDetail, columnDetail.ScoreWithMPGrades.IndexOf(scores[(int)((View)sender).Tag]));
                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, this.context);
                }
            }

            /// <summary>
            /// Same rounding as the fragment's method. Both read NumberOfDecimalPlaces from the
            /// static response, not from columnDetail.
            /// </summary>
            public decimal SetDecimalPlaceSettingForScore(decimal studentScore)
            {
                decimal returnResult = new decimal();

                try
                {
                    returnResult = Convert.ToDecimal(individualColumnResponse.NumberOfDecimalPlaces == 0
                                    ? studentScore.ToString("N0")
                                    : (individualColumnResponse.NumberOfDecimalPlaces == 1
                                        ? studentScore.ToString("N1")
                                        : studentScore.ToString("N2")));
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }

                return returnResult;
            }

            /// <summary>
            /// Decides, on each commit, whether a student's edit is pending or undone by comparing
            /// it with the load-time snapshot. It keeps the in-memory response and the pending
            /// local table in step.
            /// </summary>
            public void UpdateScoreInLocalDBAndReload(ScoreMPAvg editedScore, StudentScoreDetails scoreAndAnnotationModel, bool isSpecialScore)
            {
                try
                {
                    // The baseline is tempScores, the JSON snapshot taken in LoadColumnDetails
                    // after rounding and sorting. A score is judged "changed" against the value
                    // the screen loaded with, not against earlier edits in this session.
                    List<ScoreMPAvg> cachedStoredResponseList = JsonConvert.DeserializeObject<List<ScoreMPAvg>>(tempScores);
                    // A student missing from the snapshot gives null. The comparison below then
                    // throws, the catch logs it, and nothing is written.
                    ScoreMPAvg cachedStoredStudentScore = cachedStoredResponseList.FirstOrDefault(x => x.StudentID == editedScore.StudentID);
                    // The row is found by StudentID, not by the adapter position used elsewhere,
                    // so the order of the adapter's list does not matter here. A StudentID missing
                    // from ScoreWithMPGrades gives -1, which makes the indexer throw; the catch
                    // below logs it.
                    int studentIndex = individualColumnResponse.ScoreWithMPGrades.FindIndex(x => x.StudentID == editedScore.StudentID);



                    // A pending local row for this student decides between update and insert. The
                    // local table holds at most the one pending entry per student that this method
                    // keeps.
                    var studentScoreRow = gradeBookDBBL.GetScore().Any(x => x.StudentID == editedScore.StudentID);

                    // The edit differs from what was loaded, so the model takes the new value and
                    // the pending local row is written. FinalScoreUpdate later sends only rows
                    // found in that table.
                    if (cachedStoredStudentScore.AssignmentGradeValue != editedScore.AssignmentGradeValue || cachedStoredStudentScore.SymbolID != editedScore.SymbolID)
                    {
                        // Reaching here means the edit differs from the load, for example a loaded
                        // 8 edited to 9. Decimal equality ignores scale, so a loaded 7.50 and an
                        // entered 7.5 do not reach this branch.
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].AssignmentGradeValue = editedScore.AssignmentGradeValue;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolID = editedScore.SymbolID;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolCode = editedScore.SymbolCode;

                        if (studentScoreRow == true)
                            gradeBookDBBL.UpdateStudentScore(scoreAndAnnotationModel);
                        else
                            gradeBookDBBL.InsertScore(scoreAndAnnotationModel);
                    }
                    else
                    {
                        // The edit equals the loaded value again. The model is set back and any
                        // pending row is removed, so an edit that returns to the original value is
                        // never sent.
                        if (isSpecialScore)
                        {
                            // A special symbol goes through the symbol-specific check, which
                            // compares with the current list instead of the snapshot.
                            UpdateSpecialScoreInLocalDBAndReload(studentIndex, scoreAndAnnotationModel.SymbolID, scoreAndAnnotationModel.Symbol);
                        }
                        else
                        {

                            if (individualColumnResponse != null)
                            {
                                if (scoreAndAnnotationModel.Score != null)
                                {
                                    individualColumnResponse.ScoreWithMPGrades[studentIndex].AssignmentGradeValue = Convert.ToDecimal(scoreAndAnnotationModel.Score);
                                }
                                else
                                {
                                    individualColumnResponse.ScoreWithMPGrades[studentIndex].AssignmentGradeValue = null;
                                }
                                individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolID = scoreAndAnnotationModel.SymbolID;
                                individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolCode = scoreAndAnnotationModel.Symbol;
                            }

                            // With no pending row there is nothing to undo, so this path touches
                            // the database only when a row exists.
                            if (studentScoreRow == true)
                                gradeBookDBBL.DeleteStudentScoreByID(editedScore.StudentID);
                        }
                    }

                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// This compares against a deep copy of the current in-memory list made by the
            /// Newtonsoft round trip below, not against the load-time snapshot. A symbol equal to
            /// the one currently held restores the current values and drops the pending row.
            /// </summary>
            public void UpdateSpecialScoreInLocalDBAndReload(int studentIndex, int? symbolId, string symbolCode)
            {
                try
                {
                    string cachedCurrentScore = JsonConvert.SerializeObject(individualColumnResponse.ScoreWithMPGrades);
                    List<ScoreMPAvg> cachedStoredResponseList = JsonConvert.DeserializeObject<List<ScoreMPAvg>>(cachedCurrentScore);

                    // studentScoreRow tells whether a pending row exists for this student, which
                    // decides between update, insert and delete below.
                    var studentScoreRow = gradeBookDBBL.GetScore().Any(x => x.StudentID == individualColumnResponse.ScoreWithMPGrades[studentIndex].StudentID);

                    // A different symbol always clears the numeric value, because a score holds
                    // either a number or a symbol, never both.
                    if (cachedStoredResponseList[studentIndex].SymbolID != symbolId)
                    {
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].AssignmentGradeValue = null;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolID = symbolId;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolCode = symbolCode;
                        // The pending entry carries only the symbol, with a null score.
                        StudentScoreDetails studentScoreDetails = new StudentScoreDetails { StudentID = individualColumnResponse.ScoreWithMPGrades[studentIndex].StudentID, Score = null, Symbol = symbolCode, SymbolID = symbolId,};
                        if (studentScoreRow == true)
                            gradeBookDBBL.UpdateStudentScore(studentScoreDetails);
                        else
                            gradeBookDBBL.InsertScore(studentScoreDetails);
                    }
                    else
                    {
                        // The copy was just taken from the same list, so this restores the values
                        // the row already holds.
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].AssignmentGradeValue = cachedStoredResponseList[studentIndex].AssignmentGradeValue;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolID = cachedStoredResponseList[studentIndex].SymbolID;
                        individualColumnResponse.ScoreWithMPGrades[studentIndex].SymbolCode = cachedStoredResponseList[studentIndex].SymbolCode;
                        if (studentScoreRow == true)
                            gradeBookDBBL.DeleteStudentScoreByID(cachedStoredResponseList[studentIndex].StudentID);
                    }

                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Inflates a row and, while isFirstTimeLoad is set, captures the header heights so
            /// edit mode can restore them.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.rowlayout_editscore, parent, false);

                //Reset the view size to the start of the operation so that recyclerview starts from the appropriate height.
                try
                {
                    // The heights are captured once, then isFirstTimeLoad is cleared. Because
                    // these fields are static, they keep their values across later instances of
                    // this fragment in the same process.
                    if (isFirstTimeLoad)
                    {
                        ViewGroup.LayoutParams params_appBarlayout = appBarLayout.LayoutParameters;
                        ViewGroup.LayoutParams params_headerLayout = headerLayout.LayoutParameters;

                        if (appBarHeight == 0)
                        {
                            appBarHeight = appBarLayout.Height;
                        }

                        if (warningLayoutHeight == 0)
                        {
                            warningLayoutHeight = warningLayout.Height;
                        }

                        if (headerLayoutHeight == 0)
                        {
                            headerLayoutHeight = headerLayout.Height;
                        }

                        params_appBarlayout.Height = appBarHeight;
                        params_headerLayout.Height = headerLayoutHeight;
                        appBarLayout.LayoutParameters = params_appBarlayout;
                        headerLayout.LayoutParameters = params_headerLayout;
                        isFirstTimeLoad = false;
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }

                ColumnHolder vh = new ColumnHolder(itemView);
                return vh;
            }

            /// <summary>
            /// Takes a new response for binding. The sorted copy holds the same row objects, so
            /// commits made through scores change the response too.
            /// </summary>
            public void UpdateColumnValues(IndividualColumnResponse _latestResponse)
            {
                try
                {
                    this.columnDetail = _latestResponse;
                    // The latest response is sorted by name so the row order matches the initial
                    // load.
                    this.scores = columnDetail.ScoreWithMPGrades.OrderBy(x => x.StudentName).ToList();
                    this.NotifyDataSetChanged();


                }
                catch (System.Exception ex)
                {
                    UIHelper.LogException(ex, this.context);
                }
            }

            /// <summary>
            /// Holds one row's views plus the text-change and focus handlers attached at its last
            /// bind, which the next bind removes before adding new ones.
            /// </summary>
            public class ColumnHolder : RecyclerView.ViewHolder
            {
                public ImageView mStudentPhoto { get; private set; }
                public TextView mStudentName { get; private set; }
                public TextView mStudentAverage { get; private set; }
                public TextView mStudentGrade { get; private set; }
                public LinearLayout mRecyclerViewRow { get; private set; }
                public LinearLayout mRecyclerViewRowToShake { get; set; }
                public EditText mStudentScore { get; private set; }
                public TextView mAnnotation { get; private set; }
                public RelativeLayout mItem { get; private set; }
                public Button ignoreButton { get; private set; }
                public EventHandler<TextChangedEventArgs> scoreTextChanged { get; set; }
                public EventHandler<View.FocusChangeEventArgs> scoreFocusChange { get; set; }

                public ColumnHolder(View itemView) : base(itemView)
                {
                    mStudentPhoto = itemView.FindViewById<ImageView>(Resource.Id.imageview_student);
                    mStudentName = itemView.FindViewById<TextView>(Resource.Id.textview_studentname);
                    mStudentScore = itemView.FindViewById<EditText>(Resource.Id.edittext_studentscore);

                    // Focus does not open the system keyboard; MyKeyboard is used instead.
                    mStudentScore.ShowSoftInputOnFocus = false;
                    mRecyclerViewRow = itemView.FindViewById<LinearLayout>(Resource.Id.rowlayout_editscore);                
                    mAnnotation = itemView.FindViewById<TextView>(Resource.Id.txtAnnotation);
                    mItem = itemView.FindViewById<RelativeLayout>(Resource.Id.layout_item);
                }
            }

            /// <summary>
            /// Writes the symbol at itemPosition into the clicked row's score field. The layout
            /// position read first is replaced by itemPosition.
            /// </summary>
            public void OnClick(View view)
            {
                try
                {                    
                    int position = ColumnDetailFragment.recyclerView.GetChildLayoutPosition(view);
                    var edittext = view.FindViewById<EditText>(Resource.Id.edittext_studentscore);

                    position = itemPosition;

                    edittext.Text = specialScoreSymbols[position].SymbolCode;
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
        }

        /// <summary>
        /// Uploads every pending local score row in one batch. PrevScore is taken from the
        /// loaded list: the number if present, else the symbol code, else null. With no pending
        /// rows nothing is sent.
        /// </summary>
        async Task FinalScoreUpdate()
        {
            try
            {
                

                // The pending rows written by focus-loss commits. These are the only scores sent.
                var studentsScore = gradeBookDBBL.GetScore();
                // PrevScore is looked up in the values the screen loaded with (tempScores).
                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScoreMPAvg>>(tempScores);


                if (studentsScore != null && studentsScore.Count() != 0)
                {
                    // The request names the column by the current response's AssignmentID and the
                    // section by extra_section_id.
                    StudentsAssignmentScoreRequest dbRequest = new StudentsAssignmentScoreRequest
                    {
                        AssignmentID = individualColumnResponse.ScoreColumnDetails.AssignmentID,
                        SectionID = extra_section_id,
                        StudentsScoreEntries = new List<StudentScoreDetails>()
                    };

                    foreach (StudentScoreDetails item in studentsScore)
                    {

                        var scorefromresponse = response.FirstOrDefault(x => x.StudentID == item.StudentID);
                        string prevscore;
                        if (scorefromresponse != null && scorefromresponse.AssignmentGradeValue != null)
                        {
                            prevscore = scorefromresponse.AssignmentGradeValue.ToString();
                        }
                        else if (scorefromresponse != null && scorefromresponse.SymbolCode != null && scorefromresponse.SymbolCode != "")
                        {
                            prevscore = scorefromresponse.SymbolCode;
                        } 
                        else
                        {
                            prevscore = null;
                        }
                        item.PrevScore = prevscore;
                        // Every entry in the batch is tagged with this fixed remark.
                        item.ScoreRemarks = "Android Phone";
                        dbRequest.StudentsScoreEntries.Add(item);
                    }
                    try
                    {
                        // The batch goes through a new score facade. A CustomServiceException from
                        // it shows the unauthorized alert and leaves the pending rows in place.
                        ErrorMessageModel errorMessageModel = await BatchStudentScoreUpdate(dbRequest);

                        // A null ErrorMessage means success. Only then is the local table emptied,
                        // so after a failure the same rows are still there and are sent again on
                        // the next save.
                        if (errorMessageModel.ErrorMessage == null)
                        {
                            // The table is emptied before the reload, so editing after it starts
                            // with no pending rows.
                            gradeBookDBBL.DeleteAllStudentsScore();

                            Constants.isColumnDataModified = true;
                            // The column shows the stored scores and edits compare with them.
                            CallingServiceMethod();
                        }
                        else
                        {
                            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                            AlertDialog alert = builder.Create();
                            alert.SetTitle(Activity.GetString(Resource.String.Title_Error));
                            // An empty (non-null) message still counts as failure and is shown as
                            // the generic unreachable-server text.
                            alert.SetMessage(string.IsNullOrEmpty(errorMessageModel.ErrorMessage) ? "Unable to reach server. Please try again after sometime." : (errorMessageModel.ErrorMessage));

                            alert.SetButton(Activity.GetString(Resource.String.Button_Ok), (c, ev) =>
                            {
                                alert.Dismiss();
                                return;
                            });

                            alert.Show();
                        }

                    }
                    catch (CustomServiceException ex)
                    {
                        UIHelper.UnauthorizedAlertShow(Activity, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                    
                }


            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this.Context);
            }
        }

        //Added For Keyboard
        public bool OnTouch(View v, MotionEvent e)
        {
            // Runs for every touch event on the list (down, move and up alike), so the shake can
            // repeat during one drag.
            try
            {
                // A touch on the list while a warning or error is up keeps the keyboard open and
                // shakes the faulty row. Returning false lets the touch still reach the list.
                if (isErrorOrWarning)
                {
                    // The keyboard stays visible so the faulty value can be fixed at once.
                    keyboard.Visibility = ViewStates.Visible;
                    CancelIconInvisible();
                    warningElement.StartAnimation(shake);
                }
                else
                {
                    // Without a warning, a touch hides the keyboard and unfocuses every field,
                    // which commits any changed value through the focus-loss handler.
                    keyboard.Visibility = ViewStates.Gone;
                    DisableEditTextCursor();
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

            return false;
        }

        /// <summary>
        /// Creates its own facade in a local variable, separate from the static scoreFacade used
        /// for validation, and sends the whole batch in one call. Exceptions reach the caller.
        /// </summary>
        public async Task<ErrorMessageModel> BatchStudentScoreUpdate(StudentsAssignmentScoreRequest studentsAssignmentScoreRequest)
        {
            ScoreFactory scoreFactory = ScoreFactory.GetInstance;
            IScore scoreFacade = scoreFactory.CreateScoreInstance(ScoreTypeEnum.DataService);

            return await scoreFacade.BatchStudentScoreUpdate(studentsAssignmentScoreRequest);
        }
    }
}
