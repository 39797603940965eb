/*
 * Runs the sign-in screen. The user picks one of the schools stored in the local database, enters
 * a username and password, and signs in against the remote account service. On success it stores
 * the token and user details, asks for a health questionnaire, and starts either the questionnaire
 * activity or the grade book activity. The school list is held as "Name#flag" strings in
 * schoolArrayList, index-aligned with schoolInfoResponseList, where the flag is "true" (selected),
 * "false" or "hide" (marked for deletion). The school dialog, the swipe menu and LoginAdapter all
 * read and rewrite that shared list. Deletions collect in schoolsToBeDeleted and reach the
 * database only when the dialog's Close button is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Utility.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Utility.Factory;
using Tellatro.SwipemenuListview;

namespace Dralevik.GradeBook.Droid.Account
{
    /// <summary>
    /// Fragment that also supplies the swipe menu (ISwipeMenuCreator) and handles its item clicks
    /// (IOnMenuItemClickListener) for the school list dialog it opens.
    /// </summary>
    public class LoginFragment : BaseFragment, ISwipeMenuCreator, IOnMenuItemClickListener
    {
        EditText passwordET;
        EditText usernameET;
        TextView passwordShowHideTV;
        TextView schoolnameSpinner;
        TextView usernameValTv, passwordValTv;
        Button loginBtn;
        private GradeBookDBBL gradeBookDBBL;
        private ProgressDialog progress;
        private string selectedSpinnerItem;
        /// <summary>
        /// Display rows as "SchoolName#flag"; position i always describes
        /// schoolInfoResponseList[i], so rows are replaced in place rather than removed.
        /// </summary>
        private List<string> schoolArrayList;
        private string selectedSchoolFromLogin;
        LocalData.LocalDataSource localDataSource;
        AlertDialog.Builder schoolListdialog;
        RelativeLayout spinnerRl;
        ImageView spinnerDropdown;
        private ImageView addnewsch;
        private LinearLayout addnewsch2, schoolnamelayout;
        AlertDialog alert;
        bool spinnerClicked = false;
        /// <summary>
        /// School records loaded from the local database; the index source for every position-based
        /// lookup in this class.
        /// </summary>
        private List<SchoolInfoOnLoginModel> schoolInfoResponseList;
        private List<SchoolSelection> schoolSelectionList;
        /// <summary>
        /// Schools marked for deletion in the dialog but not yet removed from the database; applied
        /// and reloaded by the dialog's Close button.
        /// </summary>
        private List<SchoolInfoOnLoginModel> schoolsToBeDeleted;
        /// <summary>
        /// Index of the currently selected school in schoolInfoResponseList and schoolArrayList.
        /// </summary>
        private int selectedSpinnerItemId;
        private LinearLayout swipearea;
        private SwipeMenuListView listView;
        private TextView swipetxt;
        private LinearLayout ertxtswipe;
        private InputMethodManager imm;
        private View view;
        /// <summary>
        /// Parity counter for the password show/hide toggle: even means the next tap reveals the
        /// text, odd means it masks it again.
        /// </summary>
        private int count = 2;
        /// <summary>
        /// Set when navigating to registration so that OnStop shows the soft keyboard instead of
        /// hiding it; OnStop clears it again.
        /// </summary>
        private bool handlingKeyboard;
        private Intent intent;

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                try
                {
                    // GetInstance throws a Java exception when the singleton has not been created
                    // yet, so the catch creates it from the application context.
                    localDataSource = LocalData.LocalDataSource.GetInstance();
                }
                catch (Java.Lang.Exception javaException)
                {
                    localDataSource = LocalData.LocalDataSource.InitializeInstance(Activity.ApplicationContext);
                    UIHelper.LogException(javaException, Activity);
                }
                // Both stored flags are reset to false every time the sign-in fragment is created;
                // the add-school flag is set back to true only by the add-school click.
                localDataSource.SaveAddSchoolClickValue(false);
                localDataSource.SaveIncludeWithdrawn(false);
            }
            catch (Exception exception)
            {
                UIHelper.LogException(exception, Activity);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Decides the keyboard state when the fragment leaves the screen, based on whether the
        /// add-school navigation set handlingKeyboard.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            if (handlingKeyboard)
            {
                imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.ShowSoftInput(view, ShowFlags.Implicit);
                handlingKeyboard = false;
            }
            else
            {
                // On any other stop, such as after signing in, the keyboard is hidden from this
                // fragment's view window.
                HideSoftKeyBoard();

            }


        }


        /// OnCreateView is similar to any UI interface method - it controls what the view looks like and how it behaves
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is kept in a field because HideSoftKeyBoard, OnStop and the network alerts
            // all need it after this method returns.
            view = inflater.Inflate(Resource.Layout.activity_login, container, false);
            try
            {
                schoolnameSpinner = view.FindViewById<TextView>(Resource.Id.login_schoolname_spinner);
                passwordET = view.FindViewById<EditText>(Resource.Id.login_password_edittext);
                usernameET = view.FindViewById<EditText>(Resource.Id.login_username_et);
                loginBtn = view.FindViewById<Button>(Resource.Id.login_button);
                passwordShowHideTV = view.FindViewById<TextView>(Resource.Id.passowrdshowhide_tv);
                usernameValTv = view.FindViewById<TextView>(Resource.Id.enterusername);
                passwordValTv = view.FindViewById<TextView>(Resource.Id.enterpassword);
                spinnerRl = view.FindViewById<RelativeLayout>(Resource.Id.school_rl);
                spinnerDropdown = view.FindViewById<ImageView>(Resource.Id.spinner);
                addnewsch = view.FindViewById<ImageView>(Resource.Id.newsch);
                addnewsch2 = view.FindViewById<LinearLayout>(Resource.Id.ll_addnewsch);
                schoolnamelayout = view.FindViewById<LinearLayout>(Resource.Id.login_schoolname_layout);

                schoolSelectionList = new List<SchoolSelection>();
                schoolInfoResponseList = new List<SchoolInfoOnLoginModel>();

                passwordShowHideTV.SetText(Resource.String.show);

                // Prefills the username saved by the last login attempt, which is stored under the
                // myKey string resource.
                if (string.IsNullOrEmpty(localDataSource.GetRegUsername(GetString(Resource.String.myKey))) == false)
                {
                    usernameET.Text = localDataSource.GetRegUsername(GetString(Resource.String.myKey));
                }

                //checking the username empty field validation
                usernameET.TextChanged += delegate
                {
                    // Live validation: the "enter username" hint shows while the field is empty
                    // and disappears as soon as text is typed.
                    if (string.IsNullOrEmpty(usernameET.Text))
                    {
                        usernameValTv.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        usernameValTv.Visibility = ViewStates.Gone;
                    }
                };

                gradeBookDBBL = new GradeBookDBBL();
                // Every later lookup depends on this list; the single-school branch below indexes
                // [0], so at least one stored school is expected here.
                schoolInfoResponseList = gradeBookDBBL.GetAllSchoolDetails();

                schoolArrayList = new List<string>();
                int i = 0;
                foreach (SchoolInfoOnLoginModel scl in schoolInfoResponseList)
                {
                    // Marks the previously chosen school by comparing SchoolCode
                    // case-insensitively against the JSON stored under myKey1. Example: stored
                    // code "ABC" and rows "abc", "xyz" give "Name1#true", "Name2#false" and
                    // selectedSpinnerItemId 0.
                    if (JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1))).SchoolCode.ToLower() == scl.SchoolCode.ToLower())
                    {
                        schoolArrayList.Add(scl.SchoolName + "#" + "true");
                        selectedSpinnerItemId = i;
                    }
                    else
                    {
                        schoolArrayList.Add(scl.SchoolName + "#" + "false");
                    }
                    i++;
                }

                schoolsToBeDeleted = new List<SchoolInfoOnLoginModel>();
                // Add-school flow: records the click, swaps in RegistrationFragment on the back
                // stack so Back returns here, and flags the keyboard handling for OnStop.
                addnewsch2.Click += delegate
                {
                    localDataSource.SaveAddSchoolClickValue(true);
                    var ft = Activity.SupportFragmentManager.BeginTransaction();
                    RegistrationFragment registrationFragment = new RegistrationFragment();
                    ft.Replace(Resource.Id.frame_layout, registrationFragment);
                    ft.AddToBackStack(null);
                    ft.Commit();
                    handlingKeyboard = true;
                };

                // With two or more schools the name field becomes a dropdown that opens the
                // selection dialog; otherwise the single school is shown as fixed text.
                if (schoolArrayList.Count > 1)
                {
                    if (localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1)) != null)
                    {
                        this.selectedSchoolFromLogin = localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1));
                    }

                    // The label comes from the stored selection JSON, not from the list, so it
                    // reflects the last school the user chose.
                    schoolnameSpinner.Text = JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1))).SchoolName;
                    schoolnameSpinner.SetTextColor(Android.Graphics.Color.White);
                    spinnerDropdown.Visibility = ViewStates.Visible;

                    //show pop up when school name text view is clicked
                    if (schoolArrayList.Count > 1)
                    {
                        // The dialog is rebuilt from the current schoolArrayList on each tap.
                        spinnerRl.Click += delegate
                        {
                            SchoolListDialog();
                            spinnerClicked = true;

                        };
                    }

                    // spinnerClicked is only set by the click handler above, so on a fresh view it
                    // is false and selectedSpinnerItem is seeded from the stored selection name.
                    if (spinnerClicked)
                    {
                        spinnerClicked = false;
                    }
                    else
                    {
                        selectedSpinnerItem = JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1))).SchoolName;
                    }
                }
                else
                {
                    // Single-school case: no dropdown arrow, and the first (only) record becomes
                    // the selection used by Login.
                    spinnerDropdown.Visibility = ViewStates.Gone;
                    schoolnameSpinner.Visibility = ViewStates.Visible;
                    schoolnameSpinner.Text = schoolInfoResponseList[0].SchoolName;
                    schoolnameSpinner.SetTextColor(Android.Graphics.Color.White);
                    selectedSpinnerItem = schoolInfoResponseList[0].SchoolName;
                    selectedSpinnerItemId = 0;
                }

                // Toggling only works once something has been typed; an empty password field
                // ignores taps.
                passwordShowHideTV.Click += delegate
                {
                    if (!string.IsNullOrEmpty(passwordET.Text))
                    {
                        BtnShowHide_Click();
                    }                   
                };

                // Login flow: hide the keyboard, check connectivity, validate fields, then lock
                // the UI and call Login.
                loginBtn.Click += delegate
                {
                    HideSoftKeyBoard();
                    if (Utils.IsConnected(Activity))
                    {
                        // Only the first missing field is flagged; with both empty, just the
                        // username hint appears.
                        if (string.IsNullOrEmpty(usernameET.Text))
                        {
                            usernameValTv.Visibility = ViewStates.Visible;
                        }
                        else if (string.IsNullOrEmpty(passwordET.Text))
                        {
                            passwordValTv.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            // The button stays disabled until Login finishes, which prevents a
                            // second request while one is running.
                            loginBtn.Enabled = false;

                            progress = new ProgressDialog(Activity);
                            progress.Indeterminate = true;
                            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                            progress.SetMessage("Please wait...");
                            // The progress dialog cannot be cancelled. Login dismisses it once it
                            // finishes or fails.
                            progress.SetCancelable(false);
                            progress.Show();
                            usernameValTv.Visibility = ViewStates.Gone;
                            passwordValTv.Visibility = ViewStates.Gone;

                            // The selected school name and trimmed username are persisted before
                            // the request, so they are kept even if the login then fails.
                            localDataSource.SaveSelectedSchool(selectedSpinnerItem);
                            localDataSource.SaveRegUsername(GetString(Resource.String.myKey), usernameET.Text.Trim());
                            // Login is async void, so this handler returns immediately and Login
                            // itself dismisses the progress dialog.
                            Login();
                        }
                    }
                    else
                    {
                        UIHelper.ShowNetWorkAlert(Activity, view);
                    }
                };
            }

            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return view;
        }

        #region SchoolList Dialog

        /// <summary>
        /// Uses the inflated root view's window token, so it needs OnCreateView to have run.
        /// </summary>
        private void HideSoftKeyBoard()
        {
            imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Builds the non-cancelable school picker: a swipe list backed by schoolArrayList where
        /// tapping selects, swiping deletes, and Close commits pending deletions.
        /// </summary>
        public void SchoolListDialog()
        {
            try
            {

                schoolListdialog = new AlertDialog.Builder(Activity, Resource.Style.AlertDialogTheme);
                // Not cancelable, so the dialog closes only through Close or a selecting tap, both
                // of which keep the lists consistent.
                schoolListdialog.SetCancelable(false);

                var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                layoutParams.SetMargins(10, 10, 10, 0);

                TextView dialogTitle = new TextView(Activity);
                dialogTitle.Text = "Select school";
                dialogTitle.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 20);
                dialogTitle.SetTextColor(global::Android.Graphics.Color.ParseColor("#000000"));
                dialogTitle.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                dialogTitle.LayoutParameters = layoutParams;

                View dialogView = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_school_list, null);
                schoolListdialog.SetView(dialogView);

                swipearea = dialogView.FindViewById<LinearLayout>(Resource.Id.swipe_area);
                listView = dialogView.FindViewById<SwipeMenuListView>(Resource.Id.datalist);
                swipetxt = dialogView.FindViewById<TextView>(Resource.Id.swipetxt);
                ertxtswipe = dialogView.FindViewById<LinearLayout>(Resource.Id.ertxtswiperr);

                listView.VerticalScrollBarEnabled = true;

                // The adapter holds the same list instance, so the handlers below change rows by
                // editing schoolArrayList and then setting a fresh adapter.
                listView.Adapter = new LoginAdapter(Activity, schoolArrayList);
                try
                {
                    // With fewer than three rows the list wraps its content instead of keeping the
                    // height from the layout.
                    if (schoolArrayList.Count < 3)
                    {
                        LinearLayout.LayoutParams lp = (LinearLayout.LayoutParams)listView.LayoutParameters;
                        lp.Height = LinearLayout.LayoutParams.WrapContent;
                        listView.LayoutParameters = lp;
                    }
                }
                catch (Exception exc)
                {
                    UIHelper.LogException(exc, Activity);
                }

                // This fragment supplies the Delete swipe item (Create) and handles its clicks
                // (OnMenuItemClick).
                listView.MenuCreator = this;
                listView.MenuItemClickListener = this;// set item click listener
                listView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(listViewItemClick);

                // Close commits the session: deletes the marked schools, reloads from the
                // database, and rebuilds both lists so positions line up again.
                schoolListdialog.SetPositiveButton("Close", (senderAlert, args) =>
                {
                    try
                    {

                        // An empty pending list skips the database call.
                        if (schoolsToBeDeleted.Count > 0)
                        {
                            gradeBookDBBL.DeleteSchoolDetails(schoolsToBeDeleted);

                        }

                        // After the reload, rows marked "Deleted#hide" are gone and the indexes
                        // are recomputed from the database contents.
                        schoolInfoResponseList = gradeBookDBBL.GetAllSchoolDetails();

                        schoolSelectionList.Clear();
                        schoolArrayList.Clear();
                        // Lists are rebuilt only when a selection is stored; with none saved, both
                        // lists stay empty after the Clear calls.
                        if (!string.IsNullOrEmpty(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1))))
                        {
                            SchoolInfoOnLoginModel selectedSchools = JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1)));
                            foreach (SchoolInfoOnLoginModel scl in schoolInfoResponseList)
                            {
                                SchoolSelection school = new SchoolSelection()
                                {
                                    School = scl.SchoolName,
                                    isSelected = (selectedSchools.SchoolCode.ToLower() == scl.SchoolCode.ToLower())
                                };
                                schoolSelectionList.Add(school);
                            }

                            int i = 0;
                            foreach (SchoolInfoOnLoginModel scl in schoolInfoResponseList)
                            {
                                if (JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.myKey1))).SchoolCode.ToLower() == scl.SchoolCode.ToLower())
                                {
                                    schoolArrayList.Add(scl.SchoolName + "#" + "true");
                                    selectedSpinnerItemId = i;
                                }
                                else
                                {
                                    schoolArrayList.Add(scl.SchoolName + "#" + "false");
                                }
                                i++;
                            }
                        }

                        // With one school left, its name is shown directly and the dropdown arrow
                        // disappears.
                        if (schoolInfoResponseList.Count == 1)
                        {
                            addnewsch.Visibility = ViewStates.Visible;
                            schoolnameSpinner.Text = schoolInfoResponseList[0].SchoolName;
                            spinnerDropdown.Visibility = ViewStates.Gone;
                        }
                        // Zero or one school makes the name area non-clickable, so the dialog
                        // can't be reopened; two or more show the dropdown arrow again.
                        if (schoolInfoResponseList.Count == 1 || schoolInfoResponseList.Count == 0)
                        {
                            addnewsch.Visibility = ViewStates.Visible;
                            spinnerDropdown.Visibility = ViewStates.Gone;
                            addnewsch.Enabled = true;
                            spinnerRl.Clickable = false;
                            schoolnameSpinner.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            spinnerDropdown.Visibility = ViewStates.Visible;
                            addnewsch.Visibility = ViewStates.Visible;
                            addnewsch.Enabled = true;
                        }
                        // The adapter is replaced so the list reflects the rebuilt
                        // schoolArrayList.
                        listView.ClearChoices();
                        listView.Adapter = new LoginAdapter(Activity, schoolArrayList);

                    }
                    catch (Exception exc)
                    {
                        UIHelper.LogException(exc, Activity);
                    }

                });
                alert = schoolListdialog.Show();
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }


        /// <summary>
        /// Row tap: either restores a row marked for deletion or selects that school and persists
        /// it.
        /// </summary>
        private void listViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Reads the flag part of "Name#flag", e.g. "Deleted#hide" gives "hide".
                string rowFlag = schoolArrayList[e.Position].Split('#')[1];
                // Tapping a deleted row undoes the deletion: the row is rebuilt from the record at
                // the same index, and that record is taken off the pending list.
                if (rowFlag == "hide")
                {
                    string newAddition = schoolInfoResponseList[e.Position].SchoolName + "#" + "false";
                    schoolArrayList.RemoveAt(e.Position);
                    schoolArrayList.Insert(e.Position, newAddition);
                    schoolsToBeDeleted.Remove(schoolInfoResponseList[e.Position]);
                    listView.ClearChoices();
                    listView.Adapter = new LoginAdapter(Activity, schoolArrayList);
                }
                else
                {
                    // Selecting: the name part becomes the label and selectedSpinnerItem, which
                    // Login later matches against SchoolName.
                    schoolnameSpinner.Text = schoolArrayList[e.Position].Split('#')[0];
                    selectedSpinnerItem = schoolnameSpinner.Text;
                    selectedSpinnerItemId = e.Position;

                    string selectedSchool = JsonConvert.SerializeObject(schoolInfoResponseList[e.Position]);
                    // The full record is stored as JSON under myKey1; later screens read
                    // SchoolCode and SchoolName from it.
                    localDataSource.SaveSelectedSchools(GetString(Resource.String.myKey1), selectedSchool);
                    // Clears every "true" flag, then sets the tapped row to true, so exactly one
                    // row shows the active icon.
                    for (int i = 0; i < schoolArrayList.Count(); i++)
                    {
                        schoolArrayList[i] = schoolArrayList[i].Replace("true", "false");
                    }
                    schoolArrayList[e.Position] = schoolArrayList[e.Position].Replace("false", "true");

                    listView.ClearChoices();
                    listView.Adapter = new LoginAdapter(Activity, schoolArrayList);
                    // The dialog closes on selection only when nothing is pending deletion;
                    // otherwise the user must press Close so the deletions get applied.
                    if (schoolsToBeDeleted.Count == 0 || schoolsToBeDeleted == null)
                    {
                        alert.Dismiss()
   ;
                    }
                }

            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }
        #endregion

        /// <summary>
        /// Performs the sign-in: sends credentials for the selected school, stores the returned
        /// session details, and picks the next activity from the health questionnaire result.
        /// </summary>
        private async void Login()
        {
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    UserCredential userCredential = new UserCredential();
                    userCredential.UserName = usernameET.Text;
                    // The password is encrypted with CipherUtility before it is placed in the
                    // credential object.
                    userCredential.Psw = CipherUtility.Encrypt(passwordET.Text);

                    // Finds the school by case-insensitive name match against selectedSpinnerItem;
                    // FirstOrDefault returns null when no name matches.
                    SchoolInfoOnLoginModel schoolInfo = schoolInfoResponseList.Where(x => x.SchoolName.ToLower() == selectedSpinnerItem.ToLower()).FirstOrDefault();
                    AccessTokenDetails accessTokenDetails = await LoginAysnc(userCredential, schoolInfo.LicenseKey, schoolInfo.SchoolCode);
                    // A null result (offline or an exception inside LoginAysnc) shows no alert
                    // here; the button is simply re-enabled below.
                    if (accessTokenDetails != null)
                    {
                        if (accessTokenDetails.ErrorMessage == null)
                        {
                            // Login is treated as complete only with a positive SchoolId; a
                            // response without an error but with SchoolId 0 shows the "School ID
                            // is missing" alert.
                            if (accessTokenDetails.SchoolId > 0)
                            {
                                localDataSource.SaveUserEmailId(userCredential.UserName);
                                localDataSource.SaveAuthTokenDetails(
                            accessTokenDetails.StaffId,
                            accessTokenDetails.AuthToken,
                            accessTokenDetails.Issued.ToString(),
                            accessTokenDetails.Expires.ToString(),
                            accessTokenDetails.SchoolId,
                            accessTokenDetails.YearId);

                                localDataSource.SaveSchoolCode(schoolInfo.SchoolCode);
                                localDataSource.SaveUserFirstName(accessTokenDetails.FirstName);
                                localDataSource.SaveUserLastName(accessTokenDetails.LastName);
                                SharedConstants.AccessToken = accessTokenDetails.AuthToken;
                                // The username is URL-encoded before being sent to the
                                // questionnaire request.
                                HealthQuesResponse healthQuesResponse = await GetHealthQuestionnaire(HttpUtility.UrlEncode(usernameET.Text));
                                // A non-empty questionnaire sends the user to the questionnaire
                                // screen with the whole response serialized as the "HealthData"
                                // extra; otherwise the grade book opens directly.
                                if(healthQuesResponse != null && healthQuesResponse.Questionnaire!=null && healthQuesResponse.Questionnaire.Count > 0)
                                {
                                    intent = new Intent(Activity, typeof(Dralevik.GradeBook.Droid.HealthQuestionnaire.HealthQuestionnaireHomeActivity));
                                    intent.PutExtra("HealthData", JsonConvert.SerializeObject(healthQuesResponse));
                                }
                                else
                                {
                                    intent = new Intent(Activity, typeof(Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity));
                                }
                                // NewTask together with ClearTask clears the existing task, so
                                // Back from the next screen does not return to sign-in.
                                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                                StartActivity(intent);
                            }
                            else
                            {
                                // Local name shadows the alert field, so the dialog picker's
                                // reference is left untouched.
                                AlertDialog.Builder build = new AlertDialog.Builder(Activity);
                                AlertDialog alert = build.Create();
                                alert.SetTitle("Error");
                                alert.SetMessage("School ID is missing.");
                                alert.SetButton("OK", (c, ev) =>
                                {
                                    alert.Dismiss();
                                });
                                alert.Show();
                            }
                        }
                        else
                        {
                            // The server's error message is shown as it was returned.
                            AlertDialog.Builder build = new AlertDialog.Builder(Activity);
                            AlertDialog alert = build.Create();
                            alert.SetTitle("Error");
                            alert.SetMessage(accessTokenDetails.ErrorMessage);
                            alert.SetButton("OK", (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                        }

                    }
                    loginBtn.Enabled = true;
                }
                else
                {
                    UIHelper.ShowNetWorkAlert(Activity, view);
                }
                // Reached on both the connected and offline paths, so the progress dialog opened
                // by the login click is always dismissed here.
                progress.Dismiss();

            }
            catch (Exception exc)
            {
                // The screen is freed as the end of a sign-in does.
                progress.Dismiss();
                loginBtn.Enabled = true;
                UIHelper.LogException(exc, Activity);
            }
        }



        #region Call Login API
        /// <summary>
        /// Login Service method
        /// </summary>
        /// <param name="userCrendential"></param>
        /// <returns></returns>
        public async Task<AccessTokenDetails> LoginAysnc(UserCredential userCrendential, string licenseKey, string schoolCode)
        {
            // Stays null when offline or when the remote call throws; callers must handle a null
            // result.
            AccessTokenDetails accessTokenDetails = null;
            try
            {
                // The remote account contract comes from the factory singleton; any exception is
                // logged and swallowed.
                if (Utils.IsConnected(Activity))
                {
                    var accountFactory = AccountFactory.GetInstance;
                    var accountContract = accountFactory.CreateAccountInstance(AccountTypeEnum.Remote);
                    accessTokenDetails = await accountContract.Login(userCrendential, licenseKey, schoolCode);
                }
                else
                {
                    UIHelper.ShowNetWorkAlert(Activity, view);
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }

            return accessTokenDetails;
        }

        /// <summary>
        /// Same pattern as LoginAysnc: returns null when offline or on any exception, after showing
        /// the network alert or logging.
        /// </summary>
        public async Task<HealthQuesResponse> GetHealthQuestionnaire(string userName)
        {
            HealthQuesResponse healthDetails = null;
            try
            {
                if (Utils.IsConnected(Activity))
                {
                    var accountFactory = AccountFactory.GetInstance;
                    var accountContract = accountFactory.CreateAccountInstance(AccountTypeEnum.Remote);
                    healthDetails = await accountContract.GetHealthQuestionnaire(userName);
                }
                else
                {
                    UIHelper.ShowNetWorkAlert(Activity, view);
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }

            return healthDetails;
        }
        #endregion

        #region Button Click Events
        /// <summary>
        /// Button show/hide password click event
        /// </summary>
        private void BtnShowHide_Click()
        {
            try
            {
                // Example: count starts at 2, so the first tap shows plain text and sets 3; the
                // next restores password masking and sets 4.
                if (count % 2 == 0)
                {
                    passwordET.InputType = InputTypes.ClassText;
                    count = count + 1;
                    passwordShowHideTV.SetText(Resource.String.hide);
                }
                else
                {
                    passwordET.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    count = count + 1;
                    passwordShowHideTV.SetText(Resource.String.show);
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }
        #endregion

        /// <summary>
        /// Every row gets one red "Delete" swipe item; OnMenuItemClick decides whether deleting is
        /// allowed.
        /// </summary>
        public void Create(SwipeMenu menu)
        {
            try
            {
                SwipeMenuItem item1 = new SwipeMenuItem(Activity);
                item1.Background = (new ColorDrawable(global::Android.Graphics.Color.Red));
                item1.Width = 200;
                item1.Title = "Delete";
                item1.TitleColor = Resource.Color.white;
                item1.TitleSize = 14;
                menu.AddMenuItem(item1);
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }
        }

        /// <summary>
        /// Handles the Delete swipe. The selected school cannot be deleted and only shows the error
        /// text. Any other row is marked "Deleted#hide" and queued in schoolsToBeDeleted.
        /// </summary>
        public bool OnMenuItemClick(int position, SwipeMenu menu, int index)
        {
            try
            {
                string rowFlag = schoolArrayList[position].Split('#')[1];
                // A "true" row is the active selection; deleting it is refused by showing the
                // error area and hiding the normal swipe hint.
                if (rowFlag == "true")
                {

                    ertxtswipe.Visibility = ViewStates.Visible;
                    swipetxt.Visibility = ViewStates.Gone;

                }
                else
                {
                    ertxtswipe.Visibility = ViewStates.Gone;
                    swipetxt.Visibility = ViewStates.Visible;

                    // Duplicates are avoided by SchoolCode, so swiping the same school twice
                    // queues it once.
                    if (!schoolsToBeDeleted.Any(x => x.SchoolCode == schoolInfoResponseList[position].SchoolCode))
                    {
                        schoolsToBeDeleted.Add(schoolInfoResponseList[position]);
                    }
                    // The row is replaced rather than removed so that the positions still match
                    // schoolInfoResponseList.
                    schoolArrayList.RemoveAt(position);
                    schoolArrayList.Insert(position, "Deleted#hide");
                    listView.ClearChoices();
                    listView.Adapter = new LoginAdapter(Activity, schoolArrayList);
                }
                // For short lists the current measured height is pinned so that the row swap does
                // not resize the dialog.
                if (schoolArrayList.Count < 3)
                {
                    LinearLayout.LayoutParams lp = (LinearLayout.LayoutParams)listView.LayoutParameters;
                    lp.Height = listView.Height;
                    listView.LayoutParameters = lp;
                }

            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, Activity);
            }

            return false;
        }
    }
    /// <summary>
    /// Renders the "Name#flag" strings of the school dialog; it reads the caller's list directly,
    /// so changes show after a new adapter is set.
    /// </summary>
    public class LoginAdapter : BaseAdapter<string>
    {
        List<string> items;
        Activity context;



        /// <summary>
        /// Keeps the list reference without copying it.
        /// </summary>
        public LoginAdapter(Activity context, List<string> items) : base()
        {
            this.context = context;
            this.items = items;


        }
        /// <summary>
        /// The row position doubles as its id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Get the data from the array
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override string this[int position]
        {
            get { return items[position]; }
        }

        /// <summary>
        /// Get the count of items in data array
        /// </summary>
        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// Creates View for every item based on the list item in ListView comtrol
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available

            if (view == null) // otherwise create a new one
                view = context.LayoutInflater.Inflate(Resource.Layout.dilog_discardlist, null);

            RelativeLayout layout = view.FindViewById<RelativeLayout>(Resource.Id.relativelayout1);
            RelativeLayout swipeLayout = view.FindViewById<RelativeLayout>(Resource.Id.swipe);
            TextView name = view.FindViewById<TextView>(Resource.Id.check);
            ImageView active = view.FindViewById<ImageView>(Resource.Id.imageview_group_icon);
            name.Text = (items[position].Split('#')[0]);
            // The swipe layout starts hidden each time, because recycled views may carry the state
            // of another row.
            swipeLayout.Visibility = ViewStates.Gone;

            try
            {
                // "hide" rows swap the normal content for the swipe layout; "true" rows show the
                // active icon; any other flag hides it.
                if (items[position].Split('#')[1] == "hide")
                {

                    layout.Visibility = ViewStates.Gone;
                    swipeLayout.Visibility = ViewStates.Visible;

                }
                else if (items[position].Split('#')[1] == "true")

                {
                    active.Visibility = ViewStates.Visible;
                }
                else
                {
                    active.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception exc)
            {
                UIHelper.LogException(exc, context);
            }
            return view;
        }
    }
}
