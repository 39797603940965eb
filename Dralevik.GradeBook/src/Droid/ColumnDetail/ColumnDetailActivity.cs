/*
 * Hosts one ColumnDetailFragment in a toolbar screen and rebuilds it from the launching intent's
 * extras. OnCreate and OnNewIntent both lead to LoadFragment, which copies the gradebook title,
 * assignment and section ids and activity name into fields and passes them to a new fragment as
 * arguments. Back handling reads static views on ColumnDetailFragment, so those views must exist
 * before back is pressed. Most entry points catch exceptions and pass them to
 * UIHelper.LogException instead of letting them propagate.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Support.V7.App;
using Dralevik.GradeBook.Droid.Util;
using System;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    /// <summary>
    /// Uses a dialog theme, stays in portrait and keeps the soft keyboard hidden whenever the
    /// window gets focus.
    /// </summary>
    [Activity(Label = "", Theme = "@style/DialogTheme", WindowSoftInputMode = SoftInput.StateAlwaysHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ColumnDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// These hold the last values read from the extras. An intent without extras leaves the
        /// previous values in place; before any read, the ids are 0 and the strings are null.
        /// </summary>
        private int extra_assignment_id, extra_section_id;
        private string extra_gradebook_name, extra_from_activity;
        private bool FLAG_NEW_INTENT = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                this.SetContentView(Resource.Layout.column_detail_main_layout);
                //Toolbar will now take on default Action Bar characteristics
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.column_detail_toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                if (!FLAG_NEW_INTENT)
                {
                    LoadFragment();
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                base.OnNewIntent(intent);
                // Intent must be replaced because LoadFragment reads Intent.Extras. Without this
                // step the fragment would be rebuilt from the extras that first started the
                // activity.
                Intent = intent;
                LoadFragment();
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        void LoadFragment()
        {
            try
            {
                // Bundle.GetInt returns 0 for a missing key, so an absent id becomes 0 rather than
                // throwing.
                var extras = Intent.Extras;
                if (extras != null)
                {
                    extra_gradebook_name = extras.GetString("gradebook_title");
                    extra_assignment_id = extras.GetInt("assignment_id");
                    extra_section_id = extras.GetInt("section_id");
                    extra_from_activity = extras.GetString("activity_name");
                }

                // Both branches build the same arguments. The lookup only decides between adding
                // the first fragment and replacing an existing one, so each call installs a new
                // fragment.
                ColumnDetailFragment colFragment = (ColumnDetailFragment)SupportFragmentManager.FindFragmentById(Resource.Id.column_detail_contentFrame);
                Bundle bundle = new Bundle();

                if (colFragment == null)
                {
                    colFragment = ColumnDetailFragment.NewInstance();

                    bundle.PutString("gradebook_title", extra_gradebook_name);
                    bundle.PutInt("assignment_id", extra_assignment_id);
                    bundle.PutInt("section_id", extra_section_id);
                    bundle.PutString("activity_name", extra_from_activity);

                    colFragment.Arguments = bundle;
                    ActivityUtils.AddFragmentToActivity(SupportFragmentManager, colFragment, Resource.Id.column_detail_contentFrame);
                }
                else
                {
                    // Create the fragment
                    colFragment = ColumnDetailFragment.NewInstance();

                    bundle.PutString("gradebook_title", extra_gradebook_name);
                    bundle.PutInt("assignment_id", extra_assignment_id);
                    bundle.PutInt("section_id", extra_section_id);
                    bundle.PutString("activity_name", extra_from_activity);

                    colFragment.Arguments = bundle;
                    ActivityUtils.ReplaceFragmentInActivity(SupportFragmentManager, colFragment, Resource.Id.column_detail_contentFrame);
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                switch (item.ItemId)
                {
                    // This calls the base implementation directly, so the toolbar home button
                    // skips the error, warning and keyboard checks in this class's OnBackPressed.
                    case Android.Resource.Id.Home:
                        // Handles clicking the “back” button on an activity’s toolbar.
                        base.OnBackPressed();

                        return true;
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
                // Reports the item as handled even when handling threw.
                return true;
            }
        }

        public override bool OnSupportNavigateUp()
        {
            // Like the home menu item, this calls base directly and bypasses the override below.
            base.OnBackPressed();
            return true;
        }

        public override void OnBackPressed()
        {
            try
            {
                // Back does nothing while the error or warning layout is visible. Otherwise a
                // visible keyboard view is hidden first, and only the next press pops the back
                // stack, or goes to the base handler when one entry or fewer remain.
                if (ColumnDetailFragment.errorLayout.Visibility == ViewStates.Gone && ColumnDetailFragment.warningLayout.Visibility == ViewStates.Gone)
                {
                    if (ColumnDetailFragment.keyboard.Visibility == ViewStates.Gone)
                    {
                        if (SupportFragmentManager.BackStackEntryCount <= 1)
                            base.OnBackPressed();
                        else
                            SupportFragmentManager.PopBackStack();
                    }
                    else
                    {
                        ColumnDetailFragment.keyboard.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }
    }
}
