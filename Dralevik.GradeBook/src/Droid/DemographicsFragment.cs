/*
 * Shows one section's student contacts in a scrolling list, loaded through DemographicsPresenter,
 * and lets the user dial, email, open a detail screen or view a student's alert fields. OnCreate
 * builds the presenter and the local data helpers. OnCreateView reads the section ID and
 * description from the hosting activity's intent extras, blocks window touches, starts the load
 * and wires up the adapter and swipe refresh. The presenter answers through ShowDemographics or
 * OnErrorLoadingAllGradeBooks, and each of these hides the progress bar and allows touches again.
 * ShowDemographics passes the new contacts and the cached section photos to the adapter.
 * OnStudentImageClick hands the last full response to the detail activity through a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;

namespace Dralevik.GradeBook.Droid
{
    public class DemographicsFragment : Android.Support.V4.App.Fragment, IDemographicsView, View.IOnTouchListener
    {
        public RecyclerView mRecyclerView;
        public LinearLayoutManager mLayoutManager;
        /// <summary>
        /// Built in OnCreateView with this fragment's presenter, so any callbacks it makes go
        /// through the same presenter.
        /// </summary>
        public StudentImageAdapter mAdapter;
        private DemographicsPresenter presenter;
        private TextView txtSubjectName;

        /// <summary>
        /// Holds the list shown by the adapter; ShowDemographics replaces it with the response's
        /// list or clears it in place.
        /// </summary>
        public List<StudentContacts> studentData = null;
        GradeBookDBBL gradeBookDBBL;
        private List<GradebookDetail> gradebookDetail;
        private Bundle bundle;
        private LocalDataSource localDataSource;

        /// <summary>
        /// Last response that had a non-null contact list; it is serialized when a student is
        /// opened.
        /// </summary>
        private StudentContactDetailsResponse response_demographics_Main;

        /// <summary>
        /// Static, so it outlives this fragment and is overwritten on every student click.
        /// </summary>
        public static string demographicsDetailsData;
        internal int gradebookID;
        private View view;
        private ProgressBar progressBar;
        private SwipeRefreshLayout swipeRefresh;
        public List<AllStudentsPhotoResponse> allStudentsPhotoResponse;
        /// <summary>
        /// Stays 0 when the intent has no extras, and that 0 is what gets sent to the presenter.
        /// </summary>
        private int extra_section_id;
        private string extra_section_desc;

        /// <summary>
        /// Static, so only the most recently shown alert popup can be dismissed through this field.
        /// </summary>
        public static PopupWindow alertCodePopup;

        private RecyclerView codelistView;
        public View popupView;
        IWindowManager windowManager;
        /// <summary>
        /// Any failure here is logged and swallowed, which leaves later fields such as presenter or
        /// gradeBookDBBL null for OnCreateView.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {

                base.OnCreate(savedInstanceState);
                studentData = new List<StudentContacts>();
                gradeBookDBBL = new GradeBookDBBL();
                presenter = new DemographicsPresenter(this);
                localDataSource = LocalDataSource.GetInstance();
                gradebookDetail =gradeBookDBBL.GetGradebook();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        public static DemographicsFragment NewInstance()
        {
            return new DemographicsFragment();
        }

        /// <summary>
        /// On resume function
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// On destroy function
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (presenter != null)
            {
                presenter = null;
            }
        }

        /// <summary>
        /// Create the fragment view
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.demographics_fragment, container, false);
                txtSubjectName = view.FindViewById<TextView>(Resource.Id.txtSubjectName);
                swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresh);
                bundle = Activity.Intent.Extras; // creates a new Bundle and pulls the intent's extras into it
                if (bundle != null) // null check to avoid errors
                {

                    // Both keys are read from the activity's intent, not from fragment arguments.
                    extra_section_id = bundle.GetInt("section_id");
                    extra_section_desc = bundle.GetString("selection_type");
                }
                gradebookID = extra_section_id;
                progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
                progressBar.Visibility = ViewStates.Visible;
                // Touches on the window are blocked while loading and allowed again in
                // ShowDemographics or OnErrorLoadingAllGradeBooks, or at once with no network.
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
                // Only the offline branch unblocks touches here; online, the presenter's reply
                // must do it.
                if (Utils.IsConnected(Activity))
                {
                    presenter.DemographicsInformation(Activity, this.Activity.ApplicationContext, extra_section_id);
                }
                else
                {
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.networkerr));
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                }
                swipeRefresh.Post(() =>
                {
                });
                // Hook up swipe-to-refresh to initiate a refresh
                if (swipeRefresh != null)
                {
                    // A refresh reloads the same section but neither shows the progress bar nor
                    // blocks touches.
                    swipeRefresh.Refresh += delegate (object sender, EventArgs e)
                    {
                        if (Utils.IsConnected(Activity))
                        {
                            presenter.DemographicsInformation(Activity, this.Activity.ApplicationContext, extra_section_id);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.networkerr));
                        }
                        // The refresh spinner is stopped as soon as the presenter call returns,
                        // whatever the outcome.
                        swipeRefresh.Refreshing = false;
                    };
                }
                // The gradebook list is read again here after the read in OnCreate.
                gradebookDetail = gradeBookDBBL.GetGradebook();
                txtSubjectName.Text = extra_section_desc;
                // Photos are kept only for this section.
                allStudentsPhotoResponse = (gradeBookDBBL.GetAllStudentsPhoto(localDataSource.GetStaffId())).Where(x => x.SectionID == extra_section_id).ToList();

                mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                mLayoutManager = new LinearLayoutManager(Activity);
                mRecyclerView.SetLayoutManager(mLayoutManager);
                // OnCreate already sets studentData, so the else branch runs only if something
                // reset it to null.
                if (studentData != null)
                {
                    mAdapter = new StudentImageAdapter(Activity, studentData, presenter, mRecyclerView);
                }
                else
                {
                    studentData = new List<StudentContacts>();
                    mAdapter = new StudentImageAdapter(Activity, studentData, presenter, mRecyclerView);
                }
               
                mRecyclerView.SetAdapter(mAdapter);
                // Touches on the list go to OnTouch, which hides the soft keyboard.
                mRecyclerView.SetOnTouchListener(this);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            // Returned even after a caught exception, in which case it may be null or only partly
            // set up.
            return view;
        }

        /// <summary>
        /// common method for alphabet search
        /// </summary>
        /// <param name="letter"></param>
        public void AlphabetCommonMethod(string letter)
        {
            try
            {
                // With no loaded students, the letter is ignored and the list does not scroll.
                if (studentData != null && studentData.Count > 0)
                {
                    // LastName is lowercased but the letter is not, so only a lowercase letter can
                    // match; with no match FindIndex gives -1.
                    int position = studentData.FindIndex(c => c.LastName.ToLower().StartsWith(letter));

                    mLayoutManager.ScrollToPositionWithOffset(position, 0);
                }
            }
            catch( Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

        }

        /// <summary>
        /// On error while loading list
        /// </summary>
        public void OnErrorLoadingAllGradeBooks()
        {
            // Leaves the current list as it is and only undoes the loading state set in
            // OnCreateView.
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
        }
        /// <summary>
        /// On click of an item in the list
        /// </summary>
        /// <param name="studentId"></param>
        public void OnStudentImageClick(int studentId)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(DemographicsDetail.DemographicsDetailActivity));
                // The whole last response is passed through the static field, not through the
                // intent; only the chosen student's ID travels as an extra.
                demographicsDetailsData = JsonConvert.SerializeObject(response_demographics_Main);
                // Only the ID is sent as an extra; the detail screen gets the data from
                // demographicsDetailsData.
                intent.PutExtra("demoSelectedPosition", studentId);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// OnClick the call
        /// </summary>
        /// <param name="number"></param>
        public void OnClickCall(string number)
        {
            try
            {
                Intent callIntent = new Intent(Intent.ActionDial);
                // ActionDial opens the dialer with the number filled in rather than placing the
                // call.
                callIntent.SetData(Android.Net.Uri.Parse("tel:" + number));
                StartActivity(callIntent);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

        }
        /// <summary>
        /// on click email
        /// </summary>
        /// <param name="emailID"></param>
        public void OnClickEmail(string emailID)
        {
            try
            {
                Intent email = new Intent(Intent.ActionSend);
                // Build the intent
                email.PutExtra(Intent.ExtraEmail, new String[] { emailID });
                // Fill it with Data
                email.SetType("message/rfc822");
                // If no app handles the intent, StartActivity throws and the exception is only
                // logged.
                StartActivity(email);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }


        }

        /// <summary>
        /// Use to display call alert
        /// </summary>
        /// <param name="students"></param>
        /// <param name="position"></param>
        /// <param name="itemHeight"></param>
        public void CallAlert(List<StudentContacts> students, int position, int itemHeight)
        {

            windowManager = this.Activity.GetSystemService(Context.WindowService).JavaCast<IWindowManager>(); ;
            LayoutInflater layoutInflater
                   = (LayoutInflater)this.Activity.GetSystemService(Context.LayoutInflaterService);
            popupView = layoutInflater.Inflate(Resource.Layout.alert_popup, null);

            TextView txt_title = (TextView)popupView.FindViewById(Resource.Id.txt_title);
            TextView txt_close = (TextView)popupView.FindViewById(Resource.Id.txt_close);
            codelistView = (RecyclerView)popupView.FindViewById(Resource.Id.rv_codelist);

            RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);
            codelistView.SetLayoutManager(mLayoutManager);


            DisplayMetrics displayMetrics = (this.Activity.Resources.DisplayMetrics);
            RelativeLayout relativeLayout1 = (RelativeLayout)popupView.FindViewById(Resource.Id.relativeLayout1);
            // A row is 3.5/4 of the list item height, for example itemHeight 160 gives 140.
            var rowHeight = Convert.ToInt32((itemHeight*3.5)/4);
            // Two extra rows are allowed besides the alert fields; with 3 fields and rowHeight 140
            // the total is 700.
            var itemHeightTotal = rowHeight* (2+(students[position].AlertFieldDetails.Count));
            // Cap at three quarters of the screen height, for example 1440 on a 1920-pixel screen.
            var screenHeight = displayMetrics.HeightPixels *3/4;
            // The content box is 5/6 of the screen wide and uses the capped height when the rows
            // would be taller, for example 900 by 700 on a 1080 by 1920 screen.
            if (itemHeightTotal > screenHeight)
            {
                RelativeLayout.LayoutParams params1 = new RelativeLayout.LayoutParams(
                                              displayMetrics.WidthPixels *5/6, screenHeight);
                params1.AddRule(LayoutRules.CenterHorizontal);
                params1.AddRule(LayoutRules.CenterVertical);
                relativeLayout1.LayoutParameters = params1;
            }
            else
            {
                RelativeLayout.LayoutParams params1 = new RelativeLayout.LayoutParams(
                                             displayMetrics.WidthPixels*5/6, itemHeightTotal);
                params1.AddRule(LayoutRules.CenterHorizontal);
                params1.AddRule(LayoutRules.CenterVertical);
                relativeLayout1.LayoutParameters = params1;

            }
            // The popup window covers the whole display and is focusable; the sized box inside it
            // is centered.
            alertCodePopup = new PopupWindow(popupView, displayMetrics.WidthPixels, displayMetrics.HeightPixels, true);
            // Shows only the chosen student's AlertFieldDetails; position must be a valid index
            // into students.
            PopupStudentDetailsAdapter mAdapter = new PopupStudentDetailsAdapter(base.Activity, students[position].AlertFieldDetails, presenter);
            codelistView.SetAdapter(mAdapter);
            alertCodePopup.ShowAtLocation(popupView, GravityFlags.Center, 0, 0);

            // The close label is the only dismiss path set up here.
            txt_close.Click += delegate (object s, EventArgs args)
            {
                alertCodePopup.Dismiss();
            };
        }

        /// <summary>
        /// display the student demographics
        /// </summary>
        /// <param name="response_demographics"></param>
        public void ShowDemographics(StudentContactDetailsResponse response_demographics)
        {
            try
            {
                if (response_demographics != null)
                {
                    if (response_demographics.StudentContacts != null)
                    {
                        // Only a response with a non-null contact list is kept for later detail
                        // views.
                        response_demographics_Main = response_demographics;
                        studentData = response_demographics.StudentContacts;

                        mAdapter.UpdateList(studentData, allStudentsPhotoResponse);
                        mAdapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        // studentData may be the previous response's own list object, so clearing
                        // it also empties that response's StudentContacts.
                        studentData.Clear();
                        mAdapter.UpdateList(studentData, allStudentsPhotoResponse);
                        mAdapter.NotifyDataSetChanged();
                    }

                }
                else
                {
                    studentData.Clear();
                    mAdapter.UpdateList(studentData, allStudentsPhotoResponse);
                    mAdapter.NotifyDataSetChanged();

                }
                // Reached on every branch without an exception, ending the loading state started
                // in OnCreateView.
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

        }
        public bool OnTouch(View v, MotionEvent e)
        {
            try
            {

                InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            // The touch is passed on to the view's own handler, so scrolling still works after the
            // keyboard is hidden.
            return v.OnTouchEvent(e);
        }
    }
}
