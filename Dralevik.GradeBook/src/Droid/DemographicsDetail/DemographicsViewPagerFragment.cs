/*
 * Shows the demographic fields of one contact as a scrolling list, one row for each field name and
 * value. The fields arrive as a JSON string in the fragment arguments, written by the detail
 * pager's adapter. They are deserialized here and handed to a RecyclerView adapter. Rows that hold
 * a phone number or an e-mail address with a value get an icon and blue text. Tapping such a row
 * opens the dialer or an e-mail composer with the value filled in. The row's position is kept in
 * its view tag, so one shared click handler can find the right field.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Text;

namespace Dralevik.GradeBook.Droid.DemographicsDetail
{
    public class DemographicsViewPagerFragment : Android.Support.V4.App.Fragment
    {
        #region private variables
        RecyclerView mRecyclerView;
        ImageView imageView;
        /// <summary>
        /// Holds the instance most recently built by the two-argument NewInstance.
        /// </summary>
        static DemographicsViewPagerFragment fragment;
        private View view;

        private string responseData;
        private List<StudentDemographicDetails> extra_response;
        private int studentPosition;

        LinearLayoutManager linearLayoutManager;
        public StudentContacts selectedStudentDetail;
        DemographicsInfoAdapter mAdapter_details;
        Android.Widget.RelativeLayout rl_HeadingUserData;
        Activity activity;


        #endregion

        #region override methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static DemographicsViewPagerFragment NewInstance()
        {
            return new DemographicsViewPagerFragment();
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_demographics_detail_view, container, false);
                // The JSON under "demographicsResponse" is turned back into a new list, so this
                // page does not share objects with the detail fragment.
                responseData = Arguments.GetString("demographicsResponse");

                extra_response = JsonConvert.DeserializeObject<List<StudentDemographicDetails>>(responseData);

                studentPosition = Arguments.GetInt("demographicsPosition");
                mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewForMarks_details);
                linearLayoutManager = new LinearLayoutManager(Activity);
                mRecyclerView.SetLayoutManager(linearLayoutManager);

                mAdapter_details = new DemographicsInfoAdapter(Activity, extra_response);
                mRecyclerView.SetAdapter(mAdapter_details);
                mAdapter_details.NotifyDataSetChanged();
                mRecyclerView.NestedScrollingEnabled = true;
            }
            catch (Exception ex)
            {
                // Any failure while reading arguments or building the list is logged, and the
                // inflated view is still returned.
                UIHelper.LogException(ex, Activity);
            }
            return view;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Puts the field JSON and the tab position into the arguments, which the system keeps when
        /// it recreates the fragment.
        /// </summary>
        internal static Android.Support.V4.App.Fragment NewInstance(string response, int position)
        {
            fragment = new DemographicsViewPagerFragment();
            Bundle bundle = new Bundle();
            bundle.PutString("demographicsResponse", response);
            bundle.PutInt("demographicsPosition", position);
            fragment.Arguments = bundle;
            return fragment;
        }
        #endregion

        public DemographicsViewPagerFragment() { }

        /// <summary>
        /// Makes one row for each field. Phone and Email rows that have a value get an icon, blue
        /// text and a tap action.
        /// </summary>
        public class DemographicsInfoAdapter : RecyclerView.Adapter
        {
            List<StudentDemographicDetails> StudentFieldData;
            Activity context;
            internal DemographicsInfoAdapter(Activity context, List<StudentDemographicDetails> relationsDemographicDetails)
            {
                this.context = context;
                StudentFieldData = relationsDemographicDetails;
            }

            public override int ItemCount
            {
                get { return StudentFieldData.Count; }
            }

            public object OnClick { get; private set; }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    DemographicsInfoHolder vh = holder as DemographicsInfoHolder;
                    // A null or empty value shows " -- ". The same text is then tested here and in
                    // LinearField_Click to mean "no value", so a stored value of exactly " -- "
                    // counts as empty.
                    string fieldValue = !string.IsNullOrEmpty(StudentFieldData[position].FieldValue) ? StudentFieldData[position].FieldValue : " -- ";

                    // A rebound row may have shown a phone or e-mail field; it starts plain.
                    vh.imageview_call.SetImageDrawable(null);
                    vh.studentFieldValue.SetTextColor(Color.Black);
                    if (fieldValue != " -- ")
                    {
                        // Only the exact FieldType strings "Phone" and "Email" are styled. Any
                        // other type keeps the plain look set above.
                        if (StudentFieldData[position].FieldType == "Phone")
                        {
                            vh.imageview_call.SetImageResource(Resource.Drawable.call);
                            vh.studentFieldValue.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.warmblue)));
                        }
                        else if (StudentFieldData[position].FieldType == "Email")
                        {
                            vh.imageview_call.SetImageResource(Resource.Drawable.mail_inactive);
                            vh.studentFieldValue.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.warmblue)));
                        }

                    }
                    vh.studentFieldName.Text = StudentFieldData[position].FieldName;
                    vh.studentFieldValue.Text = fieldValue;

                    // Rewritten on every bind because the holder is reused for other positions,
                    // and the click handler reads the field index from this tag.
                    vh.linearField.Tag = position;
                    // Removing the handler before adding it keeps a single subscription per holder
                    // however often it is rebound. Without this, one tap would fire once for every
                    // earlier bind.
                    vh.linearField.Click -= LinearField_Click;
                    vh.linearField.Click += LinearField_Click;
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Reads the field at the tapped row's tag position and repeats the empty-value check
            /// from binding before it acts.
            /// </summary>
            private void LinearField_Click(object sender, EventArgs e)
            {
                try
                {
                    LinearLayout linearLayout = (LinearLayout)sender;
                    int pos = (int)linearLayout.Tag;
                    string fieldValue = !string.IsNullOrEmpty(StudentFieldData[pos].FieldValue) ? StudentFieldData[pos].FieldValue : " -- ";
                    if (fieldValue != " -- ")
                    {
                        if (StudentFieldData[pos].FieldType == "Phone")
                        {
                            string number = StudentFieldData[pos].FieldValue;
                            // ActionDial opens the dialer with the number filled in but does not
                            // place the call.
                            Intent dialIntent = new Intent(Intent.ActionDial);
                            dialIntent.SetData(Android.Net.Uri.Parse("tel:" + number));
                            // If no app handles the intent, StartActivity throws, and the catch
                            // below logs it.
                            context.StartActivity(dialIntent);

                        }
                        else if (StudentFieldData[pos].FieldType == "Email")
                        {
                            string mail = StudentFieldData[pos].FieldValue;
                            var email = new Intent(Android.Content.Intent.ActionSend);
                            email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { mail });
                            // The message/rfc822 type asks for apps that handle e-mail. The
                            // address goes in ExtraEmail as a one-element array.
                            email.SetType("message/rfc822");
                            context.StartActivity(email);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.item_recyclerview_demographics_values, parent, false);
                DemographicsInfoHolder vh = new DemographicsInfoHolder(itemView, OnClick);
                return vh;
            }
        }


        /// <summary>
        /// Finds the row's views once, when the holder is created, so binding does not search the
        /// layout again.
        /// </summary>
        public class DemographicsInfoHolder : RecyclerView.ViewHolder
        {
            object onClick;
            public TextView studentFieldName { get; set; }
            public TextView studentFieldValue { get; set; }

            public ImageView imageview_call { get; set; }
            public LinearLayout linearField { get; set; }
            public DemographicsInfoHolder(View itemView, object onClick) : base(itemView)
            {
                studentFieldName = itemView.FindViewById<TextView>(Resource.Id.tv_StudentFieldName);
                studentFieldValue = itemView.FindViewById<TextView>(Resource.Id.tv_StudentFieldValue);

                imageview_call = itemView.FindViewById<ImageView>(Resource.Id.imageview_call);

                linearField = itemView.FindViewById<LinearLayout>(Resource.Id.linearField);

                this.onClick = onClick;
            }

        }
    }
}
