/*
 * Hosts the sign-in screens and decides which one to show first. On creation it loads the layout,
 * starts analytics and crash reporting, gets the shared local data source, and creates the
 * database when its file is missing. It then shows the login fragment if school details are
 * stored, or the registration fragment if not. It also clears the add-school flag. The back button
 * uses that flag, the fragment back stack and the stored school info to decide between going back
 * one screen and asking to close the app.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using SQLite;
using Android.Support.V4.App;
using Dralevik.GradeBook.Utility.DataAccess;
using Dralevik.GradeBook.Entity.Account;
using System.Collections.Generic;
using Dralevik.GradeBook.Droid.LocalData;
using System.Net.Http;
using Dralevik.GradeBook.ServiceAccess;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Content.PM;
using Java.Sql;
using Activity = Android.App.Activity;
using Dralevik.GradeBook.Utility;
using Android.Content;
using Android.Views;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using IMenuItem = Android.Views.IMenuItem;
using System;
using System.IO;

namespace Dralevik.GradeBook.Droid.Account
{
    /// <summary>
    /// Portrait only, with a dialog theme; the window resizes when the soft keyboard opens.
    /// </summary>
    [Activity(Theme = "@style/DialogTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AuthActivity : BaseAcivity
    {
        /// <summary>
        /// Created in OnCreate, and also in CreateDatabase when that runs first, so it is set
        /// before OnBackPressed reads from the database.
        /// </summary>
        GradeBookDBBL gradeBookDBBL;
        /// <summary>
        /// Read again from the database on each back press, so it reflects schools added since the
        /// activity was created.
        /// </summary>
        List<SchoolInfoResponse> schoolInfoTableList;
        /// <summary>
        /// Holds the add-school flag that OnCreate clears and OnBackPressed reads and resets.
        /// </summary>
        LocalDataSource localDataSource;
        Activity context;
       
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.AuthActivity);
                AppCenter.Start("<app-center-secret>", typeof(Analytics), typeof(Crashes));
                Window.SetBackgroundDrawableResource(Resource.Drawable.LoginBackground);
                try
                {
                    // If getting the shared instance throws, the catch below creates it from the
                    // application context, so later calls still have an instance.
                    localDataSource = LocalDataSource.GetInstance();
                }
                catch (Exception ex)
                {
                    localDataSource = LocalDataSource.InitializeInstance(ApplicationContext);
                    UIHelper.LogException(ex, context);
                }

                // The relative path is checked as written, and the database is created only when
                // no file is found there.
                if (!File.Exists("GradeBook.db"))
                {
                    CreateDatabase();
                }
                gradeBookDBBL = new GradeBookDBBL();
                schoolInfoTableList = new List<SchoolInfoResponse>();
                schoolInfoTableList = gradeBookDBBL.GetAllSchoolInfo();
                var schoolInfoOnLoginModellist = gradeBookDBBL.GetAllSchoolDetails();
                
                // A null or empty result sends the user to registration: with zero stored schools,
                // RegistrationFragment is shown.
                if (schoolInfoOnLoginModellist != null && schoolInfoOnLoginModellist.Count > 0)
                {
                    // On a restore, the fragment manager brings back its own fragments, so adding
                    // another here would stack a duplicate.
                    if (savedInstanceState == null)
                    {
                        var LoginFragment = new LoginFragment();
                        FragmentTransaction LoginFragTransaction = SupportFragmentManager.BeginTransaction();
                        LoginFragTransaction.Add(Resource.Id.frame_layout, LoginFragment);
                        // Pushing the first fragment makes the back stack count one, which
                        // OnBackPressed treats as the point to offer exit rather than popping to
                        // an empty frame.
                        LoginFragTransaction.AddToBackStack(null);
                        LoginFragTransaction.Commit();
                    }
                }
                else
                {
                    if (savedInstanceState == null)
                    {
                        var RegistrationFragment = new RegistrationFragment();
                        FragmentTransaction RegisFragTransaction = SupportFragmentManager.BeginTransaction();
                        RegisFragTransaction.Add(Resource.Id.frame_layout, RegistrationFragment);
                        RegisFragTransaction.AddToBackStack(null);
                        RegisFragTransaction.Commit();
                    }
                }
                // Cleared on every creation so a stale add-school state cannot change how Back
                // behaves.
                localDataSource.ClearAddSchoolClick();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }
        /// <summary>
        /// Back asks before exiting when at most one entry is on the back stack; otherwise it
        /// returns from adding a school only while the add-school flag is set.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                int backStackEntry = this.SupportFragmentManager.BackStackEntryCount;
                // For example, with two entries, stored schools and the flag set, the flag is
                // cleared and one fragment is popped; with the flag unset, the exit dialog appears
                // instead.
                if (backStackEntry <= 1)
                {
                    ShowAlertDialog();
                }
                else
                {
                    schoolInfoTableList = gradeBookDBBL.GetAllSchoolInfo();
                    if (schoolInfoTableList.Count != 0 && schoolInfoTableList != null)
                    {
                        if (localDataSource.GetAddSchoolClickValue())
                        {
                            localDataSource.SaveAddSchoolClickValue(false);
                            this.SupportFragmentManager.PopBackStack();
                        }
                        else
                        {
                            ShowAlertDialog();
                        }
                    }
                    else
                    {
                        // With no school stored, Back always pops one screen.
                        this.SupportFragmentManager.PopBackStack();
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        /// <summary>
        /// Returns a status string; a SQLiteException is logged and its message returned, while
        /// other exceptions reach the caller's catch.
        /// </summary>
        public string CreateDatabase()
        {
            try
            {
                gradeBookDBBL = new GradeBookDBBL();
                gradeBookDBBL.CreateGradeBookDB();
                // Runs right after creation, so the new database's tables are cleared before first
                // use.
                gradeBookDBBL.DeleteTablesOnLogout();
                return "Database created";
            }

            catch (SQLiteException ex)
            {
                UIHelper.LogException(ex, this);
                return ex.Message;
            }
        }
        private void ShowAlertDialog()
        {
            try
            {
                AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
                // The builder has no settings, so the title, message and buttons are set on the
                // created dialog.
                AlertDialog alert11 = builder1.Create();
                alert11.SetTitle(GetString(Resource.String.GradeBooklbl));
                alert11.SetMessage(GetString(Resource.String.Exit));
                alert11.SetButton(GetString(Resource.String.Yes), delegate
                {
                    // Yes closes this activity and those below it in the same task.
                    FinishAffinity();
                });
                // No has an empty handler, so the dialog just closes and the screen stays.
                alert11.SetButton2(GetString(Resource.String.No), delegate
                {
                });
                alert11.Show();
            }catch(Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }
    }
}
