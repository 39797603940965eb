/*
 * Lists a gradebook section's marking periods with their submission status and a per-row Submit or
 * Un-Submit button. OnCreate builds the presenter. OnCreateView reads the gradebook title and
 * section id from the activity's intent, attaches an initially empty adapter, shows the spinner
 * and blocks touches, then asks the presenter for the statuses if the device is online. The
 * presenter answers through GetMPSubmitStatus, which swaps the adapter's list and lifts the
 * spinner and touch block. A row button reaches the adapter's SubmitMp through its holder.
 * SubmitMp either un-submits at once, shows a lock notice, or asks for confirmation before
 * submitting; each request shows the shared spinner again and ends in the same callback.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.MarkingPeriodSubmission
{
    class MarkingPeriodFragment : Android.Support.V4.App.Fragment, IMarkingPeriodView
    {
        private View view;
        private TextView tvGBName;
        RecyclerView recyclerView;
        public LinearLayoutManager layoutManager;
        private MarkingPeriodAdapter markingPeriodAdapter;
        MarkingPeriodPresenter presenter;
        /// <summary>
        /// Read from the intent's "section_id"; it stays 0 when the activity has no extras.
        /// </summary>
        int extra_section_id;
        private MarkingPeriodStatusResponse periodStatusResponse;
        /// <summary>
        /// Null until the first response; the adapter treats null as an empty list.
        /// </summary>
        public List<MarkingPeriodStatus> markingPeriodStatus;
        /// <summary>
        /// Static so the nested adapter, which has no fragment reference, can show it when a submit
        /// starts.
        /// </summary>
        private static ProgressBar progressBar;



        public static MarkingPeriodFragment NewInstance()
        {
            return new MarkingPeriodFragment();
        }
        /// <summary>
        /// Drops the presenter; a new one is made by the next OnCreate.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (presenter != null)
            {
                presenter = null;
            }
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Built here so it exists before OnCreateView hands it to the adapter.
            presenter = new MarkingPeriodPresenter(this);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {

                view = inflater.Inflate(Resource.Layout.mplist_fragment, container, false);
                tvGBName = view.FindViewById<TextView>(Resource.Id.tvGBName);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerview);
                // Extras come from the hosting activity's intent, not from fragment arguments.
                Bundle extr = Activity.Intent.Extras;
                progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressbar);
                progressBar.Visibility = ViewStates.Visible;
                // If the connection check below fails, its else branch clears this flag and
                // hides the spinner.
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                if (extr != null)
                {
                    tvGBName.Text = extr.GetString("gradebook_title");
                    // GetInt returns 0 when the key is missing.
                    extra_section_id = extr.GetInt("section_id");

                }
                layoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(layoutManager);
                // markingPeriodStatus is still null here, so the list starts with zero rows.
                markingPeriodAdapter = new MarkingPeriodAdapter(Activity, markingPeriodStatus, presenter);
                recyclerView.SetAdapter(markingPeriodAdapter);

                if (Utils.IsConnected(Activity))
                {
                    presenter.MPSubmitStatus(Activity, extra_section_id);
                }
                else
                {
                    progressBar.Visibility = ViewStates.Gone;
                    Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                    UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.connection));
                }

            }
            catch (Exception e)
            {

                UIHelper.LogException(e, Activity);
            }

            return view;
        }
        /// <summary>
        /// Presenter callback for both loading and submitting; a null response empties the list. On
        /// success, on a null response and on an exception alike, the spinner is hidden and touches
        /// are re-enabled, so the window is not left blocked.
        /// </summary>
        public void GetMPSubmitStatus(MarkingPeriodStatusResponse markingPeriodStatus_Response)
        {
            try
            {
                if (markingPeriodStatus_Response != null)
                {
                    this.periodStatusResponse = markingPeriodStatus_Response;
                    this.markingPeriodStatus = this.periodStatusResponse.MPSubmitStatus;
                    this.markingPeriodAdapter.UpdateList(this.markingPeriodStatus);
                    this.markingPeriodAdapter.NotifyDataSetChanged();
                }
                else
                {
                    this.markingPeriodStatus = null;
                    this.markingPeriodAdapter.UpdateList(this.markingPeriodStatus);
                    this.markingPeriodAdapter.NotifyDataSetChanged();
                }
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
            catch (Exception e)
            {
                progressBar.Visibility = ViewStates.Gone;
                Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                UIHelper.LogException(e, Activity);
            }
        }
        class MarkingPeriodAdapter : RecyclerView.Adapter
        {
            /// <summary>
            /// May be null; ItemCount then reports 0.
            /// </summary>
            private List<MarkingPeriodStatus> list;
            Activity context;
            /// <summary>
            /// Used by SubmitMp to send submit and un-submit requests.
            /// </summary>
            public MarkingPeriodPresenter presenter;
            int position;

            public MarkingPeriodAdapter(Activity context, List<MarkingPeriodStatus> mplist, MarkingPeriodPresenter markingPeriod_Presenter)
            {
                this.context = context;
                list = mplist;
                presenter = markingPeriod_Presenter;
               
               
            }

            public void UpdateList(List<MarkingPeriodStatus> listMP)
            {
                this.list = listMP;
                this.NotifyDataSetChanged();
            }

            public override int ItemCount
            {
                get
                {
                    if (list == null)
                        return 0;
                    return list.Count;
                }
            }

            public Action<object, int> ItemClick
            {
                get; internal set;
            }
            /// <summary>
            /// Builds the status text from MarkingperiodStatus plus optional suffixes. Status 1
            /// with a lock gives "&lt;status&gt; (&lt;submitted date&gt;) (Locked)". A null date
            /// turns into an empty string, which leaves " ()". IntMPStatus values other than 0, 1
            /// or 2 leave the colours and button text as the view already had them.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    this.position = position;
                    MarkingPeriodHolder vh = holder as MarkingPeriodHolder;

                    MarkingPeriodStatus periodStatus = list[position];
                    vh.mMarkingPName.Text = periodStatus.MarkingPeriod25;
                    string mStatus = periodStatus.MarkingperiodStatus;
                    // IntMPStatus drives the row. 0 means not submitted, and the button reads
                    // "Submit". 1 means submitted: the text turns green, the submitted date is
                    // appended, and the button reads "Un-Submit". 2 means received: the text turns
                    // green, the received date is appended, and the button reads "Un-Submit", as
                    // SubmitMp un-submits both.
                    if (periodStatus.IntMPStatus == 0)
                    {
                        vh.mMarkingPName.SetTextColor(Android.Graphics.Color.Black);
                        vh.mMarkingPStatus.SetTextColor(Android.Graphics.Color.Black);
                        vh.mSubmit.Text = "Submit";

                    }
                    else if (periodStatus.IntMPStatus == 1)
                    {
                        // The date is formatted MM-dd-yyyy with the invariant culture, so the
                        // device locale does not change it.
                        mStatus = mStatus + " (" + periodStatus.SubmittedDate?.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ")";
                        vh.mMarkingPName.SetTextColor(Android.Graphics.Color.ParseColor("#328B00"));
                        vh.mMarkingPStatus.SetTextColor(Android.Graphics.Color.ParseColor("#328B00"));
                        vh.mSubmit.SetText(Resource.String.unsubmitText_label);
                        vh.mSubmit.Text = "Un-Submit";

                    }
                    else if (periodStatus.IntMPStatus == 2)
                    {

                        mStatus = mStatus + " (" + periodStatus.ReceivedDate?.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ")";
                        vh.mMarkingPName.SetTextColor(Android.Graphics.Color.ParseColor("#328B00"));
                        vh.mMarkingPStatus.SetTextColor(Android.Graphics.Color.ParseColor("#328B00"));
                        vh.mSubmit.Text = "Un-Submit";
                    }

                    // The lock suffix goes after any date suffix.
                    if (periodStatus.LockStatus)
                    {
                        mStatus = mStatus + " (Locked)";
                    }

                    vh.mMarkingPStatus.Text = mStatus;


                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, context);
                }
            }

            /// <summary>
            /// Chooses an action from the row's state. An unlocked row with status 1 or 2 is
            /// un-submitted at once with status 0 and no dialog. A locked row only gets an
            /// information dialog. Any other row gets a confirmation whose Yes sends status 1; the
            /// wording depends on IsNotSharedColumnsPresent.
            /// </summary>
            private void SubmitMp(int position, View view)
            {

                try
                {
                    MarkingPeriodStatus periodStatus = list[position];
                    string markingPeriodName = periodStatus.MarkingPeriod25;
                    if ((periodStatus.IntMPStatus == 1 || periodStatus.IntMPStatus == 2) && !periodStatus.LockStatus)
                    {
                        if (Utils.IsConnected(context))
                        {
                            // Outer static spinner; it and the touch block are cleared by
                            // GetMPSubmitStatus when the presenter answers.
                            progressBar.Visibility = ViewStates.Visible;
                            context.Window.AddFlags(WindowManagerFlags.NotTouchable);
                            int MPStatus = 0;
                            presenter.SubmitMarkingPeriod(context, periodStatus, MPStatus);
                        }
                        else
                        {
                            UIHelper.ShowSnackBar(context, view, "No Internet Connection. Please check your internet connection.");
                        }
                        // Returning here keeps an unlocked submitted or received row away from the
                        // lock and confirmation branches below.
                        return;
                    }

                    // Reached for locked rows of any status; no request is sent.
                    if (periodStatus.LockStatus)
                    {
                        AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(context);
                        AlertDialog alert = dialogBuilder.Create();
                        alert.SetTitle("Information");
                        alert.SetMessage(String.Format("{0} has been locked by officer/manager. Please contact your office/manager to unlock", markingPeriodName));
                        alert.SetButton("OK", (c, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                        return;
                    }
                    else if (periodStatus.IsNotSharedColumnsPresent)
                    {
                        AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(context);
                        AlertDialog alert = dialogBuilder.Create();
                        alert.SetTitle("Confirmation");
                        alert.SetMessage(String.Format("There are columns which are not counted in average for the {0}. Are you sure that your grades are ready to be submitted?", markingPeriodName));
                        alert.SetButton("Yes", (c, ev) =>
                        {
                            // Connectivity is checked when Yes is tapped, not when the dialog
                            // opens.
                            if (Utils.IsConnected(context))
                            {
                                progressBar.Visibility = ViewStates.Visible;
                                context.Window.AddFlags(WindowManagerFlags.NotTouchable);
                                int MPStatus = 1;
                                presenter.SubmitMarkingPeriod(context, periodStatus, MPStatus);
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(context, view, "No Internet Connection. Please check your internet connection.");
                            }
                        });
                        alert.SetButton2("No", (c, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                    }
                    else if (!periodStatus.IsNotSharedColumnsPresent)
                    {
                        AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(context);
                        AlertDialog alert = dialogBuilder.Create();
                        alert.SetTitle("Confirmation");
                        alert.SetMessage(String.Format("Are you sure that your {0} grades are ready to be submitted?", markingPeriodName));
                        alert.SetButton("Yes", (c, ev) =>
                        {
                            if (Utils.IsConnected(context))
                            {
                                progressBar.Visibility = ViewStates.Visible;
                                context.Window.AddFlags(WindowManagerFlags.NotTouchable);
                                int MPStatus = 1;
                                presenter.SubmitMarkingPeriod(context, periodStatus, MPStatus);
                            }
                            else
                            {
                                UIHelper.ShowSnackBar(context, view, "No Internet Connection. Please check your internet connection.");
                            }
                        });
                        alert.SetButton2("No", (c, ev) =>
                        {
                            alert.Dismiss();
                        });
                        alert.Show();
                    }
                   

                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, context);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Inflating against parent without attaching gives the row the RecyclerView's
                // layout params.
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.markingperiod_list_item, parent, false);
                MarkingPeriodHolder vh = new MarkingPeriodHolder(itemView, this);
                return vh;
            }

            private class MarkingPeriodHolder : RecyclerView.ViewHolder
            {

                public TextView mMarkingPName { get; private set; }
                public TextView mMarkingPStatus { get; private set; }

                public Button mSubmit { get; private set; }
                View itemView;
                object onClick;
                MarkingPeriodAdapter parent;

                public MarkingPeriodHolder(View itemView, MarkingPeriodAdapter parent) : base(itemView)
                {
                    this.parent = parent;

                    this.itemView = itemView;
                    mMarkingPName = itemView.FindViewById<TextView>(Resource.Id.tvMPName);
                    mMarkingPStatus = itemView.FindViewById<TextView>(Resource.Id.tvMPStatus);
                    mSubmit = itemView.FindViewById<Button>(Resource.Id.submit_mp_reqButton);
                    // base.Position is read at click time, so a recycled holder submits the row it
                    // currently shows rather than the one it was created for.
                    mSubmit.Click += delegate
                    {
                        listener(base.Position);
                    };
                }

                /// <summary>
                /// Passes this row's view so a connection snackbar is anchored to it.
                /// </summary>
                private void listener(int position)
                {
                    parent.SubmitMp(position, itemView);
                }
            }
        }
    }
}
