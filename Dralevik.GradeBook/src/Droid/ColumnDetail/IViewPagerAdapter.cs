/*
 * Minimal pager contract: a page count and the support-library Fragment shown at each position.
 */
using Android.Support.V4.Content;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V7.Widget.Helper;
using Dralevik.GradeBook.Droid.Grades;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    public interface IViewPagerAdapter
    {
        int Count { get; }
        Fragment GetItem(int position);
    }



}
