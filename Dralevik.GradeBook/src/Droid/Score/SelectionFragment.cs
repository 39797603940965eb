/*
 * Shows a single-choice, expandable list of either annotations or special score symbols for one
 * student, depending on the "selection_type" argument, and returns the picked entry as the
 * activity result. NewInstance packs the type and student name into the fragment arguments, and
 * OnCreateView reads them back, sets the title and asks the presenter to fetch the list when the
 * device is connected. The presenter awaits the score service, maps each entry into a
 * SingleSelectionExpandableListModel and passes the list back through LoadAnnotations or
 * LoadSpecialScores, which build the adapter. In the adapter, tapping a row's dropdown opens or
 * closes its body with a height animation. Tapping its radio button goes through the presenter to
 * OnSelection, which fills an Intent and finishes the activity. Only the values "annotation" and
 * "special_scores" set a title, start a fetch, set the header visibility or add extras; any other
 * value loads nothing.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Animation;
using Dralevik.GradeBook.Droid.Util;

namespace Dralevik.GradeBook.Droid.Score
{
    /// <summary>
    /// Acts as the view half of the presenter pair, so the presenter calls back into it through the
    /// ISelectionView methods once data arrives.
    /// </summary>
    public class SelectionFragment : Android.Support.V4.App.Fragment, ISelectionView
    {
        /// <summary>
        /// Created in OnCreate and set to null in OnDestroy; the adapter keeps its own reference to
        /// the same presenter.
        /// </summary>
        SelectionPresenter presenter;
        RecyclerView recyclerView;
        /// <summary>
        /// Filled from the arguments in OnCreateView; it is later read by the load callbacks,
        /// OnSelection and the adapter.
        /// </summary>
        private string EXTRA_SELECTION_TYPE;
        private string EXTRA_STUDENT_NAME;
        private View rootView;
        SelectionAdapter adapter;
        private LinearLayoutManager layoutManager;

        /// <summary>
        /// The keys "selection_type" and "student_name" written here are the ones OnCreateView
        /// reads back from Arguments.
        /// </summary>
        public static SelectionFragment NewInstance(string type, string studentName)
        {
            var fragment = new SelectionFragment();
            var b = new Bundle();
            b.PutString("selection_type", type);
            b.PutString("student_name", studentName);
            fragment.Arguments = b;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The presenter is built only when none exists, so a repeated OnCreate on the same
            // instance keeps the presenter already in use.
            if (presenter == null)
            {
                presenter = new SelectionPresenter(this);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The root view is returned even if the setup below throws, because the catch only
            // logs the exception.
            rootView = inflater.Inflate(Resource.Layout.fragment_selection, container, false);

            try
            {
                recyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.selectionList);

                // A layout manager is needed before the RecyclerView can lay out rows; the load
                // callbacks later swap in a new one.
                layoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(layoutManager);

                EXTRA_SELECTION_TYPE = Arguments.GetString("selection_type");
                EXTRA_STUDENT_NAME = Arguments.GetString("student_name");

                if (EXTRA_SELECTION_TYPE.Equals("annotation"))
                {
                    // Without a connection no fetch starts and the title is not set, so the list
                    // stays empty and only the snack bar appears.
                    if (Util.Utils.IsConnected(Activity))
                    {
                        Activity.Title = GetString(Resource.String.annotations);
                        presenter.GetAnnotations(Activity, Activity);
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_internet));
                    }
                }
                else if (EXTRA_SELECTION_TYPE.Equals("special_scores"))
                {
                    if (Util.Utils.IsConnected(Activity))
                    {
                        Activity.Title = GetString(Resource.String.scoreSymbols);
                        presenter.GetSpecialScores(Activity, Activity);
                    }
                    else
                    {
                        UIHelper.ShowSnackBar(Activity, rootView, GetString(Resource.String.no_internet));
                    }
                }

                //name
                rootView.FindViewById<TextView>(Resource.Id.nameTv).Text = EXTRA_STUDENT_NAME;

                //Headers
                if (EXTRA_SELECTION_TYPE.Equals("annotation"))
                {
                    // The column header row is hidden for annotations, matching the annotation
                    // rows, whose binding hides both extra column layouts.
                    rootView.FindViewById<TextView>(Resource.Id.rl_headers).Visibility = ViewStates.Gone;
                }
                else if(EXTRA_SELECTION_TYPE.Equals("special_scores"))
                {
                    rootView.FindViewById<TextView>(Resource.Id.rl_headers).Visibility = ViewStates.Visible;
                }
            }
            catch(Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return rootView;
        }

        /// <summary>
        /// Called by the presenter after the annotation fetch succeeds; the adapter gets
        /// EXTRA_SELECTION_TYPE, which picks the annotation branch of its binding.
        /// </summary>
        void ISelectionView.LoadAnnotations(List<SingleSelectionExpandableListModel> listValue)
        {
            adapter = new SelectionAdapter(Activity, listValue, presenter, EXTRA_SELECTION_TYPE);
            // A fresh layout manager replaces the one from OnCreateView and is kept in the
            // layoutManager field, through which onExpand scrolls.
            recyclerView.SetLayoutManager(layoutManager = new LinearLayoutManager(Activity));
            recyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// Called by the presenter when the response carries an error message; nothing is done, so
        /// the list stays as it was.
        /// </summary>
        public void OnErrorLoadingList()
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // After this, the fragment no longer holds the presenter; the adapter's own reference
            // is untouched.
            if (presenter != null) { presenter = null; }
        }

        /// <summary>
        /// Same steps as LoadAnnotations; the adapter binds these rows with the special score
        /// branch because of EXTRA_SELECTION_TYPE.
        /// </summary>
        void ISelectionView.LoadSpecialScores(List<SingleSelectionExpandableListModel> listValue)
        {
            adapter = new SelectionAdapter(Activity, listValue, presenter, EXTRA_SELECTION_TYPE);
            recyclerView.SetLayoutManager(layoutManager = new LinearLayoutManager(Activity));
            recyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// Reached through SelectionPresenter.GetSelectedItem whenever a row's radio button is
        /// tapped, so a single tap ends the screen.
        /// </summary>
        void ISelectionView.OnSelection(SingleSelectionExpandableListModel selectedScore)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(StudentScoreFragment));

                intent.PutExtra("selection_type", EXTRA_SELECTION_TYPE);

                // For an annotation the result carries its code (header), id and note text, e.g.
                // header "AB" gives extra "code" = "AB".
                if (EXTRA_SELECTION_TYPE.Equals("annotation"))
                {
                    intent.PutExtra("code", selectedScore.header);
                    intent.PutExtra("noteId", selectedScore.noteId);
                    intent.PutExtra("note", selectedScore.name);
                }
                else if (EXTRA_SELECTION_TYPE.Equals("special_scores"))
                {
                    // The extra key is the selection type string itself, so the receiver reads
                    // "special_scores" to get the chosen symbol's shortcut.
                    intent.PutExtra(EXTRA_SELECTION_TYPE, selectedScore.shortcut);
                }

                // The Intent is set as the Ok result of the hosting activity, which then finishes.
                Activity.SetResult(Result.Ok, intent);
                Activity.Finish();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Binds the model list to rows and keeps at most one recorded selected row and one
        /// recorded open row; the flags on the model items and the two position fields together
        /// decide what each row draws.
        /// </summary>
        private class SelectionAdapter : RecyclerView.Adapter
        {
            private Context context;
            private string selectionType;
            public SelectionPresenter presenter;
            /// <summary>
            /// Position of the last row whose radio button was tapped; -1 means no row has been
            /// tapped yet.
            /// </summary>
            public int previousSelection = -1;
            /// <summary>
            /// Position of the row recorded as open; -1 means no row has been opened yet.
            /// </summary>
            public int previousExpandPosition = -1;
            /// <summary>
            /// The constructor replaces this empty list with the caller's list, so UpdateList
            /// clears and refills that same list object.
            /// </summary>
            private List<SingleSelectionExpandableListModel> list = new List<SingleSelectionExpandableListModel>();

            public SelectionAdapter(Context context, List<SingleSelectionExpandableListModel> list, SelectionPresenter presenter, string selectionType)
            {
                this.context = context;
                this.list = list;
                this.presenter = presenter;
                this.selectionType = selectionType;
            }
            /// <summary>
            /// Caches the views of one selection_single_item row; the score fields and the label
            /// fields are used by different selection types.
            /// </summary>
            public class SelctionHolder : RecyclerView.ViewHolder
            {
                public LinearLayout ll;
                public LinearLayout dropdown;
                public ImageView radioButton;
                public TextView headerName;
                public ImageView indicator;
                public LinearLayout body;
                //scores
                public TextView nameTv;
                public TextView shortcutTv;
                public TextView valueTv;
                //annotations
                public TextView nameLabel;

                public TextView shortcutLabel;
                public TextView valueLabel;

                public RelativeLayout relativeLayout3;
                public RelativeLayout relativeLayout2;

                public SelctionHolder(View itemView) : base(itemView)
                {
                    ll = itemView.FindViewById<LinearLayout>(Resource.Id.ll);
                    dropdown = itemView.FindViewById<LinearLayout>(Resource.Id.dropdown);
                    radioButton = itemView.FindViewById<ImageView>(Resource.Id.multiple_choice_radio_btn);
                    headerName = itemView.FindViewById<TextView>(Resource.Id.headerNameTv);
                    indicator = itemView.FindViewById<ImageView>(Resource.Id.indicatorIv);
                    body = itemView.FindViewById<LinearLayout>(Resource.Id.body);

                    //scores n annotations
                    nameLabel = itemView.FindViewById<TextView>(Resource.Id.headerTv);
                    // These labels are looked up for every row, but binding here only sets
                    // nameLabel, and only for annotations.
                    shortcutLabel = itemView.FindViewById<TextView>(Resource.Id.shortcutHeaderTv);
                    valueLabel = itemView.FindViewById<TextView>(Resource.Id.multiplierHeaderTv);

                    nameTv = itemView.FindViewById<TextView>(Resource.Id.nameTv);
                    shortcutTv = itemView.FindViewById<TextView>(Resource.Id.shortcutTv);
                    valueTv = itemView.FindViewById<TextView>(Resource.Id.valueTv);

                    relativeLayout2 = itemView.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2);
                    relativeLayout3 = itemView.FindViewById<RelativeLayout>(Resource.Id.relativeLayout3);
                }
            }

            /// <summary>
            /// Counts the list object currently held, which UpdateList changes in place.
            /// </summary>
            public override int ItemCount
            {
                get
                {
                    return list.Count();
                }
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                SelctionHolder thisholder;
                try
                {
                    thisholder = holder as SelctionHolder;
                    // The guard skips binding for a negative position, leaving the row as it was.
                    if (position > -1)
                    {
                        var item = list[position];
                        thisholder.headerName.Text = item.header;

                        // Special score rows show name, shortcut and value, and each of them is
                        // hidden when empty.
                        if (selectionType.Equals("special_scores"))
                        {
                            if (!String.IsNullOrEmpty(item.name))
                            {
                                thisholder.nameTv.Text = item.name;
                                thisholder.nameTv.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                thisholder.nameTv.Visibility = ViewStates.Gone;
                            }

                            if (!String.IsNullOrEmpty(item.shortcut))
                            {
                                thisholder.shortcutTv.Text = item.shortcut;
                                thisholder.shortcutTv.Visibility = ViewStates.Visible;
                            }
                            else
                            {

                                thisholder.shortcutTv.Visibility = ViewStates.Gone;
                            }

                            // The value is shown as a percentage, e.g. value "50" is shown as
                            // "50%".
                            if (!String.IsNullOrEmpty(item.value))
                            {
                                thisholder.valueTv.Text = item.value + "%";
                                thisholder.valueTv.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                // An empty value shows "*" and leaves the view's visibility as it
                                // already was.
                                thisholder.valueTv.Text = "*";
                            }

                        }
                        else if (selectionType.Equals("annotation"))
                        {
                            if (!String.IsNullOrEmpty(item.name))
                            {
                                // Annotation rows reuse nameTv for the note text under the fixed
                                // label "Note".
                                thisholder.nameLabel.Text = "Note";
                                thisholder.nameTv.Text = item.name;
                                thisholder.nameTv.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                thisholder.nameTv.Visibility = ViewStates.Gone;
                            }

                            // The two extra column layouts are hidden, so an annotation row shows
                            // only its code and note.
                            thisholder.relativeLayout2.Visibility = ViewStates.Gone;
                            thisholder.relativeLayout3.Visibility = ViewStates.Gone;
                        }


                        // A row is drawn checked only when its flag is set and it is also the
                        // recorded previousSelection, so a set flag alone is not enough.
                        if (item.isSelected && previousSelection == position)
                        {
                            thisholder.radioButton.SetImageResource(Resource.Drawable.ic_check_solo);
                        }
                        else
                        {
                            thisholder.radioButton.SetImageResource(Resource.Drawable.ic_uncheck);
                        }

                        // isExpandable false marks an open row, and the row must also be the
                        // recorded one; e.g. the first tap on row 2 sets previousExpandPosition =
                        // 2 and isExpandable = false, so row 2 opens here.
                        if (!item.isExpandable && previousExpandPosition == position)
                        {
                            thisholder.indicator.SetImageResource(Resource.Drawable.ic_up);

                            float ollY = thisholder.ll.GetY();

                            thisholder.body.Visibility = ViewStates.Visible;

                            // origin measuring mode (auto-measured)
                            int widthSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                            int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

                            // Measuring with unspecified specs gives the body's natural height,
                            // which is the end height of the opening animation.
                            thisholder.body.Measure(widthSpec, heightSpec);
                            ValueAnimator mAnimator = slideAnimator(0, thisholder.body.MeasuredHeight, thisholder.body);
                            mAnimator.Start();

                            // The index passed is that of the last row, not of the opened row, so
                            // the list scrolls toward its end through the presenter and the
                            // fragment's onExpand.
                            presenter.OnExpand(list.Count() - 1);
                        }
                        else
                        {
                            // Every row that is not the recorded open row takes this path on each
                            // bind, so its body animates from its current height down to zero.
                            thisholder.indicator.SetImageResource(Resource.Drawable.ic_down);
                            ValueAnimator mAnimator = slideAnimator(thisholder.body.Height, 0, thisholder.body);

                            mAnimator.Start();
                            // The handler is added after Start but before the animation ends; it
                            // removes the body from layout once the height reaches zero.
                            mAnimator.AnimationEnd += delegate { thisholder.body.Visibility = ViewStates.Gone; };
                        }

                        // Holders are reused for other rows, so the listener is added only once
                        // per holder and reads LayoutPosition on each tap instead of the position
                        // from the first bind.
                        if (!thisholder.dropdown.HasOnClickListeners)
                        {
                            thisholder.dropdown.Click += (s, e) =>
                            {
                                if (position > -1)
                                {
                                    position = thisholder.LayoutPosition;
                                    // Clicking the recorded row toggles it, and clicking another
                                    // row closes the recorded one and toggles the new one. With -1,
                                    // nothing has been opened yet.
                                    if (previousExpandPosition != -1)
                                    {
                                        if (previousExpandPosition == position)
                                        {

                                            list[position].isExpandable = !list[position].isExpandable;
                                            NotifyItemChanged(position);
                                        }
                                        else
                                        {

                                            // The row that was open is marked closed and rebound
                                            // before the tapped row is toggled and recorded.
                                            list[previousExpandPosition].isExpandable = true;
                                            NotifyItemChanged(previousExpandPosition);

                                            list[position].isExpandable = !list[position].isExpandable;
                                            previousExpandPosition = position;
                                            NotifyItemChanged(position);

                                        }
                                    }
                                    else
                                    {
                                        // The first open rebinds every row, so each one draws its
                                        // state from the new previousExpandPosition.
                                        previousExpandPosition = position;
                                        list[position].isExpandable = false;
                                        NotifyDataSetChanged();

                                    }
                                }
                            };
                        }

                        // Attached only once per holder for the same reuse reason as the dropdown
                        // listener.
                        if (!thisholder.radioButton.HasOnClickListeners)
                        {
                            thisholder.radioButton.Click += (s, e) =>
                            {
                                if (position > -1)
                                {
                                    position = thisholder.LayoutPosition;
                                    // This works like the dropdown: tapping the recorded row flips
                                    // it, and tapping another row flips the recorded row and then
                                    // the tapped one.
                                    if (previousSelection != -1)
                                    {
                                        if (previousSelection == position)
                                        {

                                            list[position].isSelected = !list[position].isSelected;
                                            NotifyItemChanged(position);
                                        }
                                        else
                                        {
                                            // This flips the previous row's flag, so a row that
                                            // was checked becomes unchecked.
                                            list[previousSelection].isSelected = !list[previousSelection].isSelected;
                                            NotifyItemChanged(previousSelection);

                                            list[position].isSelected = !list[position].isSelected;
                                            previousSelection = position;
                                            NotifyItemChanged(position);

                                        }
                                    }
                                    else
                                    {
                                        // On the first tap the row is recorded and checked, and
                                        // every row is rebound.
                                        previousSelection = position;
                                        list[position].isSelected = true;
                                        NotifyDataSetChanged();
                                    }
                                    // The tapped item is reported whatever its isSelected value is
                                    // after the toggle, and OnSelection then finishes the
                                    // activity.
                                    presenter.GetSelectedItem(list[position]);
                                }
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Every row uses the same layout; viewType is not used.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.selection_single_item, parent, false);


                return new SelctionHolder(itemView);
            }

            /// <summary>
            /// Builds an integer animator from start to end whose updates write each value into the
            /// layout's height. Reassigning LayoutParameters makes the new height take effect on
            /// every frame. The caller starts it.
            /// </summary>
            private ValueAnimator slideAnimator(int start, int end, LinearLayout ll)
            {
                ValueAnimator animator = ValueAnimator.OfInt(start, end);
                animator.Update += (sender, e) =>
                {
                    int value = (int)animator.AnimatedValue;
                    ViewGroup.LayoutParams layoutParams = ll.LayoutParameters;
                    layoutParams.Height = value;
                    ll.LayoutParameters = layoutParams;
                };
                return animator;
            }

            /// <summary>
            /// Empties the held list and copies in the new items, then rebinds all rows.
            /// </summary>
            public void UpdateList(List<SingleSelectionExpandableListModel> newList)
            {
                try
                {
                    list.Clear();
                    foreach (SingleSelectionExpandableListModel item in newList)
                    {
                        list.Add(item);
                    }
                    NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }
        }
        /// <summary>
        /// Called through SelectionPresenter.OnExpand; it scrolls so that the row at position sits
        /// 200 pixels below the top of the list.
        /// </summary>
        public void onExpand(int position)
        {
            layoutManager.ScrollToPositionWithOffset(position, 200);
        }
    }


    /// <summary>
    /// Fetches lists from the score service and turns them into row models for the view. It keeps
    /// the activity from the last Get call so that a CustomServiceException can show its alert
    /// there.
    /// </summary>
    class SelectionPresenter : ISelectionPresenter
    {
        Activity activity;
        private ISelectionView iView;

        public SelectionPresenter(ISelectionView selectionView)
        {
            iView = selectionView;
        }
        /// <summary>
        /// Stores the activity for the error alert and then starts the async fetch without awaiting
        /// it, so this returns before any data arrives.
        /// </summary>
        public void GetAnnotations(Activity _activity, Context context)
        {
            activity = _activity;
            GBQuickNoteServicesList(context);
        }

        /// <summary>
        /// Declared async void, so all failures are caught here; the view hears about the result
        /// only through LoadAnnotations or OnErrorLoadingList.
        /// </summary>
        public async void GBQuickNoteServicesList(Context context)
        {
            try
            {
                ScoreFactory scFactory = ScoreFactory.GetInstance;
                IScore iScoreData = scFactory.CreateScoreInstance(ScoreTypeEnum.Grading);

                Dralevik.GradeBook.Entity.Score.QuickNoteListResponse response = await iScoreData.GBQuickNoteServicesList();
                // A null ErrorMessage counts as success; any message sends the view to
                // OnErrorLoadingList instead.
                if (response.ErrorMessage == null)
                {
                    List<SingleSelectionExpandableListModel> dataList = new List<SingleSelectionExpandableListModel>();

                    // Each annotation becomes one row: Code goes to header, Note to name and
                    // NoteID to noteId. Shortcut and value stay null, and every row starts
                    // unselected and closed.
                    for (int i = 0; i < response.Annotations.Count; i++)
                    {
                        var listItem = new SingleSelectionExpandableListModel();
                        listItem.header = response.Annotations[i].Code;
                        listItem.name = response.Annotations[i].Note;
                        listItem.shortcut = null;
                        listItem.value = null;
                        listItem.isSelected = false;
                        listItem.isExpandable = true;
                        listItem.noteId = response.Annotations[i].NoteID;
                        dataList.Add(listItem);
                    }
                    iView.LoadAnnotations(dataList);
                }
                else
                {
                    iView.OnErrorLoadingList();
                }
            }
            catch (CustomServiceException ex)
            {
                // This alert uses the activity stored by GetAnnotations, so GetAnnotations must
                // have run before this method.
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Same pattern as GetAnnotations, but for the score symbol list.
        /// </summary>
        public void GetSpecialScores(Activity _activity, Context context)
        {
            activity = _activity;
            GetGBGradeSymbolListTask(context);
        }

        /// <summary>
        /// Works like GBQuickNoteServicesList but maps score symbols, and returns them through
        /// LoadSpecialScores.
        /// </summary>
        public async void GetGBGradeSymbolListTask(Context context)
        {
            try
            {
                ScoreFactory scFactory = ScoreFactory.GetInstance;
                IScore iScoreData = scFactory.CreateScoreInstance(ScoreTypeEnum.Grading);

                Dralevik.GradeBook.Entity.Score.GradeSymbolResponse response = await iScoreData.GetGBScoreSymbolList();
                if (response.ErrorMessage == null)
                {
                    List<SingleSelectionExpandableListModel> dataList = new List<SingleSelectionExpandableListModel>();

                    // Each symbol maps SymbolCode to header, SymbolName to name, Shortcut to
                    // shortcut, Value to value and SymbolID to noteId.
                    for (int i = 0; i < response.AddScoreSymbols.Count; i++)
                    {
                        var listItem = new SingleSelectionExpandableListModel();
                        listItem.header = response.AddScoreSymbols[i].SymbolCode;
                        listItem.name = response.AddScoreSymbols[i].SymbolName;
                        listItem.shortcut = response.AddScoreSymbols[i].Shortcut;
                        listItem.value = response.AddScoreSymbols[i].Value;
                        listItem.isSelected = false;
                        listItem.isExpandable = true;
                        listItem.noteId = response.AddScoreSymbols[i].SymbolID;
                        dataList.Add(listItem);
                    }
                    iView.LoadSpecialScores(dataList);
                }
                else
                {
                    iView.OnErrorLoadingList();
                }
            }
            catch (CustomServiceException ex)
            {
                UIHelper.UnauthorizedAlertShow(activity, ex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Forwards the tapped row straight to the view, which returns it as the activity result.
        /// </summary>
        public void GetSelectedItem(SingleSelectionExpandableListModel selectedScore)
        {
            iView.OnSelection(selectedScore);
        }

        /// <summary>
        /// Forwards the adapter's scroll request to the view's onExpand.
        /// </summary>
        public void OnExpand(int position)
        {
            iView.onExpand(position);
        }
    }


    /// <summary>
    /// Holds one list row for either selection type; the adapter and its click handlers change
    /// isSelected and isExpandable in place.
    /// </summary>
    class SingleSelectionExpandableListModel
    {
        public string header { get; set; }
        public string body { get; set; }
        public bool isSelected { get; set; }
        /// <summary>
        /// True means closed; the dropdown handler sets it false for the row it opens.
        /// </summary>
        public bool isExpandable { get; set; }

        public string name { get; set; }
        public string shortcut { get; set; }
        /// <summary>
        /// A percentage string for score symbols, shown with "%" appended; null for annotations.
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// Holds NoteID for annotations and SymbolID for score symbols.
        /// </summary>
        public int noteId { get; set; }
    }
}
