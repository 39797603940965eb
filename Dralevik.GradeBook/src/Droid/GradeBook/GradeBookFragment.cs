/*
 * Shows the teacher's gradebooks as a scrolling list and opens the detail, grade, column,
 * attendance and student screens from it. GradeBookPresenter loads the list through
 * GetAllGradeBooks, and the result comes back through ShowAllGradeBooks or
 * OnErrorLoadingAllGradeBooks. MainPresenter switches the marking period and reports the current
 * one. Before each request the fragment shows a progress bar and makes the window untouchable, and
 * only the result or error handlers clear that again. The static columnsDetails list and the
 * extra_mp_name and extra_mp_id fields carry the loaded rows and the marking period label into the
 * click handlers and into the extras of every screen launched from here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid.AddColumn;
using Dralevik.GradeBook.Droid.AllColumns;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.CoulumnSettings;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Droid.Grades;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.DataAccess;
using static Android.Support.V4.View.PagerTabStrip;
using static Android.Support.V4.Widget.SwipeRefreshLayout;
using static Android.Views.View;
using static Android.Widget.CompoundButton;
using static Android.Widget.TextView;
using static Android.Widget.Toast;

namespace Dralevik.GradeBook.Droid.GradeBook
{
    /// <summary>
    /// Acts as the view for both presenters. It creates them in OnCreate and gives `this` to each
    /// one, so their results come back through the public methods below.
    /// </summary>
    public class GradeBookFragment : Android.Support.V4.App.Fragment, IGradeBookView,IMainView
    {
        private GradeBookAdapter adapter;
        private GradeBookPresenter presenter;
        View rootView;
        LocalDataSource localDataSource = null;

        /// <summary>
        /// Static, so it outlives a single fragment instance. OnCreate resets it to an empty list,
        /// and each non-empty load replaces it with the response list. OnAddColumnClick and
        /// ErrorOnChangingMarkingPeriod index into it, which relies on it holding the same rows in
        /// the same order as the adapter.
        /// </summary>
        public static List<SectionAssignmentDetails> columnsDetails;

        /// <summary>
        /// Found in OnCreateView. OnResume and the callbacks use it, so it must not be touched
        /// before the view exists.
        /// </summary>
        ProgressBar progressBar;

        public static GradeBookFragment NewInstance()
        {
            return new GradeBookFragment();
        }

        /// <summary>
        /// Sets up the data source and both presenters. Every step runs inside a catch-all that
        /// only logs, so a failure here leaves presenter null, and the later null checks then skip
        /// loading and show the no-network snackbar.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // If getting the shared LocalDataSource instance throws, it is created from the
                // application context instead, and the first exception is still logged.
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception e)
                {
                    localDataSource = LocalDataSource.InitializeInstance(Activity.ApplicationContext);
                    UIHelper.LogException(e, Activity);
                }
                // Starts each fragment instance with an empty shared list, so rows from an earlier
                // instance are not shown before the first load returns.
                columnsDetails = new List<SectionAssignmentDetails>();
                presenter = new GradeBookPresenter(this);
                mainPresenter = new MainPresenter(this);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
           
        }

        /// <summary>
        /// Name and id of the marking period the list is shown for. Every screen launched from here
        /// receives them as the "MPname" and "MPid" extras. Both stay null until a load matches a
        /// marking period.
        /// </summary>
        string extra_mp_name;
        string extra_mp_id;

        private RelativeLayout changeMp;
        GradeBookDBBL gradeBookDBBL;
        private TextView mpNameTv, currentMpTv;
        MainPresenter mainPresenter;
        /// <summary>
        /// Reloads only when Constants.isGBDataModified is set. Otherwise coming back to this
        /// screen keeps the list that is already shown and sends no request.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if(Constants.isGBDataModified)
            {
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    presenter.GetAllGradeBooks(Activity, Activity.ApplicationContext);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                }
                // The flag is cleared even when offline or when no presenter exists, so a change
                // that could not be reloaded is not retried on the next resume.
                Constants.isGBDataModified = false;
            }
          


        }

        /// <summary>
        /// Drops both presenter references. Later refresh paths check presenter for null and fall
        /// through to the snackbar instead of loading.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (presenter != null)
            {
                presenter = null;
            }
            if (mainPresenter != null)
            {
                mainPresenter = null;
            }
        }
        /// <summary>
        /// Builds the list screen and starts the first load. It asks for student photos first and
        /// then for all gradebooks. It wires pull-to-refresh and the marking period picker, and
        /// sets the activity title. Any exception is logged, and the inflated view is still
        /// returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            rootView = inflater.Inflate(Resource.Layout.fragment_gradebook, container, false);
            try
            {

                var recyclerViewGradebook = rootView.FindViewById<RecyclerView>(Resource.Id.grade_recyclerview);
                swipeRefresh = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);


                swipeRefresh.Post(() =>
                {
                });


                if (swipeRefresh != null)
                {
                    // Pull-to-refresh starts the same full reload as OnResume, using the
                    // fragment's own progress bar and touch block.
                    swipeRefresh.Refresh += (sender, e) =>
                    {
                        if (presenter != null && Utils.IsConnected(Activity))
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                            presenter.GetAllGradeBooks(Activity, Activity.ApplicationContext);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                        }
                        // Hides the swipe layout's spinner at once, whether or not a load started.
                        // Progress is then shown only by progressBar.
                        swipeRefresh.Refreshing = false;
                    };
                }
                progressBar = rootView.FindViewById<ProgressBar>(Resource.Id.gradebook_progressbar);
                // Shown before the connectivity check. The offline branch below hides it again,
                // because no callback will ever do that.
                progressBar.Visibility = ViewStates.Visible;



                // The photo request is separate from the list request. When offline, this and the
                // next block each show the same no-network snackbar.
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    presenter.GetStudentsPhoto(Activity, Activity.ApplicationContext);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                }

                // The progress bar and touch block set here stay until ShowAllGradeBooks or
                // OnErrorLoadingAllGradeBooks clears them.
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                    presenter.GetAllGradeBooks(Activity, Activity.ApplicationContext);
                }
                else
                {
                    progressBar.Visibility = ViewStates.Gone;
                    UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                }
                // Touch is blocked only while a load runs, since only the load callbacks clear the
                // flag. Offline no load starts, so the screen stays touchable.
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                }

                RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity);
                recyclerViewGradebook.SetLayoutManager(layoutManager);

                // The Activity is passed as both activity and context, which is why the adapter's
                // (Activity)context casts hold. The adapter keeps this same list object, and later
                // updates are copied into it through UpdateList.
                adapter = new GradeBookAdapter(Activity, Activity, columnsDetails, presenter);
                recyclerViewGradebook.SetAdapter(adapter);

                changeMp = rootView.FindViewById<RelativeLayout>(Resource.Id.changeMp);
                 mpNameTv = rootView.FindViewById<TextView>(Resource.Id.mpNameTv);
                currentMpTv = rootView.FindViewById<TextView>(Resource.Id.currentMpTv);
                gradeBookDBBL = new GradeBookDBBL();


                // Opens the marking period picker and passes the fragment along with it.
                changeMp.Click += delegate
                {
                    UIHelper.ShowPopUpWindow(Activity,this);
                    
                };


                //Set main view - title name
                Activity.Title = GetString(Resource.String.Grade_books);


            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
            return rootView;
        }

        /// <summary>
        /// Error path of the gradebook load. It ends the progress state and the touch block that
        /// the request set, then shows the message in an alert.
        /// </summary>
        public void OnErrorLoadingAllGradeBooks(string errormsg)
        {
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

                UIHelper.Alert(Activity, "Error !", errormsg);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }

        }

        /// <summary>
        /// Opens the column detail screen for one column of a gradebook. It does nothing when the
        /// gradebook has no columns (columnCount 0), since there is no column to show.
        /// </summary>
        public void OnGradeBookClick(string gradebookName, int assignmentId, int sectionId, int columnCount, string columnWeight)
        {
           
            try
            {
                if (columnCount > 0)
                {
                    Intent intent = new Intent(Activity, typeof(ColumnDetailActivity));
                    intent.PutExtra("gradebook_title", gradebookName);
                    intent.PutExtra("assignment_id", assignmentId);
                    intent.PutExtra("section_id", sectionId);
                    intent.PutExtra("activity_name", "gradebook");
                    intent.PutExtra("column_weight", columnWeight);
                    intent.PutExtra("MPname", extra_mp_name);
                    intent.PutExtra("MPid", extra_mp_id);
                    StartActivity(intent);
                }
               
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Static name of the loaded marking period. It is set in ShowAllGradeBooks and used in the
        /// "locked" alert text of OnAddColumnClick.
        /// </summary>
        public static string currentMP;
        private SectionAssignmentDetails sectionAssignmentDetails;
        GradeBookDetailResponse response_data;
        private SwipeRefreshLayout swipeRefresh;
        private bool GBLockStatus;
        /// <summary>
        /// Success path of the gradebook load. An empty SectionassignmentDetails list leaves the
        /// previous rows, the marking period label and the extras unchanged. Only the progress
        /// state is cleared in that case, and the current marking period is not requested.
        /// </summary>
        public void ShowAllGradeBooks(GradeBookDetailResponse response)
        {
            try
            {
                response_data = response;
                if (response_data.SectionassignmentDetails.Count > 0)
                {
                    // Points the shared static at the response list. UpdateList then copies the
                    // rows into the adapter's own list, so both hold the same rows in the same
                    // order.
                    columnsDetails = response_data.SectionassignmentDetails;
                    adapter.UpdateList(columnsDetails);
                    adapter.NotifyDataSetChanged();
                    
                }
                // The marking period is read from the first row only. This assumes every row
                // belongs to the same period.
                if (response_data.SectionassignmentDetails.Count > 0 && response_data.MarkingPeriodList.Count > 0)
                {
                    for (int i=0;i< response_data.MarkingPeriodList.Count; i++)
                    {
                        // Row MPID is converted to a 16-bit integer before the compare. For
                        // example, MPID "3" matches the period whose MarkingPeriodID is 3. If no
                        // entry matches, the loop ends without touching the label or the extras.
                        if(response_data.MarkingPeriodList[i].MarkingPeriodID == Convert.ToInt16(columnsDetails[0].MPID))
                        {
                            extra_mp_name = response_data.MarkingPeriodList[i].CharName25;
                            currentMP = response_data.MarkingPeriodList[i].CharName25;
                            extra_mp_id = Convert.ToString(response_data.MarkingPeriodList[i].MarkingPeriodID);
                            // ToTitleCase leaves words that are all upper case as they are, so the
                            // name is lowered first. "FIRST QUARTER" becomes "first quarter" and
                            // then "First Quarter".
                            mpNameTv.Text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase( extra_mp_name.ToLower());
                            break;
                        }
                    }
                    // Asks which marking period is current. The answer arrives in
                    // ShowCurrentMarkingPeriod or ErrorFetchingCurrentMarkingPeriod, which compare
                    // it with extra_mp_name set just above.
                    mainPresenter.GetCurrentMarkingPeriod(Activity);
                }
                // Reached for both empty and non-empty results, so the touch block from the
                // request is always lifted here unless an exception skips it.
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }

        }

        /// <summary>
        /// Opens the all-columns screen for one gradebook with its title, section, weight and the
        /// current marking period extras. columnCount is not used.
        /// </summary>
        public void OnAllColumnsClick(string gradebookName, int sectionId, int columnCount, string columnWeight)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(AllColumnsActivity));
                intent.PutExtra("gradebook_title", gradebookName);
                intent.PutExtra("section_id", sectionId);
                intent.PutExtra("MPname", extra_mp_name);
                intent.PutExtra("column_weight", columnWeight);
                intent.PutExtra("MPid", extra_mp_id);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Opens the grades screen. The sectiontype argument is passed under the "selection_type"
        /// key.
        /// </summary>
        public void OnAllGradesClick(string gradebookName, int sectionId, int columnCount, string columnWeight,string sectiontype)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(GradesActivity));
                intent.PutExtra("gradebook_title", gradebookName);
                intent.PutExtra("section_id", sectionId);
                intent.PutExtra("MPname", extra_mp_name);
                intent.PutExtra("column_weight", columnWeight);
                intent.PutExtra("selection_type", sectiontype);
                intent.PutExtra("MPid", extra_mp_id);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Decides whether a column may be added to the gradebook at position. position must index
        /// columnsDetails, and the adapter passes the row's LayoutPosition for it.
        /// </summary>
        public void OnAddColumnClick(int sortOrder, string gradebookName, int sectionId , string columnWeight, int position)
        {
            try
            {
                // A null SectionType skips the Standard/Hybrid check and goes straight to the lock
                // check in the else branch.
                if (columnsDetails[position].SectionType != null)
                {
                    // Case-sensitive compare. Only the exact strings "Standard" and "Hybrid" get
                    // the read-only alert, and any other value can add columns.
                    if (columnsDetails[position].SectionType.Equals("Standard") || columnsDetails[position].SectionType.Equals("Hybrid"))
                    {
                        string alertTitle = columnsDetails[position].SectionType.Equals("Standard") ? "Standard Enabled Gradebook" : "Hybrid Gradebook";
                        string alertmessage = columnsDetails[position].SectionType.Equals("Standard") ?
                                              "In TeacherPlus for Phones, you can only view the data in Standard enabled gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application."
                                              : "In TeacherPlus for Phones, you can only view the data in Hybrid gradebooks.\n\nTo modify data please use TeacherPlus Gradebook web application.";
                        UIHelper.Alert(Activity, alertTitle, alertmessage);
                    }
                    else
                    {
                        // An unlocked period opens AddColumnActivity in "add" mode. A locked
                        // period shows an alert that names currentMP instead.
                        if (!columnsDetails[position].MPLockStatus)
                        {
                            Intent intent = new Intent(Activity, typeof(AddColumnActivity));

                            intent.PutExtra("section_id", sectionId);
                            intent.PutExtra("gradebook_title", gradebookName);
                            intent.PutExtra("MPname", extra_mp_name);
                            intent.PutExtra("MPid", extra_mp_id);
                            intent.PutExtra("column_weight", columnWeight);
                            intent.PutExtra("column_add_or_edit", "add");
                            StartActivity(intent);
                        }
                        else
                        {
                            UIHelper.Alert(Activity, "Information", currentMP + " has been locked by office/manager. Please contact your office/manager to unlock.");
                        }
                    }
                }
                else
                {

                    // Same lock check and AddColumnActivity launch as the non-Standard, non-Hybrid
                    // branch above.
                    if (!columnsDetails[position].MPLockStatus)
                    {
                        Intent intent = new Intent(Activity, typeof(AddColumnActivity));

                        intent.PutExtra("section_id", sectionId);
                        intent.PutExtra("gradebook_title", gradebookName);
                        intent.PutExtra("MPname", extra_mp_name);
                        intent.PutExtra("MPid", extra_mp_id);
                        intent.PutExtra("column_weight", columnWeight);
                        intent.PutExtra("column_add_or_edit", "add");
                        StartActivity(intent);
                    }
                    else
                    {
                        UIHelper.Alert(Activity, "Information", currentMP + " has been locked by office/manager. Please contact your office/manager to unlock.");
                    }

                  
                }


            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

   

        /// <summary>
        /// Switches to another marking period. It blocks the screen, asks MainPresenter to update
        /// the period, and changes the label and extra_mp_id before the reply arrives.
        /// markingPeriodIndex is sent to UpdateMP as a string and also stored as the id.
        /// </summary>
        public void OnMarkingPeriodSelection(string markingPeriod,int markingPeriodIndex)
        {
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    mainPresenter.UpdateMP(Activity, Activity, markingPeriodIndex.ToString());
                    // The label is lowered and then title-cased, the same way as in
                    // ShowAllGradeBooks.
                    mpNameTv.Text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(markingPeriod.ToLower());
                    mpNameTv.SetAllCaps(false);
                    // extra_mp_name is not changed here. It is refreshed only when the reload
                    // after a successful update reaches ShowAllGradeBooks.
                    extra_mp_id = Convert.ToString(markingPeriodIndex);


                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                }

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Clears the progress bar and touch block set before the period switch, puts the label
        /// back to the period the list was loaded for, and shows the server's message.
        /// </summary>
        public void ErrorOnChangingMarkingPeriod(ErrorMessageModel error)
        {
            // Handles a failed period switch. It clears the progress bar and the touch block that
            // OnMarkingPeriodSelection set.
            try
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                // If a period was never matched, there is nothing to restore, and the label keeps
                // the value picked in OnMarkingPeriodSelection.
                if (extra_mp_name != null)
                {
                    mpNameTv.Text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(extra_mp_name.ToLower());
                    // Restores the id from the first loaded row. This is the same row
                    // ShowAllGradeBooks used to pick the label.
                    extra_mp_id = columnsDetails[0].MPID;
                }
                UIHelper.Alert(Activity, "Error !", error.ErrorMessage);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// After the server accepts the new period, the whole list is reloaded so the rows match
        /// it. The touch block stays until the load callbacks clear it.
        /// </summary>
        public void SuccessfullyUpdatedMarkingPeriod()
        {
            try
            {
                if (presenter != null && Utils.IsConnected(Activity))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                    presenter.GetAllGradeBooks(Activity, Activity.ApplicationContext);
                }
                else
                {
                    // OnMarkingPeriodSelection blocked the screen; no reload will clear it.
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                    UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_network_msg));
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Marks the shown period as current when its name equals mp, ignoring case. For example,
        /// "First Quarter" and "FIRST QUARTER" match. On a match the "current" label is shown and
        /// the current-period colour is used. Otherwise the label is hidden and the header colour
        /// is used.
        /// </summary>
        public void ShowCurrentMarkingPeriod(string mp)
        {
            try
            {
                if (String.Equals(extra_mp_name, mp, StringComparison.OrdinalIgnoreCase))
                {
                    currentMpTv.Visibility = ViewStates.Visible;
                    mpNameTv.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.currentTextColor)));
                }
                else
                {
                    currentMpTv.Visibility = ViewStates.Gone;
                    mpNameTv.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.header)));
                }
                mpNameTv.SetAllCaps(false);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        /// <summary>
        /// Failure path of the current-period request. It only lifts the progress state, and the
        /// list and label stay as loaded.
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
        /// Binds one row per gradebook. Taps on a row go through the shared GradeBookPresenter or
        /// start the attendance and demographics screens directly.
        /// </summary>
        class GradeBookAdapter : RecyclerView.Adapter
        {

            Context context;
            Activity activity;
            private GradeBookPresenter presenter;

            /// <summary>
            /// The initializer is replaced in the constructor by the caller's list, so this adapter
            /// and the fragment start out sharing one list object.
            /// </summary>
            private List<SectionAssignmentDetails> sectionDetailsList = new List<SectionAssignmentDetails>();

            /// <summary>
            /// Keeps the given list reference instead of copying it. UpdateList later mutates that
            /// same object.
            /// </summary>
            public GradeBookAdapter(Activity _activity,Context _context, List<SectionAssignmentDetails> _gbList, GradeBookPresenter _presenter)
            {
                sectionDetailsList = _gbList;
                context = _context;
                presenter = _presenter;
                activity = _activity;
            }

            public override int ItemCount
            {
                get
                {
                    return sectionDetailsList.Count();
                }
            }

            /// <summary>
            /// Fills a recycled holder with the row at position and attaches click handlers to it
            /// once. Failures in the co-teaching and attendance parts are caught separately so the
            /// rest of the row still binds, and any other failure is logged.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    GradeBookHolder vh = holder as GradeBookHolder;
                    var item = sectionDetailsList[position];
                    vh.mGradeBookName.Text = item.SectionDescription;
                    // For example, a ColumnCount of 4 shows "4 Columns". When the count is 0, the
                    // latest column name is blanked so a recycled row does not keep old text.
                    vh.mTotalGradeBookColumns.Text = item.ColumnCount.ToString() + " Columns";
                    vh.mLatestColumnName.Text = item.ColumnCount == 0 ? "" : item.MostRecentAddedColumnName;

                    #region Co-Teaching
                    try
                    {
                        if (item.IsCoTeachingSection == true)
                        {
                            vh.mCoTeaching.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            vh.mCoTeaching.Visibility = ViewStates.Gone;
                        }

                    }
                    catch(Exception e)
                    {
                        UIHelper.LogException(e, context);
                    }
                    #endregion
                    try
                    {
                        // The presenter turns the row's AttendanceStatus into a bool, and true
                        // picks the present icon. A CustomServiceException from it is shown as an
                        // unauthorized alert instead of being only logged.
                        presenter.GetAttendanceStatus(item.AttendanceStatus, out bool attendanceStatus);
                        vh.mAttendace.SetImageResource(attendanceStatus == true? Resource.Drawable.present_icon : Resource.Drawable.absent_icon);
                    }
                    catch (CustomServiceException servEx)
                    {
                        UIHelper.UnauthorizedAlertShow(activity, servEx.Message);
                    }
                    catch(Exception e)
                    {
                        UIHelper.LogException(e, context);
                    }

                    // Shows today's day and short month with the invariant culture, for example
                    // "07" and "Mar", whatever the device locale.
                    vh.mCurrentDate.Text = DateTime.Now.ToString("dd", CultureInfo.InvariantCulture);
                    vh.mCurrentMonth.Text = DateTime.Now.ToString("MMM", CultureInfo.InvariantCulture);

                    // Colours the row marker by cycling through seven colours. Position 9 gives 9
                    // % 7 = 2, which is gradebook_cc_3.
                    switch (position % 7)
                    {

                        case 0:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_1)));
                            break;
                        case 1:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_2)));
                            break;
                        case 2:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_3)));
                            break;
                        case 3:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_4)));
                            break;
                        case 4:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_5)));
                            break;
                        case 5:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_6)));
                            break;
                        case 6:
                            vh.mView.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.gradebook_cc_7)));
                            break;
                    }
                    // Holders are recycled, so each handler is added only on the first bind of
                    // that holder. Without this check every rebind would stack one more handler
                    // and one tap would launch several screens.
                    if (!vh.mAttendace.HasOnClickListeners)
                    {
                        vh.mAttendace.Click += (object sender, EventArgs args) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                // The row is looked up at tap time from LayoutPosition, not
                                // captured at bind time. A recycled holder therefore acts on the
                                // row it shows now.
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];

                                Intent intent = new Intent((Activity)context, typeof(AttendanceActivity));
                                intent.PutExtra("section_id", gradeBookItem.SectionID);
                                intent.PutExtra("selection_type", gradeBookItem.SectionDescription);
                                context.StartActivity(intent);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }
                        };
                    }

                    // The date block opens the same attendance screen, with the same extras, as
                    // the attendance icon.
                    if (!vh.mAttendanceDate.HasOnClickListeners)
                    {
                        vh.mAttendanceDate.Click += (object sender, EventArgs args) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];

                                Intent intent = new Intent((Activity)context, typeof(AttendanceActivity));
                                intent.PutExtra("section_id", gradeBookItem.SectionID);
                                intent.PutExtra("selection_type", gradeBookItem.SectionDescription);
                                context.StartActivity(intent);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }
                        };
                    }

                    // Opens the students screen for this section, with the section id and
                    // description.
                    if (!vh.mStudentsLL.HasOnClickListeners)
                    {
                        vh.mStudentsLL.Click += (object sender, EventArgs args) =>
                            {
                                if (Utils.IsConnected(context))
                                {
                                    var gradeBookItem = sectionDetailsList[vh.LayoutPosition];

                                    Intent intent = new Intent((Activity)context, typeof(DemographicsActivity));
                                    intent.PutExtra("section_id", gradeBookItem.SectionID);
                                    intent.PutExtra("selection_type", gradeBookItem.SectionDescription);
                                    context.StartActivity(intent);
                                }
                                else
                                {
                                    UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                                }
                            };
                    }

                    // Grades, all-columns, latest-column and add-column taps pass the row's fields
                    // to the presenter instead of starting a screen here.
                    if (!vh.mGradesLL.HasOnClickListeners)
                    {
                        vh.mGradesLL.Click += (object sender, EventArgs args) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];
                                presenter.ShowAllGrades(gradeBookItem.SectionDescription, gradeBookItem.SectionID, gradeBookItem.ColumnCount,
                                    gradeBookItem.ColumnWeight,gradeBookItem.SectionType);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }
                        };
                    }

                    if (!vh.mAllColumnsLL.HasOnClickListeners)
                    {
                        vh.mAllColumnsLL.Click += (object sender, EventArgs args) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];
                                presenter.ShowAllColumn(gradeBookItem.SectionDescription, gradeBookItem.SectionID, gradeBookItem.ColumnCount,
                                    gradeBookItem.ColumnWeight);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }
                        };
                    }

                    if (!vh.mIndividualLL.HasOnClickListeners)
                    {
                        vh.mIndividualLL.Click += (object sender, EventArgs args) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];
                                // MostRecentAddedAssignmentID is the column that gets opened.
                                // OnGradeBookClick opens nothing when ColumnCount is 0.
                                presenter.ShowColumn(gradeBookItem.SectionDescription, gradeBookItem.MostRecentAddedAssignmentID, gradeBookItem.SectionID,
                                gradeBookItem.ColumnCount, gradeBookItem.ColumnWeight);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }

                        };
                    }

                    if (!vh.mAddColumns.HasOnClickListeners)
                    {
                        vh.mAddColumns.Click += (object sender, EventArgs args) =>
                        {

                            if (Utils.IsConnected(context))
                            {
                                var gradeBookItem = sectionDetailsList[vh.LayoutPosition];
                                // LayoutPosition is passed as the position that OnAddColumnClick
                                // uses to index the fragment's static columnsDetails.
                                presenter.AddColumn(gradeBookItem.SortOrder, gradeBookItem.SectionDescription, gradeBookItem.SectionID, gradeBookItem.ColumnWeight, vh.LayoutPosition);
                            }
                            else
                            {
                                UIHelper.ShowNetWorkAlert((Activity)context, (View)vh.mLatestColumnName.Parent);
                            }

                        };
                    }
                }
                catch(Exception e)
                {
                    UIHelper.LogException(e, context);
                }

            }

            /// <summary>
            /// Inflates one list row without attaching it to the parent, as RecyclerView requires,
            /// and wraps it in a holder.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.gradebook_list_row, parent, false);

                return new GradeBookHolder(itemView);
            }

            /// <summary>
            /// Replaces the contents of the adapter's own list by clearing it and copying the items
            /// in. The list object stays the same, so rows added this way stay in the list the
            /// adapter was built with.
            /// </summary>
            public void UpdateList(List<SectionAssignmentDetails> list)
            {
                try
                {
                    // If list were this same object, Clear would empty it before the copy. The
                    // caller in this file always passes a different list.
                    sectionDetailsList.Clear();
                    foreach (var item in list)
                    {
                        sectionDetailsList.Add(item);
                    }
                    NotifyDataSetChanged();
                }
                
                catch(Exception e)
                {
                    UIHelper.LogException(e, context);
                }
            }

            /// <summary>
            /// Looks up every row view once per inflated row, so binding only sets values and never
            /// searches the layout again.
            /// </summary>
            public class GradeBookHolder : RecyclerView.ViewHolder
            {
                public RelativeLayout mItem { get; set; }
                public TextView mGradeBookName { get; private set; }
                public TextView mTotalGradeBookColumns { get; private set; }
                public TextView mLatestColumnName { get; private set; }

                public TextView mCurrentDate { get; private set; }
                public TextView mCurrentMonth { get; private set; }

                public ImageView mAttendace { get; private set; }
                public FrameLayout mAddColumns { get; private set; }
                public LinearLayout mAllColumnsLL { get; private set; }
                public LinearLayout mAttendanceDate { get; private set; }
                public LinearLayout mStudentsLL { get; private set; }
                public LinearLayout mGradesLL { get; private set; }

                public View mView { get; private set; }
                public LinearLayout mIndividualLL { get; private set; }

                public ImageView mCoTeaching { get; private set; }

                public GradeBookHolder(View itemView) : base(itemView)
                {
                    mItem = itemView.FindViewById<RelativeLayout>(Resource.Id.lv_item);
                    mGradeBookName = itemView.FindViewById<TextView>(Resource.Id.gradebook_gb_name);
                    mTotalGradeBookColumns = itemView.FindViewById<TextView>(Resource.Id.LV_gradevalue);
                    mLatestColumnName = itemView.FindViewById<TextView>(Resource.Id.LV_columnname);

                    mCurrentDate = itemView.FindViewById<TextView>(Resource.Id.T2DateTextView);
                    mCurrentMonth = itemView.FindViewById<TextView>(Resource.Id.month);

                    mAttendace = itemView.FindViewById<ImageView>(Resource.Id.attendance_status_img_layout);

                    mAddColumns = itemView.FindViewById<FrameLayout>(Resource.Id.ListView_LeftcolumnLayout);
                    mAllColumnsLL = itemView.FindViewById<LinearLayout>(Resource.Id.LV_column);
                    mAttendanceDate = itemView.FindViewById<LinearLayout>(Resource.Id.tvLl);
                    mStudentsLL = itemView.FindViewById<LinearLayout>(Resource.Id.LV_students);
                    mGradesLL = itemView.FindViewById<LinearLayout>(Resource.Id.LV_Grades);

                    mView = itemView.FindViewById<View>(Resource.Id.current_date_label_view);
                    mIndividualLL = itemView.FindViewById<LinearLayout>(Resource.Id.GV_Ll);
                    mCoTeaching = itemView.FindViewById<ImageView>(Resource.Id.GV_CoTeaching);
                }
            }

        }
    }
}
