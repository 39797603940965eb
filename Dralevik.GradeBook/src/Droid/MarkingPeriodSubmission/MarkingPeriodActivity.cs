/*
 * Hosts the marking-period screen as a portrait, dialog-themed activity whose toolbar shows an up
 * arrow, and places a MarkingPeriodFragment into the contentFrame container.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Dralevik.GradeBook.Droid.Util;
using Android.Views;

namespace Dralevik.GradeBook.Droid.MarkingPeriodSubmission
{
    [Activity(Label = "MarkingPeriod", Theme = "@style/DialogTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    internal class MarkingPeriodActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                try
                {
                    base.OnCreate(savedInstanceState);
                    SetContentView(Resource.Layout.marking_period_act);
                    var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                }
                catch(System.Exception ex)
                {
                    UIHelper.LogException(ex, this);
                }

                // After a configuration change the fragment manager restores the fragment already
                // in contentFrame, so a new one is created and added only when none is found. The
                // inner catch lets this step still run if the layout or toolbar setup throws.
                var markingPeriodFragment =
                   (MarkingPeriodFragment)SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame);
                if (markingPeriodFragment == null)
                {
                    markingPeriodFragment = MarkingPeriodFragment.NewInstance();

                    ActivityUtils.AddFragmentToActivity(
                        SupportFragmentManager, markingPeriodFragment, Resource.Id.contentFrame);
                }
            }
            catch(System.Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }



        /// <summary>
        /// The toolbar's up arrow acts like the back button and is reported as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }

    }
}
