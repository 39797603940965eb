/*
 * Fills a RecyclerView with one checkable row per SchoolSelection and reports each check or
 * uncheck to the owning RegistrationFragment. The adapter keeps the caller's list by reference, so
 * the row count and each row's name and initial check state come from that list at bind time.
 * OnCreateViewHolder inflates a row and wraps it in RegisterAdapterViewHolder; OnBindViewHolder
 * sets the text and image from the item, then attaches click handlers once per holder. Both the
 * checkbox and the whole row toggle the state and call RowSelectedSchool with "1" or "0", the
 * school name and the adapter position; isSelected in the list is not written here.
 */
using Android.Content;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace Dralevik.GradeBook.Droid.Account
{
    public class RegisterAdapter : RecyclerView.Adapter
    {
        private Context context;
        private RegistrationFragment mfragment;
        /// <summary>
        /// Held by reference, not copied: ItemCount and each bind read the caller's list directly,
        /// so an empty list gives no rows.
        /// </summary>
        public List<SchoolSelection> mSchoolListData;
        View itemView = null;
        private RegisterAdapterViewHolder vh;
        public event EventHandler<string> ItemClick;
        #region constructor
        internal RegisterAdapter(Context acontext, List<SchoolSelection> SchoolListData, RegistrationFragment fragment)
        {

            this.context = acontext;
            this.mfragment = fragment;
            this.mSchoolListData = SchoolListData;
        }
        #endregion
        public override int ItemCount { get { return mSchoolListData.Count; } }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false: the parent only supplies layout params, and RecyclerView adds
            // the view itself.
            itemView = LayoutInflater.From((parent).Context).Inflate(Resource.Layout.SchoolsListingItem, parent, false);
            vh = new RegisterAdapterViewHolder(itemView, OnClick);

            return vh;
        }
        void OnClick(int obj)
        {
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as RegisterAdapterViewHolder;
                // Indexes with AdapterPosition rather than the position argument, the same
                // property the click handlers below read, so text and callbacks refer to the same
                // item.
                vh.SchoolName.Text = mSchoolListData[vh.AdapterPosition].School;

                // Restores the check image and checkbox from isSelected on every bind, since a
                // recycled holder still shows whatever its previous item left.
                if (mSchoolListData[vh.AdapterPosition].isSelected == true)
                {
                    vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.Checked));
                    vh.Schoolscheck.Checked = true;
                }
                else
                {
                    vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.UnChecked));
                    vh.Schoolscheck.Checked = false;
                }

                // The handlers read the holder's position at click time, so those added at its
                // first bind serve every later bind; adding more would report one click each time.
                if (vh.ClickHandlersSet)
                {
                    return;
                }
                vh.ClickHandlersSet = true;
                vh.Schoolscheck.Click += delegate
                {
                    try
                    {
                        // Runs after the checkbox has toggled itself, so Checked is already the
                        // new state: true shows the check image and sends "1", false clears it
                        // and sends "0".
                        if (vh.Schoolscheck.Checked == true)
                        {
                            vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.Checked));
                            var schoolName = mSchoolListData[vh.AdapterPosition].School;
                            mfragment.RowSelectedSchool("1", schoolName, vh.AdapterPosition);
                        }
                        else
                        {
                            vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.UnChecked));
                            var schoolName = mSchoolListData[vh.AdapterPosition].School;
                            mfragment.RowSelectedSchool("0", schoolName, vh.AdapterPosition);
                        }
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, context);
                    }
                };
                // Attaches to the bound holder's own row.
                vh.ItemView.Click += delegate
                {
                    try
                    {
                        // Reads the state before toggling: an unchecked row becomes checked and
                        // sends "1", a checked one sends "0". Checked is set afterwards in code,
                        // which does not raise the checkbox's Click handler, so each tap reports
                        // once.
                        if (vh.Schoolscheck.Checked == false)
                        {
                            vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.Checked));

                            var schoolName = mSchoolListData[vh.AdapterPosition].School;
                            mfragment.RowSelectedSchool("1", schoolName, vh.AdapterPosition);
                            vh.Schoolscheck.Checked = true;
                        }
                        else
                        {
                            vh.Schoolscheckimg.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.UnChecked));
                            var schoolName = mSchoolListData[vh.AdapterPosition].School;
                            mfragment.RowSelectedSchool("0", schoolName, vh.AdapterPosition);
                            vh.Schoolscheck.Checked = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, context);
                    }

                };
            }
            catch (Exception e)
            {
                // A holder of another type makes vh null; the resulting exception lands here and
                // is logged instead of ending the bind with a crash.
                UIHelper.LogException(e, context);
            }

        }
    }

    /// <summary>
    /// Looks up the row's child views once at creation; ClickHandlersSet starts false and is set by
    /// the adapter's first bind of this holder.
    /// </summary>
    public class RegisterAdapterViewHolder : RecyclerView.ViewHolder
    {

        public TextView SchoolName { get; set; }
        public CheckBox Schoolscheck { get; set; }
        public ImageView Schoolscheckimg { get; set; }
        public ImageView divider { get; set; }
        public bool ClickHandlersSet { get; set; }
        public RegisterAdapterViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            SchoolName = itemView.FindViewById<TextView>(Resource.Id.tvSchoolListItem);
            Schoolscheck = itemView.FindViewById<CheckBox>(Resource.Id.Schoolscheck);
            Schoolscheckimg = itemView.FindViewById<ImageView>(Resource.Id.Schoolscheckimg);
            divider = itemView.FindViewById<ImageView>(Resource.Id.devider);
        }
    }

    /// <summary>
    /// One row's data; isSelected only seeds the check state at bind, and SchoolCode is not read by
    /// the adapter.
    /// </summary>
    public class SchoolSelection
    {
        public string School { get; set; }
        public string SchoolCode { get; set; }
        public bool isSelected { get; set; }
    }
}
