/*
 * Feeds a RecyclerView with one row per alert field entry, each row showing a field name and its
 * value. The row count is the size of the list. OnCreateViewHolder inflates the row layout and
 * wraps it in a holder. OnBindViewHolder copies the entry at the bound position into that holder's
 * two text views.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Entity.Demographics;

namespace Dralevik.GradeBook.Droid
{
    public class PopupStudentDetailsAdapter : RecyclerView.Adapter
    {
        DemographicsPresenter presenter;
        Activity context;
        public List<AlertFieldDetails> alertFieldDetails;

        PopupStudentDetailsAdapterViewHolder vh;

        internal PopupStudentDetailsAdapter(Activity context, List<AlertFieldDetails> alertFieldDetails, DemographicsPresenter _presenter)
        {
            presenter = _presenter;
            this.context = context;
            this.alertFieldDetails = alertFieldDetails;
        }

        public override int ItemCount
        {
            get { return alertFieldDetails.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing false for attachToRoot leaves attaching the row to the RecyclerView, which
            // needs the inflated view to have no parent yet.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PopupStudentDetailsAlertFieldsView, parent, false);
            vh = new PopupStudentDetailsAdapterViewHolder(itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // Read by the bound position: AdapterPosition can be -1 or differ while updates
                // are pending.
                var vh = holder as PopupStudentDetailsAdapterViewHolder;

                vh.fieldName.Text = alertFieldDetails[position].FieldName;
                // Both views are tagged with the bound position. Any exception while binding, such
                // as an index past the end of the list, is logged and leaves the row's earlier
                // text in place.
                vh.fieldName.Tag = position;
                vh.fieldValue.Text = alertFieldDetails[position].FieldValue;
                vh.fieldValue.Tag = position;

            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

    }
}
