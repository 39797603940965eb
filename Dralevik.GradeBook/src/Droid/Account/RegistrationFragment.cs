/*
 * Lets a user look up schools by a username, mark each result to add or remove against the schools
 * stored in the local database, and then commit those changes before moving on to the login
 * screen. A search runs asynchronously through an account service and keeps its response in a
 * field. The adapter's row toggles call back into RowSelectedSchool with an index into that
 * response; it moves the school into a pending-add or pending-remove list and decides whether the
 * done button shows. Pressing done merges the selection list with those pending lists and decides
 * whether enough schools would remain. If so, it writes additions and deletions to the database
 * and updates the stored selected school and username. The pending lists last as long as the view
 * and carry over between searches, while each search rebuilds the selection list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace Dralevik.GradeBook.Droid.Account
{
    public class RegistrationFragment : BaseFragment
    {
        RelativeLayout rlayout1, rlayout2, rlayout2a, rlayout2b, rlayout2c, rlayout2d;
        LinearLayout add_school_area;
        TextView addschoolicon, addschooldesc, schoolresult;
        ImageView cancel1, done1, searchicon;
        EditText schoolunEdit;
        SwipeRefreshLayout mSwipeView;
        GradeBookDBBL gradeBookDBBL;
        LocalDataSource localDataSource;
        /// <summary>
        /// Pending changes keyed by SchoolCode; RowSelectedSchool keeps a code in at most one of
        /// the two lists, and the done handler applies them to the database.
        /// </summary>
        List<SchoolInfoOnLoginModel> schoolsToBeDeleted, schoolsToBeAdded;
        /// <summary>
        /// Rebuilt on every successful search, in the same order as
        /// schoolDetailsResponse.SchoolInfoOnLogin, so an adapter row position indexes both.
        /// </summary>
        List<SchoolSelection> schoolSelectionList;
        /// <summary>
        /// Last search response; RowSelectedSchool reads rows from it by position, so it must be
        /// set before any row toggle arrives.
        /// </summary>
        SchoolDetailResponse schoolDetailsResponse;
        RecyclerView mRecyclerView;
        ProgressBar progressBar;
        RegisterAdapter mAdapter;
        protected AlphaAnimation fadeIn = new AlphaAnimation(0.0f, 1.0f);
        protected AlphaAnimation fadeOut = new AlphaAnimation(1.0f, 0.0f);
        /// <summary>
        /// Set by RowSelectedSchool when the only stored school is pending removal; true only when
        /// nothing is pending addition at that moment.
        /// </summary>
        bool isSelectedTheOnlySchoolinDB = false;
        InputMethodManager immshow;
        View v;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If getting the shared instance or saving the flag raises a Java exception, the
            // instance is initialized from the application context instead, and the flag save is
            // not repeated.
            try
            {
                localDataSource = LocalDataSource.GetInstance();
                localDataSource.SaveAddSchoolClickValue(false);
            }
            catch (Java.Lang.Exception ex)
            {
                localDataSource = LocalDataSource.InitializeInstance(Activity.ApplicationContext);
                UIHelper.LogException(ex, Activity);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.registration_layout, container, false);
            try
            {
                // The pending lists are recreated with each new view, so changes from an earlier
                // view are dropped.
                gradeBookDBBL = new GradeBookDBBL();
                schoolsToBeDeleted = new List<SchoolInfoOnLoginModel>();
                schoolsToBeAdded = new List<SchoolInfoOnLoginModel>();
                rlayout1 = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout1);
                rlayout2 = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2);
                rlayout2a = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2a);
                rlayout2b = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2b);
                rlayout2c = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2c);
                rlayout2d = v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2d);
                add_school_area = v.FindViewById<LinearLayout>(Resource.Id.add_school_area);
                addschoolicon = v.FindViewById<TextView>(Resource.Id.addschoolicon);
                addschooldesc = v.FindViewById<TextView>(Resource.Id.addschooldesc);
                schoolresult = v.FindViewById<TextView>(Resource.Id.schoolresult);
                cancel1 = v.FindViewById<ImageView>(Resource.Id.cancel1);
                done1 = v.FindViewById<ImageView>(Resource.Id.done1);
                searchicon = v.FindViewById<ImageView>(Resource.Id.searchicon);
                schoolunEdit = v.FindViewById<EditText>(Resource.Id.schoolunEdit);
                mSwipeView = v.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_container);
                mRecyclerView = v.FindViewById<RecyclerView>(Resource.Id.schoolRecyclerView);
                progressBar = v.FindViewById<ProgressBar>(Resource.Id.progressbar_school_info);
                // Pull-to-refresh is turned off; the swipe container is only used as a wrapper
                // here.
                mSwipeView.Enabled = false;
                try
                {
                    Animation animation4 = AnimationUtils.LoadAnimation(Activity, Resource.Animation.show_searchbox);
                    rlayout2b.StartAnimation(animation4);
                    Animation animation5 = AnimationUtils.LoadAnimation(Activity, Resource.Animation.show_register);
                    rlayout2a.StartAnimation(animation5);
                }
                catch (Exception ex)
                {
                    UIHelper.LogException(ex, Activity);
                }
                // This snapshot of stored schools is captured by the add and cancel handlers
                // below, so they see the state at view creation. The done handler reads the
                // database again when tapped.
                List<SchoolInfoOnLoginModel> schoolDetailList = gradeBookDBBL.GetAllSchoolDetails();
                // With schools already stored, the intro panel is skipped and the search panel
                // opens directly with the keyboard up. Done stays hidden until a row toggle makes
                // a change.
                if (schoolDetailList != null && schoolDetailList.Count > 0)
                {
                    rlayout1.Visibility = ViewStates.Gone;
                    rlayout2.Visibility = ViewStates.Visible;
                    done1.Visibility = ViewStates.Gone;
                    schoolunEdit.RequestFocus();
                    immshow = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    immshow.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.ImplicitOnly);
                }
                RecyclerView.LayoutManager mlayoutManger = new LinearLayoutManager(Activity);
                mRecyclerView.SetLayoutManager(mlayoutManger);
                // Opening the search panel from the intro only offers done straight away when
                // schools were already stored at view creation.
                add_school_area.Click += delegate
                {
                    rlayout1.Visibility = ViewStates.Gone;
                    rlayout2.Visibility = ViewStates.Visible;
                    if (schoolDetailList != null && schoolDetailList.Count > 0)
                    {
                        done1.Visibility = ViewStates.Visible;
                    }
                    try
                    {
                        ShowSoftKeyBoard();
                        Animation animation5 = AnimationUtils.LoadAnimation(Activity, Resource.Animation.show_searchbox);
                        rlayout2b.StartAnimation(animation5);
                        Animation animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.show_register);
                        rlayout2a.StartAnimation(animation);
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };
                // The search icon and the keyboard's search action run the same steps. Length is
                // checked untrimmed, so whitespace-only text reaches SearchUsername, which then
                // resets the panel.
                searchicon.Click += delegate
                {
                    if (schoolunEdit.Text.Length > 0)
                    {
                        HideSoftKeyBoard();
                        progressBar.Visibility = ViewStates.Visible;
                        SearchUsername(schoolunEdit.Text);
                        addschooldesc.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Empty text hides both result panels and shows the description again.
                        rlayout2c.Visibility = ViewStates.Gone;
                        rlayout2d.Visibility = ViewStates.Gone;
                        Animation animation4 = AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.hide_searchbox);
                        schoolunEdit.StartAnimation(animation4);
                        addschooldesc.Visibility = ViewStates.Visible;
                        progressBar.Visibility = ViewStates.Gone;
                    }

                };
                // Only the Search IME action is handled; e.Handled is set only when a search
                // actually starts.
                schoolunEdit.EditorAction += (object sender, TextView.EditorActionEventArgs e) =>
                {
                    if (e.ActionId == ImeAction.Search)
                    {
                        if (schoolunEdit.Text.Length > 0)
                        {
                            HideSoftKeyBoard();
                            progressBar.Visibility = ViewStates.Visible;
                            SearchUsername(schoolunEdit.Text);
                            addschooldesc.Visibility = ViewStates.Gone;
                            e.Handled = true;
                        }
                        else
                        {
                            rlayout2c.Visibility = ViewStates.Gone;
                            rlayout2d.Visibility = ViewStates.Gone;
                            Animation animation4 = AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.hide_searchbox);
                            schoolunEdit.StartAnimation(animation4);
                            addschooldesc.Visibility = ViewStates.Visible;
                            progressBar.Visibility = ViewStates.Gone;
                        }
                    }
                };
                // Decides how many schools would stay selected after the pending changes. Changes
                // are applied only when that count, "selected", is above zero; otherwise an error
                // dialog is shown and the database is left untouched.
                done1.Click += delegate
                {
                    progressBar.Visibility = ViewStates.Visible;
                    bool isdelSelected = false;
                    try
                    {
                        List<SchoolInfoOnLoginModel> schoolDetailsList = gradeBookDBBL.GetAllSchoolDetails();
                        int selected = 0;
                        // Keeps the selection rows flagged isSelected, but only while the stored
                        // list is not empty. The rows go through JSON into CheckDbStatus, which
                        // adds pending additions and removes pending deletions.
                        List<SchoolInfoOnLoginModel> schoolDetailsTempList = CheckDbStatus(JsonConvert.SerializeObject(schoolSelectionList.Where(a => schoolDetailsList.Any(x => a.isSelected)).ToList()));
                        // Example: stored A and B, A pending removal and B still flagged; the
                        // merged list is [B] and nothing is pending to add, so selected is 1.
                        if ((schoolDetailsTempList.Count() > 0) && schoolsToBeAdded != null)
                        {
                            if (schoolsToBeAdded.Count > 0)
                            {
                                // With additions pending, only merged entries whose code appears
                                // in the current search results are counted.
                                selected = schoolDetailsTempList.Where(a => schoolSelectionList.Any(x => x.SchoolCode == a.SchoolCode)).ToList().Count();
                            }
                            else
                            {
                                selected = schoolDetailsTempList.Count();
                            }
                        }
                        else if ((schoolSelectionList.Where(a => schoolDetailsList.Any(x => a.SchoolCode == x.SchoolCode)).ToList()).Count > 0)
                        {
                            selected = schoolDetailsTempList.Where(a => schoolDetailsList.Any(x => a.SchoolCode == x.SchoolCode)).ToList().Count();
                            // Example: stored A, B and C, search shows only A, A is unselected;
                            // the merged list is empty, so selected starts at 0. One stored school
                            // is pending removal, not all three, so selected becomes 1 and the
                            // removal goes ahead. With only A stored, the count is not above 1, so
                            // the error dialog appears.
                            if (selected <= 0 && schoolDetailsList.Count > 1 && schoolDetailsList.Count != schoolsToBeDeleted.Where(a => schoolDetailsList.Any(x => a.SchoolCode == x.SchoolCode)).ToList().Count)
                            {
                                selected = 1;
                            }
                        }
                        else
                        {
                            selected = 0;
                        }

                        if (selected > 0)
                        {
                            if (schoolsToBeAdded.Count > 0)
                            {
                                // Schools already in the database are skipped, so a repeated
                                // addition doesn't insert a duplicate row.
                                List<SchoolInfoOnLoginModel> tempList = schoolsToBeAdded.Where(x => !schoolDetailsList.Any(y => y.SchoolCode == x.SchoolCode)).ToList();
                                if (tempList != null && tempList.Count > 0)
                                {
                                    gradeBookDBBL.AddSchoolDetails(tempList);
                                    string schoolDetail = JsonConvert.SerializeObject(tempList[0]); //should be only one school at a time
                                    localDataSource.SaveSelectedSchools(GetString(Resource.String.local_selected_schools), schoolDetail);
                                    localDataSource.SaveRegUsername(GetString(Resource.String.local_regusername), schoolunEdit.Text.Trim());
                                }
                            }
                            // Only pending removals that are actually stored are deleted.
                            if (schoolsToBeDeleted.Count > 0)
                            {
                                List<SchoolInfoOnLoginModel> templist = schoolsToBeDeleted.Where(x => schoolDetailsList.Any(y => y.SchoolCode == x.SchoolCode)).ToList();
                                if (templist != null && templist.Count > 0)
                                {
                                    // Before deleting, this checks whether the saved selected
                                    // school is among the removed ones. If it is, a replacement is
                                    // saved afterwards.
                                    if (!string.IsNullOrEmpty(localDataSource.GetSelectedSchools(GetString(Resource.String.local_selected_schools))))
                                    {
                                        var schlDetail = JsonConvert.DeserializeObject<SchoolInfoOnLoginModel>(localDataSource.GetSelectedSchools(GetString(Resource.String.local_selected_schools)));
                                        isdelSelected = templist.Any(x => x.SchoolCode == schlDetail.SchoolCode);
                                    }
                                    gradeBookDBBL.DeleteSchoolDetails(templist);
                                    if (isdelSelected)
                                    {
                                        // The replacement is the first pending addition if any,
                                        // otherwise the first school left in the database after
                                        // the delete.
                                        if (schoolsToBeAdded.Count > 0)
                                        {
                                            schoolDetailsList = schoolsToBeAdded;
                                        }
                                        else
                                        {
                                            schoolDetailsList = gradeBookDBBL.GetAllSchoolDetails();
                                        }
                                        string schoolDetail = JsonConvert.SerializeObject(schoolDetailsList[0]); //should be only one school at a time
                                        localDataSource.SaveSelectedSchools(GetString(Resource.String.local_selected_schools), schoolDetail);
                                        localDataSource.SaveRegUsername(GetString(Resource.String.local_regusername), schoolunEdit.Text.Trim());
                                    }
                                }
                            }
                            // After the changes are applied, the login screen replaces this one
                            // and is pushed on the back stack.
                            LoginFragment login = new LoginFragment();
                            FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
                            transaction.Replace(Resource.Id.frame_layout, login);
                            transaction.AddToBackStack(null);
                            transaction.Commit();
                        }
                        else
                        {
                            AlertDialog.Builder ad = new AlertDialog.Builder(Activity);
                            AlertDialog alert = ad.Create();
                            alert.SetTitle("Error");
                            alert.SetMessage(GetString(Resource.String.atleastoneschoolnotremoved));
                            alert.SetButton("OK", (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                        }
                        // Hidden on both the applied and error paths. If an exception is thrown
                        // before this point, the progress bar stays visible.
                        progressBar.Visibility = ViewStates.Gone;
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                };
                // Cancel discards pending changes. It goes to login when schools were stored at
                // view creation; otherwise it swaps in a fresh copy of this fragment, which resets
                // the screen.
                cancel1.Click += delegate
                {
                    HideSoftKeyBoard();
                    if (schoolDetailList != null && schoolDetailList.Count > 0)
                    {
                        LoginFragment login = new LoginFragment();
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.frame_layout, login);
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    }
                    else
                    {
                        RegistrationFragment registration = new RegistrationFragment();
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.frame_layout, registration);
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    }
                    progressBar.Visibility = ViewStates.Gone;
                };
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return v;
        }
        /// <summary>
        /// Focuses the username box before asking for the keyboard, since ShowSoftInput targets
        /// that view.
        /// </summary>
        private void ShowSoftKeyBoard()
        {
            schoolunEdit.RequestFocus();
            schoolunEdit.RequestFocusFromTouch();
            immshow = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            immshow.ShowSoftInput(schoolunEdit, ShowFlags.Implicit);
        }
        /// <summary>
        /// Uses the username box's window token, so it only works while that view is attached.
        /// </summary>
        private void HideSoftKeyBoard()
        {
            immshow = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            immshow.HideSoftInputFromWindow(schoolunEdit.WindowToken, 0);
        }
        /// <summary>
        /// Takes a JSON list of schools and returns it with pending additions inserted at the
        /// front. Additions already present by SchoolCode are skipped, and pending deletions
        /// present in the list are removed. Example: input [B, C], pending add [A, B], pending
        /// delete [C] gives [A, B]. Returns null if deserializing or editing fails.
        /// </summary>
        private List<SchoolInfoOnLoginModel> CheckDbStatus(string schoolDetails)
        {
            List<SchoolInfoOnLoginModel> schoolDetailsTempList = null;
            try
            {
                schoolDetailsTempList = new List<SchoolInfoOnLoginModel>(JsonConvert.DeserializeObject<List<SchoolInfoOnLoginModel>>(schoolDetails));
                if (schoolsToBeAdded.Count > 0)
                {
                    var templist = schoolsToBeAdded.Where(x => !schoolDetailsTempList.Any(y => y.SchoolCode == x.SchoolCode)).ToList();
                    int i = 0;
                    if (templist != null && templist.Count > 0)
                    {
                        schoolDetailsTempList.InsertRange(i, templist);
                        i++;
                    }
                }

                if (schoolsToBeDeleted.Count > 0)
                {
                    // Each removal index is looked up after the previous one, since earlier
                    // removals shift positions. Only codes found in the list were kept above, so
                    // FindIndex finds a match for each.
                    var templist = schoolsToBeDeleted.Where(x => schoolDetailsTempList.Any(y => y.SchoolCode == x.SchoolCode)).ToList();
                    if (templist != null && templist.Count > 0)
                    {
                        foreach (SchoolInfoOnLoginModel item in templist)
                        {
                            int index = schoolDetailsTempList.FindIndex(x => x.SchoolCode == item.SchoolCode);
                            schoolDetailsTempList.RemoveAt(index);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
            return schoolDetailsTempList;
        }
        /// <summary>
        /// Runs as async void from the click and IME handlers, so exceptions are caught and logged
        /// here rather than passed back to the caller.
        /// </summary>
        private async void SearchUsername(string username)
        {
            try
            {
                // Whitespace-only input resets the panel the same way empty input does in the
                // handlers.
                if (username.Trim() != "")
                {
                    if (Utils.IsConnected(Activity))
                    {
                        // A null response, from a failure logged in SearchSchoolDetails, falls
                        // through to the no-results branch below.
                        schoolDetailsResponse = await SearchSchoolDetails(username);
                        if (schoolDetailsResponse != null && schoolDetailsResponse.SchoolInfoOnLogin != null && schoolDetailsResponse.SchoolInfoOnLogin.Count > 0)
                        {
                            // Each row starts selected when its SchoolCode is already stored, so
                            // untouched rows show the current database state.
                            schoolSelectionList = new List<SchoolSelection>();
                            List<SchoolInfoOnLoginModel> schoolDetailDb = gradeBookDBBL.GetAllSchoolDetails();
                            foreach (SchoolInfoOnLoginModel item in schoolDetailsResponse.SchoolInfoOnLogin)
                            {
                                SchoolSelection schoolSelection = new SchoolSelection()
                                {
                                    School = item.SchoolName,
                                    SchoolCode = item.SchoolCode,
                                    isSelected = schoolDetailDb.Any(x => x.SchoolCode == item.SchoolCode)
                                };
                                schoolSelectionList.Add(schoolSelection);
                            }
                            rlayout2c.Visibility = ViewStates.Gone;
                            rlayout2d.Visibility = ViewStates.Visible;
                            // The adapter gets this fragment so its row toggles can call
                            // RowSelectedSchool.
                            mAdapter = new RegisterAdapter(Application.Context, schoolSelectionList, this);
                            mRecyclerView.SetAdapter(mAdapter);
                            schoolresult.Text = "Results for '" + username + "'";
                        }
                        else if (schoolDetailsResponse != null && !string.IsNullOrEmpty(schoolDetailsResponse.ErrorMessage))
                        {
                            AlertDialog.Builder ad = new AlertDialog.Builder(Activity);
                            AlertDialog alert = ad.Create();
                            alert.SetTitle("Error");
                            alert.SetMessage(schoolDetailsResponse.ErrorMessage);
                            alert.SetButton("OK", (c, ev) =>
                            {
                                alert.Dismiss();
                            });
                            alert.Show();
                        }
                        else
                        {
                            // No results: the empty-result panel shows and done is hidden.
                            done1.Visibility = ViewStates.Gone;
                            rlayout2c.Visibility = ViewStates.Visible;
                            rlayout2d.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        UIHelper.ShowNetWorkAlert(Activity, View);
                    }
                    // Reached after a search and after the network alert, so the spinner shown by
                    // the caller is cleared on both paths.
                    progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    done1.Visibility = ViewStates.Gone;
                    rlayout2c.Visibility = ViewStates.Gone;
                    rlayout2d.Visibility = ViewStates.Gone;
                    Animation animation4 = AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.hide_searchbox);
                    schoolunEdit.StartAnimation(animation4);
                    addschooldesc.Visibility = ViewStates.Visible;
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        /// <summary>
        /// Gets an account implementation from the shared factory for the enum's account type and
        /// calls its school search. On any exception it logs it, hides the progress bar and returns
        /// null.
        /// </summary>
        public async Task<SchoolDetailResponse> SearchSchoolDetails(string username)
        {
            SchoolDetailResponse schoolDetailResponse = null;
            try
            {
                AccountFactory accountFactory = AccountFactory.GetInstance;
                Utility.Contracts.IAccount account = accountFactory.CreateAccountInstance(AccountTypeEnum.Dralevik);
                schoolDetailResponse = await account.SearchSchoolDetails(username);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
                progressBar.Visibility = ViewStates.Gone;
            }
            return schoolDetailResponse;
        }
        /// <summary>
        /// Called by the adapter when a result row is toggled. selection is "0" for unselect and
        /// anything else for select. position indexes schoolDetailsResponse.SchoolInfoOnLogin, which
        /// matches the adapter rows because schoolSelectionList is built from that list in the same
        /// order.
        /// </summary>
        public void RowSelectedSchool(string selection, string schoolName, int position)
        {
            try
            {
                // Shown first, then recomputed below from the pending lists and the stored
                // schools.
                done1.Visibility = ViewStates.Visible;
                if (selection == "0")
                {
                    // A school moves between the two pending lists, so one toggle undoes the
                    // opposite pending change. Each list holds a school code once, whichever
                    // search result it came from.
                    schoolsToBeDeleted.RemoveAll(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode);
                    schoolsToBeDeleted.Add(schoolDetailsResponse.SchoolInfoOnLogin[position]);
                    if (schoolsToBeAdded.Any(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode))
                    {
                        // Matched by SchoolCode, as an earlier search's result is another
                        // instance of the same school.
                        schoolsToBeAdded.RemoveAll(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode);
                    }
                }
                else
                {
                    schoolsToBeAdded.RemoveAll(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode);
                    schoolsToBeAdded.Add(schoolDetailsResponse.SchoolInfoOnLogin[position]);
                    if (schoolsToBeDeleted.Any(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode))
                    {
                        schoolsToBeDeleted.RemoveAll(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode);
                    }
                }

                // The database is read on every toggle, so the done button reflects current stored
                // data rather than the snapshot taken when the view was created.
                List<SchoolInfoOnLoginModel> schoolDetailDb = gradeBookDBBL.GetAllSchoolDetails();
                // Only relevant when exactly one school is stored and some removal is pending.
                if (schoolDetailDb.Count == 1 && schoolsToBeDeleted.Count > 0)
                {
                    if (schoolsToBeDeleted.Any(x => x.SchoolCode == schoolDetailDb[0].SchoolCode))
                    {
                        isSelectedTheOnlySchoolinDB = schoolsToBeAdded.Count == 0;
                    }
                }
                // Each stored school is counted once: +1 to countdelected when pending removal, -1
                // when pending addition again, otherwise +1 to countunselct. Example: stored A and
                // B, A pending removal, B untouched, gives countdelected 1 and countunselct 1, so
                // done shows.
                if (schoolDetailDb.Count > 0)
                {
                    int countdelected = 0, countunselct = 0;
                    for (int i = 0; i < schoolDetailDb.Count; i++)
                    {
                        if (schoolsToBeDeleted.Any(x => x.SchoolCode == schoolDetailDb[i].SchoolCode))
                        {
                            countdelected += 1;
                        }
                        else if (schoolsToBeAdded.Any(x => x.SchoolCode == schoolDetailDb[i].SchoolCode))
                        {
                            countdelected -= 1;
                        }
                        else
                        {
                            countunselct += 1;
                        }
                    }
                    // All stored schools untouched: done shows only when some new school is
                    // pending addition, e.g. stored A, B and C pending addition.
                    if (countunselct == schoolDetailDb.Count)
                    {
                        if (schoolsToBeAdded.Count > 0)
                        {
                            done1.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            done1.Visibility = ViewStates.Gone;
                        }
                    }
                    else if (countdelected > 0)
                    {
                        done1.Visibility = ViewStates.Visible;
                    }
                    else if (schoolsToBeAdded.Count > 0)
                    {
                        done1.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        done1.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    if (schoolsToBeAdded.Any(x => x.SchoolCode == schoolDetailsResponse.SchoolInfoOnLogin[position].SchoolCode))
                    {
                        done1.Visibility = ViewStates.Visible;
                    }
                    else if (schoolsToBeAdded.Count > 0)
                    {
                        done1.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        done1.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
    }
}
