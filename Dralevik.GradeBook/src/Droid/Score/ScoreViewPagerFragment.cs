using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Entity.GradeBook;
using Newtonsoft.Json;

namespace Dralevik.GradeBook.Droid.Score
{
    /// <summary>
    /// Pages through the students of one column, one StudentScoreFragment each, opening on the
    /// student at "position". The pager and adapter are static so the pages can reach them.
    /// </summary>
    public class ScoreViewPagerFragment : Android.Support.V4.App.Fragment
    {
        public static CustomViewPager mViewPager;
        public static ViewPagerAdapter mAdapter;

        /// <summary>
        /// response is the column's IndividualColumnResponse as JSON.
        /// </summary>
        public static ScoreViewPagerFragment NewInstance(string response, int position)
        {
            ScoreViewPagerFragment fragment = new ScoreViewPagerFragment();
            Bundle bundle = new Bundle();
            bundle.PutString("response", response);
            bundle.PutInt("position", position);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mViewPager = new CustomViewPager(Activity);
            try
            {
                // The pager needs an id to hold its page fragments.
                mViewPager.Id = Resource.Id.viewpager_container;
                mAdapter = new ViewPagerAdapter(ChildFragmentManager, Arguments.GetString("response"));
                mViewPager.Adapter = mAdapter;
                mViewPager.SetCurrentItem(Arguments.GetInt("position"), false);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
            return mViewPager;
        }

        /// <summary>
        /// Builds the pages from the column's rows. The rows are shared with the pages, so a change
        /// made here shows on a page built again later.
        /// </summary>
        public class ViewPagerAdapter : FragmentStatePagerAdapter, IViewPagerAdapter
        {
            private readonly string responseData;

            public ViewPagerAdapter(FragmentManager fm, string _response) : base(fm)
            {
                responseData = _response;
                Response = JsonConvert.DeserializeObject<IndividualColumnResponse>(_response);
                // The pages show and keep the column score in ManualGrade.
                Response.ScoreWithMPGrades.ForEach(x => x.ManualGrade = x.AssignmentGradeValue?.ToString());
            }

            public IndividualColumnResponse Response { get; }

            public override int Count
            {
                get { return Response.ScoreWithMPGrades.Count; }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return StudentScoreFragment.NewInstance(position, Response.ScoreWithMPGrades, responseData);
            }

            /// <summary>
            /// A number is the student's score; anything else is a symbol code.
            /// </summary>
            public void UpdateScore(string score, int position)
            {
                ScoreMPAvg row = Response.ScoreWithMPGrades[position];
                bool isNumber = decimal.TryParse(score, out decimal _);
                row.ManualGrade = isNumber ? score : null;
                row.SymbolCode = isNumber ? null : score;
            }

            /// <summary>
            /// A null code and note mean the annotation was removed.
            /// </summary>
            public void UpdateAnnotation(string code, int noteId, string note, int position)
            {
                ScoreMPAvg row = Response.ScoreWithMPGrades[position];
                row.DetachedCode = code;
                row.NoteID = noteId;
                row.DetachedNote = note;
            }
        }
    }

    /// <summary>
    /// A pager whose swiping can be turned off while a page holds an unsaved score.
    /// </summary>
    public class CustomViewPager : ViewPager
    {
        private bool pagingEnabled = true;

        public CustomViewPager(Context context) : base(context)
        {
        }

        public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetPagingEnabled(bool enabled)
        {
            pagingEnabled = enabled;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return pagingEnabled && base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return pagingEnabled && base.OnInterceptTouchEvent(ev);
        }
    }
}
