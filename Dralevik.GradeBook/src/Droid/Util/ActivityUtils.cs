using Android.Widget;
using Android.Support.V4.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using System;
using Android.Graphics.Drawables;
using Android.Graphics;
using Dralevik.GradeBook.Droid.LocalData;

namespace Dralevik.GradeBook.Droid.Util
{

    internal class ActivityUtils
    {
        /// <summary>
        /// The `fragment` is added to the container view with id `frameId`. The operation is
        /// performed by the `fragmentManager`.
        /// </summary>
        /// <param name="fragmentManager">android fragment manager which manages all the fragment's present in an activity</param>
        /// <param name="fragment"> the fragment which we need to replace with new fragment</param>
        /// <param name="frameId"> Common Resource Id of the container</param>
        public static void AddFragmentToActivity(FragmentManager fragmentManager,
                                                      Android.Support.V4.App.Fragment fragment, int frameId)
        {
            // A null manager or fragment makes the call do nothing, with no error.
            if (fragmentManager != null && fragment != null)
            {
                var transaction = fragmentManager.BeginTransaction();
                transaction.Add(frameId, fragment);
                // Commit only schedules the change; it runs on a later main-thread pass, not at
                // once.
                transaction.Commit();
            }
        }

        /// <summary>
        /// The fragment identified by the container view with id `frameId` is replaced by the `fragment`.
        /// </summary>
        /// <param name="fragmentManager">android fragment manager which manages all the fragment's present in an activity</param>
        /// <param name="fragment"> the fragment which we need to replace with new fragment</param>
        /// <param name="frameId"> Common Resource Id of the container</param>
        public static void ReplaceFragmentInActivity(FragmentManager fragmentManager, Android.Support.V4.App.Fragment fragment, int frameId)
        {
            if (fragmentManager != null && fragment != null)
            {
                var transaction = fragmentManager.BeginTransaction();
                // The back stack is popped at once, before this transaction is committed. This
                // removes the top back-stack entry first, so the replace is not stacked on top of
                // it.
                fragmentManager.PopBackStackImmediate();
                // The transaction is never added to the back stack, so Back does not undo this
                // replace.
                transaction.Replace(frameId, fragment);
                transaction.Commit();
            }
        }
    }
}
