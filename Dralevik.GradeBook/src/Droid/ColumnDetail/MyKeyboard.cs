/*
 * A custom on-screen keyboard view that types into whichever editor gave it an input connection.
 * It has a main pad, a letter pad, a special pad and a pop-up list of score symbols. The attribute
 * constructor inflates the layout, starts a background load of score symbols from the store made
 * by ScoreFactory, sends every key to one click handler and fills a shared table mapping key ids
 * to text. When the load finishes, it puts symbol shortcuts on the six grade keys on the UI thread
 * and records them in that table. Picking a row in the pop-up, through the nested adapter, closes
 * it and passes the symbol to a new ColumnDetailFragment instance through UpdateRecycler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.ColumnDetail
{
    /// <summary>
    /// The view is its own click listener, so every key in the inflated layout shares OnClick,
    /// which sorts keys by view id.
    /// </summary>
    public class MyKeyboard : LinearLayout, View.IOnClickListener
    {
        private Button mButton1, mButton2, mButton3, mButton4, mButton5, mButton6, mButton7,
             mButton8, mButton9, mButton0;
        private ImageButton mButtonDelete, imageButtonChar, imageButtonSpecial;
        private Button mButtonEnter, mButtonCharcter, mButtonSpecial, mDot, mA,
             mAPlus, mAcaps, mAminus, mB, mBPlus, mBcaps, mBminus, mC, mD, mE, mF, mSquareRoot,
             mPlus, mMinus, mButtonMoreChracter;
        private LinearLayout charctMainLayout, specialLayout, linearLayoutMain, mainLayout;
        /// <summary>
        /// Static, so every keyboard instance shares one map from key view id to the text that key
        /// commits, and later writes overwrite earlier ones. The six grade keys get entries only
        /// when the symbol load runs GetGradeButton.
        /// </summary>
        private static SparseArray<string> keyValues = new SparseArray<string>();
        /// <summary>
        /// Starts empty. The whole list is replaced only when the load returns at least one symbol.
        /// It backs both the six grade keys and the pop-up list.
        /// </summary>
        List<ScoreSymbol> specialScoreSymbols = new List<ScoreSymbol>();
        bool isSpecialScoreLoaded = false;
        /// <summary>
        /// recycler and popupWindow are static so the nested adapter can reach them as
        /// MyKeyboard.recycler and MyKeyboard.popupWindow. Each InitializePopUp call replaces them,
        /// so they belong to the keyboard initialized most recently.
        /// </summary>
        private static RecyclerView recycler;
        private MyKeyboardAdapter keyboardAdapter;
        private Context context;
        private IWindowManager windowManager;
        private static PopupWindow popupWindow;
        private View popupView;
        /// <summary>
        /// Null until SetInputConnection is called. While it is null, OnClick ignores every key,
        /// including the pad switches.
        /// </summary>
        private BaseInputConnection inputConnection;

        /// <summary>
        /// Lists score symbols in the pop-up. A symbol is chosen by tapping its row or by checking
        /// its checkbox; both routes close the pop-up and pass the symbol to ColumnDetailFragment.
        /// </summary>
        public class MyKeyboardAdapter : RecyclerView.Adapter, View.IOnClickListener
        {
            private Context context;
            ScoreSymbol scrSymbol;
            int itemPosition;
            private List<ScoreSymbol> scoreSymbol = new List<ScoreSymbol>();
            public MyKeyboardAdapter(Context context, List<ScoreSymbol> scoreSymbol)
            {
                this.context = context;
                this.scoreSymbol = scoreSymbol;
            }

            public override int ItemCount => scoreSymbol.Count;


            /// <summary>
            /// Holders are reused, so every row is first reset to unchecked. Only the symbol whose
            /// id equals ColumnDetailFragment.selectedSymbolID is pre-checked.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {

                try
                {
                    var viewholder = holder as MyKeyboardHolder;
                    var scrsymbol = scoreSymbol[position];
                    viewholder.mSpecialData.Text = scrsymbol.SymbolName;
                    viewholder.mCBName.Checked = false;
                    if (scrsymbol.SymbolID == ColumnDetailFragment.selectedSymbolID)
                    {
                        viewholder.mCBName.Checked = true;
                    }


                    // A rebound row swaps the handler of its last bind for this one.
                    viewholder.mCBName.Click -= viewholder.checkClick;
                    // The handler reads viewholder.Position when the click happens, not the
                    // position bound here, so it still points at the right item if the row moves.
                    // Click fires after the box toggles, so it acts only when the tap checked the
                    // box; tapping an already checked box unchecks it and nothing else happens.
                    viewholder.checkClick = (object o, EventArgs e) =>
                    {
                        if (viewholder.mCBName.Checked)
                        {
                            itemPosition = viewholder.Position;
                            scrSymbol = scoreSymbol[itemPosition];
                            if (scrSymbol != null)
                            {
                                viewholder.mCBName.Checked = true;
                                // Unlike the cancel link, this path does not make
                                // ColumnDetailFragment.keyboard visible again.
                                MyKeyboard.popupWindow.Dismiss();
                                // The index passed is the row's position in the adapter list,
                                // which is the specialScoreSymbols list handed over in ShowPopUp.
                                var cd = ColumnDetailFragment.NewInstance();
                                cd.UpdateRecycler(itemPosition, scrSymbol.SymbolID, scrSymbol.SymbolCode);
                            }
                        }
                    };
                    viewholder.mCBName.Click += viewholder.checkClick;
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.keyboard_data, parent, false);
                // With the adapter as each row's click listener, a tap anywhere on the row, not
                // only on the checkbox, picks the symbol through OnClick.
                itemView.SetOnClickListener(this);
                var mh = new MyKeyboardHolder(itemView);
                return mh;
            }
            public void OnClick(View v)
            {
                try
                {
                    // The tapped row's layout position indexes the list. A position outside the
                    // list throws, and the catch below only logs it.
                    itemPosition = MyKeyboard.recycler.GetChildLayoutPosition(v);
                    scrSymbol = scoreSymbol[itemPosition];
                    if (scrSymbol != null)
                    {
                        // Setting Checked from code does not raise the checkbox Click handler
                        // attached in OnBindViewHolder, so a row tap hands the symbol over only
                        // once.
                        CheckBox checkBox = v.FindViewById<CheckBox>(Resource.Id.cb_name);
                        checkBox.Checked = true;
                        MyKeyboard.popupWindow.Dismiss();
                        var cd = ColumnDetailFragment.NewInstance();
                        cd.UpdateRecycler(itemPosition, scrSymbol.SymbolID, scrSymbol.SymbolCode);
                    }
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, context);
                }
            }

            /// <summary>
            /// Holds the views of one keyboard_data row. checkClick keeps the handler currently
            /// attached to mCBName so the next bind can detach it.
            /// </summary>
            public class MyKeyboardHolder : RecyclerView.ViewHolder
            {
                public View mainView { get; private set; }
                public TextView mSpecialData { get; private set; }
                public CheckBox mCBName { get; private set; }
                public TextView mCancel { get; private set; }
                public LinearLayout ll_SpecialScore { get; private set; }
                public EventHandler checkClick { get; set; }

                List<ScoreSymbol> scoreSymbol = new List<ScoreSymbol>();
                public MyKeyboardHolder(View itemView) : base(itemView)
                {
                    mainView = itemView;
                    mSpecialData = itemView.FindViewById<TextView>(Resource.Id.tv_symbols);
                    mCBName = itemView.FindViewById<CheckBox>(Resource.Id.cb_name);
                    mCancel = itemView.FindViewById<TextView>(Resource.Id.tv_cancel);
                }
            }
        }
        /// <summary>
        /// This constructor and the two below pass straight to LinearLayout without calling init. A
        /// keyboard built through them has no inflated keys, no listeners and no pop-up.
        /// </summary>
        public MyKeyboard(Context context) : base(context) { }
        public MyKeyboard(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init(context, attrs);
        }

        public MyKeyboard(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {

        }
        public MyKeyboard(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {

        }
        /// <summary>
        /// Order matters. The symbol load starts first, but it posts its button changes back to the
        /// UI thread, and the grade buttons it writes to are looked up further down. When init runs
        /// on the UI thread, those posted changes cannot run until it returns.
        /// </summary>
        private void init(Context context, IAttributeSet attrs)
        {
            try
            {
                LayoutInflater.From(context).Inflate(Resource.Layout.keyboard_new, this, true);
                mainLayout = FindViewById<LinearLayout>(Resource.Id.mainMyKeyboardLayout);
                // isSpecialScoreLoaded belongs to each instance and only the load sets it, so each
                // new keyboard starts its own load.
                if (!isSpecialScoreLoaded)
                {
                    GetGBGradeSymbolList(context);
                }
                #region Set Key Views
                mButton7 = FindViewById<Button>(Resource.Id.selection_button_7);
                mButton8 = FindViewById<Button>(Resource.Id.selection_button_8);
                mButton9 = FindViewById<Button>(Resource.Id.selection_button_9);
                mButton4 = FindViewById<Button>(Resource.Id.selection_button_4);
                mButton5 = FindViewById<Button>(Resource.Id.selection_button_5);
                mButton6 = FindViewById<Button>(Resource.Id.selection_button_6);
                mButton1 = FindViewById<Button>(Resource.Id.selection_button_1);
                mButton2 = FindViewById<Button>(Resource.Id.selection_button_2);
                mButton3 = FindViewById<Button>(Resource.Id.selection_button_3);
                mButton0 = FindViewById<Button>(Resource.Id.selection_button_0);
                mDot = FindViewById<Button>(Resource.Id.KeyDot);
                mA = FindViewById<Button>(Resource.Id.KeyAM);
                mB = FindViewById<Button>(Resource.Id.KeyBm);
                mC = FindViewById<Button>(Resource.Id.KeyEP);
                mD = FindViewById<Button>(Resource.Id.keyLP);
                mE = FindViewById<Button>(Resource.Id.KeyDd);
                mF = FindViewById<Button>(Resource.Id.keyNA);
                mAPlus = FindViewById<Button>(Resource.Id.KeyAP);
                mAcaps = FindViewById<Button>(Resource.Id.KeyAmC);
                mAminus = FindViewById<Button>(Resource.Id.KeyAmin);
                mBPlus = FindViewById<Button>(Resource.Id.KeyBP);
                mBcaps = FindViewById<Button>(Resource.Id.KeyBC);
                mBminus = FindViewById<Button>(Resource.Id.KeyBM);
                mSquareRoot = FindViewById<Button>(Resource.Id.keyRT);
                mPlus = FindViewById<Button>(Resource.Id.KeyPP);
                mMinus = FindViewById<Button>(Resource.Id.KeyPMin);
                mButtonDelete = FindViewById<ImageButton>(Resource.Id.keyID);
                imageButtonChar = FindViewById<ImageButton>(Resource.Id.imageButtonChar);
                imageButtonSpecial = FindViewById<ImageButton>(Resource.Id.imageButtonSpecial);
                mButtonEnter = FindViewById<Button>(Resource.Id.KeyEnter);
                mButtonCharcter = FindViewById<Button>(Resource.Id.KeyC);
                mButtonSpecial = FindViewById<Button>(Resource.Id.KeyRT);
                mButtonMoreChracter = FindViewById<Button>(Resource.Id.KeyMorePP);
                #endregion Set Key Views
                // Every key comes back to this view's OnClick, including the pad switches and the
                // delete buttons.
                mButton7.SetOnClickListener(this);
                mButton8.SetOnClickListener(this);
                mButton9.SetOnClickListener(this);
                mButton4.SetOnClickListener(this);
                mButton5.SetOnClickListener(this);
                mButton6.SetOnClickListener(this);
                mButton0.SetOnClickListener(this);
                mButton1.SetOnClickListener(this);
                mButton2.SetOnClickListener(this);
                mButton3.SetOnClickListener(this);
                mDot.SetOnClickListener(this);
                mA.SetOnClickListener(this);
                mB.SetOnClickListener(this);
                mC.SetOnClickListener(this);
                mD.SetOnClickListener(this);
                mE.SetOnClickListener(this);
                mF.SetOnClickListener(this);
                mAPlus.SetOnClickListener(this);
                mAcaps.SetOnClickListener(this);
                mAminus.SetOnClickListener(this);
                mBPlus.SetOnClickListener(this);
                mBcaps.SetOnClickListener(this);
                mBminus.SetOnClickListener(this);
                mSquareRoot.SetOnClickListener(this);
                mPlus.SetOnClickListener(this);
                mMinus.SetOnClickListener(this);
                mButtonDelete.SetOnClickListener(this);
                imageButtonChar.SetOnClickListener(this);
                imageButtonSpecial.SetOnClickListener(this);
                mButtonEnter.SetOnClickListener(this);
                mButtonCharcter.SetOnClickListener(this);
                mButtonSpecial.SetOnClickListener(this);
                mButtonMoreChracter.SetOnClickListener(this);

                //key value
                keyValues.Put(Resource.Id.selection_button_7, "7");
                keyValues.Put(Resource.Id.selection_button_8, "8");
                keyValues.Put(Resource.Id.selection_button_9, "9");
                keyValues.Put(Resource.Id.selection_button_4, "4");
                keyValues.Put(Resource.Id.selection_button_5, "5");
                keyValues.Put(Resource.Id.selection_button_6, "6");
                keyValues.Put(Resource.Id.selection_button_1, "1");
                keyValues.Put(Resource.Id.selection_button_2, "2");
                keyValues.Put(Resource.Id.selection_button_3, "3");
                keyValues.Put(Resource.Id.selection_button_0, "0");
                keyValues.Put(Resource.Id.KeyDot, ".");
                keyValues.Put(Resource.Id.KeyAM, "A");
                keyValues.Put(Resource.Id.KeyBm, "B");
                keyValues.Put(Resource.Id.KeyEP, "C");
                keyValues.Put(Resource.Id.keyLP, "D");
                keyValues.Put(Resource.Id.KeyDd, "E");
                keyValues.Put(Resource.Id.keyNA, "F");
                keyValues.Put(Resource.Id.keyRT, "√");
                keyValues.Put(Resource.Id.KeyPP, "+");
                keyValues.Put(Resource.Id.KeyPMin, "-");


                linearLayoutMain = FindViewById<LinearLayout>(Resource.Id.linearLayoutMain);

                //Charcter Keys View
                charctMainLayout = FindViewById<LinearLayout>(Resource.Id.charctMainLayout);
                // The letter and special pads start hidden, so mainLayout is the pad shown first.
                charctMainLayout.Visibility = ViewStates.Gone;

                //Special Keys View
                specialLayout = FindViewById<LinearLayout>(Resource.Id.specialLayout);
                specialLayout.Visibility = ViewStates.Gone;

                //popup
                InitializePopUp();
            }
            catch (Exception ex)
            {
                // If a view id is missing, FindViewById gives null and the next call on it throws.
                // The exception is logged and the keyboard stays partly set up.
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Four ids switch pads or open the pop-up, three ids delete, and every other id commits
        /// its text from keyValues. KeyEnter returns to the main pad and sends no enter action.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                //// do nothing if the InputConnection has not been set yet
                if (inputConnection == null)
                    return;

                // delete or insert the text dependening on the key
                if (v.Id == Resource.Id.KeyC)
                {
                    // Each pad branch sets all three layouts, so exactly one pad is visible
                    // afterwards.
                    mainLayout.Visibility = ViewStates.Gone;
                    charctMainLayout.Visibility = ViewStates.Visible;
                    specialLayout.Visibility = ViewStates.Gone;
                }
                else if (v.Id == Resource.Id.KeyEnter)
                {
                    mainLayout.Visibility = ViewStates.Visible;
                    charctMainLayout.Visibility = ViewStates.Gone;
                    specialLayout.Visibility = ViewStates.Gone;
                }
                else if (v.Id == Resource.Id.KeyMorePP)
                {
                    // The fragment's keyboard is hidden while the full-screen pop-up is open; the
                    // cancel link shows it again.
                    ColumnDetailFragment.keyboard.Visibility = ViewStates.Gone;
                    ShowPopUp();
                }
                else if (v.Id == Resource.Id.KeyRT)
                {
                    // KeyRT, the special pad switch, is a different id from keyRT, the square-root
                    // key, which falls through to the default branch.
                    specialLayout.Visibility = ViewStates.Visible;
                    mainLayout.Visibility = ViewStates.Gone;
                    charctMainLayout.Visibility = ViewStates.Gone;
                }
                else if (v.Id == Resource.Id.keyID)
                {
                    // With no selection, the character before the cursor is removed (1 before, 0
                    // after). With a selection, committing an empty string replaces it. The two
                    // branches below repeat this for the delete buttons on the letter and special
                    // pads.
                    if (string.IsNullOrEmpty(inputConnection.GetSelectedText(GetTextFlags.None)))
                        inputConnection.DeleteSurroundingText(1, 0);
                    else
                        inputConnection.CommitText("", 1);

                }
                else if (v.Id == Resource.Id.imageButtonChar)
                {
                    if (string.IsNullOrEmpty(inputConnection.GetSelectedText(GetTextFlags.None)))
                        inputConnection.DeleteSurroundingText(1, 0);
                    else
                        inputConnection.CommitText("", 1);

                }
                else if (v.Id == Resource.Id.imageButtonSpecial)
                {
                    if (string.IsNullOrEmpty(inputConnection.GetSelectedText(GetTextFlags.None)))
                        inputConnection.DeleteSurroundingText(1, 0);
                    else
                        inputConnection.CommitText("", 1);
                }
                else
                {
                    // Commits the mapped text and places the cursor right after it
                    // (newCursorPosition 1). For example, tapping the 7 key inserts "7" at the
                    // cursor.
                    string value = keyValues.Get(v.Id);
                    inputConnection.CommitText(value, 1);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }

        /// <summary>
        /// Each opening builds a new layout manager and adapter over the current
        /// specialScoreSymbols, so symbols loaded after an earlier opening show up.
        /// </summary>
        private void ShowPopUp()
        {
            try
            {
                RecyclerView.LayoutManager layout_manager = new LinearLayoutManager(context);
                recycler.SetLayoutManager(layout_manager);
                keyboardAdapter = new MyKeyboardAdapter(context, specialScoreSymbols);
                recycler.SetAdapter(keyboardAdapter);
                // ShowAtLocation uses popupView as the parent view. With Center gravity and zero
                // offsets, the screen-sized window is centered.
                popupWindow.ShowAtLocation(popupView, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }

        }

        /// <summary>
        /// Must run before ShowPopUp, which uses the static recycler and popupWindow created here.
        /// </summary>
        private void InitializePopUp()
        {
            try
            {
                windowManager = Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                popupView = layoutInflater.Inflate(Resource.Layout.popup_keyboard_menu, null);
                DisplayMetrics displayMetrics = this.Resources.DisplayMetrics;
                var rlPopup = (RelativeLayout)popupView.FindViewById(Resource.Id.rlPopupData);
                // The visible panel is 5/6 of the screen width and 2/3 of its height, centered.
                // The multiply happens before the integer division, so a 1080 x 1920 screen gives
                // 900 x 1280 pixels.
                var layoutParams = new RelativeLayout.LayoutParams(displayMetrics.WidthPixels * 5 / 6, displayMetrics.HeightPixels * 2 / 3);
                layoutParams.AddRule(LayoutRules.CenterHorizontal);
                layoutParams.AddRule(LayoutRules.CenterVertical);
                rlPopup.LayoutParameters = layoutParams;
                // The window covers the whole screen and is focusable, so it takes touches and key
                // events while it is shown.
                popupWindow = new PopupWindow(popupView, displayMetrics.WidthPixels, displayMetrics.HeightPixels, true);
                recycler = (RecyclerView)popupView.FindViewById(Resource.Id.rv_special_values);
                TextView cancelText = (TextView)popupView.FindViewById(Resource.Id.tv_cancel);
                // Cancel closes the pop-up and shows ColumnDetailFragment.keyboard again, undoing
                // the hide done by the KeyMorePP key.
                cancelText.Click += (sender, e) =>
                {
                    popupWindow.Dismiss();
                    ColumnDetailFragment.keyboard.Visibility = ViewStates.Visible;
                };
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }

        }

        /// <summary>
        /// No key does anything until this is called. Passing a new connection sends all later
        /// typing to it.
        /// </summary>
        public void SetInputConnection(BaseInputConnection inputConnection)
        {
            this.inputConnection = inputConnection;
        }

        #region Service Call
        /// <summary>
        /// async void, so callers cannot await it and its exceptions never reach them. The try
        /// blocks inside catch and log them.
        /// </summary>
        public async void GetGBGradeSymbolList(Context context)
        {
            GradeSymbolResponse gradeSymbolResponseList = null;
            try
            {
                // The store query runs on a thread pool thread. The button changes go back through
                // RunOnUiThread because views may only be touched on the UI thread.
                await Task.Run(async () =>
                 {
                     ScoreFactory scFactory = ScoreFactory.GetInstance;
                     IScore scrContract = scFactory.CreateScoreInstance(ScoreTypeEnum.SqliteNetCore);
                     try
                     {
                         gradeSymbolResponseList = await scrContract.GetGBScoreSymbolList();

                         if (gradeSymbolResponseList != null)
                         {
                             // A null response, a null list or an empty list leaves
                             // specialScoreSymbols and isSpecialScoreLoaded unchanged. A
                             // CustomServiceException is swallowed without logging. In all these
                             // cases the buttons are still refreshed below.
                             if (gradeSymbolResponseList.AddScoreSymbols != null && gradeSymbolResponseList.AddScoreSymbols.Count > 0)
                             {
                                 isSpecialScoreLoaded = true;
                                 specialScoreSymbols = gradeSymbolResponseList.AddScoreSymbols;
                             }
                         }
                     }
                     catch (CustomServiceException)
                     {
                     }
                     catch (Exception ex)
                     {
                         UIHelper.LogException(ex, context);
                     }

                     // context must be an Activity. Otherwise the cast throws, the outer catch
                     // logs it and the grade buttons are left untouched.
                     Activity mainActivity = (Activity)context;
                     mainActivity.RunOnUiThread(() =>
                     {
                         try
                         {
                             // Exactly six grade keys are filled. With 4 symbols, keys 0 to 3 show
                             // shortcuts 0 to 3, and keys 4 and 5 are blanked and disabled. With
                             // more than six symbols, the extra ones appear only in the pop-up.
                             for (int i = 0; i < 6; i++)
                             {
                                 Button specialKey = GetGradeButton(i);
                                 // i <= Count - 1 is the same as i < Count. With an empty list,
                                 // every key takes the else branch.
                                 if (i <= specialScoreSymbols.Count - 1)
                                 {
                                     specialKey.Text = specialScoreSymbols[i].Shortcut;
                                 }
                                 else
                                 {
                                     specialKey.Text = "";
                                     specialKey.Enabled = false;
                                     // Multiplying the key's background by a fixed grey dims it so
                                     // the disabled key looks inactive.
                                     specialKey.Background.SetColorFilter(Color.ParseColor("#e1e2e2"), PorterDuff.Mode.Multiply);
                                 }
                             }
                         }
                         catch (Exception ex)
                         {
                             UIHelper.LogException(ex, context);
                         }
                     });

                 });
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
        }
        #endregion Service Call

        /// <summary>
        /// Maps index 0 to 5 to one of the six grade buttons. As a side effect, it stores that
        /// index's shortcut in keyValues as the button's committed text, or an empty string when
        /// the index is past the end of the list. Any other index returns null and writes nothing.
        /// </summary>
        private Button GetGradeButton(int index)
        {
            Button gradeButton = null;
            try
            {
                string sKey = index <= specialScoreSymbols.Count - 1 ? specialScoreSymbols[index].Shortcut : "";
                switch (index)
                {
                    case 0:
                        gradeButton = mAPlus;
                        keyValues.Put(Resource.Id.KeyAP, sKey);
                        break;
                    case 1:
                        gradeButton = mAcaps;
                        keyValues.Put(Resource.Id.KeyAmC, sKey);
                        break;
                    case 2:
                        gradeButton = mAminus;
                        keyValues.Put(Resource.Id.KeyAmin, sKey);
                        break;
                    case 3:
                        gradeButton = mBPlus;
                        keyValues.Put(Resource.Id.KeyBP, sKey);
                        break;
                    case 4:
                        gradeButton = mBcaps;
                        keyValues.Put(Resource.Id.KeyBC, sKey);
                        break;
                    case 5:
                        gradeButton = mBminus;
                        keyValues.Put(Resource.Id.KeyBM, sKey);
                        break;
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, context);
            }
            return gradeButton;
        }
    }
}
