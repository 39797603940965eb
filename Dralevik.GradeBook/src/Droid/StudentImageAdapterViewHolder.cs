/*
 * Holds one student row's photo, name, alert, call, e-mail and divider views, each found by
 * resource id when the holder is built, for the list adapter to set images, text, tags and click
 * handlers on.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Dralevik.GradeBook.Droid
{
    /// <summary>
    /// Caches the row's child views once so binding does not search the layout again.
    /// </summary>
    public class StudentImageAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView studentImage { get; set; }
        public TextView StudentName { get; set; }
        public ImageView alertImage { get; set; }
        public ImageView callImage { get; set; }
        public ImageView emailImage { get; set; }
        public ImageView divider { get; set; }


        public StudentImageAdapterViewHolder(View itemView) : base(itemView)
        {
            // FindViewById returns null when the inflated row lacks that id, so a later bind using
            // that property would throw.
            studentImage = itemView.FindViewById<ImageView>(Resource.Id.studentImage);
            StudentName = itemView.FindViewById<TextView>(Resource.Id.StudentName);
            alertImage = itemView.FindViewById<ImageView>(Resource.Id.alertImage);
            callImage = itemView.FindViewById<ImageView>(Resource.Id.callImage);
            emailImage = itemView.FindViewById<ImageView>(Resource.Id.emailImage);
            divider = itemView.FindViewById<ImageView>(Resource.Id.divider);

        }
    }
}
