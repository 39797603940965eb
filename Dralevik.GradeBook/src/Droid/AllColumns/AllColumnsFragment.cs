/*
 * Lists the columns of one gradebook for one marking period, and lets the user open a column, add
 * one, switch the marking period and choose a statistic to show on every row. The fragment asks
 * AllColumnsPresenter for the columns and gets them back through ShowAllColumns or
 * OnErrorLoadingAllColumns. ShowAllColumns then asks MainPresenter for the current marking period,
 * whose answer sets the colour of the period label. Before each request the progress bar is shown
 * and the window is made not touchable, and the view callbacks undo both. The chosen statistic is
 * kept in a local table reached through GradeBookDBBL: the popup writes it, and the list adapter
 * reads it again for each row it binds. Static fields carry the section id, gradebook name, lock
 * flag and section type into the nested adapters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Dralevik.GradeBook.Droid.AddColumn;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.DBEntity;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.DataAccess;

using Constants = Dralevik.GradeBook.Droid.Util.Constants;
using AlertDialog = Android.App.AlertDialog;


namespace Dralevik.GradeBook.Droid.AllColumns
{
    /// <summary>
    /// Serves as the view for both presenters. IAllColumnsView receives column results and
    /// IMainView receives marking period results. As a touch listener it hides the keyboard when
    /// the list, the empty state or the root view is touched.
    /// </summary>
    public class AllColumnsFragment : Android.Support.V4.App.Fragment,
                                      IAllColumnsView, View.IOnTouchListener, IMainView
    {
        /// <summary>
        /// Created in OnCreate and set to null in OnDestroy. Each fragment method that starts a
        /// column load tests it for null first, so a late lifecycle call sends no request.
        /// </summary>
        private AllColumnsPresenter presenter;
        /// <summary>
        /// Static, so the section id read from the launch intent is shared by every instance and
        /// read directly by the nested adapter's row click. It stays -1 until extras arrive.
        /// Bundle.GetInt gives 0 if the key is absent.
        /// </summary>
        static int extra_section_id = -1;
        public AllColumnsAdapter mAdapter;
        List<Gbheaders> GbHeadersNew = new List<Gbheaders>();
        /// <summary>
        /// Starts as an empty list so the adapter built in OnCreateView can count zero rows.
        /// ShowAllColumns later replaces it with the response's list and hands that list to the
        /// adapter through updateList.
        /// </summary>
        public List<Gbheaders> gbHeaders;
        public List<ColumnStatistics> columnStatistics;
        /// <summary>
        /// Taken from the response's marking period lock, but only when the response carries both
        /// headers and statistics. The add-column button reads it and shows an alert instead while
        /// it is true.
        /// </summary>
        bool GBLockStatus;
        private TextView gbNameTv;
        private TextView markingPeriodTv;
        private View view;
        private LinearLayout noresultsTv;
        AllColumnDetailsResponse response;
        /// <summary>
        /// Static like the section id, so the row click in AllColumnsAdapter can pass the gradebook
        /// name without holding a reference to the fragment.
        /// </summary>
        static string extra_gb_name;
        /// <summary>
        /// The marking period id is kept as text and turned into a number with Convert.ToInt32 at
        /// each load. A null id gives 0. Text that is not a number throws, the surrounding catch
        /// logs it, and no request is sent.
        /// </summary>
        string extra_mp_name, extra_column_weight_status, extra_marking_period_id;
        ProgressBar progressBar;
        RecyclerView recyclerView;
        SwipeRefreshLayout swipeRefresh;
        /// <summary>
        /// Static so AllColumnsAdapter can read it during bind. Unlike GBLockStatus, it is set from
        /// every response that is not null, even one without headers.
        /// </summary>
        public static bool _mpLock;
        /// <summary>
        /// Shared static list of radio images from the statistics popup. ColumnStatisticsSelection
        /// indexes it by the clicked position, so its order has to follow the popup's row order,
        /// with None first.
        /// </summary>
        public static List<ImageView> img_Tick = new List<ImageView>();
        TextView txt_CurrentMp;
        MainPresenter mainPresenter;
        AlertDialog ad;
        AllColumnsFragment.ColumnStatisticsAdapter columnStatisticsAdapter;
        /// <summary>
        /// In-memory copy of the saved statistics rows. OnItemClick changes their isEnabled flags
        /// here, and ColumnStatisticsSelection writes the whole list back through gradeBookDBBL.
        /// </summary>
        public List<ColumnStatisticsDB> coloumnStatisticsDB;
        IWindowManager windowManager;
        /// <summary>
        /// Inflated once in InitializePopUp and shown again by each CallColumnStatistics call, so
        /// the popup's views, including its list, are reused across openings.
        /// </summary>
        public View popupView;
        RecyclerView recycler;
        /// <summary>
        /// Starts null and is created only in InitializePopUp, so CallColumnStatistics and
        /// ColumnStatisticsSelection rely on OnCreateView having run. Before that, the null access
        /// is caught and logged.
        /// </summary>
        GradeBookDBBL gradeBookDBBL = null;
        public PopupWindow popupWindow;
        FloatingActionButton fab_scroll_up;
        /// <summary>
        /// Set in OnCreateView. OnResume calls DisableSoftKeyboard, which uses it. In the fragment
        /// lifecycle OnResume comes after OnCreateView, so it is normally set by then.
        /// </summary>
        InputMethodManager imm;
        /// <summary>
        /// Static and set from each response that is not null. AllColumnsAdapter reads it to hide
        /// the statistic area and the points value for Standard gradebooks.
        /// </summary>
        public static string sectionType;

        /// <summary>
        /// Takes no arguments because the fragment reads its setup from the host activity's intent
        /// in OnCreate, not from fragment arguments.
        /// </summary>
        public static AllColumnsFragment NewInstance()
        {
            return new AllColumnsFragment();
        }

        /// <summary>
        /// Creates both presenters and fresh lists, then copies the launch extras into fields. When
        /// the intent has no extras, the static name and section id keep whatever an earlier
        /// instance stored.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                mainPresenter = new MainPresenter(this);
                presenter = new AllColumnsPresenter(this);
                gbHeaders = new List<Gbheaders>();
                columnStatistics = new List<ColumnStatistics>();
                GBLockStatus = false;
                // The extras come from the host activity's intent, so they describe the activity's
                // launch rather than anything set on this fragment.
                Bundle extra_mExtras = this.Activity.Intent.Extras;
                if (extra_mExtras != null)
                {
                    // These keys are the same ones this fragment writes when it starts
                    // AddColumnActivity and ColumnDetailActivity, so those screens receive the
                    // same gradebook context.
                    extra_gb_name = extra_mExtras.GetString("gradebook_title");
                    extra_section_id = extra_mExtras.GetInt("section_id");
                    extra_mp_name = extra_mExtras.GetString("MPname");
                    extra_marking_period_id = extra_mExtras.GetString("MPid");
                    extra_column_weight_status = extra_mExtras.GetString("column_weight");
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// The first column load is requested from OnCreateView. This method reloads only when one
        /// of the two change flags is set.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // Closes any keyboard still open when the user comes back from another screen.
                DisableSoftKeyboard();
                // Reloads only when another screen flagged column data or statistics as changed.
                // The flags are cleared even when offline, so a skipped reload is not tried again
                // on the next resume.
                if (Dralevik.GradeBook.Droid.Util.Constants.isColumnDataModified || Dralevik.GradeBook.Droid.Util.Constants.isStatisticsModified)
                {
                    if (presenter != null && Utils.IsConnected(Activity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                        // Touch input is blocked until ShowAllColumns, OnErrorLoadingAllColumns or
                        // ErrorFetchingCurrentMarkingPeriod clears the flag.
                        presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.No_network_connection));
                    }
                    // Passes the column change on as a gradebook change before clearing the flag,
                    // so the screen that launched this one can react to it.
                    Dralevik.GradeBook.Droid.Util.Constants.isGBDataModified = Dralevik.GradeBook.Droid.Util.Constants.isColumnDataModified;
                    Dralevik.GradeBook.Droid.Util.Constants.isColumnDataModified = false;
                    Dralevik.GradeBook.Droid.Util.Constants.isStatisticsModified = false;
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Clearing the presenter makes the later load paths, which test it for null, skip their
        /// requests.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                if (presenter != null)
                    presenter = null;
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Only a Result.Ok result is read. A null data intent then throws, the catch logs it, and
        /// the shown period is left unchanged.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                if (resultCode == (int)Result.Ok)
                {
                    // A successful result switches to the returned marking period. The columns are
                    // not reloaded here.
                    extra_mp_name = data.GetStringExtra("MPname");
                    extra_marking_period_id = data.GetStringExtra("MPid");
                    markingPeriodTv.Text = extra_mp_name;
                    if (GbHeadersNew != null)
                        GbHeadersNew.Clear();
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Inflates the layout, sends the first column request, looks up the controls, wires the
        /// clicks and pull to refresh, and sets an adapter over the current header list, which
        /// starts empty. Data reaches the adapter later through updateList. The inflated view is
        /// returned even if a later step throws.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_allcolumns, container, false);
            try
            {
                swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshAllColumnDetails);
                // Kept for DisableSoftKeyboard, which resumes, touches and the statistics popup
                // all call.
                imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerviewHomeScreen);
                progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
                // Needs the presenter from OnCreate and a live connection. Otherwise only a
                // snackbar shows, and the list stays empty until a later load succeeds, for
                // example after a pull to refresh.
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.No_network_connection));
                }
                // Adds the not-touchable flag again only when the load was sent, as its callbacks
                // clear it.
                if (presenter != null && Utils.IsConnected(Activity))
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                gbNameTv = view.FindViewById<TextView>(Resource.Id.header_text);
                markingPeriodTv = view.FindViewById<TextView>(Resource.Id.gb_tv);
                noresultsTv = (LinearLayout)view.FindViewById(Resource.Id.noresults_tv);
                LinearLayout markingPeriodLayout = view.FindViewById<LinearLayout>(Resource.Id.profileLayout);
                txt_CurrentMp = view.FindViewById<TextView>(Resource.Id.txt_current_MP);
                markingPeriodLayout.Click += delegate { UIHelper.ShowPopUpWindow(Activity, this); };
                fab_scroll_up = view.FindViewById<FloatingActionButton>(Resource.Id.fab_allcolumns);
                fab_scroll_up.Click += Fab_scroll_up_Click;
                // Registers the pull-to-refresh handler. It reads no response, despite its name.
                ResponseValue();
                gbNameTv.Text = extra_gb_name;
                markingPeriodTv.Text = extra_mp_name;
                // A vertical linear list with one row per column, plus the header and footer rows
                // that the adapter adds.
                RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(mLayoutManager);
                // GbHeadersNew is cleared on a marking period result and never filled here, so the
                // adapter is normally built over gbHeaders.
                if (GbHeadersNew.Count > 0)
                {
                    mAdapter = new AllColumnsAdapter(Activity, Activity, presenter, GbHeadersNew, columnStatistics, extra_column_weight_status);
                    recyclerView.SetAdapter(mAdapter);
                }
                else
                {
                    mAdapter = new AllColumnsAdapter(Activity, Activity, presenter, gbHeaders, columnStatistics, extra_column_weight_status);
                    recyclerView.SetAdapter(mAdapter);
                }
                // Builds the statistics popup once here, so a later CallColumnStatistics call only
                // binds data and shows it.
                InitializePopUp();

                // All three views send touches to OnTouch, so touching the list, the empty state
                // or the background closes the keyboard.
                noresultsTv.SetOnTouchListener(this);
                recyclerView.SetOnTouchListener(this);
                view.SetOnTouchListener(this);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
            return view;
        }
        /// <summary>
        /// Uses the fragment's window token, so it needs both imm and view from OnCreateView. If it
        /// is called earlier, the null access is caught and logged.
        /// </summary>
        public void DisableSoftKeyboard()
        {
            try
            {
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
        private void InitializePopUp()
        {
            try
            {
                // The statistics popup is built once per view, sized to five sixths of the screen
                // width and two thirds of its height, and centred inside a full-screen focusable
                // window.
                windowManager = Activity.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                LayoutInflater layoutInflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                popupView = layoutInflater.Inflate(Resource.Layout.coloumn_statistics, null);
                Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
                RelativeLayout layout = (RelativeLayout)popupView.FindViewById(Resource.Id.rl_columnpopUp);
                // Integer math multiplies before it divides. On a 1080 by 1920 pixel screen the
                // card is 1080 * 5 / 6 = 900 wide and 1920 * 2 / 3 = 1280 high.
                RelativeLayout.LayoutParams layoutRel = new RelativeLayout.LayoutParams(metrics.WidthPixels * 5 / 6, metrics.HeightPixels * 2 / 3);
                layoutRel.AddRule(LayoutRules.CenterHorizontal);
                layoutRel.AddRule(LayoutRules.CenterVertical);
                layout.LayoutParameters = layoutRel;
                // The window itself spans the whole screen while the card inside it is smaller.
                // The final true makes it focusable, so it takes key input such as Back while it
                // is shown.
                popupWindow = new PopupWindow(popupView, metrics.WidthPixels, metrics.HeightPixels, true);
                // The popup list gets its own vertical layout manager. Its adapter is set in
                // CallColumnStatistics each time the popup opens.
                recycler = (RecyclerView)popupView.FindViewById(Resource.Id.rv_columnTypes);
                RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity);
                recycler.SetLayoutManager(layoutManager);
                TextView doneTv = (TextView)popupView.FindViewById(Resource.Id.profileLayout_tvdone);
                gradeBookDBBL = new GradeBookDBBL();
                // Done only closes the window. Nothing is saved here, because a choice is saved as
                // soon as a row is clicked.
                doneTv.Click += delegate
                {
                    popupWindow.Dismiss();
                };
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
        private void Fab_scroll_up_Click(object sender, EventArgs e)
        {
            try
            {
                // Standard and Hybrid gradebooks are view-only on the phone, so adding a column is
                // refused before the lock check. If no columns response has arrived yet, response
                // is null and the exception is logged.
                if (response.SectionType != null && (response.SectionType.Equals("Standard") || response.SectionType.Equals("Hybrid")))
                {
                    string title = response.SectionType.Equals("Standard") ? "Standard Enabled Gradebook" : "Hybrid Gradebook";
                    string message = response.SectionType.Equals("Standard") ? "In TeacherPlus for Phones, you can only view the data in Standard enabled gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application." : "In TeacherPlus for Phones, you can only view the data in Hybrid gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application.";
                    UIHelper.Alert(Activity, title, message);
                }
                else
                {
                    // A locked marking period blocks adding columns.
                    if (!GBLockStatus)
                    {
                        // The extras repeat the keys that OnCreate reads, plus column_add_or_edit
                        // set to add.
                        Intent intent = new Intent(Activity, typeof(AddColumnActivity));
                        intent.PutExtra("gradebook_title", extra_gb_name);
                        intent.PutExtra("MPname", extra_mp_name);
                        intent.PutExtra("MPid", extra_marking_period_id);
                        intent.PutExtra("section_id", extra_section_id);
                        intent.PutExtra("column_weight", extra_column_weight_status);
                        intent.PutExtra("column_add_or_edit", "add");
                        StartActivity(intent);
                    }
                    else
                    {
                        // The alert names the marking period from extra_mp_name, so after a period
                        // switch it shows the newly chosen name.
                        UIHelper.Alert(Activity, "Information", extra_mp_name + " has been locked by office/manager. " + "Please contact your office/manager to unlock.");
                    }
                }
            }
            catch (Exception x)
            {
                UIHelper.LogException(x, Activity);
            }
        }

        public void ResponseValue()
        {
            try
            {
                // The posted action is empty and does nothing.
                swipeRefresh.Post(() => { });
                if (swipeRefresh != null)
                {
                    // Each pull repeats the same request as OnCreateView with the current section
                    // id and marking period id, so after a period switch it loads the new period.
                    swipeRefresh.Refresh += delegate
                    {
                        if (presenter != null && Utils.IsConnected(Activity))
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                            presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.No_network_connection));
                        }
                        // The refresh spinner is stopped at once. Load progress is shown by the
                        // progress bar instead.
                        swipeRefresh.Refreshing = false;
                    };
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Undoes the loading state set before the request and shows the presenter's message. The
        /// list keeps the rows it had before.
        /// </summary>
        public void OnErrorLoadingAllColumns(string errorMsg)
        {
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.Alert(Activity, "Error !", errorMsg);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Swaps the list for the empty-state layout. ShowRecyclerview swaps them back.
        /// </summary>
        public void ShowNoResult()
        {
            try
            {
                noresultsTv.Visibility = ViewStates.Visible;
                recyclerView.Visibility = ViewStates.Gone;
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// count is not used. The list is shown whatever the number is.
        /// </summary>
        public void ShowRecyclerview(int count)
        {
            try
            {
                noresultsTv.Visibility = ViewStates.Gone;
                recyclerView.Visibility = ViewStates.Visible;
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        public void ShowAllColumns(AllColumnDetailsResponse response)
        {
            try
            {
                if (response != null)
                {
                    // Kept for the add-column button, which reads SectionType from it. A null
                    // response leaves the earlier response in place.
                    this.response = response;
                    sectionType = response.SectionType;
                    _mpLock = response.MPLockStatus;
                    // Headers and statistics are replaced only when both are present. The lock
                    // flag and section type are taken from any response that is not null.
                    if (response.ColumnStatistics != null && response.GBheaders != null)
                    {
                        gbHeaders = response.GBheaders;
                        columnStatistics = response.ColumnStatistics;
                        GBLockStatus = response.MPLockStatus;
                        // Requests the current marking period so ShowCurrentMarkingPeriod can
                        // compare it with the one shown. This happens only when both lists came
                        // back.
                        mainPresenter.GetCurrentMarkingPeriod(Activity);
                    }
                    // A response without headers shows no result, like an empty list.
                    if (response.GBheaders == null || response.GBheaders.Count == 0)
                    {
                        ShowNoResult();
                    }
                    else
                    {
                        // updateList already notifies the adapter, so the second notify only
                        // repeats the refresh.
                        mAdapter.updateList(gbHeaders, columnStatistics);
                        mAdapter.NotifyDataSetChanged();
                        ShowRecyclerview(gbHeaders.Count());
                    }
                }
                // Runs for a null response too, so such a response does not leave the screen
                // untouchable.
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Context);
            }
        }

        /// <summary>
        /// Opens ColumnDetailActivity for one column. It adds this fragment's marking period and
        /// weight setting to the gradebook name, assignment and section passed in, and sets
        /// activity_name to allcolumns.
        /// </summary>
        public void OnAllColumnClick(string gradebookName, int assignmentId, int sectionId)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(ColumnDetailActivity));
                intent.PutExtra("gradebook_title", gradebookName);
                intent.PutExtra("assignment_id", assignmentId);
                intent.PutExtra("section_id", sectionId);
                intent.PutExtra("MPname", extra_mp_name);
                intent.PutExtra("activity_name", "allcolumns");
                intent.PutExtra("MPid", extra_marking_period_id);
                intent.PutExtra("column_weight", extra_column_weight_status);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Returns false so the touch is not consumed. Scrolling, taps and the list's own handling
        /// go on as usual after the keyboard is hidden.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            try
            {
                DisableSoftKeyboard();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return false;
        }

        public void OnMarkingPeriodSelection(string markingPeriod, int markingPeriodIndex)
        {
            try
            {
                // Offline, no change is sent, and the label and stored id keep the old period.
                if (Utils.IsConnected(Activity))
                {
                    // The loading state set here is cleared by the view callbacks of the reload
                    // that SuccessfullyUpdatedMarkingPeriod starts.
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    // The marking period is changed on the server first. The columns reload in
                    // SuccessfullyUpdatedMarkingPeriod, which reads the id stored on the lines
                    // below.
                    mainPresenter.UpdateMP(Activity, Activity, markingPeriodIndex.ToString());
                    extra_mp_name = markingPeriod;
                    markingPeriodTv.Text = markingPeriod;
                    // The selection index itself is stored as the marking period id.
                    extra_marking_period_id = Convert.ToString(markingPeriodIndex);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.No_network_connection));
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        public void ErrorOnChangingMarkingPeriod(ErrorMessageModel error)
        {
        }

        public void SuccessfullyUpdatedMarkingPeriod()
        {
            try
            {
                // Get the columns list after hitting the service for updating the current marking period
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    presenter.GetAllColumns(Activity, Activity, extra_section_id, Convert.ToInt32(extra_marking_period_id));
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.No_network_connection));
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Sets only the period label's colour and the visibility of the current marker. It leaves
        /// the progress bar and the touch flag alone.
        /// </summary>
        public void ShowCurrentMarkingPeriod(string mp)
        {
            try
            {
                // The label is blue when the shown period is the current one and red when it is
                // not, with names compared without regard to case.
                if (string.Equals(extra_mp_name, mp, StringComparison.OrdinalIgnoreCase))
                {
                    txt_CurrentMp.Visibility = ViewStates.Visible;
                    markingPeriodTv.SetTextColor(Color.ParseColor("#0093b2"));
                }
                else
                {
                    txt_CurrentMp.Visibility = ViewStates.Gone;
                    markingPeriodTv.SetTextColor(Color.ParseColor("#FF0000"));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Only clears the loading state. The period label keeps its colour and the current marker
        /// keeps its visibility.
        /// </summary>
        public void ErrorFetchingCurrentMarkingPeriod()
        {
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
        }

        /// <summary>
        /// Has no effect on this screen.
        /// </summary>
        public void OnGradeBookSelection(string gradebookName, int gradebookSectionId)
        {
        }
        /// <summary>
        /// Reads the saved rows again each time the popup opens, so it starts from the last saved
        /// choice. It needs InitializePopUp to have created the popup, its list and gradeBookDBBL.
        /// </summary>
        public void CallColumnStatistics()
        {
            try
            {
                DisableSoftKeyboard();
                coloumnStatisticsDB = gradeBookDBBL.GetColumnViewStatistics();
                // A new popup adapter and ItemClick subscription are created on every call, each
                // over the same static image list.
                columnStatisticsAdapter = new AllColumnsFragment.ColumnStatisticsAdapter(Activity, coloumnStatisticsDB, img_Tick);
                // The new adapter replaces the previous one on the reused popup list.
                recycler.SetAdapter(columnStatisticsAdapter);
                popupWindow.ShowAtLocation(popupView, GravityFlags.Center, 0, 0);
                columnStatisticsAdapter.ItemClick += OnItemClick;
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
        /// <summary>
        /// Turns off every statistic first so at most one stays enabled. Position 0 is "None" and
        /// leaves all of them off. Position n enables database entry n - 1.
        /// </summary>
        void OnItemClick(object sender, int position)
        {
            try
            {
                if (position == 0)
                {
                    // None clears every entry and enables none. The popup then shows None as the
                    // selected row.
                    coloumnStatisticsDB = coloumnStatisticsDB.Select(x => { x.isEnabled = false; return x; }).ToList();
                    ColumnStatisticsSelection(position);
                }
                else
                {
                    // Clears isEnabled on every entry before one is turned back on, so a second
                    // click never leaves two entries enabled.
                    coloumnStatisticsDB = coloumnStatisticsDB.Select(x => { x.isEnabled = false; return x; }).ToList();
                    // Shifted by one for the None row. With entries Mean, Median and Range,
                    // position 2 enables Median at index 1. A position past the end of the list
                    // throws, and the catch logs it.
                    coloumnStatisticsDB[position - 1].isEnabled = true;
                    ColumnStatisticsSelection(position);
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
        private void ColumnStatisticsSelection(int position)
        {
            try
            {
                // Resets every tracked check image, then selects the one at the clicked position.
                img_Tick = img_Tick.Select(x =>
                                            {
                                                x.SetImageResource(Resource.Drawable.radio_unselect); return x;
                                            }).ToList();
                // The adapter position doubles as the index into img_Tick, so position 0 is the
                // None row's image.
                img_Tick[position].SetImageResource(Resource.Drawable.radio_select_hollow);
                // Rebinds the popup rows so every radio image follows isEnabled again, whatever
                // the loop above set.
                columnStatisticsAdapter.NotifyDataSetChanged();
                if (coloumnStatisticsDB != null)
                {
                    // Saves the single enabled statistic to the database, then refreshes the
                    // column list so each row reads the new choice again during bind.
                    gradeBookDBBL.UpdateColumnViewStatistics(coloumnStatisticsDB);
                    popupWindow.Dismiss();
                    DisableSoftKeyboard();
                    mAdapter.NotifyDataSetChanged();
                }
                else
                {
                    // Without a statistics list nothing is saved and the popup stays open. Only
                    // the loading state is cleared.
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        //  -------------------------------------AllColumnsAdapter---------------------------------------------------

        public class AllColumnsAdapter : RecyclerView.Adapter
        {
            /// <summary>
            /// The presenter the fragment passed in. Row clicks call ShowColumn and
            /// GetColumnStatistics on it.
            /// </summary>
            AllColumnsPresenter presenter;
            Context context;
            Activity activity;
            /// <summary>
            /// Replaced by reference in the constructor and in updateList. Item rows index it at
            /// position - 1.
            /// </summary>
            List<Gbheaders> gbHeaders = new List<Gbheaders>();
            List<ColumnStatistics> columnStatistics = new List<ColumnStatistics>();
            /// <summary>
            /// Statistics of the row being bound. OnBindViewHolder sets it just before
            /// GetStatisticValue reads it, so it belongs to that row only during the bind.
            /// </summary>
            ColumnStatistics columnStatisticsDetails = null;
            GradeBookDBBL gradeBookDBBL = null;
            /// <summary>
            /// Loaded again from the database for each item row bound.
            /// </summary>
            List<ColumnStatisticsDB> coloumnStatisticsList;
            /// <summary>
            /// Only the value "Y", in any letter case, shows the weight on rows.
            /// </summary>
            private string colWeightStatus;
            /// <summary>
            /// View type codes. GetItemViewType returns them and OnCreateViewHolder reads them back
            /// to choose a layout.
            /// </summary>
            private const int TYPE_HEADER = 0;
            private const int TYPE_FOOTER = 1;
            private const int TYPE_ITEM = 2;
            Color color;

            /// <summary>
            /// Keeps the given list references instead of copying them. The fragment passes
            /// gbHeaders and columnStatistics, and later replaces them through updateList.
            /// </summary>
            internal AllColumnsAdapter(Activity _activity, Context _context, AllColumnsPresenter _presenter,
                List<Gbheaders> _gbHeaders, List<ColumnStatistics> _columnStatistics, string _colWeightStatus)
            {
                gbHeaders = _gbHeaders;
                columnStatistics = _columnStatistics;
                context = _context;
                activity = _activity;
                presenter = _presenter;
                colWeightStatus = _colWeightStatus;
            }

            public override int ItemCount
            {
                get
                {
                    // Item count is the column count plus a header row at position 0 and a footer
                    // row at the end, so with 5 columns there are 7 rows, positions 0 to 6.
                    return gbHeaders.Count + 2;
                }
            }

            public override int GetItemViewType(int position)
            {
                if (position == 0)
                    return TYPE_HEADER;
                // The footer sits at gbHeaders.Count + 1, so with 5 columns it is position 6;
                // positions 1 to 5 map to gbHeaders[0] to gbHeaders[4].
                if (position == gbHeaders.Count + 1)
                    return TYPE_FOOTER;

                return TYPE_ITEM;
            }



            /// <summary>
            /// Binds by holder type. The header gets the column count, the footer gets nothing, and
            /// each item row gets its date, names, icons, points, weight, statistic and colour from
            /// gbHeaders[position - 1]. An exception anywhere in an item bind stops the rest of
            /// that row and is logged.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    if (holder is FooterViewHolder footerHolder)
                    {
                    }

                    else if (holder is HeaderViewHolder headerHolder)
                    {
                        // With 5 columns the header reads COLUMNS (5). The header and footer rows
                        // are not counted.
                        headerHolder.mColumnCount.Text = "COLUMNS (" + gbHeaders.Count().ToString() + ")";
                    }
                    else
                    {
                        AllColumnsHolder mViewHolder = holder as AllColumnsHolder;
                        // Item rows are shifted by one for the header, so position 1 binds
                        // gbHeaders[0].
                        Gbheaders gbHeader = gbHeaders[position - 1];
                        // Statistics are matched to columns by assignment, so a filtered list of
                        // headers still shows each column's own values.
                        columnStatisticsDetails = columnStatistics.FirstOrDefault(x => x.AssignmentID == gbHeader.AssignmentID);
                        // A new data access object is made for each item row bound.
                        gradeBookDBBL = new GradeBookDBBL();
                        // The enabled statistic is read from the local database on every row bind,
                        // so a choice saved from the popup shows on the next NotifyDataSetChanged
                        // without the list being passed in again.
                        coloumnStatisticsList = gradeBookDBBL.GetColumnViewStatistics();
                        // OnItemClick leaves at most one entry enabled. FirstOrDefault returns
                        // that entry, or null when None was chosen.
                        ColumnStatisticsDB currentSelection = coloumnStatisticsList.FirstOrDefault(x => x.isEnabled == true);
                        // Standard gradebooks hide the whole statistic area, so the saved choice
                        // is not shown there.
                        if (sectionType != null && sectionType.Equals("Standard"))
                        {
                            mViewHolder.mColumnsStatistics.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            mViewHolder.mColumnsStatistics.Visibility = ViewStates.Visible;
                            // With a saved choice, the row shows its name and value and hides the
                            // add icon. With none, it shows the Column Statistics placeholder and
                            // the add icon.
                            if (currentSelection != null && currentSelection.isEnabled)
                            {
                                mViewHolder.mColumnStatisticsName.Text = currentSelection.StatisticsName;
                                mViewHolder.mImageAdd.Visibility = ViewStates.Gone;
                                mViewHolder.mColumnStatisticsValue.Visibility = ViewStates.Visible;
                                mViewHolder.mColumnStatisticsValue.Text = GetStatisticValue(currentSelection);
                            }
                            else
                            {
                                mViewHolder.mColumnStatisticsName.Text = "Column Statistics";
                                mViewHolder.mImageAdd.Visibility = ViewStates.Visible;
                                mViewHolder.mColumnStatisticsValue.Visibility = ViewStates.Gone;
                            }
                        }
                        // An empty color code leaves color unchanged, so the row is tinted with
                        // whatever color the last bound row used, or the default Color value if no
                        // row has set one yet. A null code gives white.
                        if (gbHeader.ColorCode != "")
                            color = gbHeader.ColorCode != null ? Color.ParseColor(gbHeader.ColorCode) : Color.White;

                        // The assignment date must be in exact MM/dd/yyyy form. Any other format
                        // throws, the catch below logs it, and the rest of the row is not bound.
                        DateTime dt = DateTime.ParseExact(gbHeader.StringAssignmentDate, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                        // The day is padded with a zero to two digits, so the 7th shows as 07.
                        mViewHolder.mDate.Text = dt.ToString("dd", CultureInfo.InvariantCulture);
                        string month = dt.ToString("MMM", CultureInfo.InvariantCulture);
                        // Capitalises the first letter of the invariant short month name, for
                        // example "jan" becomes "Jan".
                        mViewHolder.mMonth.Text = month.Substring(0, 1).ToUpper() + month.Substring(1);
                        mViewHolder.mCategoryName.Text = gbHeader.AssignmentCategory;
                        mViewHolder.mColumnName.Text = gbHeader.ShortName;
                        mViewHolder.mColumnDescription.Text = gbHeader.AssignmentDescription;
                        // When the marking period is not locked, the lock and visibility icons
                        // follow each column's own flags at full opacity. ColumnLock true shows
                        // the unlocked image as the code stands.
                        if (_mpLock == false)
                        {
                            if (gbHeader.ColumnLock)
                            {
                                mViewHolder.mLockUnLock.SetImageResource(Resource.Drawable.unlocked_new);
                                mViewHolder.mLockUnLock.Alpha = 1;
                            }
                            else
                            {
                                mViewHolder.mLockUnLock.SetImageResource(Resource.Drawable.lock_new);
                                mViewHolder.mLockUnLock.Alpha = 1;
                            }

                            if (gbHeader.PublicAssignment)
                            {
                                mViewHolder.mImg_PublicPrivate.SetImageResource(Resource.Drawable.globe_new);
                                mViewHolder.mImg_PublicPrivate.Alpha = 1;
                            }
                            else
                            {
                                mViewHolder.mImg_PublicPrivate.SetImageResource(Resource.Drawable.private_blank_64);
                                mViewHolder.mImg_PublicPrivate.Alpha = 1;
                            }
                        }
                        else
                        {
                            // A locked marking period always shows the unlocked image, whatever
                            // the column's lock flag, and dims both icons to half opacity.
                            mViewHolder.mLockUnLock.SetImageResource(Resource.Drawable.unlocked_new);
                            if (gbHeader.PublicAssignment)
                            {
                                mViewHolder.mImg_PublicPrivate.SetImageResource(Resource.Drawable.globe_new);
                            }
                            else
                            {
                                mViewHolder.mImg_PublicPrivate.SetImageResource(Resource.Drawable.private_blank_64);
                            }
                            mViewHolder.mLockUnLock.Alpha = (float)0.5;
                            mViewHolder.mImg_PublicPrivate.Alpha = (float)0.5;
                        }
                        // Columns that do not count in the average show points and weight in
                        // parentheses and in red, for example "(10.00)". Counted columns show
                        // plain black values such as "10.00".
                        if (!gbHeader.CountInAverage)
                        {
                            // Standard gradebooks hide the points value. The label is made
                            // Invisible rather than Gone so it still takes its space in the
                            // layout.
                            if (sectionType != null && sectionType.Equals("Standard"))
                            {
                                mViewHolder.mPossiblePoints.Visibility = ViewStates.Gone;
                                mViewHolder.mPossiblePointsText.Visibility = ViewStates.Invisible;
                            }
                            else
                            {
                                mViewHolder.mPossiblePointsText.Visibility = ViewStates.Visible;
                                mViewHolder.mPossiblePoints.Visibility = ViewStates.Visible;
                                // N2 follows the current culture, so in an English locale 1234.5
                                // shows as (1,234.50).
                                mViewHolder.mPossiblePoints.Text = "(" + gbHeader.PossiblePoints.ToString("N2") + ")";
                                mViewHolder.mPossiblePoints.SetTextColor(Color.Red);
                            }
                            // The weight is shown only when the column weight extra equals "Y",
                            // compared without regard to case.
                            if (string.Equals(colWeightStatus, "Y", StringComparison.OrdinalIgnoreCase))
                            {
                                // The weight uses the same N2 format, so a weight of 25 shows as
                                // (25.00).
                                mViewHolder.mColumnWeight.Text = "(" + gbHeader.AssignmentWeight.ToString("N2") + ")";
                                mViewHolder.mColumnWeight.SetTextColor(Color.Red);
                                mViewHolder.mColWeightLL.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                mViewHolder.mColWeightLL.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            if (sectionType != null && sectionType.Equals("Standard"))
                            {
                                mViewHolder.mPossiblePointsText.Visibility = ViewStates.Invisible;
                                mViewHolder.mPossiblePoints.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                mViewHolder.mPossiblePointsText.Visibility = ViewStates.Visible;
                                mViewHolder.mPossiblePoints.Visibility = ViewStates.Visible;
                                // Counted columns use the same culture-aware format without
                                // parentheses, so 12.5 shows as 12.50.
                                mViewHolder.mPossiblePoints.Text = gbHeader.PossiblePoints.ToString("N2");
                                mViewHolder.mPossiblePoints.SetTextColor(Color.Black);
                            }
                            if (string.Equals(colWeightStatus, "Y", StringComparison.OrdinalIgnoreCase))
                            {
                                mViewHolder.mColumnWeight.Text = gbHeader.AssignmentWeight.ToString("N2");
                                mViewHolder.mColumnWeight.SetTextColor(Color.Black);
                                mViewHolder.mColWeightLL.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                mViewHolder.mColWeightLL.Visibility = ViewStates.Gone;
                            }
                        }
                        //Column statistics item click
                        mViewHolder.mColumnsStatistics.Click -= MColumnsStatistics_Click;
                        mViewHolder.mColumnsStatistics.Click += MColumnsStatistics_Click;

                        // The tag holds the index into gbHeaders, already adjusted for the header
                        // row, so the click handler can index the list directly.
                        mViewHolder.mLl_AllColumnsMain.Tag = position - 1;
                        // The same remove-then-add step for the row click, whose tag was just set
                        // to the new index.
                        mViewHolder.mLl_AllColumnsMain.Click -= MLl_AllColumnsMain_Click;
                        mViewHolder.mLl_AllColumnsMain.Click += MLl_AllColumnsMain_Click;
                        Drawable the_drawable = ContextCompat.GetDrawable(context, Resource.Drawable.circle);
                        // The circle drawable is fetched and tinted again for each row so that
                        // rows do not share one tint.
                        the_drawable.SetTint((int)color);
                        mViewHolder.mColumnColor.Background = the_drawable;
                    }

                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, activity);
                }
            }

            /// <summary>
            /// Works only online. Offline, it only shows an alert.
            /// </summary>
            private void MLl_AllColumnsMain_Click(object sender, EventArgs e)
            {
                try
                {
                    if (Utils.IsConnected(activity))
                    {
                        LinearLayout linearLayout = (LinearLayout)sender;
                        // The tag was set to position - 1 during bind, so it indexes gbHeaders
                        // without any further offset.
                        int position = (int)linearLayout.Tag;
                        Gbheaders gbHeader = gbHeaders[position];
                        // Uses the fragment's static gradebook name and section id, which OnCreate
                        // filled from the launching intent.
                        presenter.ShowColumn(extra_gb_name, gbHeader.AssignmentID, extra_section_id);
                    }
                    else
                    {
                        UIHelper.Alert(activity, "Alert",
                            "No Internet Connection.Please check your internet connection.");
                    }

                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, activity);
                }
            }

            /// <summary>
            /// The clicked row is not passed on, so a tap on any row's statistic area makes the
            /// same presenter call, and the chosen statistic applies to every row.
            /// </summary>
            private void MColumnsStatistics_Click(object sender, EventArgs e)
            {
                try
                {
                    presenter.GetColumnStatistics();
                }
                catch (Exception es)
                {
                    UIHelper.LogException(es, activity);
                }
            }
            /// <summary>
            /// Maps the selected statistic's name to a field of the current row's statistics. An
            /// unknown name returns an empty string. A null columnStatisticsDetails throws, and the
            /// catch logs it and returns the empty string.
            /// </summary>
            private string GetStatisticValue(ColumnStatisticsDB statistics)
            {
                string value = "";
                try
                {
                    if (statistics.StatisticsName == "Mean")
                    {
                        // A nullable value with no value formats as an empty string, and that is
                        // shown as " -- ". Otherwise the value is written with two decimals.
                        value = columnStatisticsDetails.Mean.ToString() == "" ? " -- " :
                            columnStatisticsDetails.Mean.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Median")
                    {
                        value = columnStatisticsDetails.Median.ToString() == "" ? " -- " :
                            columnStatisticsDetails.Median.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Range")
                    {
                        value = columnStatisticsDetails.Range.ToString() == "" ? " -- " :
                            columnStatisticsDetails.Range.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Standard Deviation")
                    {
                        value = columnStatisticsDetails.StandardDeviation.ToString() == "" ? " -- " :
                            columnStatisticsDetails.StandardDeviation.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Variance")
                    {
                        value = columnStatisticsDetails.Variance.ToString() == "" ? " -- " :
                            columnStatisticsDetails.Variance.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Interquartile Range")
                    {
                        value = columnStatisticsDetails.InterQuartile.ToString() == "" ? " -- " :
                            columnStatisticsDetails.InterQuartile.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "High Score")
                    {
                        value = columnStatisticsDetails.HighScore.ToString() == "" ? " -- " :
                            columnStatisticsDetails.HighScore.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Low Score")
                    {
                        value = columnStatisticsDetails.LowScore.ToString() == "" ? " -- " :
                            columnStatisticsDetails.LowScore.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Top Quartile")
                    {
                        value = columnStatisticsDetails.TopQuartile.ToString() == "" ? " -- " :
                            columnStatisticsDetails.TopQuartile.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Bottom Quartile")
                    {
                        value = columnStatisticsDetails.BottomQuartile.ToString() == "" ? " -- " :
                            columnStatisticsDetails.BottomQuartile.Value.ToString("N2");
                    }
                    else if (statistics.StatisticsName == "Student Score Count")
                    {
                        // The student count is written without N2 formatting.
                        value = columnStatisticsDetails.StudentCount.ToString() == "" ? " -- " :
                            columnStatisticsDetails.StudentCount.ToString();

                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, activity);
                }
                return value;
            }

            /// <summary>
            /// Picks the layout by view type. Any type other than header or footer gets the item
            /// row layout.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                if (viewType == TYPE_HEADER)
                {
                    var row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.gradebook_list_header_item, parent, false);
                    return new HeaderViewHolder(row);
                }
                if (viewType == TYPE_FOOTER)
                {
                    var row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.loadmoregradebook, parent, false);
                    return new FooterViewHolder(row);
                }
                View itemView =
                    LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_item_allcolumns, parent, false);
                AllColumnsHolder viewHolder = new AllColumnsHolder(itemView);
                return viewHolder;
            }

            /// <summary>
            /// Swaps both list references and redraws. A null header list would make ItemCount
            /// throw at the next layout pass, because ItemCount reads Count.
            /// </summary>
            public void updateList(List<Gbheaders> _gbHeaders, List<ColumnStatistics> _columnStatistics)
            {
                try
                {
                    gbHeaders = _gbHeaders;
                    columnStatistics = _columnStatistics;
                    NotifyDataSetChanged();
                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, activity);
                }
            }


            /// <summary>
            /// Holds only the count label at the top of the list.
            /// </summary>
            public class HeaderViewHolder : RecyclerView.ViewHolder
            {
                public TextView mColumnCount { get; private set; }

                public HeaderViewHolder(View view) : base(view)
                {
                    mColumnCount = view.FindViewById<TextView>(Resource.Id.list_headerItemCount);
                }
            }

            /// <summary>
            /// Has no views to bind. It only fills the last position.
            /// </summary>
            public class FooterViewHolder : RecyclerView.ViewHolder
            {
                public FooterViewHolder(View view) : base(view)
                {

                }
            }

            /// <summary>
            /// Looks up each view of an item row once, when the holder is made, so binding a
            /// recycled row needs no searches.
            /// </summary>
            public class AllColumnsHolder : RecyclerView.ViewHolder
            {
                public TextView mDate { get; private set; }
                public TextView mMonth { get; private set; }
                public TextView mCategoryName { get; private set; }
                public TextView mColumnName { get; private set; }
                public TextView mColumnDescription { get; private set; }
                public TextView mPossiblePoints { get; private set; }
                public TextView mColumnWeight { get; private set; }
                public ImageView mColumnColor { get; private set; }
                public LinearLayout mColWeightLL { get; private set; }
                public LinearLayout mColumnsStatistics { get; private set; }
                public ImageView mImg_PublicPrivate { get; private set; }
                public ImageView mLockUnLock { get; private set; }
                public LinearLayout mLl_AllColumnsMain { get; private set; }
                public TextView mColumnStatisticsName { get; private set; }
                public TextView mColumnStatisticsValue { get; private set; }
                public ImageView mImageAdd { get; private set; }
                public TextView mPossiblePointsText { get; private set; }

                public AllColumnsHolder(View itemView) : base(itemView)
                {
                    mDate = itemView.FindViewById<TextView>(Resource.Id.allcolumn_date);
                    mMonth = itemView.FindViewById<TextView>(Resource.Id.allcolumn_month);
                    mCategoryName = itemView.FindViewById<TextView>(Resource.Id.allcolumn_category);
                    mColumnName = itemView.FindViewById<TextView>(Resource.Id.allcolumn_columnName);
                    mColumnDescription = itemView.FindViewById<TextView>(Resource.Id.allcolumn_description);
                    mPossiblePoints = itemView.FindViewById<TextView>(Resource.Id.allcolumn_possiblepoints);
                    mColumnWeight = itemView.FindViewById<TextView>(Resource.Id.allcolumns__weight);
                    mColumnColor = itemView.FindViewById<ImageView>(Resource.Id.allcolumn_color);
                    mColWeightLL = itemView.FindViewById<LinearLayout>(Resource.Id.allcolumns_weightLL);
                    mColumnsStatistics = itemView.FindViewById<LinearLayout>(Resource.Id.ll_columnstatics);
                    mImg_PublicPrivate = itemView.FindViewById<ImageView>(Resource.Id.allcolumns_imgPublicPrivate);
                    mLockUnLock = itemView.FindViewById<ImageView>(Resource.Id.imgLockUnLock);
                    mLl_AllColumnsMain = itemView.FindViewById<LinearLayout>(Resource.Id.ll_listitem_main);
                    mColumnStatisticsName = itemView.FindViewById<TextView>(Resource.Id.text_columnStatisticsName);
                    mColumnStatisticsValue = itemView.FindViewById<TextView>(Resource.Id.allcolumns_value);
                    mImageAdd = itemView.FindViewById<ImageView>(Resource.Id.img_add);
                    mPossiblePointsText = itemView.FindViewById<TextView>(Resource.Id.allcolumn_possiblepointstext);
                }
            }
        }
        //-----------------------ColumnStatisticsAdapter--------------------------
        public class ColumnStatisticsAdapter : RecyclerView.Adapter
        {
            Context context;
            /// <summary>
            /// Receives the fragment's img_Tick list at construction, so images added during bind
            /// go into that same list object.
            /// </summary>
            List<ImageView> imageObject;
            /// <summary>
            /// Statistics rows shown after the None row. The fragment edits their flags and calls
            /// NotifyDataSetChanged to redraw the radio images.
            /// </summary>
            List<ColumnStatisticsDB> coloumnStatisticsDB;
            public ColumnStatisticsAdapter(Context context, List<ColumnStatisticsDB> coloumnStatisticsDB, List<ImageView> _imageObject)
            {
                this.imageObject = _imageObject;
                this.context = context;
                this.coloumnStatisticsDB = coloumnStatisticsDB;
            }
            /// <summary>
            /// Adds one row for "None" at position 0, so database entry i is shown at position i +
            /// 1.
            /// </summary>
            public override int ItemCount => coloumnStatisticsDB.Count() + 1;

            /// <summary>
            /// Shows None at position 0 and entry position - 1 elsewhere, each with the selected or
            /// unselected radio image chosen from isEnabled.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    ColumnStatisticsHolder mViewHolder = holder as ColumnStatisticsHolder;
                    // Binding any popup row marks the statistics as modified, so the next OnResume
                    // reloads the columns.
                    Constants.isStatisticsModified = true;
                    if (position == 0)
                    {
                        mViewHolder.mStatistics.Text = "None";
                        // "None" is selected only when no database entry is enabled.
                        if (!coloumnStatisticsDB.Any(x => x.isEnabled == true))
                        {
                            mViewHolder.mChecked.SetImageResource(Resource.Drawable.radio_select_hollow);
                        }
                        else
                        {
                            mViewHolder.mChecked.SetImageResource(Resource.Drawable.radio_unselect);
                        }
                    }
                    else
                    {
                        // Shifted by one for the None row, so position 1 shows entry 0.
                        mViewHolder.mStatistics.Text = coloumnStatisticsDB[position - 1].StatisticsName;
                        if (coloumnStatisticsDB[position - 1].isEnabled)
                        {
                            mViewHolder.mChecked.SetImageResource(Resource.Drawable.radio_select_hollow);
                        }
                        else
                        {
                            mViewHolder.mChecked.SetImageResource(Resource.Drawable.radio_unselect);
                        }
                    }
                    // Collects each row's check image, "None" first, into a list shared with the
                    // fragment so a later selection can reset them all. The list is never
                    // cleared, so a reopened popup can leave old images in it.
                    if (!imageObject.Contains(mViewHolder.mChecked))
                    {
                        imageObject.Add(mViewHolder.mChecked);
                    }
                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, context);
                }
            }
            /// <summary>
            /// Hands OnClick to each new holder, so a tap on any row is reported through ItemClick
            /// with that row's position.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.statistics_view_item, parent, false);
                ColumnStatisticsHolder viewHolder = new ColumnStatisticsHolder(itemView, OnClick);
                return viewHolder;
            }
            /// <summary>
            /// Raises ItemClick only when a handler is attached. The fragment attaches OnItemClick
            /// in CallColumnStatistics.
            /// </summary>
            void OnClick(int position)
            {
                if (ItemClick != null)
                    ItemClick(this, position);
            }
            public class ColumnStatisticsHolder : RecyclerView.ViewHolder
            {
                public TextView mStatistics { get; private set; }
                public ImageView mChecked { get; private set; }
                /// <summary>
                /// Each holder gets the adapter's click callback when it is created and keeps it
                /// for the rows it is reused for.
                /// </summary>
                public ColumnStatisticsHolder(View itemView, Action<int> listener) : base(itemView)
                {
                    mStatistics = itemView.FindViewById<TextView>(Resource.Id.tv_statisticsType);
                    mChecked = itemView.FindViewById<ImageView>(Resource.Id.img_checked);
                    // Position is read when the click happens, so the reported index is the row's
                    // current adapter position.
                    itemView.Click += (sender, e) => listener(Position);
                }
            }
            /// <summary>
            /// Carries the tapped adapter position, where 0 is None and n is database entry n - 1.
            /// </summary>
            public event EventHandler<int> ItemClick;

        }
    }
}
