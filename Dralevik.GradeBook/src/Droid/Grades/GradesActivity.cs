/*
 * Hosts the grades fragment in a portrait, dialog-themed activity with a toolbar whose up arrow
 * behaves like the back button. Both OnCreate and OnNewIntent call LoadFragment. LoadFragment
 * copies the gradebook, marking-period, section and column-weight extras into fields. It then
 * reuses the fragment already in the content frame, or adds a new one. Each step catches its own
 * exceptions and logs them through UIHelper instead of letting them escape.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Dralevik.GradeBook.Droid.Util;
using System;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Dralevik.GradeBook.Droid.Grades
{
    [Activity(Label = "Grades", Theme = "@style/DialogTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GradesActivity : AppCompatActivity
    {
        /// <summary>
        /// Held so the status bar background can be set on the drawer, which draws behind the
        /// status bar.
        /// </summary>
        DrawerLayout drawerLayout;
        string extra_gb_name_str, extra_mp_name, extra_mp_id, extra_column_weight;
        bool FLAG_NEW_INTENT;
        int extra_section_id;
        public GradesFragment gradesFragment;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.grades_layout);
                Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbarGrade);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                drawerLayout.SetStatusBarBackground(Resource.Color.colorPrimaryDark);
                // When FLAG_NEW_INTENT is set, the first load is skipped and loading waits for
                // OnNewIntent.
                if (!FLAG_NEW_INTENT)
                    LoadFragment();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                base.OnNewIntent(intent);
                // Replacing Intent lets LoadFragment read the newest extras; otherwise Intent
                // would still return the one that first started the activity.
                Intent = intent;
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
                Bundle b = Intent.Extras;
                // With no extras, the fields keep their earlier values, or their defaults on first
                // load.
                if (b != null)
                {
                    extra_gb_name_str = b.GetString("gradebook_title");
                    extra_mp_name = b.GetString("MPname");
                    extra_mp_id = b.GetString("MPid");
                    // GetInt returns 0 when the key is absent.
                    extra_section_id = b.GetInt("section_id");
                    extra_column_weight = b.GetString("column_weight");
                }
                // A fragment already in the frame, after a restore or a repeated call from
                // OnNewIntent, is reused so a second copy is not stacked on it.
                gradesFragment = (GradesFragment)SupportFragmentManager.FindFragmentById(Resource.Id.contentFrameGrades);
                if (gradesFragment == null)
                {
                    gradesFragment = GradesFragment.NewInstance();
                    ActivityUtils.AddFragmentToActivity(SupportFragmentManager, gradesFragment, Resource.Id.contentFrameGrades);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        public override bool OnSupportNavigateUp()
        {
            // Returning true marks the up press as handled after routing it to the normal back
            // behaviour.
            OnBackPressed();
            return true;
        }
    }
}
