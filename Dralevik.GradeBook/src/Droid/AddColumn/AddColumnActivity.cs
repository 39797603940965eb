/*
 * Shows the add-column screen as a dialog-themed, portrait-only, single-top activity with an up
 * arrow in its toolbar. OnCreate inflates the layout, sets the toolbar as the action bar and puts
 * an AddColumnFragment into the content container. Any exception during setup is logged rather
 * than thrown. Pressing up is handled as a back press.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.View;

using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Common;

using Dralevik.GradeBook.Core;
using Dralevik.GradeBook.Utility.Factory;
using Dralevik.GradeBook.Entity.Common;

namespace Dralevik.GradeBook.Droid.AddColumn
{
    [Activity(Theme = "@style/DialogTheme", WindowSoftInputMode = SoftInput.AdjustResize, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddColumnActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.addcolumn_fragment);
                var toolBar = FindViewById<Toolbar>(Resource.Id.toolbar);
                // SetSupportActionBar must run first, or SupportActionBar below would have nothing
                // to configure.
                SetSupportActionBar(toolBar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                // When the activity is recreated, the fragment manager restores the earlier
                // fragment, so adding one only when none is found avoids stacking a second copy.
                AddColumnFragment fragment = (AddColumnFragment)SupportFragmentManager.FindFragmentById(Resource.Id.content);
                if (fragment == null)
                {
                    fragment = AddColumnFragment.NewInstance();
                    ActivityUtils.AddFragmentToActivity(
                            SupportFragmentManager, fragment, Resource.Id.content);

                }
            }
            catch(System.Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        public override bool OnSupportNavigateUp()
        {
            // Returning true marks the up press as handled, so the screen closes just as it does
            // on back.
            base.OnBackPressed();
            return true;
        }
    }

}
