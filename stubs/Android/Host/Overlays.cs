// Stand-in for Android's window manager as far as overlays go: the dialogs, popup windows, snackbars
// and toasts shown over the screen, which the host reads and presses.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Support.Design.Widget;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// The overlays shown, oldest first; one snackbar at a time, and a toast until the host's next action.
    /// </summary>
    public static class Overlays
    {
        private static readonly List<Java.Lang.Object> Items = new List<Java.Lang.Object>();

        internal static void Shown(Java.Lang.Object overlay)
        {
            lock (Items)
            {
                if (overlay is Snackbar)
                {
                    Items.OfType<Snackbar>().Where(s => s != overlay).ToList().ForEach(s => s.Dismiss());
                }
                Items.Remove(overlay);
                Items.Add(overlay);
            }
        }

        /// <summary>
        /// The overlays showing now, oldest first.
        /// </summary>
        public static IList<Java.Lang.Object> Showing
        {
            get
            {
                lock (Items)
                {
                    Items.RemoveAll(o => !(o is Dialog { IsShowing: true } || o is PopupWindow { IsShowing: true } || o is Snackbar { IsShown: true } || o is Toast));
                    return Items.ToList();
                }
            }
        }

        /// <summary>
        /// The overlays the user sees over the activity: those it showed and those of no activity.
        /// </summary>
        internal static IEnumerable<Java.Lang.Object> Over(Activity activity) => Showing.Where(o => !(Owner(o) is Activity owner) || owner == activity);

        private static Android.Content.Context Owner(Java.Lang.Object overlay) => overlay switch
        {
            Dialog dialog => dialog.Context,
            PopupWindow popup => popup.ContentView?.Context,
            Snackbar snackbar => snackbar.View?.Context,
            _ => null
        };

        internal static void ClearToasts()
        {
            lock (Items)
            {
                Items.RemoveAll(o => o is Toast);
            }
        }

        /// <summary>
        /// Closes what an ended activity showed (or everything, for null).
        /// </summary>
        internal static void CloseFor(Activity activity)
        {
            foreach (Java.Lang.Object overlay in Showing.Where(o => activity == null || Owner(o) == activity))
            {
                (overlay as Dialog)?.Dismiss();
                (overlay as PopupWindow)?.Dismiss();
                (overlay as Snackbar)?.Dismiss();
            }
            if (activity == null)
            {
                ClearToasts();
            }
        }
    }
}
