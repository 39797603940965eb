/*
 * Runs the student list screen. OnCreate sets up the toolbar and the local data source, then
 * LoadFragment attaches the list fragment. As the user types, the search box built in
 * OnCreateOptionsMenu filters that fragment's studentData into its adapter. searchCount and
 * searchedCount are shared between the search handler and OnPause: searchCount stays 1 until a
 * non-empty query runs, and searchedCount holds the size of the last filtered result. Back opens
 * the gradebook screen, while the toolbar's up arrow uses the default back handling.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid.GradeBook;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Demographics;
using System.Linq;
using Android.Content;
using System.Text.RegularExpressions;

namespace Dralevik.GradeBook.Droid.Demographics
{
    [Activity(Label = "Students", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class DemographicsActivity : AppCompatActivity
    {
        DemographicsFragment demographicsFragment;
        LocalDataSource localDataSource;
        Android.Support.V7.Widget.SearchView searchViewDemographics;
        Android.Support.V7.Widget.Toolbar toolbar;
        /// <summary>
        /// Starts at 1 and grows by one per non-empty query. A value of 1 means no filtering has
        /// happened since the last reset, so there is no full list to restore.
        /// </summary>
        public int searchCount;
        private int extra_section_id;
        /// <summary>
        /// Holds the match count of the latest non-empty query and is set to 0 when the query is
        /// cleared; OnPause reads it.
        /// </summary>
        int searchedCount;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.demographics_activity);
                searchCount = 1;
                toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarDemographics);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // If GetInstance throws, the shared local data source is created from the
                // application context instead, and the failure is logged.
                try
                {
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception ex)
                {
                    localDataSource = LocalDataSource.InitializeInstance(ApplicationContext);
                    UIHelper.LogException(ex, this);
                }
                LoadFragment();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        private void LoadFragment()
        {
            try
            {
                // Extras is null when the launching intent carried none, so the section id is read
                // only when extras exist; GetInt gives 0 if the key is absent.
                Bundle extras = Intent.Extras;
                if (extras != null)
                {
                    extra_section_id = extras.GetInt("section_id");
                }


                // After recreation the fragment manager may already hold the fragment in the
                // content frame. Reusing it avoids adding a second copy, so a new one is created
                // only when none is found.
                demographicsFragment = (DemographicsFragment)SupportFragmentManager.FindFragmentById(Resource.Id.demographicsContentFrame);
                if (demographicsFragment == null)
                {
                    demographicsFragment = DemographicsFragment.NewInstance();
                    Util.ActivityUtils.AddFragmentToActivity(SupportFragmentManager, demographicsFragment,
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
                MenuInflater.Inflate(Resource.Menu.search_menu, menu);

                IMenuItem searchItem = menu.FindItem(Resource.Id.demographic_search);
                Android.Views.View searchView = MenuItemCompat.GetActionView(searchItem);
                // The action view comes back as a Java object, so JavaCast is needed to use it as
                // the support SearchView.
                searchViewDemographics = searchView.JavaCast<Android.Support.V7.Widget.SearchView>();
                searchViewDemographics.HorizontalScrollBarEnabled = true;
                searchViewDemographics.QueryTextChange += (s, e) =>
                {
                    try
                    {
                        // A blank query restores the fragment's full studentData only when at
                        // least one filter has run (searchCount above 1); clearing before any
                        // search leaves the adapter untouched.
                        if (string.IsNullOrWhiteSpace(e.NewText))
                        {
                            if (searchCount != 1)
                            {
                                demographicsFragment.mAdapter.SetLatestNames(demographicsFragment.studentData);
                                demographicsFragment.mAdapter.NotifyDataSetChanged();
                            }
                            searchedCount = 0;
                        }

                        else
                        {
                            // Counted even when studentData is null, so a later blank query still
                            // triggers a restore.
                            searchCount++;
                            if (demographicsFragment.studentData != null)
                            {
                                // The query is lower-cased and stripped of anything but ASCII
                                // letters and digits, then matched as a substring of "LastFirst".
                                // For example, "Smith, Jo" becomes "smithjo", which matches
                                // "smithjohn".
                                var res = demographicsFragment.studentData.Where(x => (x.LastName + x.FirstName).ToLower().Contains(
                    Regex.Replace(e.NewText.Trim().ToLower(), "[^A-Za-z0-9]", ""))).ToList();
                                demographicsFragment.mAdapter.SetLatestNames(res);
                                demographicsFragment.mAdapter.NotifyDataSetChanged();
                                // For example, three matching students make searchedCount 3, so
                                // OnPause keeps the filtered list instead of resetting it.
                                searchedCount = res.Count();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, this);
                    }
                };
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
            // Returning true makes the inflated menu, with its search item, visible.
            return true;
        }

        /// <summary>
        /// Starts the gradebook screen in place of the default back handling; base.OnBackPressed is
        /// not called here.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                Intent intent = new Intent(this, typeof(GradeBook.GradeBookActivity));
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }
        public override bool OnSupportNavigateUp()
        {
            // Calls the base back handling directly, so the up arrow bypasses the override above
            // and does not start the gradebook screen.
            base.OnBackPressed();
            return true;
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                if (searchViewDemographics != null)
                {
                    // An open search box with zero results resets the counter, restoring the full
                    // list, and the toolbar is set again.
                    if (!searchViewDemographics.Iconified && searchedCount == 0)
                    {
                        searchCount = 1;
                        demographicsFragment.mAdapter.SetLatestNames(demographicsFragment.studentData);
                        demographicsFragment.mAdapter.NotifyDataSetChanged();
                        SetSupportActionBar(toolbar);
                    }
                }
                else
                {
                    // When the menu was never created there is no search box to check, so only the
                    // toolbar is set again.
                    SetSupportActionBar(toolbar);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }
    }
}
