using Android.Content;
using Android.Net;

namespace Dralevik.GradeBook.Droid.Util
{
    /// <summary>
    /// Helpers shared by the screens.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// True when the device has an active network connection.
        /// </summary>
        public static bool IsConnected(Context context)
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            return networkInfo != null && networkInfo.IsConnected;
        }
    }
}
