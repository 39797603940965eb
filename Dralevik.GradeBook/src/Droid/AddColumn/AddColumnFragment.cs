/*
 * Android fragment for a form that adds a new gradebook column or, when the "column_add_or_edit"
 * extra is "edit", edits an existing one. OnCreateView locks the window behind a progress bar and
 * asks AddColumnPresenter for categories and, in edit mode, asks ColumnDetailPresenter for the
 * column. Their callbacks, GetCategoryList and LoadColumnDetails, fill the form, the selected
 * category and the four toggles held in columnSettings. The save button validates the form and
 * asks MainPresenter for the current marking period; the insert or update request itself is sent
 * only from ShowCurrentMarkingPeriod and the warning dialogs it opens. The progress bar and the
 * NotTouchable window flag are set together before each request and cleared together by the
 * callbacks and dialogs that end one.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using System.Linq;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Views.InputMethods;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.ColumnInfo;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using AppCompatDialog = Android.Support.V7.App.AppCompatDialog;

namespace Dralevik.GradeBook.Droid.AddColumn
{
  /// <summary>
  /// Implements three view interfaces so that AddColumnPresenter, MainPresenter and
  /// ColumnDetailPresenter can all call back into this one fragment, each having been given this
  /// instance in OnCreate. Many interface members near the end of the class have empty bodies here.
  /// </summary>
  public class AddColumnFragment : Android.Support.V4.App.Fragment, IAddColumnView, IMainView, IColumnDetailView
  {
    /// <summary>
    /// The category sent with a save. It is set to the first loaded category in add mode, to the
    /// column's own category in LoadColumnDetails, and to the tapped entry in listViewItemClick. It
    /// stays null until one of these runs.
    /// </summary>
    public AssignmentCategory selectedCategory;
    private AlertDialog.Builder categoryListDialog;
    /// <summary>
    /// The dialog shown by the last CategoryListDialog call, kept so listViewItemClick can dismiss
    /// it after a pick.
    /// </summary>
    private AlertDialog alert;
    private List<AssignmentCategoryApiModel> categoryList;
    /// <summary>
    /// Category names in the same order as catList, so an index into one is valid for the other;
    /// the picker lists these names.
    /// </summary>
    private List<string> catNameList;
    /// <summary>
    /// The four toggles by index: 0 lock column, 1 add to plus, 2 count in average, 3 shared
    /// column. isEnabled true is drawn with switch_left and false with switch_right, or with
    /// neither_on when the server forbids changing it. The list is built by
    /// SetColumnDefaultSettings and passed as-is to InsertColumn and UpdateColumn.
    /// </summary>
    private List<AddColumnModel> columnSettings;
    /// <summary>
    /// Local copies of the server categories, all created with CategoryStatus false. In add mode
    /// selectedCategory references one of these entries, so setting its CategoryStatus changes the
    /// list entry too.
    /// </summary>
    private List<AssignmentCategory> catList;

    private ImageView lockColumnIv,
            addToPlusIv,
            countInAvgIv,
            sharedColumnIv;

    private EditText columnNameEt,
            columnDespEt,
            maxPointsEt,
            columnWeightEt,
            dateEt;

    /// <summary>
    /// The "all gradebook" visibility choice; its Checked state is the visibility flag sent with
    /// every insert and update.
    /// </summary>
    RadioButton allGbRb;
    ProgressBar progressBar;
    /// <summary>
    /// Intent extras of the host activity, read in OnCreate and again in OnCreateView for the
    /// gradebook title.
    /// </summary>
    Bundle bundle;
    MainPresenter mainPresenter;

    AddColumnPresenter presenter;
    /// <summary>
    /// Values from the launching intent: caller name, marking period name and id, and whether
    /// column weights are used ("Y" shows and validates the weight field). extra_mp_id is kept as
    /// text and converted with Convert.ToInt32 each time it is sent.
    /// </summary>
    private string
        extra_from_activity,
        extra_mp_name,
        extra_column_weight_status,
        extra_mp_id;
    /// <summary>
    /// Section and assignment ids; Bundle.GetInt gives 0 when an extra is absent.
    /// </summary>
    private int
        extra_section_id,
        extra_assignment_id;
    ColumnDetailPresenter columnDetailPresenter;

    /// <summary>
    /// True only when the "column_add_or_edit" extra equals "edit". It selects the edit branches in
    /// OnCreateView and ShowCurrentMarkingPeriod.
    /// </summary>
    private bool isColumnEdit;
    View view;
    /// <summary>
    /// Server rules for the count-in-average and shared toggles, taken from the category response.
    /// The *IsEnabled flags say whether the user may flip a toggle; CountInAverage and SharedColumn
    /// give its starting value. The field is null until GetCategoryList runs, and the two toggle
    /// handlers ignore taps while it is null.
    /// </summary>
    private ColumnSpecification columnSettingsShareCount;
    private TextView countInAvgIvLabel;
    private TextView sharedColumnIvLabel;
    InputMethodManager imm;
    private TextView mpNameTv;
    /// <summary>
    /// Takes no arguments; everything the fragment needs is read from the host activity's intent in
    /// OnCreate.
    /// </summary>
    public static AddColumnFragment NewInstance()
    {
      return new AddColumnFragment();
    }

    /// <summary>
    /// Hides the soft keyboard using the window token of the layout inflated in OnCreateView, then
    /// drops the references to the main and detail presenters. Failures are logged by the catch
    /// instead of being thrown.
    /// </summary>
    public override void OnDestroy()
    {
      try
      {
        base.OnDestroy();
        imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
        imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        if (mainPresenter != null)
        {
          mainPresenter = null;
        }
        if (columnDetailPresenter != null)
        {
          columnDetailPresenter = null;
        }
      }
      catch (Exception ex)
      {
        UIHelper.LogException(ex, Activity);
      }
    }

    /// <summary>
    /// Presenter callback carrying the category list and the column settings; a response with an
    /// ErrorMessage leads to no action here. A non-empty list fills catList and catNameList,
    /// applies the server's toggle rules, picks a default category and unlocks the screen. An empty
    /// or missing list shows a warning whose OK closes the activity, because no column can be saved
    /// without a category.
    /// </summary>
    public void GetCategoryList(AssignmentCategoryResponse response)
    {
      try
      {
        if (response != null && response.ErrorMessage == null)
        {
          if (response.AssignmentCategory != null && response.AssignmentCategory.Any())
          {
            categoryList = response.AssignmentCategory;
            catList = new List<AssignmentCategory>();
            catNameList = new List<string>();
            foreach (var cat in categoryList)
            {
              catList.Add(new AssignmentCategory() { Category = cat.Category, CategoryID = cat.CategoryID, CategoryStatus = false });
              catNameList.Add(cat.Category);
            }

            if (columnSettingsShareCount == null)
              columnSettingsShareCount = new ColumnSpecification();

            columnSettingsShareCount = response.ColumnSettings;

            // columnSettings is created by SetColumnDefaultSettings near the end of OnCreateView;
            // this check skips the toggle update if the response is handled before that list
            // exists.
            if (columnSettingsShareCount != null && columnSettings != null)
            {
              // Each of the two server-controlled toggles has four cases. Not changeable and off
              // gives neither_on and a grey label. Not changeable and on gives switch_left and a
              // grey label. Changeable gives switch_right for off or switch_left for on, and
              // leaves the label color unchanged. For example, CountInAverageIsEnabled false with
              // CountInAverage true gives switch_left, a grey label and columnSettings[2] true,
              // and taps on that row then do nothing.
              if (!columnSettingsShareCount.CountInAverageIsEnabled)
              {
                if (!columnSettingsShareCount.CountInAverage)
                {
                  countInAvgIv.SetImageResource(Resource.Drawable.neither_on);
                  columnSettings[2].isEnabled = false;
                  countInAvgIvLabel.SetTextColor(Color.ParseColor("#cccccc"));
                }
                else
                {
                  countInAvgIv.SetImageResource(Resource.Drawable.switch_left);
                  columnSettings[2].isEnabled = true;
                  countInAvgIvLabel.SetTextColor(Color.ParseColor("#cccccc"));
                }
              }
              else
              {
                if (!columnSettingsShareCount.CountInAverage)
                {
                  countInAvgIv.SetImageResource(Resource.Drawable.switch_right);
                  columnSettings[2].isEnabled = false;
                }
                else
                {
                  countInAvgIv.SetImageResource(Resource.Drawable.switch_left);
                  columnSettings[2].isEnabled = true;
                }
              }

              // The same four cases for the shared column toggle, index 3.
              if (!columnSettingsShareCount.SharedColumnIsEnabled)
              {
                if (!columnSettingsShareCount.SharedColumn)
                {
                  sharedColumnIv.SetImageResource(Resource.Drawable.neither_on);
                  columnSettings[3].isEnabled = false;
                  sharedColumnIvLabel.SetTextColor(Color.ParseColor("#cccccc"));

                }
                else
                {
                  sharedColumnIv.SetImageResource(Resource.Drawable.switch_left);
                  columnSettings[3].isEnabled = true;
                  sharedColumnIvLabel.SetTextColor(Color.ParseColor("#cccccc"));
                }
              }
              else
              {
                if (!columnSettingsShareCount.SharedColumn)
                {
                  sharedColumnIv.SetImageResource(Resource.Drawable.switch_right);
                  columnSettings[3].isEnabled = false;
                }
                else
                {
                  sharedColumnIv.SetImageResource(Resource.Drawable.switch_left);
                  columnSettings[3].isEnabled = true;
                }
              }
            }

            if (catList != null && catList.Count > 0 && selectedCategory == null)
            {
              // The first category is the default selection, so the save always has a category
              // even if the user never opens the picker; an edited column keeps its own.
              selectedCategory = catList[0];
              selectedCategory.CategoryStatus = true;
              Activity.FindViewById<TextView>(Resource.Id.category_tv).Text = selectedCategory.Category;
            }

            // Undoes the lock that OnCreateView set before sending the category request.
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

            
          }
          else
          {
            progressBar.Visibility = ViewStates.Gone;
            Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

            // A local dialog, separate from the alert field that the category picker uses.
            AlertDialog alert = new AlertDialog.Builder(Activity, Resource.Style.WarningAlert).Create();


            // ColumnSettings present with AllowToAddOwnCategories true, and ColumnSettings null,
            // both give the "add them yourself" text. Only ColumnSettings present with
            // AllowToAddOwnCategories false gives the administrator text.
            var alert_message = response.ColumnSettings != null && response.ColumnSettings.AllowToAddOwnCategories
                ? "This task cannot be completed until you add column categories under Grading -> Categories."
                : response.ColumnSettings != null && !response.ColumnSettings.AllowToAddOwnCategories ? "This task cannot be completed until your TeacherPlus Administrator adds column categories under Grading -> Column/Category settings in Management site." : "This task cannot be completed until you add column categories under Grading -> Categories.";


            alert.SetTitle("Warning");
            alert.SetMessage(alert_message);
            // OK both dismisses and finishes the activity, so the user cannot stay on a form that
            // has no categories.
            alert.SetButton("OK", (c, ev) =>
           {
             alert.Dismiss();
             Activity.Finish();
           });
            alert.Show();
          }
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Creates the three presenters, each given this fragment as its view, and reads the intent
    /// extras. This must happen before OnCreateView, which uses extra_section_id, extra_mp_id and
    /// isColumnEdit.
    /// </summary>
    public override void OnCreate(Bundle savedInstanceState)
    {
      try
      {
        base.OnCreate(savedInstanceState);
        presenter = new AddColumnPresenter(this);
        mainPresenter = new MainPresenter(this);
        columnDetailPresenter = new ColumnDetailPresenter(this);

        bundle = Activity.Intent.Extras;
        if (bundle != null)
        {
          extra_from_activity = bundle.GetString("activity_name");
          extra_section_id = bundle.GetInt("section_id");
          extra_mp_name = bundle.GetString("MPname");
          extra_column_weight_status = bundle.GetString("column_weight");
          extra_mp_id = bundle.GetString("MPid");
          extra_assignment_id = bundle.GetInt("assignment_id");
          string columnAddOrEdit = bundle.GetString("column_add_or_edit");

          // Any other value, including "add", leaves isColumnEdit false.
          if (columnAddOrEdit.Equals("edit"))
          {
            isColumnEdit = true;
          }
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Inflates the form, starts the category request, finds the views, sets the add or edit
    /// layout, wires the click handlers and applies defaults. SetColumnDefaultSettings must run
    /// after the toggle ImageViews are found, because it sets their images.
    /// </summary>
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      view = inflater.Inflate(Resource.Layout.fragment_add_column, container, false);

      try
      {
        progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar_add_column1);

        // When offline, only a snackbar is shown and no category request is sent.
        if (Utils.IsConnected(Activity))
        {
          // The NotTouchable window flag blocks taps while the request runs and the progress bar
          // shows it; callbacks such as GetCategoryList clear both.
          progressBar.Visibility = ViewStates.Visible;
          Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

          presenter.CategoryList(Activity, Activity, extra_section_id);
        }
        else
        {
          UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
        }

        dateEt = view.FindViewById<EditText>(Resource.Id.date_et);
        var categoryTv = view.FindViewById<TextView>(Resource.Id.category_tv);
        var contentLabelTv = view.FindViewById<TextView>(Resource.Id.content_area_label_tv);

        mpNameTv = view.FindViewById<TextView>(Resource.Id.mark_name_tv);

        var lockColumnLayout = view.FindViewById<RelativeLayout>(Resource.Id.lock_column_layout);
        var addToPlusLayout = view.FindViewById<RelativeLayout>(Resource.Id.add_to_plus_layout);
        var countInAvgLayout = view.FindViewById<RelativeLayout>(Resource.Id.count_in_avg_layout);
        var sharedColumnLayout = view.FindViewById<RelativeLayout>(Resource.Id.shared_column_layout);

        var visibilityRg = view.FindViewById<RadioGroup>(Resource.Id.visibility_rg);

        allGbRb = view.FindViewById<RadioButton>(Resource.Id.rad_all_gradebook);
        var privateRb = view.FindViewById<RadioButton>(Resource.Id.rad_private);

        var view1 = view.FindViewById<View>(Resource.Id.view1);
        var visibilityTitle = view.FindViewById<TextView>(Resource.Id.visibility_title);
        columnNameEt = view.FindViewById<EditText>(Resource.Id.column_name_et);
        columnDespEt = view.FindViewById<EditText>(Resource.Id.column_desp_et);
        maxPointsEt = view.FindViewById<EditText>(Resource.Id.max_points_et);
        columnWeightEt = view.FindViewById<EditText>(Resource.Id.column_weight_et);
        var columnWeightTi = view.FindViewById<TextInputLayout>(Resource.Id.input_column_weight_text_layout);
        var saveBtn = view.FindViewById<Button>(Resource.Id.save_button);
        var cancelBtn = view.FindViewById<Button>(Resource.Id.cancel_button);
        lockColumnIv = view.FindViewById<ImageView>(Resource.Id.lock_column_iv);
        addToPlusIv = view.FindViewById<ImageView>(Resource.Id.add_plus_iv);
        countInAvgIvLabel = view.FindViewById<TextView>(Resource.Id.count_in_avg_iv_label);

        sharedColumnIvLabel = view.FindViewById<TextView>(Resource.Id.shared_column_iv_label);
        countInAvgIv = view.FindViewById<ImageView>(Resource.Id.count_in_avg_iv);
        sharedColumnIv = view.FindViewById<ImageView>(Resource.Id.shared_column_iv);

        // Asks AddColumnPresenter for the current marking period when the form loads. This is
        // separate from the request the save button makes through MainPresenter.
        presenter.GetCurrentMarkingPeriod(Activity);

        // Only the exact string "Y" shows the weight field. Null or any other value hides it, and
        // CheckValidations then writes "1" into it.
        if (extra_column_weight_status != null && extra_column_weight_status.Equals("Y"))
        {
          columnWeightTi.Visibility = ViewStates.Visible;
        }
        else
        {
          columnWeightTi.Visibility = ViewStates.Gone;
        }

        // Edit mode hides the visibility group. The private choice checked further down is
        // therefore what UpdateColumn receives as allGbRb.Checked.
        if (isColumnEdit)
        {
          view1.Visibility = ViewStates.Gone;
          visibilityTitle.Visibility = ViewStates.Gone;

          Activity.Title = "Edit Column";
          visibilityRg.Visibility = ViewStates.Gone;

          // The details request needs an assignment or section id. With both 0 (extras absent)
          // nothing is loaded and the form keeps its defaults.
          if (extra_assignment_id != 0 || extra_section_id != 0)
          {
            if (Utils.IsConnected(Activity))
            {
              progressBar.Visibility = ViewStates.Visible;
              Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

              columnDetailPresenter.GetColumnDetails(Activity, Activity,
                  extra_assignment_id, extra_section_id, Convert.ToInt32(extra_mp_id));
            }
            else
            {
              UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
            }
          }
        }
        else
        {
          // In add mode the screen is locked without starting a request of its own. It depends on
          // the category list request above to unlock it, so it is locked only when that request
          // was sent.
          if (Utils.IsConnected(Activity))
          {
            progressBar.Visibility = ViewStates.Visible;
            Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);
          }

          view1.Visibility = ViewStates.Visible;
          visibilityTitle.Visibility = ViewStates.Visible;
          Activity.Title = "Add Column";
          visibilityRg.Visibility = ViewStates.Visible;
        }

        // Save does only two things: it validates and it asks MainPresenter for the current
        // marking period. The insert or update is sent later from ShowCurrentMarkingPeriod and its
        // dialogs.
        saveBtn.Click += (sender, e) =>
       {
         imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
         imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
         if (CheckValidations())
         {
           // A static flag shared with ColumnDetailFragment; the count-in-average toggle sets it
           // too.
           ColumnDetailFragment.countInAverageClick = true;

           mainPresenter.GetCurrentMarkingPeriod(Activity);
         }
       };

        // Cancel closes the activity without saving and without setting a result.
        cancelBtn.Click += (sender, e) =>
       {
         Activity.Finish();
       };

        // The heading shows the gradebook title from the extras, and the marking period label
        // shows the MPname extra.
        if (bundle != null)
          contentLabelTv.Text = bundle.GetString("gradebook_title");
        mpNameTv.Text = extra_mp_name;
        // The default date is today in MM/dd/yyyy with the invariant culture, the same pattern
        // OnDateSet writes, so the field holds one format only.
        dateEt.Text = DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        dateEt.Click += delegate
       {
         // Keeps the keyboard from opening for the date field; its value comes from the picker.
         dateEt.ShowSoftInputOnFocus = false;

         DateTime day = DateTime.Today;
         // DatePickerDialog takes a zero-based month, hence Month - 1; the picker opens on today.
         DatePickerDialog dialog = new DatePickerDialog(Activity, OnDateSet, day.Year, day.Month - 1, day.Day);
         dialog.DatePicker.MinDate = day.Millisecond;
         dialog.Show();
       };

        // Opens the category picker; a tap in it is handled by listViewItemClick.
        categoryTv.Click += delegate
       {
         CategoryListDialog();
       };

        // Builds columnSettings with lock and add-to-plus off and count-in-average and shared on.
        // Server settings from GetCategoryList and the column values from LoadColumnDetails may
        // overwrite these later.
        SetColumnDefaultSettings();

        // New columns start private, so allGbRb.Checked is false unless the user selects all
        // gradebook.
        visibilityRg.Check(Resource.Id.rad_private);

        // The lock and add-to-plus toggles can be flipped whenever columnSettings exists. Each tap
        // inverts isEnabled and swaps the image between switch_left (on) and switch_right (off).
        lockColumnLayout.Click += (a, c) =>
       {
         if (columnSettings != null)
         {
           if (columnSettings[0].isEnabled)
           {
             columnSettings[0].isEnabled = false;
             lockColumnIv.SetImageResource(Resource.Drawable.switch_right);
           }
           else
           {
             columnSettings[0].isEnabled = true;
             lockColumnIv.SetImageResource(Resource.Drawable.switch_left);
           }
         }
       };

        addToPlusLayout.Click += (a, c) =>
       {
         if (columnSettings != null)
         {
           if (columnSettings[1].isEnabled)
           {
             columnSettings[1].isEnabled = false;
             addToPlusIv.SetImageResource(Resource.Drawable.switch_right);
           }
           else
           {
             columnSettings[1].isEnabled = true;
             addToPlusIv.SetImageResource(Resource.Drawable.switch_left);
           }
         }
       };

        // The count-in-average and shared toggles flip only when the server's
        // CountInAverageIsEnabled or SharedColumnIsEnabled allows it. Before GetCategoryList runs,
        // columnSettingsShareCount is null and taps are ignored.
        countInAvgLayout.Click += (a, c) =>
       {
         if (columnSettingsShareCount != null && columnSettings != null && columnSettingsShareCount.CountInAverageIsEnabled)
         {
           if (columnSettings[2].isEnabled)
           {
             columnSettings[2].isEnabled = false;
             countInAvgIv.SetImageResource(Resource.Drawable.switch_right);
             // Either direction sets the ColumnDetailFragment static flag.
             ColumnDetailFragment.countInAverageClick = true;
           }
           else
           {
             columnSettings[2].isEnabled = true;
             countInAvgIv.SetImageResource(Resource.Drawable.switch_left);
             ColumnDetailFragment.countInAverageClick = true;
           }
         }
       };

        sharedColumnLayout.Click += (a, c) =>
       {
         if (columnSettingsShareCount != null && columnSettings != null && columnSettingsShareCount.SharedColumnIsEnabled)
         {
           if (columnSettings[3].isEnabled)
           {
             columnSettings[3].isEnabled = false;
             sharedColumnIv.SetImageResource(Resource.Drawable.switch_right);
           }
           else
           {
             columnSettings[3].isEnabled = true;
             sharedColumnIv.SetImageResource(Resource.Drawable.switch_left);
           }
         }
       };
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }

      return view;

    }

    /// <summary>
    /// Checks the fields in order and stops at the first failure, which shows an alert and leaves
    /// the result false. Max points and, when weights are used, column weight must be present and
    /// between 0 and 1000 inclusive: 1000 passes, 1000.01 and -1 fail. Text that Convert.ToDecimal
    /// cannot parse throws; the catch logs it and the result stays false, so the save does not go
    /// ahead.
    /// </summary>
    private bool CheckValidations()
    {
      bool validationCheck = false;
      try
      {

        if (string.IsNullOrEmpty(columnNameEt.Text))
        {
          Alert("Alert", "Column name cannot be left blank");
        }
        else if (string.IsNullOrEmpty(maxPointsEt.Text))
        {
          Alert("Alert", "Maximum points cannot be left blank");
        }
        else if (Convert.ToDecimal(maxPointsEt.Text) > new decimal(1000) || Convert.ToDecimal(maxPointsEt.Text) < new decimal(0))
        {
          Alert("Alert", "Maximum points should be a number between 0 to 1000");
        }
        else if (extra_column_weight_status.Equals("Y"))
        {
          if (string.IsNullOrEmpty(columnWeightEt.Text))
          {
            Alert("Alert", "Column Weight cannot be left blank");
          }
          else if (Convert.ToDecimal(columnWeightEt.Text) > new decimal(1000) || Convert.ToDecimal(columnWeightEt.Text) < new decimal(0))
          {
            Alert("Alert", "Column Weight should be a number between 0 to 1000");
          }
          else
          {
            validationCheck = true;
          }
        }
        else
        {
          // Without weights the field is hidden. Its text is still sent as the weight on insert
          // and update, so "1" is written into it here.
          columnWeightEt.Text = "1";
          validationCheck = true;
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }

      return validationCheck;
    }

    /// <summary>
    /// A plain dialog whose single OK button only dismisses it; the form is left as it is.
    /// </summary>
    private void Alert(string title, string message)
    {
      try
      {
        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
        AlertDialog alert = builder.Create();
        alert.SetTitle(title);
        alert.SetMessage(message);
        alert.SetButton("OK", (c, ev) =>
       {
         alert.Dismiss();
       });
        alert.Show();
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Sets the toggle images only for entries that start enabled (count in average and shared).
    /// The lock and add-to-plus images keep whatever the layout gives them until they are tapped or
    /// loaded.
    /// </summary>
    private void SetColumnDefaultSettings()
    {
      try
      {
        columnSettings = new List<AddColumnModel>();
        columnSettings.Add(new AddColumnModel() { columnSettingName = GetString(Resource.String.lock_col), isEnabled = false });
        columnSettings.Add(new AddColumnModel() { columnSettingName = GetString(Resource.String.add_to_plus), isEnabled = false });
        columnSettings.Add(new AddColumnModel() { columnSettingName = GetString(Resource.String.count_in_avg), isEnabled = true });
        columnSettings.Add(new AddColumnModel() { columnSettingName = GetString(Resource.String.shared_col), isEnabled = true });

        if (columnSettings[0].isEnabled)
        {
          lockColumnIv.SetImageResource(Resource.Drawable.switch_left);
        }
        if (columnSettings[1].isEnabled)
        {
          addToPlusIv.SetImageResource(Resource.Drawable.switch_left);
        }
        if (columnSettings[2].isEnabled)
        {
          countInAvgIv.SetImageResource(Resource.Drawable.switch_left);
        }
        if (columnSettings[3].isEnabled)
        {
          sharedColumnIv.SetImageResource(Resource.Drawable.switch_left);
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Wraps a ListView in a dialog, with the title added as the list's header. Because of the
    /// header, list positions are one higher than indexes into catNameList. The shown dialog is
    /// kept in the alert field. With an empty name list, no adapter or click handler is attached.
    /// </summary>
    public void CategoryListDialog()
    {
      try
      {
        categoryListDialog = new AlertDialog.Builder(Activity, Resource.Style.CatAlert);

        TextView alert_title = new TextView(Activity);
        alert_title.Text = "Select Category";
        alert_title.SetPadding(50, 50, 50, 50);
        alert_title.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
        alert_title.SetTextColor(Color.ParseColor("#0093b2"));

        ListView lv = new ListView(Activity);
        lv.AddHeaderView(alert_title);
        if (catNameList.Count > 0)
        {
          lv.Adapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleListItem1, catNameList);
          lv.ItemClick += listViewItemClick;
        }

        categoryListDialog.SetView(lv);
        alert = categoryListDialog.Show();
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Position 0 is the header, so position 1 maps to catNameList[0]. After category_tv is
    /// updated, the matching catList entry is found by its name text, so with duplicate names the
    /// first match wins. A header tap leaves the text unchanged and reselects the category already
    /// shown. In every case the dialog is dismissed.
    /// </summary>
    private void listViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
      try
      {
        if (e.Position > 0)
        {
          Activity.FindViewById<TextView>(Resource.Id.category_tv).Text = catNameList[e.Position - 1];
        }

        for (int position = 0; position < catList.Count; position++)
        {
          if (catList[position].Category.Equals(Activity.FindViewById<TextView>(Resource.Id.category_tv).Text))
          {
            selectedCategory = catList[position];
            selectedCategory.CategoryStatus = true;
            break;
          }
        }
        alert.Dismiss();
      }
      catch (Exception ex)
      {
        UIHelper.LogException(ex, Activity);
      }
    }

    /// <summary>
    /// Error callback from the add-column presenter: ends the loading state and shows the message.
    /// </summary>
    public void OnErrorLoadingAddColumns(string errorMsg)
    {
      try
      {
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
        Alert("Error !", errorMsg);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }

    }
    /// <summary>
    /// Writes the picked date with the same MM/dd/yyyy invariant pattern as the default date.
    /// </summary>
    private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
      try
      {
        Activity.FindViewById<EditText>(Resource.Id.date_et).Text = e.Date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception ex)
      {
        UIHelper.LogException(ex, Activity);
      }
    }

    //Called after succesfull api call to save the column
    public void AddColumnResponse(NewAssignmentResponse response)
    {
      // Unlocks the screen, then closes it. When launched from INFO_ACTIVITY, it first sets an Ok
      // result carrying the ids, the marking period, the new column name and the weight status for
      // the caller.
      try
      {
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

        if (extra_from_activity != null || extra_from_activity != "null" || extra_from_activity != string.Empty)
        {
          if (extra_from_activity == "INFO_ACTIVITY")
          {
            Intent intent = new Intent(Activity, typeof(ColumnInfoActivity));

            intent.PutExtra("gradebook_title", Activity.Title);
            intent.PutExtra("assignment_id", extra_assignment_id);
            intent.PutExtra("section_id", extra_section_id);
            intent.PutExtra("MPname", extra_mp_name);
            intent.PutExtra("MPid", extra_mp_id);
            intent.PutExtra("column_name", columnNameEt.Text);
            intent.PutExtra("activity_name", extra_from_activity);
            intent.PutExtra("column_weight", extra_column_weight_status);

            Activity.SetResult(Android.App.Result.Ok, intent);

            Activity.Finish();
          }
          else
          {
            Activity.Finish();

          }
        }
        else
        {
          Activity.Finish();
        }

      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Empty: this screen takes no action on these marking period callbacks.
    /// </summary>
    public void OnMarkingPeriodSelection(string markingPeriod, int markingPeriodIndex)
    {
    }

    public void ErrorOnChangingMarkingPeriod(ErrorMessageModel error)
    {
    }

    public void SuccessfullyUpdatedMarkingPeriod()
    {
    }

    /// <summary>
    /// Runs the rest of a save, given the current marking period name mp. A warning is needed when
    /// count in average (index 2) and shared (index 3) differ. On/off gives the private-but-counts
    /// warning and off/on the shared-but-not-counted warning; both on or both off need none. For
    /// example, in add mode with count on, shared off and a different period, Yes on the first
    /// warning opens AlertMpMismatch, and Yes there calls AddNewColumn.
    /// </summary>
    public void ShowCurrentMarkingPeriod(string mp)
    {
      try
      {

        if (!isColumnEdit)
        {
          // Names are compared ignoring case. A match means the column goes into the current
          // period, so no period warning is shown.
          if (string.Equals(extra_mp_name, mp, StringComparison.OrdinalIgnoreCase))
          {
            if (columnSettings[2].isEnabled && !columnSettings[3].isEnabled)
            {
              CountInAverageAlertAddColumnForCurrentMP("COLUMN IS NOW PRIVATE BUT WILL COUNT IN AVERAGES" +
              "\nCurrent Column: " + columnNameEt.Text + "" +

              "\n\nYou have made this PRIVATE column count in averages. It is strongly recommended that all private columns NOT count in averages." +

              "\n\nIf private columns count in averages, then the averages on reports and the web will appear to be wrong. For example, test scores of a 90 and 100 could appear to have an average of 70!" +

              "\n\nDo you want to continue?");
            }
            else if (!columnSettings[2].isEnabled && columnSettings[3].isEnabled)
            {
              CountInAverageAlertAddColumnForCurrentMP("COLUMN IS NOW SHARED BUT WILL NOT COUNT IN AVERAGES" +
              "\nCurrent Column: " + columnNameEt.Text + "" +

              "\n\nThis column is shared yet will NOT count in averages." +

              "\n\nDo you want to continue?");
            }
            else
            {
              // No count/shared warning and the current period: insert directly.
              if (Utils.IsConnected(Activity))
              {
                progressBar.Visibility = ViewStates.Visible;
                Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

                AddNewColumn();
              }
              else
              {
                UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
              }
            }


          }
          else
          {
            // A different period: a count/shared warning leads into AlertMpMismatch on Yes;
            // otherwise the mismatch warning alone is shown.
            if (columnSettings[2].isEnabled && !columnSettings[3].isEnabled)
            {
              CountInAverageAlertAddColumn("COLUMN IS NOW PRIVATE BUT WILL COUNT IN AVERAGES" +
              "\nCurrent Column: " + columnNameEt.Text + "" +

              "\n\nYou have made this PRIVATE column count in averages. It is strongly recommended that all private columns NOT count in averages." +

              "\n\nIf private columns count in averages, then the averages on reports and the web will appear to be wrong. For example, test scores of a 90 and 100 could appear to have an average of 70!" +

              "\n\nDo you want to continue?");
            }
            else if (!columnSettings[2].isEnabled && columnSettings[3].isEnabled)
            {
              CountInAverageAlertAddColumn("COLUMN IS NOW SHARED BUT WILL NOT COUNT IN AVERAGES" +
              "\nCurrent Column: " + columnNameEt.Text + "" +

              "\n\nThis column is shared yet will NOT count in averages." +

              "\n\nDo you want to continue?");
            }
            else
            {
              AlertMpMismatch();
            }
          }

        }
        else
        {
          // Edit mode skips the marking period check. A count/shared warning sends UpdateColumn on
          // Yes, and with no warning the update is sent at once.
          if (columnSettings[2].isEnabled && !columnSettings[3].isEnabled)
          {
            CountInAverageAlertDeleteColumn("COLUMN IS NOW PRIVATE BUT WILL COUNT IN AVERAGES" +
                                "\nCurrent Column: " + columnNameEt.Text + "" +

                                "\n\nYou have made this PRIVATE column count in averages. It is strongly recommended that all private columns NOT count in averages." +

                                "\n\nIf private columns count in averages, then the averages on reports and the web will appear to be wrong. For example, test scores of a 90 and 100 could appear to have an average of 70!" +

                                "\n\nDo you want to continue?");
          }
          else if (!columnSettings[2].isEnabled && columnSettings[3].isEnabled)
          {
            CountInAverageAlertDeleteColumn("COLUMN IS NOW SHARED BUT WILL NOT COUNT IN AVERAGES" +
                                "\nCurrent Column: " + columnNameEt.Text + "" +

                                "\n\nThis column is shared yet will NOT count in averages." +

                                "\n\nDo you want to continue?");
          }
          else
          {
            if (Utils.IsConnected(Activity))
            {
              progressBar.Visibility = ViewStates.Visible;
              Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

              // columnWeightEt.Text fills two arguments, as in AddNewColumn and
              // CountInAverageAlertDeleteColumn.
              presenter.UpdateColumn(Activity, Activity, columnNameEt.Text
                   , columnDespEt.Text,
               selectedCategory,
               extra_section_id,
                   extra_assignment_id,
                   Convert.ToInt32(extra_mp_id),
                   dateEt.Text,
                   columnWeightEt.Text,
                   columnWeightEt.Text,
                   maxPointsEt.Text,
               allGbRb.Checked, columnSettings);
            }
            else
            {
              UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
            }
          }
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Yes/No warning about adding to a period other than the current one. After it is shown, the
    /// loading state is cleared because No only dismisses and the form must be usable again. Yes
    /// goes on to AddNewColumn, which locks the screen again.
    /// </summary>
    private void AlertMpMismatch()
    {
      try
      {
        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
        AlertDialog alert = builder.Create();
        alert.SetTitle("Warning");
        alert.SetMessage("You are adding a column in the " + extra_mp_name +
            ", which is not your current marking period. Do you wish to continue?");
        alert.SetButton("Yes", (c, ev) =>
       {
         if (Utils.IsConnected(Activity))
         {
           AddNewColumn();
         }
         else
         {
           UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
         }
       });
        alert.SetButton2("No", (c, ev) =>
       {
         alert.Dismiss();
       });

        alert.Show();
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Sends the insert with the form texts, selectedCategory, the section and period ids, the
    /// visibility flag and the toggle list; no assignment id is passed, unlike UpdateColumn. It
    /// repeats the connection check because it is reached from dialog buttons some time after the
    /// earlier check.
    /// </summary>
    private void AddNewColumn()
    {
      if (Utils.IsConnected(Activity))
      {
        progressBar.Visibility = ViewStates.Visible;
        Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

        presenter.InsertColumn(Activity, Activity, columnNameEt.Text
                   , columnDespEt.Text,
                    selectedCategory,
                    extra_section_id,
                    Convert.ToInt32(extra_mp_id),
                    dateEt.Text,
                    columnWeightEt.Text,
                    columnWeightEt.Text,
                    maxPointsEt.Text,
                    allGbRb.Checked, columnSettings);
      }
      else
      {
        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
      }
    }

    /// <summary>
    /// Warning in add mode for the current period: Yes inserts at once. Loading is cleared after
    /// the dialog is shown so that No leaves a usable form.
    /// </summary>
    private void CountInAverageAlertAddColumnForCurrentMP(string message)
    {
      try
      {
        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
        AlertDialog alert = builder.Create();
        alert.SetTitle("Warning");
        alert.SetMessage(message);
        alert.SetButton("Yes", (c, ev) =>
       {
         AddNewColumn();

         alert.Dismiss();
       });
        alert.SetButton2("No", (c, ev) =>
       {
         alert.Dismiss();
       });

        alert.Show();
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Warning in add mode for another period: Yes opens AlertMpMismatch, so the user confirms
    /// twice before the insert.
    /// </summary>
    private void CountInAverageAlertAddColumn(string message)
    {
      try
      {
        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
        AlertDialog alert = builder.Create();
        alert.SetTitle("Warning");
        alert.SetMessage(message);
        alert.SetButton("Yes", (c, ev) =>
       {
         AlertMpMismatch();

         alert.Dismiss();
       });
        alert.SetButton2("No", (c, ev) =>
       {
         alert.Dismiss();
       });

        alert.Show();
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Warning in edit mode: Yes sends UpdateColumn when online or shows a snackbar otherwise, and
    /// the dialog is dismissed either way.
    /// </summary>
    private void CountInAverageAlertDeleteColumn(string message)
    {
      try
      {
        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
        AlertDialog alert = builder.Create();
        alert.SetTitle("Warning");
        alert.SetMessage(message);
        alert.SetButton("Yes", (c, ev) =>
       {

         if (Utils.IsConnected(Activity))
         {
           progressBar.Visibility = ViewStates.Visible;
           Activity.Window.AddFlags(WindowManagerFlags.NotTouchable);

           presenter.UpdateColumn(Activity, Activity, columnNameEt.Text
                          , columnDespEt.Text,
                      selectedCategory,
                      extra_section_id,
                          extra_assignment_id,
                          Convert.ToInt32(extra_mp_id),
                          dateEt.Text,
                          columnWeightEt.Text,
                          columnWeightEt.Text,
                          maxPointsEt.Text,
                      allGbRb.Checked, columnSettings);
         }
         else
         {
           UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.INTERNET_CHECK_MSG));
         }

         alert.Dismiss();
       });
        alert.SetButton2("No", (c, ev) =>
     {
       alert.Dismiss();
     });

        alert.Show();
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }


    /// <summary>
    /// Ends the loading state and tells the user the period could not be fetched; no save is sent.
    /// </summary>
    public void ErrorFetchingCurrentMarkingPeriod()
    {
      try
      {
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

        UIHelper.ShowSnackBar(Activity, view, "Ërror fetching current marking period");
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    public void OnScoreClick()
    {
    }

    /// <summary>
    /// Fills the form from the column's details. An empty description becomes a single space. The
    /// toggles are set from ColumnLock, HomeWorkLinkStatus, CountInAverage and PublicAssignment.
    /// The server's IsEnabled rules from GetCategoryList still decide whether count in average and
    /// shared can be tapped.
    /// </summary>
    public void LoadColumnDetails(IndividualColumnResponse response)
    {
      try
      {
        // A null ShortName is treated as a failed load: the form is left unchanged and only an
        // error is shown.
        if (response.ScoreColumnDetails.ShortName != null)
        {

          columnNameEt.Text = response.ScoreColumnDetails.ShortName;
          columnDespEt.Text = response.ScoreColumnDetails.AssignmentDescription.Equals("") ? " " : response.ScoreColumnDetails.AssignmentDescription;
          columnWeightEt.Text = Convert.ToString(response.ScoreColumnDetails.AssignmentWeight);
          maxPointsEt.Text = Convert.ToString(response.ScoreColumnDetails.PossiblePoints);
          dateEt.Text = response.ScoreColumnDetails.StringAssignmentDate;

          // The column's own category is selected, so a save keeps it unless the user picks another.
          selectedCategory = new AssignmentCategory() { Category = response.ScoreColumnDetails.AssignmentCategory, CategoryID = response.ScoreColumnDetails.AssignmentCategoryID, CategoryStatus = true };
          // If this runs before GetCategoryList, that callback keeps this category because
          // selectedCategory is no longer null. If it runs after, it replaces the default first
          // category.
          Activity.FindViewById<TextView>(Resource.Id.category_tv).Text = response.ScoreColumnDetails.AssignmentCategory;

          if (response.ScoreColumnDetails.ColumnLock)
          {
            lockColumnIv.SetImageResource(Resource.Drawable.switch_left);
            columnSettings[0].isEnabled = true;
          }
          else
          {
            lockColumnIv.SetImageResource(Resource.Drawable.switch_right);
            columnSettings[0].isEnabled = false;
          }

          if (response.ScoreColumnDetails.CountInAverage)
          {
            countInAvgIv.SetImageResource(Resource.Drawable.switch_left);
            columnSettings[2].isEnabled = true;
          }
          else
          {
            countInAvgIv.SetImageResource(Resource.Drawable.switch_right);
            columnSettings[2].isEnabled = false;
          }

          if (response.ScoreColumnDetails.PublicAssignment)
          {
            sharedColumnIv.SetImageResource(Resource.Drawable.switch_left);
            columnSettings[3].isEnabled = true;
          }
          else
          {
            sharedColumnIv.SetImageResource(Resource.Drawable.switch_right);
            columnSettings[3].isEnabled = false;
          }

          if (response.ScoreColumnDetails.HomeWorkLinkStatus)
          {
            addToPlusIv.SetImageResource(Resource.Drawable.switch_left);
            columnSettings[1].isEnabled = true;
          }
          else
          {
            addToPlusIv.SetImageResource(Resource.Drawable.switch_right);
            columnSettings[1].isEnabled = false;
          }
        }
        else
        {
          Alert("Error !", "Problem in editing the column please try again later.");
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Passes the error to ColumnDetailPresenter.OnErrorLoading.
    /// </summary>
    public void OnError(Context context)
    {
      try
      {
        columnDetailPresenter.OnErrorLoading(context);
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Update failure: ends the loading state and shows an error, leaving the form filled for
    /// another try.
    /// </summary>
    public void OnErrorUpdatingColumn()
    {
      try
      {
        progressBar.Visibility = ViewStates.Gone;
        Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

        Alert("Error !", "Problem in editing the column please try again later.");
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }

    }

    /// <summary>
    /// Unlocks and closes the screen only when the update reports success.
    /// </summary>
    public void EditColumnResponse(bool isColumnUpdated)
    {
      try
      {
        if (isColumnUpdated)
        {
          progressBar.Visibility = ViewStates.Gone;
          Activity.Window.ClearFlags(WindowManagerFlags.NotTouchable);

          Activity.Finish();
        }
      }
      catch (Exception e)
      {
        UIHelper.LogException(e, Activity);
      }
    }

    /// <summary>
    /// Another empty interface callback; this screen has no score, annotation, grade or column
    /// deletion actions.
    /// </summary>
    public void OnScoreClick(IndividualColumnResponse individualColumnResponse, int studentPosition)
    {
    }

    public void OnAnnotationClick(int selectedPO)
    {

    }

    public void RecalculatedResponse(StudentAveragesAndGradesResponse response)
    {
    }

    public void OnErrorColumnDetails(Context context, string errormsg)
    {
    }

    public void OnGradeBookSelection(string gradebookName, int gradebookSectionId)
    {
    }

    public void DeleteColumn(bool response)
    {
    }

    public void OnErrorColumnSettings()
    {
    }

    public void SwitchChange()
    {
    }

    /// <summary>
    /// Colors the marking period label by comparing Mp with the screen's period, ignoring case: the
    /// same blue as the picker title when they match, red when they differ.
    /// </summary>
    public void GetCurrentMP(string Mp)
    {
      if (string.Equals(extra_mp_name, Mp, StringComparison.OrdinalIgnoreCase))
      {
        mpNameTv.SetTextColor(Color.ParseColor("#0093b2"));
      }
      else
      {
        mpNameTv.SetTextColor(Color.ParseColor("#FF0000"));
      }
    }
  }
}
