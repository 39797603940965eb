/*
 * Shows one student's details in a dialog-styled screen and lets the user jump to another student
 * through a search box. The student list comes from DemographicsFragment's static JSON string,
 * which OnCreate copies into responseData. On each query change, LoadHistory deserializes that
 * string into extra_response and builds the suggestion cursor. OnSuggestionClick then looks the
 * chosen student up in the same extra_response, so it relies on a query change having run first. A
 * broadcast receiver, registered between OnResume and OnPause, shows or hides the snackbar layout.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Droid.GradeBook;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Attendance;
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.Utility.Business;
using System.Linq;
using Database = Android.Database;

namespace Dralevik.GradeBook.Droid.DemographicsDetail
{
    [Activity(Label = "Demographics", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/DialogTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class DemographicsDetailActivity : AppCompatActivity, Android.Support.V7.Widget.SearchView.IOnSuggestionListener
    {
        DemographicsViewPagerFragment demographicsDetailViewPager;
        DemographicsDetailFragment detailFragment;
        int selectedStudentId;
        string responseData;
        public int searchCount;
        Android.Support.V7.Widget.SearchView searchViewDemographicsDetails;
        Android.Support.V4.Widget.SimpleCursorAdapter adapter;
        Java.Lang.Object[] values;
        StudentContacts studentContact;
        StudentContactDetailsResponse extra_response;
        /// <summary>
        /// snackBarLayout is static so the nested receiver class, which holds no reference to this
        /// activity, can reach it.
        /// </summary>
        private static FrameLayout frameLayout;
        MySampleBroadcastReceiver receiver;
        public static RelativeLayout snackBarLayout;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.demographics_detail_activity);
                snackBarLayout = FindViewById<RelativeLayout>(Resource.Id.snackBarLayout);
                receiver = new MySampleBroadcastReceiver();
                frameLayout = FindViewById<FrameLayout>(Resource.Id.demographicsContentFrame);
                searchCount = 1;
                // The value is passed unchanged to the detail fragment when one is first created.
                selectedStudentId = Intent.Extras.GetInt("demoSelectedPosition");
                responseData = DemographicsFragment.demographicsDetailsData;
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarDemographics);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);


                // A fragment restored into the content frame is reused; a new one for
                // selectedStudentId is added only when none exists.
                detailFragment = (DemographicsDetailFragment)SupportFragmentManager.FindFragmentById(Resource.Id.demographicsContentFrame);
                if (detailFragment == null)
                {
                    detailFragment = DemographicsDetailFragment.NewInstance(selectedStudentId);

                    Util.ActivityUtils.AddFragmentToActivity(SupportFragmentManager, detailFragment,
                            Resource.Id.demographicsContentFrame);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                MenuInflater.Inflate(Resource.Menu.search_menu_details, menu);

                IMenuItem searchItem = menu.FindItem(Resource.Id.demographic_details_search);
                Android.Views.View searchView = MenuItemCompat.GetActionView(searchItem);
                searchViewDemographicsDetails = searchView.JavaCast<Android.Support.V7.Widget.SearchView>();
                searchViewDemographicsDetails.HorizontalScrollBarEnabled = true;
                SearchManager manager = (SearchManager)this.GetSystemService(Context.SearchService);
                // Links the search box to this activity's searchable configuration, taken from the
                // system search service.
                searchViewDemographicsDetails.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
                AutoCompleteTextView autoComplete = (AutoCompleteTextView)searchViewDemographicsDetails.FindViewById(Resource.Id.search_src_text);
                autoComplete.SetDropDownBackgroundResource(Resource.Color.lightwhiteRed);
                // With a threshold of 1, the suggestion drop-down opens after a single typed
                // character.
                autoComplete.Threshold = 1;
                searchViewDemographicsDetails.QueryTextChange += (s, e) => { LoadHistory(e, searchViewDemographicsDetails); };
                searchViewDemographicsDetails.SetOnSuggestionListener(this);
                

            }

            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
            return true;


        }

        private void LoadHistory(Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e, Android.Support.V7.Widget.SearchView searchView)
        {

            try
            {

                // A cursor adapter needs a column named "_id"; "text" holds the name shown in each
                // suggestion row.
                string[] SearchResultColumns = new string[] {
            "_id",
            "text"
                };
                // Deserialized again on every query change from the string captured in OnCreate;
                // OnSuggestionClick reads the result later.
                extra_response = Newtonsoft.Json.JsonConvert.DeserializeObject<StudentContactDetailsResponse>(responseData);

                Database.MatrixCursor cursor = new Database.MatrixCursor(SearchResultColumns);
                foreach (StudentContacts stu in extra_response.StudentContacts)
                {
                    var studentId = stu.StudentID.ToString();
                    // The display name is "Last First"; for example, LastName "Smith" and
                    // FirstName "John" give "Smith John".
                    var name = stu.LastName+ " " + stu.FirstName;

                    values = new Java.Lang.Object[] { studentId, name };
                    // Matching is a case-insensitive substring test on the raw query, so "th j"
                    // matches "Smith John". A blank query lists every student.
                    if (!string.IsNullOrWhiteSpace(e.NewText))
                    {
                        if (name.ToLower().Contains(e.NewText.ToLower()))
                        {

                            cursor.AddRow(values);
                        }

                    }
                    else
                    {
                        cursor.AddRow(values);
                    }

                }

                // A new adapter replaces the old one on each change. It maps the "text" column
                // into the single text view of the platform's simple list row.
                adapter = new Android.Support.V4.Widget.SimpleCursorAdapter(this, Android.Resource.Layout.SimpleListItem1, cursor, new string[] { "text" }, new int[] { Android.Resource.Id.Text1 });
                searchView.SuggestionsAdapter = adapter;
                adapter.NotifyDataSetChanged();

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        /// <summary>
        /// position indexes the adapter's cursor, whose rows were filled by LoadHistory.
        /// </summary>
        public bool OnSuggestionClick(int position)
        {

            try
            {
                var item = adapter.GetItem(position);
                Database.ICursor cursor = adapter.Cursor;
                if (cursor.MoveToPosition(position))
                {
                    // The "_id" value is the student id as a string. TryParse leaves 0 if it is
                    // not a number, and FirstOrDefault then gives null when no contact has that
                    // id.
                    string id = cursor.GetString(cursor.GetColumnIndex("_id"));
                    if (detailFragment != null)
                    {
                        int studentId = 0;
                        int.TryParse(id, out studentId);
                        studentContact = extra_response.StudentContacts.FirstOrDefault(x => x.StudentID == studentId);
                        // The fragment moves both its detail views and its view pager to the
                        // chosen contact.
                        detailFragment.LoadDetails(studentContact);
                        detailFragment.ResetViewPager(studentContact);
                    }
                }
                // Passing false sets the text without submitting it; focus is then removed from
                // the search box.
                searchViewDemographicsDetails.SetQuery("", false);
                searchViewDemographicsDetails.ClearFocus();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
            // Returning true marks the click as handled, so the search view does not run its own
            // suggestion action.
            return true;
        }

        public bool OnSuggestionSelect(int position)
        {
            // Returning false leaves selection to the default handling.
            return false;
        }

        public override bool OnSupportNavigateUp()
        {
            base.OnBackPressed();
            return true;
        }

        [BroadcastReceiver(Enabled = true)]
        [IntentFilter(new[] { "UpdateSnackBar" })]
        public class MySampleBroadcastReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    // The boolean "key" extra defaults to false, so an intent without it hides the
                    // layout. Any exception in this method is ignored.
                    var msg = intent.GetBooleanExtra("key", false);


                    if (msg == true)
                    {
                        snackBarLayout.Visibility = ViewStates.Visible;
                    }
                    else
                        snackBarLayout.Visibility = ViewStates.Gone;
                }
                catch (Exception)
                {
                }
            }
        }
        protected override void OnResume()
        {

            base.OnResume();
            // Registered on every resume and unregistered on every pause, so broadcasts update the
            // layout only while the screen is in front. The two calls must stay paired, because
            // unregistering a receiver that is not registered throws.
            RegisterReceiver(receiver, new IntentFilter("UpdateSnackBar"));
        }
        protected override void OnPause()
        {
            base.OnPause();
            UnregisterReceiver(receiver);

        }
    }
}
