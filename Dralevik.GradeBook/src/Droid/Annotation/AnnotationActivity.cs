/*
 * Shows the annotation screen for the score selected in ColumnDetailFragment as a dialog-style,
 * portrait activity with a LIST tab and a FREE-FORM tab. A ViewPager fed by TabPagerAdapter holds
 * the two tab pages and is kept in step with the TabLayout in both directions. Separately,
 * LoadFragment places a list or free-form fragment in the fragment1 container, depending on
 * whether the selected score's DetachedCode is ">>". The loaded fragment and the selected id are
 * kept in public static fields, and activity results are forwarded to the fragment in fragment1.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.Util;

namespace Dralevik.GradeBook.Droid.Annotation
{
    [Activity(Label = "Annotation", Theme = "@style/DialogTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AnnotationActivity : AppCompatActivity, TabLayout.IOnTabSelectedListener
    {
        private TabLayout tabs;
        private ViewPager viewPager;
        private TabPagerAdapter tabPagerAdapter;
        /// <summary>
        /// Nothing in this class sets this flag, so it stays false and OnCreate always calls
        /// LoadFragment.
        /// </summary>
        private bool FLAG_NEW_INTENT;
        /// <summary>
        /// Public static, so these outlive the activity instance; LoadFragment assigns only the one
        /// that matches the current DetachedCode.
        /// </summary>
        public static AnnotationListFragment tab1;
        public static AnnotationFreeFormFragment tab2;
        /// <summary>
        /// Read from the AselectedID extra in OnCreate; GetInt yields 0 when the key is absent.
        /// </summary>
        public static int bundle_selectedID;
        /// <summary>
        /// Used only to hide the keyboard when the free-form tab loses selection.
        /// </summary>
        private InputMethodManager imm;

        /// <summary>
        /// A missing Extras bundle or a null selectedScore throws here, and the catch only logs it,
        /// leaving the rest of the setup undone.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                bundle_selectedID = Intent.Extras.GetInt("AselectedID");
                SetContentView(Resource.Layout.annotationActivity);

                imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                tabs = FindViewById<TabLayout>(Resource.Id.tabs);

                tabs.AddTab(tabs.NewTab().SetText("LIST"));
                tabs.AddTab(tabs.NewTab().SetText("FREE-FORM"));
                tabs.SetForegroundGravity(GravityFlags.NoGravity);

                viewPager = FindViewById<ViewPager>(Resource.Id.pager);
                // The page count comes from the tab count, which is 2 here, so both tabs must be
                // added before the adapter is built.
                tabPagerAdapter = new TabPagerAdapter(SupportFragmentManager, tabs.TabCount);
                viewPager.Adapter = tabPagerAdapter;

                // This listener moves the selected tab when the user swipes, and OnTabSelected
                // moves the page when a tab is tapped, so tab and page stay in step.
                viewPager.AddOnPageChangeListener(new TabLayout.TabLayoutOnPageChangeListener(tabs));

                // A DetachedCode of ">>" opens the FREE-FORM page at index 1; any other value
                // opens LIST at index 0.
                if (ColumnDetailFragment.selectedScore.DetachedCode != ">>")
                {
                    viewPager.SetCurrentItem(0, true);
                }
                else
                {
                    viewPager.SetCurrentItem(1, true);
                }
                tabs.SetOnTabSelectedListener(this);

                if (!FLAG_NEW_INTENT)
                {
                    LoadFragment();
                }
            }
            catch (System.Exception exception)
            {
                UIHelper.LogException(exception, this);
            }
        }

        /// <summary>
        /// Replaces Intent so that later reads of its extras see the new intent, then reloads the
        /// fragment; bundle_selectedID is not read again here.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                base.OnNewIntent(intent);
                this.Intent = intent;
                LoadFragment();

            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Both branches do the same thing: pass the result to the base class and then to the
        /// fragment in fragment1. If fragment1 is empty, the call throws and the error is only
        /// logged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                if (ColumnDetailFragment.selectedScore.DetachedCode == ">>")
                {
                    base.OnActivityResult(requestCode, resultCode, data);
                    var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragment1);
                    fragment.OnActivityResult(requestCode, (int)resultCode, data);
                }
                else
                {
                    base.OnActivityResult(requestCode, resultCode, data);
                    var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragment1);
                    fragment.OnActivityResult(requestCode, (int)resultCode, data);
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Loads the list fragment when DetachedCode is "&gt;&gt;" and the free-form fragment
        /// otherwise, and reuses any fragment already in fragment1 instead of adding a second one.
        /// </summary>
        void LoadFragment()
        {
            try
            {
                if (ColumnDetailFragment.selectedScore.DetachedCode == ">>")
                {

                    tab1 = (AnnotationListFragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragment1);
                    if (tab1 == null)
                    {
                        // Add the fragment to the activity
                        tab1 = AnnotationListFragment.NewInstance();
                        ResetFragmentTransaction();
                        ActivityUtils.AddFragmentToActivity(SupportFragmentManager, tab1, Resource.Id.fragment1);
                    }

                }
                else
                {
                    tab2 = (AnnotationFreeFormFragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragment1);
                    if (tab2 == null)
                    {
                        // Add the fragment to the activity
                        tab2 = AnnotationFreeFormFragment.NewInstance();
                        ResetFragmentTransaction_tab2();
                        ActivityUtils.AddFragmentToActivity(SupportFragmentManager, tab2, Resource.Id.fragment1);
                    }
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Pops every back-stack entry (a null name with Inclusive), commits a hide of tab1, and
        /// runs pending transactions at once, so the add that follows in LoadFragment starts from
        /// an empty back stack. Only Java exceptions are caught here; others reach LoadFragment's
        /// catch.
        /// </summary>
        public void ResetFragmentTransaction()
        {
            try
            {
                SupportFragmentManager.PopBackStackImmediate(null, (int)PopBackStackFlags.Inclusive);
                SupportFragmentManager.BeginTransaction()
               .Hide(tab1)
               .Commit();
                SupportFragmentManager.ExecutePendingTransactions();
            }
            catch (Java.Lang.Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Same steps as ResetFragmentTransaction, applied to tab2.
        /// </summary>
        public void ResetFragmentTransaction_tab2()
        {
            try
            {
                SupportFragmentManager.PopBackStackImmediate(null, (int)PopBackStackFlags.Inclusive);
                SupportFragmentManager.BeginTransaction()
                               .Hide(tab2)
                               .Commit();
                SupportFragmentManager.ExecutePendingTransactions();
            }
            catch (Java.Lang.Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Reselecting a tab needs no action.
        /// </summary>
        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            try
            {
                viewPager.SetCurrentItem(tab.Position, true);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }

        /// <summary>
        /// Index 1 is FREE-FORM; leaving it hides the soft keyboard through the tab strip's window
        /// token.
        /// </summary>
        public void OnTabUnselected(TabLayout.Tab tab)
        {
            try
            {
                if (tab.Position == 1)
                {
                    imm.HideSoftInputFromWindow(tabs.WindowToken, 0);
                }
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, this);
            }
        }


        /// <summary>
        /// Makes the toolbar's up arrow behave like Back; returning true marks the navigation as
        /// handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
        /// <summary>
        /// Fixed-count pager adapter that builds a new fragment each time the pager asks for a
        /// page; these instances are separate from tab1 and tab2.
        /// </summary>
        public class TabPagerAdapter : FragmentStatePagerAdapter
        {
            private Android.Support.V4.App.FragmentManager fm;
            int mNumOftabs;
            internal TabPagerAdapter(Android.Support.V4.App.FragmentManager fm, int NumOftabs) : base(fm)
            {
                this.fm = fm;
                this.mNumOftabs = NumOftabs;
            }

            public override int Count => mNumOftabs;

            /// <summary>
            /// Position 0 gives the list fragment, and every other position gives the free-form
            /// fragment.
            /// </summary>
            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    return AnnotationListFragment.NewInstance();
                }
                else
                {
                    return AnnotationFreeFormFragment.NewInstance();
                }
            }
        }
    }
}
