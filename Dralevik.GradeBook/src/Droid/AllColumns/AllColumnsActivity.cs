/*
 * Hosts a portrait, dialog-style screen that lists gradebook columns in an AllColumnsFragment and
 * filters them from a toolbar search box. LoadFragment copies the launching intent's extras into
 * fields and finds or adds the fragment in contentFramegChild. It runs from OnCreate and again
 * from OnNewIntent. The search handlers read the fragment's gbHeaders and columnStatistics, push
 * the filtered list into its adapter, and switch the fragment between its list and its no-result
 * view. searchCount is shared by the text-change handler and OnPause to decide when clearing the
 * box brings back the full list. Each lifecycle and event method catches exceptions and logs them
 * through UIHelper rather than letting them escape.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevik.GradeBook.Droid.AllColumns
{
    [Activity(Label = "Columns", Theme = "@style/DialogTheme",ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AllColumnsActivity : AppCompatActivity
    {
        DrawerLayout drawerLayout;
        /// <summary>
        /// Values read from the launching intent by LoadFragment; extra_mp_name is also overwritten
        /// by a successful activity result.
        /// </summary>
        string extra_gb_name_str, extra_mp_name, extra_mp_id, extra_column_weight;

        bool FLAG_NEW_INTENT;

        int extra_section_id;
        AllColumnsFragment allColumnsFragment;
        public SearchView searchViewAllColumns;
        /// <summary>
        /// Starts at 1 and goes up by one for each non-blank query change. A blank query restores
        /// the full list only when it is not 1, so clearing a box that never filtered anything does
        /// nothing.
        /// </summary>
        int searchCount;
        Toolbar toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_all_columns);

                searchCount = 1;
                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                drawerLayout.SetStatusBarBackground(Resource.Color.colorDue);

                if (!FLAG_NEW_INTENT)
                {
                    LoadFragment();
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
                MenuInflater.Inflate(Resource.Menu.allgradelist, menu);
                var menuItem = menu.FindItem(Resource.Id.searchBox);
                var actionView = MenuItemCompat.GetActionView(menuItem);

                // GetActionView returns a Java-side view, so JavaCast is used to get a typed
                // SearchView reference instead of a plain C# cast.
                searchViewAllColumns = actionView.JavaCast<SearchView>();
                searchViewAllColumns.HorizontalScrollBarEnabled = true;

                searchViewAllColumns.QueryTextChange += SearchViewAllColumns_QueryTextChange;
                searchViewAllColumns.QueryTextSubmit += SearchViewAllColumns_QueryTextSubmit;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
            // Returns true even when inflation threw, so the menu is still displayed.
            return true;
        }

        private void SearchViewAllColumns_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            try
            {
                // Submitting filters by the typed query as QueryTextChange does.
                List<Gbheaders> filteredGBHeaders = ColumnsMatching(e.Query);
                // Unlike the text-change handler, this leaves searchCount alone and also hides the
                // soft keyboard.
                allColumnsFragment.mAdapter.updateList(filteredGBHeaders, allColumnsFragment.columnStatistics);
                allColumnsFragment.DisableSoftKeyboard();
                allColumnsFragment.mAdapter.NotifyDataSetChanged();

                // ShowRecyclerview gets the match count: if 2 of 10 columns match, it is called
                // with 2. Zero matches show the no-result view instead.
                if (filteredGBHeaders.Count() > 0)
                {
                    allColumnsFragment.ShowRecyclerview(filteredGBHeaders.Count());
                }
                else
                {
                    allColumnsFragment.ShowNoResult();
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, this);
            }
        }

        /// <summary>
        /// The query and the ShortName are both lowercased and stripped of everything except
        /// ASCII letters and digits, then the query is matched as a substring. For example "HW-1 "
        /// becomes "hw1", which matches "hw1 quiz" and "HW 1".
        /// </summary>
        private List<Gbheaders> ColumnsMatching(string query)
        {
            // A query made only of symbols or spaces, such as "--", strips to the empty string.
            // Every string contains the empty string, so all columns then match.
            string stripped = System.Text.RegularExpressions.Regex.Replace(query.Trim().ToLower(), @"[^A-Za-z0-9]", "");
            // A header whose ShortName is null throws here; the calling handler catches and logs
            // it, and the displayed list stays as it was.
            return allColumnsFragment.gbHeaders.Where(x => System.Text.RegularExpressions.Regex.Replace(x.ShortName.ToLower(), @"[^A-Za-z0-9]", "").Contains(stripped)).ToList();
        }

        private void SearchViewAllColumns_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                // Blank text means the box was cleared. The full gbHeaders list is put back only
                // if a filter has run since searchCount was last set to 1.
                if (String.IsNullOrWhiteSpace(e.NewText))
                {
                    if (searchCount != 1)
                    {
                        allColumnsFragment.mAdapter.updateList(allColumnsFragment.gbHeaders, allColumnsFragment.columnStatistics);
                        allColumnsFragment.mAdapter.NotifyDataSetChanged();

                        if (allColumnsFragment.gbHeaders.Count() > 0)
                        {
                            allColumnsFragment.ShowRecyclerview(allColumnsFragment.gbHeaders.Count());
                        }
                        else
                        {
                            allColumnsFragment.ShowNoResult();
                        }
                    }

                }
                else
                {
                    // Typing "h" and then "hw" raises searchCount from 1 to 2 and then 3, so
                    // clearing the box afterwards restores the full list.
                    searchCount++;
                    List<Gbheaders> filteredGBHeaders = ColumnsMatching(e.NewText);
                    allColumnsFragment.mAdapter.updateList(filteredGBHeaders, allColumnsFragment.columnStatistics);
                    allColumnsFragment.mAdapter.NotifyDataSetChanged();

                    if (filteredGBHeaders.Count() > 0)
                    {
                        allColumnsFragment.ShowRecyclerview(filteredGBHeaders.Count());
                    }
                    else
                    {
                        allColumnsFragment.ShowNoResult();
                    }
                }


            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, this);
            }
        }


        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                base.OnNewIntent(intent);
                // Replacing Intent first makes LoadFragment read the new extras; without it, the
                // extras of the original launch would be read again.
                Intent = intent;
                LoadFragment();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                if (resultCode == Result.Ok)
                {
                    // Only an Ok result updates the stored marking-period name, but the result is
                    // forwarded to the fragment whatever its code.
                    extra_mp_name = data.GetStringExtra("MPname");
                }

                Android.Support.V4.App.Fragment f = SupportFragmentManager.FindFragmentById(Resource.Id.contentFramegChild);
                // The hosted fragment receives resultCode as a raw int. If contentFramegChild
                // holds no fragment, the null reference is caught and logged.
                f.OnActivityResult(requestCode, (int)resultCode, data);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        void LoadFragment()
        {
            try
            {
                Bundle bundle = Intent.Extras;

                // With no extras the fields keep their earlier values, and a missing section_id
                // key reads as 0 from GetInt.
                if (bundle != null)
                {
                    extra_gb_name_str = bundle.GetString("gradebook_title");
                    extra_mp_name = bundle.GetString("MPname");
                    extra_mp_id = bundle.GetString("MPid");
                    extra_section_id = bundle.GetInt("section_id");
                    extra_column_weight = bundle.GetString("column_weight");

                }

                // A fragment already in contentFramegChild, as after recreation or OnNewIntent, is
                // reused so that no second copy is added. The reused fragment is not replaced when
                // new extras arrive.
                allColumnsFragment = (AllColumnsFragment)SupportFragmentManager.FindFragmentById(Resource.Id.contentFramegChild);
                if (allColumnsFragment == null)
                {
                    allColumnsFragment = AllColumnsFragment.NewInstance();
                    ActivityUtils.AddFragmentToActivity(SupportFragmentManager, allColumnsFragment, Resource.Id.contentFramegChild);
                }

            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        public override bool OnSupportNavigateUp()
        {
            // Treats the toolbar Up arrow as a Back press rather than navigating to a parent
            // activity.
            base.OnBackPressed();
            return true;
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                if (searchViewAllColumns != null)
                {
                    // If the search box is open when the screen pauses, searchCount goes back to
                    // 1. Clearing the box after returning then leaves the current list in place
                    // until a non-blank query is typed.
                    if (!searchViewAllColumns.Iconified)
                    {
                        searchCount = 1;
                    }
                }
                SetSupportActionBar(toolbar);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }
    }
}
