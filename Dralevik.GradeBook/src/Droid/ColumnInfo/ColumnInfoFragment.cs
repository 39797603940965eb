/*
 * Shows one gradebook column as a page: its header, description and statistics, plus icons that
 * make the column public or private and lock it. NewInstance puts the full all-columns JSON
 * response, the page index and the section and marking-period values into the fragment arguments.
 * OnCreateView deserializes that response, takes the header and statistics at the index, fills the
 * views and a nested RecyclerView adapter, and wires the click handlers. Toggle clicks build a
 * GBUpdateAssignmentHeaderModelRequest for GBUpdateAssignmentHeaderTogglesPresenter.
 * MakeColumnPrivate and LockColumn write the new flags into the shared gbHeaders, set the icons
 * and push the state to the pager adapter. OnInfoClick asks ColumnInfoPresenter to refetch, and
 * ShowColumnsInfo rebinds the page by assignment id.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Dralevik.GradeBook.Droid.Common.Presenter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Factory;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    /// <summary>
    /// Acts as the view for ColumnInfoPresenter results and for the toggles presenter, and as a
    /// global layout listener that decides when the read-more link shows.
    /// </summary>
    public class ColumnInfoFragment : Android.Support.V4.App.Fragment, IColumnInfoView,
        ViewTreeObserver.IOnGlobalLayoutListener, IGBUpdateAssignmentHeaderTogglesView
    {
        ColumnInfoPresenter presenter;

        View mRootView;
        ColumnInfoAdapter mAdapter;
        TextView heading, readmore;
        /// <summary>
        /// Copies of the fragment arguments, read in OnCreateView and reused later by the click
        /// handlers.
        /// </summary>
        string extra_column_detail, extra_from_activity;
        int extra_section_id;
        string extra_column_weight_status;
        /// <summary>
        /// The deserialized all-columns response; ShowColumnsInfo replaces it after a refetch.
        /// </summary>
        AllColumnDetailsResponse info;
        ImageView publicPrivate, lockColumn;
        TextView colName, colDate, colMonth, colCatName, colMarkingPeriod;
        /// <summary>
        /// Static, so it outlives this fragment. The other-grades click fills it with seven strings
        /// in this order: activity title, assignment id, section id, source activity name, weight
        /// status, marking-period name and marking-period id. Any reader must index it in that
        /// order.
        /// </summary>
        public static List<string> ColumnInfoBundleData;

        RecyclerView mRecyclerView;
        private string extra_mp_name;
        private string extra_mp_id;
        /// <summary>
        /// Taken from the response's MPLockStatus. When true, both toggle clicks stop early, and
        /// LockColumn shows the marking-period lock icon and forces ColumnLock to true.
        /// </summary>
        private bool marking_period_lock=false;
        private string marking_period_lock_string;

        /// <summary>
        /// The argument keys written here must match the keys OnCreateView reads. responseObject
        /// holds every column of the response, and index picks which one this page shows.
        /// </summary>
        public static ColumnInfoFragment NewInstance(int index, string responseObject, int sectionId, string fromActivityName, string columnWeightStatus, string mpName, string mpID)
        {
            ColumnInfoFragment fragment = new ColumnInfoFragment();

            Bundle bundle = new Bundle();
            bundle.PutInt("position", index);
            bundle.PutString("response", responseObject);
            bundle.PutInt("section_id", sectionId);
            bundle.PutString("activity_name", fromActivityName);
            bundle.PutString("column_weight", columnWeightStatus);
            bundle.PutString("MPname", mpName);
            bundle.PutString("MPid", mpID);
            fragment.Arguments = bundle;
            return fragment;

        }


        /// <summary>
        /// The header shown on this page. MakeColumnPrivate and LockColumn change its flags, so the
        /// next toggle request starts from the state the icons show.
        /// </summary>
        private Gbheaders gbHeaders;
        ColumnStatistics columnStats;
        /// <summary>
        /// Index into both the GBheaders and ColumnStatistics arrays, and the page position passed
        /// to the pager adapter's Update.
        /// </summary>
        int extra_position;

        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // Both presenters are created here, so they already exist when OnCreateView makes its
            // initial toggle calls.
            presenter = new ColumnInfoPresenter(this);
            gbUpdateTogglesPresenter = new GBUpdateAssignmentHeaderTogglesPresenter(this);

        }

        GBUpdateAssignmentHeaderTogglesPresenter gbUpdateTogglesPresenter;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Any failure during setup is logged, and the root view is still returned with
            // whatever was filled in before the failure.
            try
            {
                mRootView = inflater.Inflate(Resource.Layout.column_info_item, container, false);

                colName = mRootView.FindViewById<TextView>(Resource.Id.name);
                colDate = mRootView.FindViewById<TextView>(Resource.Id.date);
                colMonth = mRootView.FindViewById<TextView>(Resource.Id.month);
                colCatName = mRootView.FindViewById<TextView>(Resource.Id.catName);
                colMarkingPeriod = mRootView.FindViewById<TextView>(Resource.Id.markingperiod);

                heading = mRootView.FindViewById<TextView>(Resource.Id.colDescription);
                readmore = mRootView.FindViewById<TextView>(Resource.Id.readmore);
                mRecyclerView = mRootView.FindViewById<RecyclerView>(Resource.Id.columnInfoRecyclerView);

                RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);
                mRecyclerView.SetLayoutManager(mLayoutManager);

                publicPrivate = mRootView.FindViewById<ImageView>(Resource.Id.publicPrivate);
                lockColumn = mRootView.FindViewById<ImageView>(Resource.Id.lockColumn);

                extra_column_detail = Arguments.GetString("response");
                extra_position = Arguments.GetInt("position");
                extra_section_id = Arguments.GetInt("section_id");
                // The two-argument GetString falls back to "" when a key is absent.
                extra_from_activity = Arguments.GetString("activity_name", "");
                extra_column_weight_status = Arguments.GetString("column_weight", "");
                extra_mp_name = Arguments.GetString("MPname", "");
                extra_mp_id = Arguments.GetString("MPid", "");

                // The response is deserialized and the header views are filled only when the
                // response string is not empty.
                if (extra_column_detail != "")
                {
                    info = JsonConvert.DeserializeObject<AllColumnDetailsResponse>(extra_column_detail);
                    marking_period_lock = info.MPLockStatus;
                    // Both arrays are indexed by the same position, so the two lists must be in
                    // the same column order. For example, position 2 takes the third header and
                    // the third statistics entry. ShowColumnsInfo matches by AssignmentID instead.
                    gbHeaders = info.GBheaders.ToArray()[extra_position];
                    columnStats = info.ColumnStatistics.ToArray()[extra_position];
                    colName.Text = gbHeaders.ShortName;
                    // "dd" gives a two-digit day and "MMM" an abbreviated month, both in the
                    // invariant culture; 5 March shows as "05" and "Mar".
                    colDate.Text = gbHeaders.AssignmentDate.Date.ToString("dd", CultureInfo.InvariantCulture);
                    colMonth.Text = gbHeaders.AssignmentDate.ToString("MMM", CultureInfo.InvariantCulture);
                    colCatName.Text = gbHeaders.AssignmentCategory;
                    // Lower-casing first makes ToTitleCase capitalise every word, so "first term"
                    // and "FIRST TERM" both show as "First Term".
                    colMarkingPeriod.Text = new CultureInfo("en-US").TextInfo.ToTitleCase(gbHeaders.CharName25.ToLower());
                    // Colours the header strip and switches the header text to black on a white
                    // strip.
                    SetCarouselColor(gbHeaders.ColorCode);

                    if (!String.IsNullOrWhiteSpace(gbHeaders.AssignmentDescription))
                    {
                        heading.Text = gbHeaders.AssignmentDescription;
                        // Starts collapsed at two lines; OnGlobalLayout then decides whether
                        // read-more is needed.
                        heading.SetMaxLines(2);
                    }
                    else
                    {
                        heading.Text = "No Description";
                        heading.Gravity = GravityFlags.Center;
                    }
                }

                // Standard and Hybrid sections get both toggle icons at half opacity and disabled.
                // Every other section type, including a null one, gets them opaque and enabled.
                // Equals is an ordinal, case-sensitive comparison.
                if (info.SectionType != null && (info.SectionType.Equals("Standard") || info.SectionType.Equals("Hybrid")))
                {
                    publicPrivate.Alpha = 0.5f;
                    lockColumn.Alpha = 0.5f;
                    publicPrivate.Enabled = false;
                    lockColumn.Enabled = false;
                }
                else
                {
                    publicPrivate.Alpha = 1f;
                    lockColumn.Alpha = 1f;
                    publicPrivate.Enabled = true;
                    lockColumn.Enabled = true;
                }

                // The section type and the weight status passed here decide which statistic rows
                // the adapter lists.
                mAdapter = new ColumnInfoAdapter(Activity, gbHeaders, columnStats, presenter, extra_column_weight_status, info.SectionType);
                mRecyclerView.SetAdapter(mAdapter);

                // The listener runs on every layout pass of the heading, so the read-more link
                // follows the text's current line count.
                heading.ViewTreeObserver.AddOnGlobalLayoutListener(this);
                // The state is read from the link's own text. "Read more" expands the heading to
                // four scrollable lines, and any other text collapses it back to two lines and
                // removes scrolling.
                readmore.Click += delegate (object s, EventArgs e)
                {
                    if (readmore.Text.ToString().Equals(GetString(Resource.String.read_more)))
                    {
                        heading.SetMaxLines(4);
                        readmore.Text = GetString(Resource.String.read_less);
                        heading.MovementMethod = new ScrollingMovementMethod();

                    }
                    else
                    {
                        heading.SetMaxLines(2);
                        readmore.Text = GetString(Resource.String.read_more);
                        heading.MovementMethod = null;
                    }
                };

                TextView otherGrades = mRootView.FindViewById<TextView>(Resource.Id.otherGrades);
                // When offline, only a snackbar shows. When online, the handler fills the static
                // bundle list, sets two static flags on ColumnDetailFragment, and returns an
                // intent naming ColumnDetailActivity as the activity result. It then finishes, so
                // the intent is handed back as a result and is never started here.
                otherGrades.Click += delegate (object s, EventArgs e)
                {
                    if (Utils.IsConnected(Activity))
                    {
                        ColumnInfoBundleData = new List<string>();
                        ColumnInfoBundleData.Add(Activity.Title);
                        ColumnInfoBundleData.Add(gbHeaders.AssignmentID.ToString());
                        ColumnInfoBundleData.Add(extra_section_id.ToString());
                        ColumnInfoBundleData.Add(extra_from_activity);
                        ColumnInfoBundleData.Add(extra_column_weight_status);
                        ColumnInfoBundleData.Add(extra_mp_name);
                        ColumnInfoBundleData.Add(extra_mp_id);
                        Intent intent = new Intent(Activity, typeof(ColumnDetail.ColumnDetailActivity));
                        Activity.SetResult(Result.Ok, intent);
                        ColumnDetail.ColumnDetailFragment.isFromColumnInfoFragment = true;
                        ColumnDetail.ColumnDetailFragment.countInAverageClick = true;

                        Activity.Finish();
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, mRootView, GetString(Resource.String.no_internet_connection));
                    }

                };

                //initial ui setup
                gbUpdateTogglesPresenter.OnPublicPrivateClick(gbHeaders.PublicAssignment);
                // Applies the loaded public and lock flags before any click handler is attached.
                gbUpdateTogglesPresenter.OnLockClick(gbHeaders.ColumnLock);

                // The checks run in order: connectivity, marking-period lock, then column lock and
                // the shared-column setting. Only the offline case gives feedback; every other
                // failed check does nothing. The service-access gradebook works out a message and
                // target flags for the flipped PublicAssignment, and nothing is sent until OK is
                // tapped in the dialog.
                publicPrivate.Click += delegate (object s, EventArgs e)
                {
                    if (Utils.IsConnected(Activity)) {
                        if (!marking_period_lock)
                        {
                            if (!gbHeaders.ColumnLock && info.DefaultColumnSettings.SharedColumnIsEnabled)
                            {
                                try
                                {
                                    // Set before the dialog opens, so it stays true even if the
                                    // user cancels.
                                    ColumnDetail.ColumnDetailFragment.countInAverageClick = true;

                                    GradeBookFactory iFactory = GradeBookFactory.GetInstance;
                                    var iGradeBook = iFactory.CreateGradeBookInstance(GradeBookTypeEnum.ServiceAccess);
                                    UpdateColumnProperty settingMessage = iGradeBook.GetColumnSettingMessage(info.DefaultColumnSettings, gbHeaders.CountInAverage, !gbHeaders.PublicAssignment);
                                    AlertPrivatePublicChange(settingMessage);
                                }
                                catch (CustomServiceException exc)
                                {
                                    UIHelper.UnauthorizedAlertShow(Activity, exc.Message);

                                }
                                catch (Exception ex)
                                {
                                    UIHelper.LogException(ex, Activity);

                                }

                            }
                        }
                    } else
                    {
                        UIHelper.ShowSnackBar(Activity, mRootView, GetString(Resource.String.no_internet_connection));
                    }

                };

                // The marking-period lock is checked before connectivity here, so under that lock
                // an offline tap shows no snackbar. The request copies the current flags and
                // inverts only ColumnLock; for example, a locked column sends ColumnLock=false and
                // keeps its public and count-in-average values.
                lockColumn.Click += delegate (object s, EventArgs e)
                {
                    if (!marking_period_lock)
                    {
                        if (Utils.IsConnected(Activity))
                        {
                            ColumnDetail.ColumnDetailFragment.countInAverageClick = true;
                            GBUpdateAssignmentHeaderModelRequest lockRequest = new GBUpdateAssignmentHeaderModelRequest();
                            lockRequest.AssignmentId = gbHeaders.AssignmentID;
                            lockRequest.PublicAssignment = gbHeaders.PublicAssignment;
                            lockRequest.CountInAverage = gbHeaders.CountInAverage;
                            lockRequest.ColumnLock = !gbHeaders.ColumnLock;
                            // AssignmentWeight goes through Convert.ToDecimal, so a value it
                            // cannot convert throws out of the handler.
                            lockRequest.ColumnWeight = Convert.ToDecimal(gbHeaders.AssignmentWeight);

                            gbUpdateTogglesPresenter.OnLockClick(Activity, Activity, !gbHeaders.ColumnLock, lockRequest);

                        }
                        else
                        {
                            UIHelper.ShowSnackBar(Activity, mRootView, GetString(Resource.String.no_internet_connection));
                        }
                    }

                };
            }
            catch (Exception exc)
            {
                // This catch covers the whole setup, so failures here are logged with Context
                // rather than Activity.
                UIHelper.LogException(exc, Context);
            }

            return mRootView;

        }

        /// <summary>
        /// The title depends on an exact match with two fixed message texts that describe a shared
        /// column. Any other message, even one with slightly different wording, gets the Private
        /// title.
        /// </summary>
        private void AlertPrivatePublicChange(UpdateColumnProperty updateColumnProperty)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                AlertDialog alert = builder.Create();

                // Equals is ordinal, so a change of case or punctuation in the service message
                // changes the title.
                if (updateColumnProperty.Message.Equals("This column will be shared on the PlusPortals and will count in the students' averages.") ||
                    updateColumnProperty.Message.Equals("This column will be shared on the PlusPortals yet will not count in the students' averages."))
                {
                    alert.SetTitle("Column Status Change: Public");
                }
                else
                {
                    alert.SetTitle("Column Status Change: Private");
                }


                alert.SetMessage(updateColumnProperty.Message);

                // The request takes its public and count-in-average values from the computed
                // UpdateColumnProperty, not from toggling gbHeaders. It keeps the current lock and
                // weight.
                alert.SetButton(GetString(Resource.String.ok), (c, ev) =>
                {
                    GBUpdateAssignmentHeaderModelRequest req = new GBUpdateAssignmentHeaderModelRequest();
                    req.AssignmentId = gbHeaders.AssignmentID;
                    req.PublicAssignment = updateColumnProperty.PublicAssignment;
                    req.CountInAverage = updateColumnProperty.CountInAverage;
                    req.ColumnLock = gbHeaders.ColumnLock;
                    req.ColumnWeight = Convert.ToDecimal(gbHeaders.AssignmentWeight);

                    // Connectivity is checked again because the dialog can stay open after the
                    // first check.
                    if (Utils.IsConnected(Activity))
                    {
                        gbUpdateTogglesPresenter.OnPublicPrivateClick(Activity, Activity, req.PublicAssignment, req);
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, mRootView, GetString(Resource.String.no_internet_connection));
                    }

                });

                // Cancel only closes the dialog, and no request is built.
                alert.SetButton2(GetString(Resource.String.Cancel), (c, ev) => { alert.Dismiss(); });

                alert.Show();

            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        /// <summary>
        /// Inverts only the flags whose argument is true. For example, (true, false) on a private,
        /// locked column gives PublicAssignment=true and ColumnLock=true. If reading the header
        /// throws, the partly filled request is still returned.
        /// </summary>
        GBUpdateAssignmentHeaderModelRequest CreateRequest(Boolean onPublicClick, Boolean OnLockClick)
        {
            GBUpdateAssignmentHeaderModelRequest req = new GBUpdateAssignmentHeaderModelRequest();

            try
            {
                req.AssignmentId = gbHeaders.AssignmentID;
                req.PublicAssignment = onPublicClick ? !gbHeaders.PublicAssignment : gbHeaders.PublicAssignment;
                req.CountInAverage = gbHeaders.CountInAverage;
                req.ColumnLock = OnLockClick ? !gbHeaders.ColumnLock : gbHeaders.ColumnLock;
                req.ColumnWeight = Convert.ToDecimal(gbHeaders.AssignmentWeight);

            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }

            return req;
        }

        /// <summary>
        /// Color.ParseColor takes "#RRGGBB" or "#AARRGGBB". A malformed or null code throws, the
        /// exception is logged, and the text colours stay unchanged.
        /// </summary>
        public void SetCarouselColor(string colorcode)
        {
            try
            {
                var relLayout = mRootView.FindViewById<RelativeLayout>(Resource.Id.carouselTitle);

                if (relLayout != null)
                {
                    relLayout.SetBackgroundColor(Color.ParseColor(colorcode));
                }

                // The comparison ignores case, so "#ffffff" and "#FFFFFF" both match, but an
                // eight-digit "#FFFFFFFF" does not. Other colours keep the text colours set in the
                // layout.
                if (colorcode.ToLower() == "#FFFFFF".ToLower())
                {
                    colName.SetTextColor(Color.Black);
                    colMonth.SetTextColor(Color.Black);
                    colDate.SetTextColor(Color.Black);
                    colCatName.SetTextColor(Color.Black);
                    colMarkingPeriod.SetTextColor(Color.Black);
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        #region ColumnInfoAdapter Class

        /// <summary>
        /// Each row is a label string, and the label decides which header or statistics value the
        /// row shows.
        /// </summary>
        class ColumnInfoAdapter : RecyclerView.Adapter
        {
            ColumnInfoPresenter presenter;

            Gbheaders headers;
            Context context;
            ColumnStatistics stats;
            bool column_weight_status;
            int columnStatisticsCount;
            string sectionType;
            List<string> columnStatTextList;
            object temp = new object();

            public ColumnInfoAdapter(Context _context, Gbheaders _headers, ColumnStatistics _stats, ColumnInfoPresenter _presenter, string _columnweight_status, string _sectionType)
            {
                try
                {
                    context = _context;
                    presenter = _presenter;
                    headers = _headers;
                    stats = _stats;
                    sectionType = _sectionType;
                    // Weight rows are on only when the status is exactly "Y"; "y", "" or null turn
                    // them off.
                    column_weight_status = _columnweight_status == "Y";
                    columnStatTextList = new List<string>();
                    // Copies the shared constant list into a new list, so the Clear and Remove
                    // calls below leave the constant unchanged.
                    columnStatTextList.AddRange(SharedConstants.ColumnStatisticsList);
                    columnStatisticsCount = columnStatTextList.Count;

                    // A Standard section shows only a Column Weight row when weights are on, and
                    // no rows when they are off. Other section types drop the Column Weight row
                    // when weights are off and keep the full list when they are on.
                    if (sectionType != null && sectionType.Equals("Standard"))
                    {
                        columnStatTextList.Clear();
                        if (column_weight_status)
                        {
                            columnStatTextList.Add("Column Weight");
                            columnStatisticsCount = 1;
                        }
                        else
                        {
                            columnStatisticsCount = 0;
                        }

                    }
                    else if (!column_weight_status)
                    {
                        columnStatTextList.Remove("Column Weight");
                        columnStatisticsCount = columnStatTextList.Count - 1;
                    }
                    else
                    {
                        columnStatisticsCount = columnStatTextList.Count;
                    }
                }
                catch (Exception exc)
                {
                    UIHelper.LogException(exc, context);
                }


            }
            /// <summary>
            /// Counts the label list itself, so a Standard section with weights off yields zero
            /// rows.
            /// </summary>
            public override int ItemCount
            {
                get { return columnStatTextList.Count(); }
            }
            public object OnClick { get; private set; }

            /// <summary>
            /// The trimmed label picks the value. Any label not listed below shows an empty value.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    ColumnInfoHolder vh = holder as ColumnInfoHolder;
                    vh.mName.Text = columnStatTextList[position];
                    switch (columnStatTextList[position].Trim())
                    {
                        case "Possible Points":
                            // A value whose ToString is empty, as a Nullable<T> without a value
                            // gives, shows " -- ". Any other value shows its ToString text in the
                            // current culture.
                            vh.mValue.Text = headers.PossiblePoints.ToString() == null || headers.PossiblePoints.ToString() == "" ? " -- " : headers.PossiblePoints.ToString();
                            break;
                        case "Column Weight":
                            vh.mValue.Text = headers.AssignmentWeight.ToString() == null || headers.AssignmentWeight.ToString() == "" ? " -- " : headers.AssignmentWeight.ToString();
                            break;
                        case "Mean":
                            vh.mValue.Text = stats.Mean.ToString() == null || stats.Mean.ToString() == "" ? " -- " : stats.Mean.ToString();
                            break;
                        case "Median":
                            vh.mValue.Text = stats.Median.ToString() == null || stats.Median.ToString() == "" ? " -- " : stats.Median.ToString();
                            break;
                        case "Student Score Count":
                            vh.mValue.Text = stats.StudentCount.ToString() == null || stats.StudentCount.ToString() == "" ? " -- " : stats.StudentCount.ToString();

                            break;
                        case "Range":
                            vh.mValue.Text = stats.Range.ToString() == null || stats.Range.ToString() == "" ? " -- " : stats.Range.ToString();

                            break;
                        case "Standard Deviation":
                            vh.mValue.Text = stats.StandardDeviation.ToString() == null || stats.StandardDeviation.ToString() == "" ? " -- " : stats.StandardDeviation.ToString();

                            break;
                        case "Variance":
                            vh.mValue.Text = stats.Variance.ToString() == null || stats.Variance.ToString() == "" ? " -- " : stats.Variance.ToString();

                            break;
                        case "Interquartile Range":
                            vh.mValue.Text = stats.InterQuartile.ToString() == null || stats.InterQuartile.ToString() == "" ? " -- " : stats.InterQuartile.ToString();

                            break;
                        case "High Score":
                            vh.mValue.Text = stats.HighScore.ToString() == null || stats.HighScore.ToString() == "" ? " -- " : stats.HighScore.ToString();

                            break;
                        case "Low Score":
                            vh.mValue.Text = stats.LowScore.ToString() == null || stats.LowScore.ToString() == "" ? " -- " : stats.LowScore.ToString();

                            break;
                        case "Top Quartile":
                            vh.mValue.Text = stats.TopQuartile.ToString() == null || stats.TopQuartile.ToString() == "" ? " -- " : stats.TopQuartile.ToString();

                            break;
                        case "Bottom Quartile":
                            vh.mValue.Text = stats.BottomQuartile.ToString() == null || stats.BottomQuartile.ToString() == "" ? " -- " : stats.BottomQuartile.ToString();

                            break;
                        default:
                            vh.mValue.Text = "";
                            break;
                    }
                }
                catch (Exception exc)
                {
                    UIHelper.LogException(exc, context);
                }
            }
            /// <summary>
            /// Each row is inflated from columninfo_layout, and the holder receives the adapter's
            /// OnClick value.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.columninfo_layout, parent, false);
                return new ColumnInfoHolder(view, OnClick);
            }

            #region ColumnInfoHolder Class

            /// <summary>
            /// Looks up the row's name, value, divider and parent views once when the row is
            /// created, so binding only sets their text.
            /// </summary>
            public class ColumnInfoHolder : RecyclerView.ViewHolder
            {
                object onClick;
                public View mViewBelowHeaderText { get; private set; }
                public TextView mName { get; private set; }
                public TextView mValue { get; private set; }
                public View mView { get; private set; }
                public RelativeLayout mItem { get; private set; }

                public ColumnInfoHolder(View itemView, object onClick) : base(itemView)
                {
                    mName = itemView.FindViewById<TextView>(Resource.Id.columnInfoName);
                    mValue = itemView.FindViewById<TextView>(Resource.Id.columnInfoValue);
                    mView = itemView.FindViewById<View>(Resource.Id.columnInfoViewBelowItem);
                    mItem = itemView.FindViewById<RelativeLayout>(Resource.Id.columnInfoParent);
                    this.onClick = onClick;
                }
            }
            #endregion

        }

        #endregion

        #region IGBUpdateAssignmentHeaderTogglesView

        /// <summary>
        /// Reads the heading's laid-out line count. Exactly two lines keeps the two-line cap and
        /// hides the link, more than two shows the link, and fewer hides it. If Layout is null
        /// before the first layout, the exception is logged.
        /// </summary>
        public void OnGlobalLayout()
        {
            try
            {
                if (heading.Layout.LineCount == 2)
                {
                    heading.SetMaxLines(2);
                    readmore.Visibility = ViewStates.Gone;
                }
                else if (heading.Layout.LineCount > 2)
                {
                    readmore.Visibility = ViewStates.Visible;
                }
                else
                {
                    readmore.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        /// <summary>
        /// Keeps gbHeaders.PublicAssignment in line with the icon, as LockColumn does. The icon pair
        /// depends on whether shared columns are enabled and on the marking-period lock; under that
        /// lock the private icons are always used.
        /// </summary>
        public void MakeColumnPrivate(bool isPublic)
        {
            try
            {
                // Stored first, so that UpdateEditableLockUI and the next toggle request use the
                // new value.
                gbHeaders.PublicAssignment = isPublic;
                if (!marking_period_lock)
                {
                    if (info.DefaultColumnSettings.SharedColumnIsEnabled)
                    {
                        // For example, with shared columns enabled and isPublic true, the icon
                        // becomes makingitpublicpressed.
                        publicPrivate.SetImageResource(isPublic ? Resource.Mipmap.makingitpublicpressed : Resource.Mipmap.makingitpublic);
                    }
                    else
                    {
                        publicPrivate.SetImageResource(isPublic ? Resource.Mipmap.makingitprivatepressed : Resource.Mipmap.makeitprivate);
                    }
                }
                else
                {
                    publicPrivate.SetImageResource(isPublic ? Resource.Mipmap.makingitprivatepressed : Resource.Mipmap.makeitprivate);
                }
                // Sends the updated flags to the pager so the page's entry there stays in step.
                UpdateEditableLockUI();
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        /// <summary>
        /// Keeps gbHeaders.ColumnLock and the lock icon together. Under the marking-period lock,
        /// value is ignored and the column counts as locked, which also blocks the public-private
        /// toggle through its ColumnLock check.
        /// </summary>
        public void LockColumn(bool value)
        {
            try
            {
                if (!marking_period_lock)
                {
                    if (value)
                    {
                        lockColumn.SetImageResource(Resource.Mipmap.unlockcolumn);
                        gbHeaders.ColumnLock = true;
                    }
                    else
                    {
                        lockColumn.SetImageResource(Resource.Mipmap.lockcolumn);
                        gbHeaders.ColumnLock = false;
                    }
                }
                else
                {
                    lockColumn.SetImageResource(Resource.Mipmap.lockmarkingperiod);
                    gbHeaders.ColumnLock = true;
                }
                UpdateEditableLockUI();
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        public void UpdateEditableLockUI()
        {
            try
            {
                // Uses the pager fragment's static adapter with this page's position. If that
                // adapter is not set, the exception is only logged.
                ColumnInfoViewPagerFragment.mAdapter.Update(extra_position, gbHeaders.PublicAssignment, gbHeaders.ColumnLock);
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        /// <summary>
        /// Loads this page's column again; ShowColumnsInfo receives it.
        /// </summary>
        public void OnInfoClick()
        {
            // Refetches using the header currently shown, so the fetch follows that column's
            // AssignmentID.
            if (Utils.IsConnected(Activity))
            {
                presenter.GetColumnsInfo(Activity, gbHeaders.AssignmentID, extra_section_id);
            }
            else
            {
                UIHelper.ShowSnackBar(Activity, mRootView, GetString(Resource.String.no_internet_connection));
            }
        }

        /// <summary>
        /// Shows this page's column from a fresh response: its statistics and toggle icons.
        /// </summary>
        public void ShowColumnsInfo(AllColumnDetailsResponse response)
        {
            try
            {
                info = response;
                marking_period_lock = info.MPLockStatus;
                // Matches by the old header's AssignmentID rather than by position. If the column
                // is missing, First throws and the exception is logged, but info and
                // marking_period_lock have already been replaced while the old header stays.
                gbHeaders = info.GBheaders.First(x => x.AssignmentID == gbHeaders.AssignmentID);
                columnStats = info.ColumnStatistics.First(x => x.AssignmentID == gbHeaders.AssignmentID);
                // A new adapter replaces the old one, so the statistic rows reflect the fresh
                // response and section type.
                mAdapter = new ColumnInfoAdapter(Activity, gbHeaders, columnStats, presenter, extra_column_weight_status, info.SectionType);
                mRecyclerView.SetAdapter(mAdapter);
                // Reapplies the toggle state from the refreshed header.
                gbUpdateTogglesPresenter.OnPublicPrivateClick(gbHeaders.PublicAssignment);
                gbUpdateTogglesPresenter.OnLockClick(gbHeaders.ColumnLock);
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        #endregion
    }
}
