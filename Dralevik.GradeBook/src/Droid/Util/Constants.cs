using Android.Graphics;

namespace Dralevik.GradeBook.Droid.Util
{
    /// <summary>
    /// Flags a screen sets after it changes data, so the screens behind it reload on resume, and
    /// the shared green of submitted or overridden grades.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The gradebook list (home) has to reload.
        /// </summary>
        public static bool isGBDataModified;

        /// <summary>
        /// The column lists have to reload.
        /// </summary>
        public static bool isColumnDataModified;

        /// <summary>
        /// The statistic shown in the column lists changed.
        /// </summary>
        public static bool isStatisticsModified;

        /// <summary>
        /// Shown when the service gives no answer or cannot be reached.
        /// </summary>
        public const string UnreachableMessage = "Unable to reach server. Please try again after sometime.";

        public static readonly Color CommonGradeBookGreen = Color.ParseColor("#328B00");
    }
}
