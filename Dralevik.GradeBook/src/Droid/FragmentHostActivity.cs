using System;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Dralevik.GradeBook.Droid.Util;

namespace Dralevik.GradeBook.Droid
{
    /// <summary>
    /// A screen that shows one fragment under its toolbar, whose up arrow behaves like Back.
    /// </summary>
    public abstract class FragmentHostActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.marking_period_act);
                SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                // A fragment restored after recreation is kept instead of adding a second one.
                if (SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame) == null)
                {
                    ShowContent();
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        /// <summary>
        /// Fills the empty content frame, through ShowFragment, from the intent's extras.
        /// </summary>
        protected abstract void ShowContent();

        /// <summary>
        /// Puts the fragment in the content frame in place of the one there.
        /// </summary>
        protected void ShowFragment(Android.Support.V4.App.Fragment fragment)
        {
            ActivityUtils.ReplaceFragmentInActivity(SupportFragmentManager, fragment, Resource.Id.contentFrame);
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
