/*
 * Shows and edits one day's attendance for one class section. A month calendar picks the day, a
 * RecyclerView lists the students with their codes and photos, and a popup lists the codes a
 * teacher can set. Date picks, the today button, pull-to-refresh, the include-withdrawn switch and
 * activity results ask the static AttendancePresenter for the day. The presenter replies through
 * StudentAttendanceDetails, OnErrorLoadingStudentsAttendance and Submitted, which update the
 * labels, buttons and list. Choosing a code changes the row at once, posts it through the online
 * attendance implementation and restores a saved copy from attendanceCache when the save returns
 * no response. Many fields are static so the nested calendar listener and adapters can reach them;
 * OnCreate sets the presenter and section before OnCreateView uses them, and OnDestroy clears part
 * of that state.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Telerik.Widget.Calendar;
using Com.Telerik.Widget.Calendar.Decorations;
using Java.Util;
using Dralevik.GradeBook.Core;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Attendance;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static Android.Widget.AdapterView;

namespace Dralevik.GradeBook.Droid.CoulumnSettings
{
    /// <summary>
    /// Acts as the IAttendanceView for AttendancePresenter, which OnCreate builds with this
    /// instance and which answers through StudentAttendanceDetails,
    /// OnErrorLoadingStudentsAttendance and Submitted. The section id and its label come from the
    /// hosting activity's intent extras section_id and selection_type, not from fragment arguments,
    /// so the host must put them there before this fragment is created.
    /// </summary>
    public class AttendanceFragment : Android.Support.V4.App.Fragment, IAttendanceView
    {
        /// <summary>
        /// Static so that LoadStudentAttendance, called on a throwaway AttendanceFragment instance
        /// from the date listener, can still reach the live presenter. It is set to null in
        /// OnDestroy.
        /// </summary>
        private static AttendancePresenter presenter;

        /// <summary>
        /// Bound to the list instance created in OnCreate. After the first load, the fragment's
        /// studentAttendance points to the response list while the adapter keeps its own copy,
        /// filled by UpdateList. Both hold the same StudentAttendance objects in the same order,
        /// which is why an edit made to a row object shows up after NotifyDataSetChanged.
        /// </summary>
        private StudentsAttendanceDetailsAdapter adapter;
        private RecyclerView recyclerView;
        private TextView gradebookList;
        private TextView attendanceStatus;
        private RelativeLayout gradebookHeading;
        private LinearLayout attendanceSubmitStatus;
        private LinearLayout attendanceUnSubmitStatus;
        private LinearLayout attendanceReSubmitStatus;
        /// <summary>
        /// Obtained in OnCreate from the shared LocalDataSource. It supplies the staff id and
        /// stores the include-withdrawn choice that OnCreateView, Submitted and OnActivityResult
        /// read back.
        /// </summary>
        private LocalDataSource localDataSource;
        /// <summary>
        /// Static because the static Compare method and the nested date listener restyle and read
        /// it without a fragment reference. It points at the calendar of the most recently created
        /// view.
        /// </summary>
        private static RadCalendarView calendarView;
        /// <summary>
        /// Selected day as a yyyy-MM-dd string, written by the date listener and the today button.
        /// It is null until a day is picked and is cleared in OnDestroy. Most callers fall back to
        /// today's date when it is null, while the swipe refresh, OnActivityResult and
        /// SubmitAttendanceCode pass it on as it stands.
        /// </summary>
        public static string formattedDateTime;
        /// <summary>
        /// Code from the last response that decides how withdrawn students' names are colored in
        /// the list: G gives gray and R gives red. It is null before the first load and after a
        /// response with no student list.
        /// </summary>
        private string withdrawnColorCode;
        /// <summary>
        /// The fragment's view of the day's rows, indexed by studentPosition in listViewItemClick
        /// and searched by StudentID in SubmitAttendanceCode. Each load replaces it with the
        /// response list, so after the first load it is a different List object from the adapter's.
        /// </summary>
        internal List<StudentAttendance> studentAttendance;
        private static List<GradebookDetail> gradebookDetail;
        /// <summary>
        /// Static so the nested date listener can show it. It is shown before loads and submits,
        /// hidden by the presenter callbacks, and set to null by OnDestroy.
        /// </summary>
        private static RelativeLayout progressBar;
        /// <summary>
        /// Section id from the section_id extra. It goes into every load and submit and into the
        /// per-student save request. Bundle.GetInt yields 0 for a missing key, and OnDestroy also
        /// resets it to 0.
        /// </summary>
        private static int currentGradebookId;
        private static string currentGradebookDesc;
        private GradeBookDBBL gradeBookDBBL;
        /// <summary>
        /// Totals copied from each response that has a student list and shown in the labels.
        /// SubmitAttendanceCode later writes the absent and tardy labels directly and leaves these
        /// fields unchanged.
        /// </summary>
        private int withdrawnCount;
        private int absentCount, tardyCount = 0;
        /// <summary>
        /// Include-withdrawn flag passed to loads and submits. It is seeded from local storage in
        /// OnCreateView and changed by the switch handler and by OnActivityResult.
        /// </summary>
        private static bool isWithdrawn;
        private Bundle bundle;
        /// <summary>
        /// Root of the inflated layout, used as the anchor for the connection snackbars.
        /// </summary>
        View view;
        /// <summary>
        /// Photos read from the local database for the current staff member and narrowed to the
        /// current section in OnCreateView. The row adapter looks up each student by StudentID and
        /// shows the first match.
        /// </summary>
        public static List<AllStudentsPhotoResponse> allStudentsPhotoResponse;

        /// <summary>
        /// Static so the nested date listener, which has no fragment reference, can write the
        /// picked day, month, weekday and header text.
        /// </summary>
        public static TextView attendanceDateDisplay, resubmittedTextChange, attendanceMonthYearDisplay, attendanceDayDisplay, absentCountLabel,
            withdrawStatusLabel, tardyCountLabel, calendarTodayDate, calendarHeaderPickedDate;
        public static ImageView calendarNextMonth, calendarPreviousMonth;
        /// <summary>
        /// Tapping backgroundDimLayout dismisses the code popup. backgroundDimLayout2 is shown and
        /// hidden together with the calendarDisplay panel, and tapping it closes the panel.
        /// attendanceRootLayout is the anchor the row click uses to center the popup.
        /// </summary>
        public static RelativeLayout calendarDisplay, gradebookRecyclerList, attendanceRootLayout, backgroundDimLayout, backgroundDimLayout2;
        private LinearLayout calendarHeadLayout;

        /// <summary>
        /// Codes offered in the popup, taken from the latest response that carried a non-empty code
        /// list; a response without codes keeps the previous list. listViewItemClick indexes it
        /// with the position tapped in the popup.
        /// </summary>
        public static List<AttendanceCodes> attendanceCodes;
        public static ListView codelistView;
        /// <summary>
        /// Adapter position of the last tapped row, set by the row click handler. RecyclerView
        /// reports -1 when the holder has no position, and the click handler then neither records a
        /// code nor shows the popup.
        /// </summary>
        public static int studentPosition;
        /// <summary>
        /// Code the tapped student had at the moment of the tap. AttendanceCodeListAdapter compares
        /// each row's code with it to show the selected icon, and a null here matches the null-code
        /// row.
        /// </summary>
        public static string studentClickedCode;
        public static SwitchCompat withdrawn;
        private SwipeRefreshLayout swipeRefresh;

        /// <summary>
        /// Screen metrics captured in OnCreateView. CreateAttendanceCodePopup sizes the popup from
        /// WidthPixels and HeightPixels, so the popup can only be built after a view has been
        /// created.
        /// </summary>
        public static DisplayMetrics metrics;
        public static int metricsheight, metricswidth;
        public static float metricsxdpi, metricsydpi, metricsdensity;
        /// <summary>
        /// Rebuilt by CreateAttendanceCodePopup on every non-null list response, so it holds the
        /// popup for the latest code list. It stays null until the first load reaches that method.
        /// </summary>
        public static PopupWindow attendanceCodePopup;
        /// <summary>
        /// Hosting activity, refreshed in OnCreate, OnCreateView and OnResume. The static listener
        /// and the presenter calls use it as both activity and context.
        /// </summary>
        public static Activity attendanceActivity;
        /// <summary>
        /// Submit status description from the last response that had a student list, shown in
        /// resubmittedTextChange.
        /// </summary>
        public static string receivedResponseText;
        /// <summary>
        /// Set in OnCreateView only when the device is online and the remembered date is null or
        /// today. The today button reuses this instance to move the selection.
        /// </summary>
        private Java.Util.Calendar calendar;

        /// <summary>
        /// Creates the fragment with no arguments; OnCreate reads the section from the activity
        /// intent instead.
        /// </summary>
        public static AttendanceFragment NewInstance()
        {
            return new AttendanceFragment();
        }

        /// <summary>
        /// Prepares non-view state in the order later code relies on: the activity reference, the
        /// local data source, an empty row list for the adapter, the presenter bound to this view,
        /// then the section id and label from the intent. Any failure is logged and the fragment
        /// carries on with whatever fields were already set.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                attendanceActivity = Activity;
                // GetInstance is tried first. If it throws for any reason, the source is
                // initialized with this activity and the exception is logged, so localDataSource
                // is set either way unless initialization also throws.
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception e)
                { localDataSource = LocalDataSource.InitializeInstance(Activity); UIHelper.LogException(e, Activity); }
                studentAttendance = new List<StudentAttendance>();
                // The presenter is static, so a newer AttendanceFragment replaces it, and an
                // OnDestroy of either instance clears it for both.
                presenter = new AttendancePresenter(this);
                gradeBookDBBL = new GradeBookDBBL();
                // Reads the activity's intent rather than the fragment's arguments. With no
                // extras, the static id and description keep the values they already held.
                bundle = Activity.Intent.Extras;
                if (bundle != null)
                {
                    currentGradebookId = (bundle.GetInt("section_id"));
                    currentGradebookDesc = bundle.GetString("selection_type");
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Context);
            }

        }

        /// <summary>
        /// Refreshes the static activity reference each time the fragment resumes, so the static
        /// listener and the presenter calls target the current activity.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                attendanceActivity = Activity;
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
        /// <summary>
        /// Clears static state so a later instance starts fresh: the presenter, the selected date,
        /// the section id and the progress bar. The stored include-withdrawn choice is reset to
        /// false, so the next OnCreateView starts with the switch off. The description, the views
        /// and attendanceCodes are not cleared here.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                if (presenter != null)
                {
                    presenter = null;
                }
                formattedDateTime = null;
                currentGradebookId = 0;
                progressBar = null;

                localDataSource.SaveIncludeWithdrawn(false);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Inflates the screen, binds the views to fields, styles the calendar, wires every click
        /// and refresh handler and builds the row adapter. Loads are then started by the date
        /// listener and the other handlers. On any exception it logs and returns null.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.attendance_fragment, container, false);

                calendarView = view.FindViewById<RadCalendarView>(Resource.Id.calendar_view);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.attendance_cardview);
                gradebookList = view.FindViewById<TextView>(Resource.Id.attendance_gradebook_Content);
                gradebookHeading = view.FindViewById<RelativeLayout>(Resource.Id.attendance_gradebook_heading);
                attendanceStatus = view.FindViewById<TextView>(Resource.Id.attendance_1st_marking_period_content);

                attendanceSubmitStatus = view.FindViewById<LinearLayout>(Resource.Id.attendance_submit_layout);
                progressBar = (RelativeLayout)view.FindViewById(Resource.Id.attendance_progressbar);
                // Shows the progress bar and keeps the screen on from the start.
                // StudentAttendanceDetails, OnErrorLoadingStudentsAttendance and the failure path
                // of Submitted clear both.
                progressBar.Visibility = ViewStates.Visible;
                Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);

                attendanceRootLayout = (RelativeLayout)view.FindViewById(Resource.Id.attendance_root_layout);
                gradebookRecyclerList = (RelativeLayout)view.FindViewById(Resource.Id.attendance_gradebook_list_full);
                backgroundDimLayout = (RelativeLayout)view.FindViewById(Resource.Id.background_dim_layout);
                backgroundDimLayout2 = (RelativeLayout)view.FindViewById(Resource.Id.background_dim_layout2);

                attendanceDateDisplay = (TextView)view.FindViewById(Resource.Id.attendance_date_display);
                calendarHeadLayout = (LinearLayout)view.FindViewById(Resource.Id.attendance_calendar_name_layout);
                attendanceMonthYearDisplay = (TextView)view.FindViewById(Resource.Id.attendance_month_year_display);
                attendanceDayDisplay = (TextView)view.FindViewById(Resource.Id.attendance_day_display);
                calendarDisplay = (RelativeLayout)view.FindViewById(Resource.Id.calendar_layout_attendance);
                calendarTodayDate = (TextView)view.FindViewById(Resource.Id.calendar_today_date);
                calendarHeaderPickedDate = (TextView)view.FindViewById(Resource.Id.calendar_current_date);
                calendarNextMonth = (ImageView)view.FindViewById(Resource.Id.calendar_next_month);
                calendarPreviousMonth = (ImageView)view.FindViewById(Resource.Id.calendar_prev_month);

                attendanceUnSubmitStatus = view.FindViewById<LinearLayout>(Resource.Id.attendance_unsubmit_layout);
                attendanceReSubmitStatus = view.FindViewById<LinearLayout>(Resource.Id.attendance_resubmit_layout);
                withdrawn = (SwitchCompat)view.FindViewById(Resource.Id.attendance_include_withdrawn);

                resubmittedTextChange = (TextView)view.FindViewById(Resource.Id.resubmit_text);
                withdrawStatusLabel = (TextView)view.FindViewById(Resource.Id.attedance_show_withdrawn);
                absentCountLabel = (TextView)view.FindViewById(Resource.Id.attendance_1st_absent);
                tardyCountLabel = (TextView)view.FindViewById(Resource.Id.attendance_1st_tardy);
                swipeRefresh = (SwipeRefreshLayout)view.FindViewById(Resource.Id.swipe_refresh_attendance);

                // Metrics are stored statically for CreateAttendanceCodePopup, which runs later,
                // when a load completes.
                metrics = Resources.DisplayMetrics;
                metricsheight = metrics.HeightPixels;
                metricswidth = metrics.WidthPixels;
                metricsxdpi = metrics.Xdpi;
                metricsydpi = metrics.Ydpi;
                metricsdensity = metrics.Density;

                // The switch is set before its CheckedChange handler is attached further down, so
                // setting this initial state starts no reload.
                if (localDataSource.GetIncludeWithdrawnValue())
                {
                    withdrawn.Checked = true;
                }
                else
                {
                    withdrawn.Checked = false;
                }
                // 48 is the Android Gravity value TOP, which places the date and day-name text at
                // the top of each cell.
                calendarView.Adapter.DateTextPosition = (48);
                calendarView.Adapter.DayNameTextPosition = (48);
                calendarView.Adapter.TitleTextColor = (int)Color.ParseColor("#8DE1F2");
                // The title color and text sizes are fixed. ApplyDimension turns sp into pixels
                // using the scaled density, so on a screen with scaled density 3 the title is 42
                // pixels and the date text is 48 pixels.
                calendarView.Adapter.TitleTextSize = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Sp, 14, Android.App.Application.Context.Resources.DisplayMetrics);
                calendarView.Adapter.DateTextSize = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Sp, 16, Android.App.Application.Context.Resources.DisplayMetrics);
                calendarView.CanScrollHorizontally(1);
                calendarView.HorizontalScroll = (true);
                calendarView.CanScrollVertically(0);
                calendarView.ScrollMode = (ScrollMode.Plain);
                // Today's cell gets a transparent border. The selected-day style added near the
                // end and the styles added by Compare set the colors.
                var todayFilter = new CalendarDayCellFilter();
                todayFilter.IsToday = new Java.Lang.Boolean(true);
                var todayStyle = new CalendarDayCellStyle();
                todayStyle.Filter = (todayFilter);
                todayStyle.BorderColor = new Java.Lang.Integer(Android.Graphics.Color.Transparent.ToArgb());
                calendarView.AddDayCellStyle(todayStyle);

                // Month view with single selection. The date listener still loops over all new
                // selections and keeps the last one.
                calendarView.DisplayMode = (CalendarDisplayMode.Month);
                calendarView.SelectionMode = (CalendarSelectionMode.Single);
                gradebookList.Text = currentGradebookDesc;
                // Photos come from the local database, so they show even when offline. Only rows
                // whose SectionID equals the current section are kept.
                allStudentsPhotoResponse = (gradeBookDBBL.GetAllStudentsPhoto(localDataSource.GetStaffId()).Where(x => x.SectionID == currentGradebookId)).ToList();
                isWithdrawn = localDataSource.GetIncludeWithdrawnValue();
                RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(layoutManager);
                // The adapter starts with the empty list from OnCreate and a null color code.
                // StudentAttendanceDetails fills it later through UpdateList.
                adapter = new StudentsAttendanceDetailsAdapter(Activity, withdrawnColorCode, studentAttendance, presenter);
                recyclerView.SetAdapter(adapter);

                // The date listener is attached only when the device is online at view creation.
                // When offline, the calendar stays without a listener for this view's lifetime and
                // a snackbar is shown.
                if (Utils.IsConnected(Activity))
                {
                    calendarView.OnSelectedDatesChangedListener = (new SelectedDatesChangedListenerExample());
                    // Today is preselected when no day is remembered or the remembered day is
                    // today. Convert.ToDateTime parses the yyyy-MM-dd string to midnight, which is
                    // compared with today's date at midnight. A remembered different day leaves
                    // the selection unset here.
                    if (formattedDateTime == null || Convert.ToDateTime(formattedDateTime) == DateTime.Now.Date)
                    {
                        calendar = Java.Util.Calendar.Instance;
                        List<Java.Lang.Long> selectedDates = new List<Java.Lang.Long>();
                        // The selection is given as epoch milliseconds of the current instant. The
                        // listener keeps only the year, month and day from it.
                        selectedDates.Add(new Java.Lang.Long(calendar.TimeInMillis));
                        calendarView.SelectedDates = selectedDates;
                    }
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                }


                attendanceActivity = Activity;
                // Submit asks for confirmation. On OK, when online, it shows progress and calls
                // SubmitAttendance, whose outcome arrives in Submitted. Cancel only closes the
                // dialog.
                attendanceSubmitStatus.Click += (a, c) =>
                {
                    try
                    {
                        AlertDialog.Builder alertType = new AlertDialog.Builder(Activity);
                        AlertDialog alert = alertType.Create();
                        alert.SetTitle(Resources.GetString(Resource.String.alert));
                        alert.SetMessage(Resources.GetString(Resource.String.alert_attendance));
                        alert.SetButton(Resources.GetString(Resource.String.ok), (e, ev) =>
                        {
                            alert.Dismiss();
                            if (Utils.IsConnected(Activity))
                            {
                                progressBar.Visibility = ViewStates.Visible;
                                Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                                // Chooses the date to send. It uses the remembered day when one is
                                // set and differs from today. Otherwise it sends today's date
                                // written as yyyy-MM-dd with the invariant culture, so the digits
                                // do not depend on the device locale.
                                if (formattedDateTime != null)
                                {
                                    if (Convert.ToDateTime(formattedDateTime) != DateTime.Now.Date)
                                    {
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, formattedDateTime, isWithdrawn);
                                    }
                                    else
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                                }
                                else
                                    presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }
                        });
                        alert.SetButton2(Resources.GetString(Resource.String.cancel), (t, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };

                // Un-submit uses the same confirmation flow and the same SubmitAttendance call as
                // Submit, so only the message differs here. Unlike Submit, it does not show the
                // progress bar before calling, but it hides the bar when offline.
                attendanceUnSubmitStatus.Click += (a, c) =>
                {
                    try
                    {
                        AlertDialog.Builder alertType = new AlertDialog.Builder(Activity);
                        AlertDialog alert = alertType.Create();
                        alert.SetTitle(Resources.GetString(Resource.String.alert));
                        alert.SetMessage(Resources.GetString(Resource.String.alert_attendance_unsubmit));
                        alert.SetButton(Resources.GetString(Resource.String.ok), (e, ev) =>
                        {
                            alert.Dismiss();
                            if (Utils.IsConnected(Activity))
                            {
                                if (formattedDateTime != null)
                                {
                                    if (Convert.ToDateTime(formattedDateTime) != DateTime.Now.Date)
                                    {
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, formattedDateTime, isWithdrawn);
                                    }
                                    else
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                                }
                                else
                                    presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                            }
                            else
                            {
                                progressBar.Visibility = ViewStates.Gone;
                                Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }
                        });
                        alert.SetButton2(Resources.GetString(Resource.String.cancel), (t, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };

                // Re-submit repeats the Un-submit flow with its own message; the call and the date
                // choice are the same.
                attendanceReSubmitStatus.Click += (a, c) =>
                {
                    try
                    {
                        AlertDialog.Builder alertType = new AlertDialog.Builder(Activity);
                        AlertDialog alert = alertType.Create();
                        alert.SetTitle(Resources.GetString(Resource.String.alert));
                        alert.SetMessage(Resources.GetString(Resource.String.alert_attendance_resubmit));
                        alert.SetButton(Resources.GetString(Resource.String.ok), (e, ev) =>
                        {
                            alert.Dismiss();
                            if (Utils.IsConnected(Activity))
                            {
                                if (formattedDateTime != null)
                                {
                                    if (Convert.ToDateTime(formattedDateTime) != DateTime.Now.Date)
                                    {
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, formattedDateTime, isWithdrawn);
                                    }
                                    else
                                        presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                                }
                                else
                                    presenter.SubmitAttendance(Activity, Activity.ApplicationContext, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
                            }
                            else
                            {
                                progressBar.Visibility = ViewStates.Gone;
                                Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }
                        });
                        alert.SetButton2(Resources.GetString(Resource.String.cancel), (t, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };


                // Saves the choice only when online. When offline the switch is flipped back; the
                // switch raises no CheckedChange from inside its own handler, so this runs once.
                withdrawn.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    try
                    {
                        // Each branch stores and saves the new flag before calling
                        // CallServiceForSwitch, so the reload already uses the new value. When
                        // offline, the switch returns to its previous state and nothing is saved.
                        if (e.IsChecked == true)
                        {
                            if (Utils.IsConnected(Activity))
                            {
                                isWithdrawn = true;
                                localDataSource.SaveIncludeWithdrawn(true);
                                CallServiceForSwitch();
                            }
                            else
                            {
                                withdrawn.Checked = false;
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }
                        }
                        else
                        {
                            if (Utils.IsConnected(Activity))
                            {
                                isWithdrawn = false;
                                localDataSource.SaveIncludeWithdrawn(false);
                                CallServiceForSwitch();
                            }
                            else
                            {
                                withdrawn.Checked = true;
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };

                // The arrows move the visible month only; see myCalendarView_NextChange.
                calendarNextMonth.Click += myCalendarView_NextChange;
                calendarPreviousMonth.Click += myCalendarView_PrevChange;

                // Tapping the month header inside the calendar panel closes the panel and its dim
                // layer.
                calendarHeaderPickedDate.Click += (a, c) =>
                {
                    calendarDisplay.Visibility = ViewStates.Gone;
                    backgroundDimLayout2.Visibility = ViewStates.Gone;
                };

                // The today button sets the remembered day to today and updates the four date
                // labels. It starts a load when online, closes the panel, and moves the calendar
                // selection and visible month to today.
                calendarTodayDate.Click += (a, c) =>
                {
                    try
                    {
                        formattedDateTime = String.Format("{0:yyyy-MM-dd}", DateTime.Now);

                        attendanceDateDisplay.Text = string.Format("{0:dd}", (DateTime.Now));
                        attendanceMonthYearDisplay.Text = string.Format("{0:MMM yyyy}", (DateTime.Now));
                        attendanceDayDisplay.Text = string.Format("{0:dddd}", (DateTime.Now));
                        calendarHeaderPickedDate.Text = string.Format("{0:MMM yyyy}", (DateTime.Now));

                        if (Utils.IsConnected(Activity))
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                            presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, isWithdrawn);
                        }

                        else
                        {
                            UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                        }
                        calendarDisplay.Visibility = ViewStates.Gone;
                        backgroundDimLayout2.Visibility = ViewStates.Gone;
                        calendarView.ClearAnimation();

                        // The day is taken by formatting and parsing, which gives the same value
                        // as DateTime.Now.Day. Java Calendar months start at 0, so the .NET month
                        // is reduced by one: the tenth month is stored as 9.
                        var dateDisplay = string.Format("{0:dd}", (DateTime.Now));
                        int dateInformation = int.Parse(dateDisplay);
                        calendar.Set(Java.Util.CalendarField.DayOfMonth, dateInformation);
                        calendar.Set(Java.Util.CalendarField.Month, DateTime.Now.Month - 1);
                        calendar.Set(Java.Util.CalendarField.Year, DateTime.Now.Year);
                        List<Java.Lang.Long> selectedDates = new List<Java.Lang.Long>();
                        selectedDates.Add(new Java.Lang.Long(calendar.TimeInMillis));
                        calendarView.SelectedDates = selectedDates;
                        // DisplayDate scrolls the calendar to the month that holds today, so the
                        // panel opens on that month next time.
                        calendarView.DisplayDate = calendar.TimeInMillis;
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };
                // The month-and-day heading toggles the calendar panel and its dim layer together.
                calendarHeadLayout.Click += (a, c) =>
                {
                    try
                    {
                        if (calendarDisplay.Visibility == ViewStates.Gone)
                        {
                            calendarDisplay.Visibility = ViewStates.Visible;
                            backgroundDimLayout2.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            calendarDisplay.Visibility = ViewStates.Gone;
                            backgroundDimLayout2.Visibility = ViewStates.Gone;
                        }
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };
                // Tapping the gradebook list area closes the calendar panel and both dim layers.
                gradebookRecyclerList.Click += (a, c) =>
                {
                    try
                    {
                        calendarDisplay.Visibility = ViewStates.Gone;
                        backgroundDimLayout.Visibility = ViewStates.Gone;
                        backgroundDimLayout2.Visibility = ViewStates.Gone;
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };

                // Dismisses the code popup. attendanceCodePopup is created in
                // CreateAttendanceCodePopup, so it is null until the first list load has finished.
                backgroundDimLayout.Click += (a, c) =>
                {
                    attendanceCodePopup.Dismiss();
                    backgroundDimLayout.Visibility = ViewStates.Gone;
                };
                // Tapping the calendar's dim layer closes the panel.
                backgroundDimLayout2.Click += (a, c) =>
                {
                    calendarDisplay.Visibility = ViewStates.Gone;
                    backgroundDimLayout2.Visibility = ViewStates.Gone;
                };

                swipeRefresh.Post(() =>
                {

                });
                if (swipeRefresh != null)
                {
                    // Pull-to-refresh reloads with the remembered day and the current
                    // include-withdrawn flag, passing the day as it stands. The indicator is
                    // stopped right away, and StudentAttendanceDetails stops it again when the
                    // load returns.
                    swipeRefresh.Refresh += (object sender, EventArgs e) =>
                    {
                        if (Utils.IsConnected(Activity))
                        {
                            presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, isWithdrawn);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                        }
                        swipeRefresh.Refreshing = false;
                    };
                }

                // The selected day is drawn white with black text. This style is added after the
                // today style, and Compare adds further today styles each time a day is picked.
                var selectedDayFilter = new CalendarDayCellFilter();
                selectedDayFilter.IsSelected = new Java.Lang.Boolean(true);
                var selectedDayStyle = new CalendarDayCellStyle();
                selectedDayStyle.Filter = (selectedDayFilter);
                selectedDayStyle.BackgroundColor = new Java.Lang.Integer(Android.Graphics.Color.White.ToArgb());
                selectedDayStyle.TextColor = new Java.Lang.Integer(Android.Graphics.Color.Black.ToArgb());
                calendarView.AddDayCellStyle(selectedDayStyle);


                return view;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return null;

        }
        /// <summary>
        /// Reloads the day after the include-withdrawn switch changes. It shows progress and picks
        /// the date the same way the submit buttons do, so a null remembered day, or one equal to
        /// today, is sent as today in invariant yyyy-MM-dd.
        /// </summary>
        private void CallServiceForSwitch()
        {
            progressBar.Visibility = ViewStates.Visible;
            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            if (formattedDateTime != null)
            {
                if (Convert.ToDateTime(formattedDateTime) != DateTime.Now.Date)
                {
                    presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, isWithdrawn);
                }
                else
                    presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
            }
            else
                presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), isWithdrawn);
        }
        /// <summary>
        /// Moves the calendar view by one month; the selected date and the list stay as they are
        /// and the header shows the month now displayed.
        /// </summary>
        private  void myCalendarView_NextChange(object sender, EventArgs e)
        {
            try
            {
                calendarView.AnimateToNext();
                var Date = DateTimeOffset.FromUnixTimeMilliseconds(calendarView.DisplayDate).LocalDateTime;
                calendarHeaderPickedDate.Text = string.Format("{0:MMM yyyy}", (Date));
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// Same as myCalendarView_NextChange, one month back. DisplayDate is epoch milliseconds,
        /// turned into local time before it is written as short month and year.
        /// </summary>
        private void myCalendarView_PrevChange(object sender, EventArgs e)
        {
            try
            {
                calendarView.AnimateToPrevious();
                var Date = DateTimeOffset.FromUnixTimeMilliseconds(calendarView.DisplayDate).LocalDateTime;
                calendarHeaderPickedDate.Text = string.Format("{0:MMM yyyy}", (Date));
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// Starts a load through the static presenter using the static activity reference. The date
        /// listener calls it on a new, unattached instance, so the online path must use only static
        /// state and the passed arguments.
        /// </summary>
        public void LoadStudentAttendance(Android.Content.Context _context, int _currentGradebookId, string _formattedDateTime,bool _isWithdrawn)
        {
            try
            {
                if (Utils.IsConnected(attendanceActivity))
                {

                    presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, _currentGradebookId,_formattedDateTime,_isWithdrawn);
                }
                else
                {
                    UIHelper.ShowSnackBar(attendanceActivity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// Restyles the calendar for the picked day. It sets a circular decorator with a fixed
        /// color and width 4, white grid lines, and a today cell style with a white background. It
        /// returns 0 when the two values are equal, 1 for any difference, earlier or later, and 0
        /// after a logged exception.
        /// </summary>
        public static int Compare(DateTime t1, DateTime t2)
        {
            try
            {
                // Equality includes the time of day. The listener passes both values with .Date,
                // so only the day counts.
                if (t1 == t2)
                {
                    var todayFilter = new CalendarDayCellFilter();
                    todayFilter.IsToday = new Java.Lang.Boolean(true);
                    var todayStyle = new CalendarDayCellStyle();
                    todayStyle.Filter = (todayFilter);
                    todayStyle.BackgroundColor = new Java.Lang.Integer(Android.Graphics.Color.White.ToArgb());
                    todayStyle.TextColor = new Java.Lang.Integer(Android.Graphics.Color.Black.ToArgb());
                    CellDecorator decorator = new CircularCellDecorator(calendarView);
                    decorator.Color = (int)Android.Graphics.Color.ParseColor("#8DE1F2");
                    decorator.StrokeWidth = (4);
                    decorator.Stroked = (false);
                    calendarView.CellDecorator = (decorator);

                    calendarView.GridLinesLayer.Color = (int)Android.Graphics.Color.White;
                    todayStyle.TextColor = new Java.Lang.Integer(Android.Graphics.Color.Black.ToArgb());
                    calendarView.AddDayCellStyle(todayStyle);
                    return 0;
                }
                var todayFilters = new CalendarDayCellFilter();
                todayFilters.IsToday = new Java.Lang.Boolean(true);
                var todayStyles = new CalendarDayCellStyle();
                todayStyles.Filter = (todayFilters);
                todayStyles.BackgroundColor = new Java.Lang.Integer(Android.Graphics.Color.White.ToArgb());
                todayStyles.TextColor = new Java.Lang.Integer(Android.Graphics.Color.Black.ToArgb());
                CellDecorator decorators = new CircularCellDecorator(calendarView);
                decorators.Color = (int)Android.Graphics.Color.ParseColor("#8DE1F2");
                decorators.StrokeWidth = (4);
                decorators.Stroked = (false);
                calendarView.CellDecorator = (decorators);
                calendarView.GridLinesLayer.Color = (int)Android.Graphics.Color.White;
                // When the picked day is not today, the text of today's cell takes a second fixed
                // color instead of black, so today stays marked apart from the selection.
                todayStyles.TextColor = new Java.Lang.Integer((int)Android.Graphics.Color.ParseColor("#57C7DE"));
                calendarView.AddDayCellStyle(todayStyles);
                return 1;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Android.App.Application.Context);
            }
            return 0;
        }
        #region Call back methods from the presenter
        /// <summary>
        /// Hides the progress bar, releases keep-screen-on and shows the presenter's message in an
        /// alert. The swipe indicator is not touched here.
        /// </summary>
        public void OnErrorLoadingStudentsAttendance(string errorMsg)
        {
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                 Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                UIHelper.Alert(Activity, "Error !", errorMsg);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// Presenter callback with the loaded day. submitBtnText picks which of the submit,
        /// unsubmit and resubmit buttons is visible, compared without regard to case. An unknown
        /// value shows Submit when the list is present and Un-Submit when it is null. The code
        /// popup is rebuilt on every load.
        /// </summary>
        public void StudentAttendanceDetails(StudentAttendanceInfoResponse response, string submitBtnText)
        {
            try
            {

                // A null response changes nothing except the progress bar, keep-screen-on and
                // swipe indicator below.
                if (response != null)
                {
                    if (response.StudentAttLst != null)
                    {
                        // The fragment now points at the response's list. UpdateList below copies
                        // its items into the adapter's own list.
                        studentAttendance = response.StudentAttLst;
                        withdrawnColorCode = response.WithdrawnColorCode;
                        absentCount = response.ClassAbsTotalCount;
                        tardyCount = response.ClassTarTotalCount;
                        withdrawnCount = response.WithdrawnStudentsCount;
                        receivedResponseText = response.AttSubmitStatusDesc;

                        resubmittedTextChange.Text = receivedResponseText;
                        // The count goes on a second line of the switch label: with 3 withdrawn
                        // students it reads Include, then Withdrawn (3).
                        withdrawStatusLabel.Text = "Include \nWithdrawn (" + withdrawnCount.ToString() + ")";
                        absentCountLabel.Text = absentCount.ToString() ?? "";
                        tardyCountLabel.Text = tardyCount.ToString() ?? "";
                        // The button text is matched without regard to case, so re-submit selects
                        // the Re-Submit branch. After any branch, exactly one of the three buttons
                        // is visible.
                        if (string.Equals(submitBtnText, "Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        else if (string.Equals(submitBtnText, "Re-Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceReSubmitStatus.Visibility = ViewStates.Visible;
                        }
                        else if (string.Equals(submitBtnText, "Un-Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        if (studentAttendance != null)
                        {
                            adapter.UpdateList(studentAttendance, withdrawnColorCode);
                        }
                        else
                        {
                            studentAttendance = new List<StudentAttendance>();
                            adapter.UpdateList(studentAttendance, withdrawnColorCode);
                        }
                        adapter.NotifyDataSetChanged();
                    }

                    else
                    {
                        // Without a student list, the row list and color are cleared and the
                        // adapter is emptied. An unrecognised button text here shows Un-Submit,
                        // whereas the branch above shows Submit.
                        studentAttendance = null;
                        withdrawnColorCode = null;
                        if (string.Equals(submitBtnText, "Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        else if (string.Equals(submitBtnText, "Re-Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceReSubmitStatus.Visibility = ViewStates.Visible;
                        }
                        else if (string.Equals(submitBtnText, "Un-Submit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            attendanceSubmitStatus.Visibility = ViewStates.Gone;
                            attendanceUnSubmitStatus.Visibility = ViewStates.Visible;
                            attendanceReSubmitStatus.Visibility = ViewStates.Gone;
                        }
                        if (studentAttendance != null)
                        {
                            adapter.UpdateList(studentAttendance, withdrawnColorCode);
                        }
                        else
                        {
                            studentAttendance = new List<StudentAttendance>();
                            adapter.UpdateList(studentAttendance, withdrawnColorCode);
                        }
                        adapter.NotifyDataSetChanged();
                    }

                    // The popup is rebuilt on every non-null response. When the response has no
                    // codes, it is rebuilt from the previous attendanceCodes, and if that is still
                    // null the popup has no list adapter.
                    if (response.GbAttendanceCodesLst != null && response.GbAttendanceCodesLst.Count > 0)
                    {
                        attendanceCodes = response.GbAttendanceCodesLst;
                        CreateAttendanceCodePopup();

                    }
                    else
                    {
                        try
                        {
                            CreateAttendanceCodePopup();
                        }
                        catch (Exception e)
                        {
                            UIHelper.LogException(e, Activity);
                        }
                    }
                }
                // Runs for null and non-null responses alike and ends the loading state the caller
                // started.
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                swipeRefresh.Refreshing = false;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        #endregion

        /// <summary>
        /// Reloads after a child screen returns Ok; other results are ignored. For request code
        /// 111, the is_withdrawn extra is copied into isWithdrawn, but the reload passes the stored
        /// include-withdrawn value, and nothing happens when that result has no extras. Any other
        /// request code reloads directly when online.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (resultCode == (int)Android.App.Result.Ok)
                {
                    if (requestCode == 111)
                    {
                        var extras = data.Extras;
                        if (extras != null)
                        {
                            isWithdrawn = extras.GetBoolean("is_withdrawn");
                            if (Utils.IsConnected(Activity))
                            {
                                progressBar.Visibility = ViewStates.Visible;
                                Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                                presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, localDataSource.GetIncludeWithdrawnValue());
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                            }
                        }
                    }
                    else if (Utils.IsConnected(attendanceActivity))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, localDataSource.GetIncludeWithdrawnValue());
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Calendar selection listener. It has no fragment reference and works only through static
        /// fields, which a live AttendanceFragment must have set before a date is picked.
        /// </summary>
        public class SelectedDatesChangedListenerExample : Java.Lang.Object, RadCalendarView.IOnSelectedDatesChangedListener
        {
            public void OnSelectedDatesChanged(RadCalendarView.SelectionContext context)
            {
                try
                {
                    // For each new selection, the epoch milliseconds are read into a Java Calendar
                    // and rebuilt as a .NET date. Java months start at 0, so 0 becomes January.
                    // The last selection wins, which with single selection is the only one.
                    if (context.NewSelection().Count > 0)
                    {
                        Java.Util.Calendar calendar = Java.Util.Calendar.Instance;
                        foreach (var item in context.NewSelection())
                                {
                            long date = (long)item;
                            calendar.TimeInMillis = date;

                            DateTime dt = new DateTime(calendar.Get(Java.Util.CalendarField.Year),
                                                    calendar.Get(Java.Util.CalendarField.Month) + 1,
                                                    calendar.Get(Java.Util.CalendarField.DayOfMonth));
                            formattedDateTime = String.Format("{0:yyyy-MM-dd}", dt);
                            // Called for its styling: it restyles today's cell depending on
                            // whether the picked day is today.
                            Compare(dt.Date, DateTime.Now.Date);
                            attendanceDateDisplay.Text = string.Format("{0:dd}", (dt));
                            attendanceMonthYearDisplay.Text = string.Format("{0:MMM yyyy}", (dt));
                            attendanceDayDisplay.Text = string.Format("{0:dddd}", (dt));
                            calendarHeaderPickedDate.Text = string.Format("{0:MMM yyyy}", (dt));
                        }
                        // A pick closes the calendar panel and its dim layer.
                        calendarDisplay.Visibility = ViewStates.Gone;
                        backgroundDimLayout2.Visibility = ViewStates.Gone;


                    }
                    else
                    {
                        formattedDateTime = String.Format("{0:yyyy-MM-dd}", DateTime.Now);
                        attendanceDateDisplay.Text = string.Format("{0:dd}", (DateTime.Now));
                        attendanceMonthYearDisplay.Text = string.Format("{0:MMM yyyy}", (DateTime.Now));
                        attendanceDayDisplay.Text = string.Format("{0:dddd}", (DateTime.Now));
                        calendarHeaderPickedDate.Text = string.Format("{0:MMM yyyy}", (DateTime.Now));
                    }
                    // When online, progress is shown and the load goes through the
                    // LoadStudentAttendance method of a new instance. When offline, progress is
                    // hidden and an alert is shown.
                    if (Utils.IsConnected(attendanceActivity.ApplicationContext))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        attendanceActivity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        // LoadStudentAttendance on this new instance uses only static state, so the
                        // instance is never attached. When offline, its use of Resources would
                        // throw on the unattached instance, but this listener shows its own alert
                        // before reaching that path.
                        var attendanceFragment = new AttendanceFragment();
                        attendanceFragment.LoadStudentAttendance(attendanceActivity.ApplicationContext, currentGradebookId, formattedDateTime, isWithdrawn);
                    }
                    else
                    {
                        progressBar.Visibility = ViewStates.Gone;
                        attendanceActivity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                        UIHelper.Alert(attendanceActivity, "Alert", "No Internet Connection.Please check your internet connection.");
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, attendanceActivity.ApplicationContext);
                }
            }
        }
        /// <summary>
        /// Row adapter for the student list. It keeps its own List, filled by copying in
        /// UpdateList, and binds each row's badge, name and photo.
        /// </summary>
        private class StudentsAttendanceDetailsAdapter : RecyclerView.Adapter
        {

            private Context context;
            AttendancePresenter presenter;
            /// <summary>
            /// Replaced by the list passed to the constructor.
            /// </summary>
            List<StudentAttendance> studentAttendanceList = new List<StudentAttendance>();
            View itemView;
            string withdrawnColorCode;
            public int chkclick;
            public override int ItemCount
            {
                get
                {
                    return studentAttendanceList.Count;
                }
            }
            public StudentsAttendanceDetailsAdapter(Context _context, string _withdrawnColorCode, List<StudentAttendance> _studentAttendance, AttendancePresenter _presenter)
            {
                context = _context;
                withdrawnColorCode = _withdrawnColorCode;
                studentAttendanceList = _studentAttendance;
                presenter = _presenter;
            }

            /// <summary>
            /// Binds one row: the code badge, the name with its withdrawn marking and length limit,
            /// the photo, and a click handler that opens the code popup. Any exception, such as a
            /// color string ParseColor cannot read, is logged and leaves the rest of the row as it
            /// was.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    AttendanceHolder vh = holder as AttendanceHolder;

                    StudentAttendance studentAttendance = studentAttendanceList[position];

                    // A present code is shown on a badge with rounded corners of radius 40 pixels,
                    // colored from the row's AttendanceColorCode.
                    if (studentAttendance.AttCode != null)
                    {
                        if (studentAttendance.AttCode.Length > 2)
                        {
                            vh._mAttStatusCode.Text = studentAttendance.AttCode;
                        }
                        else
                        {
                            vh._mAttStatusCode.Text = studentAttendance.AttCode;
                        }
                        vh._mAttStatusCode.Visibility = ViewStates.Visible;
                        int radius = 40;
                        GradientDrawable shape = new GradientDrawable();
                        shape.SetColor(Android.Graphics.Color.ParseColor(studentAttendance.AttendanceColorCode));
                        shape.SetCornerRadius(radius);
                        vh._mAttStatusCode.Background = shape;
                    }
                    else
                    {
                        // A null code means no code is set. The row shows a check mark on a fixed
                        // color, the same look the code popup gives its null-code entry.
                        vh._mAttStatusCode.Visibility = ViewStates.Visible;
                        vh._mAttStatusCode.Text = "\u2713";
                        int radius = 40;
                        GradientDrawable shape = new GradientDrawable();
                        shape.SetColor(Android.Graphics.Color.ParseColor("#98E2B0"));
                        shape.SetCornerRadius(radius);
                        vh._mAttStatusCode.Background = shape;
                    }


                    if (string.Equals(studentAttendance.WithdrawnStatus, "D", StringComparison.CurrentCultureIgnoreCase) || string.Equals(studentAttendance.WithdrawnStatus, "W", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (string.Equals(withdrawnColorCode, "G", StringComparison.CurrentCultureIgnoreCase))
                        {
                            vh._mStudentName.SetTextColor(Color.Gray);
                            vh._mStudentName.Text = studentAttendance.StudentName;
                        }
                        else if (string.Equals(withdrawnColorCode, "R", StringComparison.CurrentCultureIgnoreCase))
                        {
                            vh._mStudentName.SetTextColor(Color.Red);
                            vh._mStudentName.Text = studentAttendance.StudentName;
                        }
                    }
                    else if (string.Equals(studentAttendance.WithdrawnStatus, "I", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (string.Equals(withdrawnColorCode, "G", StringComparison.CurrentCultureIgnoreCase))
                        {
                            vh._mStudentName.SetTextColor(Color.Gray);
                            vh._mStudentName.Text = studentAttendance.StudentName + "!";
                        }
                        else if (string.Equals(withdrawnColorCode, "R", StringComparison.CurrentCultureIgnoreCase))
                        {
                            vh._mStudentName.SetTextColor(Color.Red);
                            vh._mStudentName.Text = studentAttendance.StudentName + "!";
                        }
                    }
                    else
                    {
                        vh._mStudentName.Text = studentAttendance.StudentName;
                        vh._mStudentName.SetTextColor(Color.Black);
                    }
                    // Names longer than 25 characters keep the first 24 and get two dots, so a
                    // 30-character name becomes 26 characters. When the name is long, this also
                    // cuts off the exclamation mark added above.
                    if (vh._mStudentName.Text.Length > 25)
                    {
                        vh._mStudentName.Text = vh._mStudentName.Text.Substring(0, 24) + "..";
                    }

                    // Only the first photo match is used. A stored byte array is decoded into a
                    // bitmap and a decode failure is logged. A missing match or a null photo shows
                    // the placeholder drawable.
                    var studentsPhotoDBResponse = allStudentsPhotoResponse.Where(x => x.StudentID == studentAttendance.StudentID).ToList();
                    if (studentsPhotoDBResponse.Count() > 0)
                    {
                        if (studentsPhotoDBResponse[0].Photo != null)
                        {
                            try
                            {
                                byte[] data = studentsPhotoDBResponse[0].Photo;
                                Bitmap compressedBitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                                vh._mAttStudentImg.SetImageBitmap(compressedBitmap);
                            }
                            catch (Exception ex)
                            { UIHelper.LogException(ex, context); }
                        }
                        else
                            vh._mAttStudentImg.SetImageResource(Resource.Drawable.grd_nophoto);
                    }
                    else
                        vh._mAttStudentImg.SetImageResource(Resource.Drawable.grd_nophoto);


                    // Attaches to this holder's own view. Handlers build up across rebinds, all
                    // for the same holder. The position is read from vh when clicked, so
                    // recycling does not point the click at an old index.
                    vh.ItemView.Click += (sender, args) =>
                    {
                        studentPosition = vh.AdapterPosition;
                        if (studentPosition != -1)
                        {
                            // The index is into the adapter's list. listViewItemClick later uses
                            // the same index into the fragment's list, which holds the same rows
                            // in the same order after UpdateList.
                            studentClickedCode = studentAttendanceList[studentPosition].AttCode;
                            calendarDisplay.Visibility = ViewStates.Gone;
                            // studentClickedCode is set first, so the popup's rows mark the
                            // student's current code when they are drawn. The popup object is the
                            // one built by the latest load.
                            attendanceCodePopup.ShowAtLocation(attendanceRootLayout, GravityFlags.Center, 0, 0);
                        }
                    };
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }

            }
            /// <summary>
            /// Inflates one card and wraps it in a holder; on failure it logs and returns null.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                try
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.student_attendance_card, parent, false);
                    return new AttendanceHolder(itemView);
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }

                return null;
            }
            /// <summary>
            /// Clears the adapter's list, copies the given items into it, then redraws. A null list
            /// throws in the loop after the clear; the exception is logged and the adapter list is
            /// left empty.
            /// </summary>
            public void UpdateList(List<StudentAttendance> list, string _withdrawnColorCode)
            {
                try
                {
                    studentAttendanceList.Clear();
                    withdrawnColorCode = _withdrawnColorCode;

                    foreach (var i in list)
                    {
                        studentAttendanceList.Add(i);
                    }
                    NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
            /// <summary>
            /// Holds the name, code badge and photo views of one card, looked up once when the card
            /// is created.
            /// </summary>
            public class AttendanceHolder : RecyclerView.ViewHolder
            {
                public TextView _mStudentName { get; private set; }
                public TextView _mAttStatusCode { get; private set; }
                public ImageView _mAttStudentImg { get; private set; }

                public AttendanceHolder(View itemView) : base(itemView)
                {
                    _mStudentName = itemView.FindViewById<TextView>(Resource.Id.attendance_student_name);
                    _mAttStatusCode = itemView.FindViewById<TextView>(Resource.Id.attendance_student_attendance_code);
                    _mAttStudentImg = itemView.FindViewById<ImageView>(Resource.Id.attendance_student_image);

                }
            }
        }
        /// <summary>
        /// List adapter for the code popup. Position i shows item i of attendanceCodes, which is
        /// what lets listViewItemClick map a tapped position back to a code.
        /// </summary>
        public class AttendanceCodeListAdapter : BaseAdapter<string>
        {

            List<AttendanceCodes> items;
            Activity context;
            public AttendanceCodeListAdapter(Activity context, List<AttendanceCodes> items) : base()
            {
                this.context = context;
                this.items = items;
            }
            public override long GetItemId(int position)
            {
                return position;
            }
            public override string this[int position]
            {
                // The indexer returns the code string, which is null for the no-code entry.
                get { return items[position].Attendancecode; }
            }
            public override int Count
            {
                get { return items.Count(); }
            }
            /// <summary>
            /// Reuses convertView when one is given and inflates a row otherwise. It then fills the
            /// code badge, the description and the selected mark for the item at this position.
            /// Exceptions are logged, and the view is returned as far as it was filled.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView;
                try
                {
                    if (view == null)
                    {
                        view = context.LayoutInflater.Inflate(Resource.Layout.attendance_codelist_row, null);
                    }
                    var codeLabel = view.FindViewById<TextView>(Resource.Id.attendance_code);
                    var descriptionLabel = view.FindViewById<TextView>(Resource.Id.attendance_code_desc);
                    var selectedIcon = view.FindViewById<ImageView>(Resource.Id.attendance_code_select);


                    try
                    {
                        int radius = 40;
                        // A null code is drawn as a check mark on a fixed color, matching how the
                        // row adapter shows a student with no code. Other codes use their own
                        // color string.
                        if (items[position].Attendancecode == null)
                        {
                            codeLabel.Text = "\u2713";
                            descriptionLabel.Text = items[position].AttendancecodeDescription;
                            GradientDrawable shape = new GradientDrawable();
                            shape.SetColor(Android.Graphics.Color.ParseColor("#98E2B0"));
                            shape.SetCornerRadius(radius);
                            codeLabel.Background = shape;

                        }
                        else if (items[position].Attendancecode.Length > 2)
                        {
                            codeLabel.Text = items[position].Attendancecode;
                            descriptionLabel.Text = items[position].AttendancecodeDescription;
                            GradientDrawable shape = new GradientDrawable();
                            shape.SetColor(Android.Graphics.Color.ParseColor(items[position].AttendanceColorCode));
                            shape.SetCornerRadius(radius);
                            codeLabel.Background = shape;
                        }
                        else
                        {
                            codeLabel.Text = items[position].Attendancecode;
                            descriptionLabel.Text = items[position].AttendancecodeDescription;
                            GradientDrawable shape = new GradientDrawable();
                            shape.SetColor(Android.Graphics.Color.ParseColor(items[position].AttendanceColorCode));
                            shape.SetCornerRadius(radius);
                            codeLabel.Background = shape;
                        }
                        // String equality: a student with no code matches the null-code entry,
                        // since null equals null, so that row is marked.
                        if (items[position].Attendancecode == studentClickedCode)
                        {
                            selectedIcon.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            selectedIcon.Visibility = ViewStates.Gone;
                        }
                    }
                    catch (Exception e)
                    {
                        UIHelper.LogException(e, context);
                    }
                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, context);
                }
                return view;
            }
        }

        /// <summary>
        /// Builds a fresh popup with a new list each time it is called, so attaching ItemClick here
        /// adds exactly one handler to each new list. The inner panel is four fifths of the screen
        /// width, for example 864 pixels on a 1080-pixel screen, centered with 5-pixel margins. The
        /// window itself covers the full width and the height less 50 pixels.
        /// </summary>
        public  void CreateAttendanceCodePopup()
        {
            try
            {
                var layoutInflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                var popupView = layoutInflater.Inflate(Resource.Layout.attendance_code_popup, null);
                codelistView = popupView.FindViewById<ListView>(Resource.Id.attendance_codeListView);
                var attendancePopup = (RelativeLayout)popupView.FindViewById(Resource.Id.attendance_popup);
                var mainlayout = (RelativeLayout)popupView.FindViewById(Resource.Id.main_layout);
                var attendancepopuplayoutparams = new RelativeLayout.LayoutParams(metrics.WidthPixels * 4 / 5, ViewGroup.LayoutParams.WrapContent);
                attendancepopuplayoutparams.AddRule(LayoutRules.CenterHorizontal);
                attendancepopuplayoutparams.AddRule(LayoutRules.CenterVertical);
                attendancepopuplayoutparams.SetMargins(5, 5, 5, 5);
                attendancePopup.LayoutParameters = (attendancepopuplayoutparams);
                // The last argument makes the window focusable, so it takes input while it is
                // shown.
                attendanceCodePopup = new PopupWindow(popupView, metrics.WidthPixels, metrics.HeightPixels - 50, true);
                // Tapping the main layout outside the panel dismisses the popup.
                mainlayout.Click += (object sender, EventArgs e) =>
                {
                    attendanceCodePopup.Dismiss();
                };

                // Without codes, the list has no adapter and no click handler, so the popup opens
                // empty.
                if (attendanceCodes != null)
                {
                    codelistView.Adapter = new AttendanceCodeListAdapter(this.Activity, attendanceCodes);
                    codelistView.ItemClick += listViewItemClick;
                }

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Handles a pick in the code popup for the student at studentPosition. The row is changed
        /// locally first and redrawn, then sent to the server; SubmitAttendanceCode restores the
        /// previous values from attendanceCache if the save fails or returns no response. studentPosition
        /// is set by the row click handler and is -1 when the tapped row has no adapter position.
        /// </summary>
        public async void listViewItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {

                // The popup is closed before anything else, even when offline or when no row is
                // set.
                attendanceCodePopup.Dismiss();
                if (Utils.IsConnected(Activity))
                {
                    if (studentPosition > -1)
                    {
                        // Remove comes before Add because Dictionary.Add throws on an existing
                        // key. A snapshot left from an earlier pick for the same student is
                        // replaced by the current values.
                        attendanceCache.Remove(studentAttendance[studentPosition].StudentID);

                        // A new object, so the edits below to the live row do not change the
                        // snapshot.
                        StudentAttendance oldAttendance = new StudentAttendance() {
                            AttCode = studentAttendance[studentPosition].AttCode,
                            AttCodeDescription = studentAttendance[studentPosition].AttCodeDescription,
                            AttCodeID = studentAttendance[studentPosition].AttCodeID,
                            AttendanceColorCode = studentAttendance[studentPosition].AttendanceColorCode,
                            StudentID = studentAttendance[studentPosition].StudentID,
                            FirstName = studentAttendance[studentPosition].FirstName,
                            LastName = studentAttendance[studentPosition].LastName,
                            WithdrawnStatus = studentAttendance[studentPosition].WithdrawnStatus
                        };
                        attendanceCache.Add(studentAttendance[studentPosition].StudentID, oldAttendance);

                        // e.Position indexes attendanceCodes directly, so the popup list must be
                        // built from the same list instance; CreateAttendanceCodePopup binds its
                        // adapter to attendanceCodes for this reason.
                        studentAttendance[studentPosition].AttCode = attendanceCodes[e.Position].Attendancecode;
                        studentAttendance[studentPosition].AttCodeDescription = attendanceCodes[e.Position].AttendancecodeDescription;
                        studentAttendance[studentPosition].AttCodeID = attendanceCodes[e.Position].AttendancecodeID;
                        studentAttendance[studentPosition].AttendanceColorCode = attendanceCodes[e.Position].AttendanceColorCode;
                        // The row object is shared with the adapter's list, so the redraw shows
                        // the new code before the server replies.
                        adapter.NotifyDataSetChanged();

                        // The student id and code are read before the await, so a later tap that
                        // changes studentPosition does not change what is saved. Awaiting here
                        // lets a CustomServiceException reach the catch below.
                        await SubmitAttendanceCode(studentAttendance[studentPosition].StudentID, attendanceCodes[e.Position].Attendancecode);
                    }                    
                }
                else
                {
                        UIHelper.ShowSnackBar(Activity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                    }
                



            }
            catch (CustomServiceException ex)
            {
                // A CustomServiceException from the save is shown as an unauthorized alert; other
                // exceptions are logged.
                UIHelper.UnauthorizedAlertShow(Activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

        }

        /// <summary>
        /// Sends one student's code for the selected date to the server in online mode. On success
        /// the class absent and late totals come from the response; on a null response the cached
        /// snapshot replaces the row and the teacher is alerted, as on a call that fails; only a
        /// CustomServiceException reaches the caller, which shows the unauthorized alert.
        /// </summary>
        public async Task SubmitAttendanceCode(int studentId, string attendanceCode)
        {
            // Stays null when the call throws, which sends the method into the rollback branch.
            SubmitAttendanceCodeResponse response = null;

            AttendanceFactory attendanceFactory = AttendanceFactory.GetInstance;
            // The online-mode attendance implementation sends the save straight to the server.
            IAttendance iAttendance = attendanceFactory.CreateAttendanceInstance(AttendanceTypeEnum.OnlineMode);

            // The request carries the section, the remembered day string as it stands, the code
            // and the staff id from local storage. Remarks is a fixed text.
            InsertOrUpdateStudentsAttendanceModelRequest request = new InsertOrUpdateStudentsAttendanceModelRequest()
            {
                StudentId = studentId,
                SectionID = currentGradebookId,
                AttendanceDate = formattedDateTime,
                AttendanceCode = attendanceCode,
                StaffId = localDataSource.GetStaffId(),
                Remarks = "Android Phone"
            };

            try
            {
                response = await iAttendance.InsertOrUpdateStudentAttendance(request);
            }
            catch (Exception ex) when (!(ex is CustomServiceException))
            {
                UIHelper.LogException(ex, Activity);
            }

            if (response != null)
            {
                // On success, the class absent and late totals are updated from the response and
                // the student's snapshot is dropped.
                absentCountLabel.Text = response.absentTotalCount.ToString();
                tardyCountLabel.Text = response.tardyTotalCount.ToString();

                attendanceCache.Remove(studentId);
            }
            else
            {
                // Rollback reads the snapshot stored by listViewItemClick and finds the row by
                // StudentID rather than by position, so it still lands on the right row if
                // studentPosition has changed in the meantime.
                var oldAttendance = attendanceCache[studentId];
                
                int indexToUpdate = studentAttendance.FindIndex(student => student.StudentID == studentId);
                // The row is replaced by the snapshot object. UpdateList then copies it into the
                // adapter's list, so both lists show the old code again.
                studentAttendance[indexToUpdate] = oldAttendance;
                if (studentAttendance != null)
                {
                    adapter.UpdateList(studentAttendance, withdrawnColorCode);
                }
                else
                {
                    studentAttendance = new List<StudentAttendance>();
                    adapter.UpdateList(studentAttendance, withdrawnColorCode);
                }
                adapter.NotifyDataSetChanged();
                
                UIHelper.Alert(Activity, "Alert", "Unable to update attendance code. Please try again after sometime");
            }
        }

        /// <summary>
        /// Snapshots of rows awaiting a save, keyed by StudentID, with at most one per student. An
        /// entry is removed on success and kept after a rollback until the next pick for that
        /// student replaces it.
        /// </summary>
        Dictionary<int,StudentAttendance> attendanceCache = new Dictionary<int, StudentAttendance>();

        /// <summary>
        /// Presenter callback after a submit, unsubmit or resubmit. On success the list is reloaded
        /// so the buttons and totals follow the new server state; on failure the progress bar is
        /// hidden and the teacher is alerted. The include-withdrawn value is read from local
        /// storage here rather than from isWithdrawn.
        /// </summary>
        public void Submitted(bool isSubmitted)
        {
            try
            {
                if (isSubmitted)
                {
                    // With the fragment attached, the reload picks its date the same way the
                    // submit buttons do. When offline, it hides progress and shows a snackbar.
                    if (Activity != null)
                    {
                        if (Utils.IsConnected(Activity))
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                            if (formattedDateTime != null)
                            {
                                if (Convert.ToDateTime(formattedDateTime) != DateTime.Now.Date)
                                {
                                    presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, formattedDateTime, localDataSource.GetIncludeWithdrawnValue());
                                }
                                else
                                    presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), localDataSource.GetIncludeWithdrawnValue());
                            }
                            else
                                presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), localDataSource.GetIncludeWithdrawnValue());
                        }
                        else
                        {
                            progressBar.Visibility = ViewStates.Gone;
                            Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                            UIHelper.ShowSnackBar(attendanceActivity, view, Resources.GetString(Resource.String.errorRequiresInternetConnection));
                        }
                    }
                    else
                    {
                        progressBar.Visibility = ViewStates.Visible;
                        Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        presenter.GetStudentAttendanceDetails(attendanceActivity, attendanceActivity, currentGradebookId, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), localDataSource.GetIncludeWithdrawnValue());
                    }
                }
                else
                {
                    // A failed submit hides progress and shows an alert. The list is not reloaded,
                    // so the buttons keep their previous state.
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                    UIHelper.Alert(Activity, "Alert", "Unable to update the attendance status. Please try again after sometime");
                }

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
    }
}
