/*
 * Holds the two text views of an alert field row, looking them up by id once when the row is
 * created so that every later bind reuses them.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Dralevik.GradeBook.Droid
{
    public class PopupStudentDetailsAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView fieldValue { get; set; }
        public TextView fieldName { get; set; }


        public PopupStudentDetailsAdapterViewHolder(View itemView) : base(itemView)
        {
            fieldName = itemView.FindViewById<TextView>(Resource.Id.fieldName);
            fieldValue = itemView.FindViewById<TextView>(Resource.Id.fieldValue);
            
        }
    }
}
