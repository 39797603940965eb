/*
 * Shows the columns of one gradebook response as swipeable ColumnInfoFragment pages, one per
 * GBheaders entry. OnCreateView reads the section, activity name, column weight, MP values and a
 * JSON response from Arguments, and counts the headers. It then builds the pager adapter, which
 * parses the same JSON again into its own copy. The fragment and the nested adapter share state
 * through static fields, so the arguments of the most recently created view apply to the pages of
 * any adapter. The pager then opens on the column whose ShortName matches the column_name
 * argument.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Droid.ColumnInfo;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.GradeBook;
using static Android.Support.V4.View.ViewPager;
using FragmentStatePagerAdapter = Android.Support.V4.App.FragmentStatePagerAdapter;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    public class ColumnInfoViewPagerFragment : Android.Support.V4.App.Fragment
    {
        public ViewPager mViewPager;
        /// <summary>
        /// This is static and reassigned on each OnCreateView, so other code reaching it gets the
        /// adapter of the latest view.
        /// </summary>
        public static ViewPagerAdapter mAdapter;

        /// <summary>
        /// A pageCount of -1 means no response has been parsed yet, and Count reports that as zero
        /// pages.
        /// </summary>
        static int extra_section_id, pageCount = -1;
        static string extra_from_activity, extra_column_weight_status;
        static string extra_mp_name, extra_mp_id;


        AllColumnDetailsResponse extra_response;
        ProgressBar progressBar;

        /// <summary>
        /// All three parameters are ignored. Callers must set Arguments themselves with the keys
        /// read in OnCreateView.
        /// </summary>
        public static ColumnInfoViewPagerFragment NewInstance(int index, string columnInfoObject, int sectionId)
        {
            return new ColumnInfoViewPagerFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {


            View view = inflater.Inflate(Resource.Layout.column_info_viewpager_container, container, false);
            try
            {
                progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

                extra_section_id = Arguments.GetInt("section_id");
                extra_from_activity = Arguments.GetString("activity_name", "");
                extra_column_weight_status = Arguments.GetString("column_weight", "");
                extra_mp_name = Arguments.GetString("MPname");
                extra_mp_id = Arguments.GetString("MPid");
                var responseData = Arguments.GetString("response");

                extra_response = JsonConvert.DeserializeObject<AllColumnDetailsResponse>(responseData);
                pageCount = extra_response.GBheaders.Count();
                mViewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager_container);

                // Converts 50dp to pixels. At a density of 2.0 that is 100, and the negative
                // margin makes neighbouring pages overlap by 100 pixels.
                int px = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 50f, Activity.Resources.DisplayMetrics);

                mViewPager.PageMargin = -px;
                mAdapter = new ViewPagerAdapter(ChildFragmentManager, responseData);
                mViewPager.Adapter = mAdapter;

                string viewingColumn = Arguments.GetString("column_name");
                // FindIndex returns -1 when no ShortName matches, which includes the case where
                // column_name is absent.
                int index = extra_response.GBheaders.FindIndex(x => x.ShortName.Equals(viewingColumn));
                mViewPager.SetCurrentItem(index, true);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }

            return view;
        }

        public class ViewPagerAdapter : FragmentStatePagerAdapter, ViewPager.IOnPageChangeListener
        {
            FragmentManager fragmentManager;
            private AllColumnDetailsResponse responseDataModel;
            private string responseData;

            public ViewPagerAdapter(FragmentManager fm, string _response) : base(fm)
            {
                fragmentManager = fm;
                responseData = _response;
                responseDataModel = JsonConvert.DeserializeObject<AllColumnDetailsResponse>(responseData);
            }

            public override int Count
            {
                get
                {
                    if (pageCount == -1)
                        return 0;
                    return pageCount;
                }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return ColumnInfoFragment.NewInstance(position, responseData, extra_section_id, extra_from_activity, extra_column_weight_status, extra_mp_name, extra_mp_id);
            }

            public override int GetItemPosition(Java.Lang.Object @object)
            {
                // Returning PositionNone makes each NotifyDataSetChanged drop all current pages
                // and recreate them through GetItem with the adapter's current JSON.
                return PositionNone;
            }

            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
                // When this adapter is registered as a page-change listener, each scroll callback
                // rebuilds all pages this way.
                NotifyDataSetChanged();
            }

            public void OnPageScrollStateChanged(int state)
            { }

            public void OnPageSelected(int position)
            { }

            /// <summary>
            /// Changes this adapter's parsed copy and the JSON string that GetItem hands to pages;
            /// a bad position is swallowed silently.
            /// </summary>
            public void Update(int position, bool publicvalue, bool lockvalue)
            {
                try
                {
                    // Pages already on screen keep their old values until the next
                    // NotifyDataSetChanged, and the fragment's extra_response stays unchanged.
                    responseDataModel.GBheaders[position].PublicAssignment = publicvalue;
                    responseDataModel.GBheaders[position].ColumnLock = lockvalue;
                    responseData = JsonConvert.SerializeObject(responseDataModel);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
