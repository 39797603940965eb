/*
 * Hosts the change-password fragment in the fragment1 container of a portrait, dialog-themed
 * activity that opens with the keyboard visible and resizes around it. The fragment is looked up
 * first and added only when absent, so a recreated activity reuses the restored fragment instead
 * of stacking a second one.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Dralevik.GradeBook.Droid.Util;
using System;

namespace Dralevik.GradeBook.Droid.ChangePassword
{
    [Activity(Label = "ChangePassword", Theme = "@style/DialogTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustResize)]
    public class ChangePasswordActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.changePasswordActivity);
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                ChangePasswordFragment fragment = (ChangePasswordFragment)
                SupportFragmentManager.FindFragmentById(Resource.Id.fragment1);
                if (fragment == null)
                {
                    // Add the fragment to the activity
                    fragment = ChangePasswordFragment.NewInstance();
                    ActivityUtils.AddFragmentToActivity(SupportFragmentManager, fragment, Resource.Id.fragment1);
                }
            }
            catch (Exception e)
            {
                // Setup failures are only logged, which can leave the activity without its
                // fragment.
                UIHelper.LogException(e, this);
            }




        }
        /// <summary>
        /// The toolbar's up arrow acts as Back; returning true reports the navigation as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {

            OnBackPressed();
            return true;
        }

    }





}
