using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics.Drawables;
using Android.Graphics;
using System.Net.Http;
using System.Net.Sockets;
using Dralevik.GradeBook.Droid.LocalData;

namespace Dralevik.GradeBook.Droid
{
    class UIHelper
    {

        /// <summary>
        /// Shows the snack bar when any thrown from the application.
        /// No internet or open connections can be shown as snack bars
        /// </summary>
        /// <param name="activity">Instance of the activity which is calling this method</param>
        /// <param name="view">parent view to which we need to display the App messages.</param>
        public static void ShowNetWorkAlert(Activity activity, View view)
        {
            try
            {
                // A null activity means no string resource can be read, so nothing is shown.
                if (activity != null)
                {
                    UIHelper.ShowSnackBar(activity, view, activity.GetString(Resource.String.NoNetworkMessage));
                }
            }
            catch (Exception ex)
            {
                LogException(ex, activity);
            }

        }

        /// <summary>
        /// This method shows the snackbar with given view in any activity.
        /// Any error reported will be taken care by try catch, and will not be thrown from the app
        /// </summary>
        /// <param name="activity">App activity</param>
        /// <param name="parentview">App activity root view</param>
        /// <param name="message">Message content</param>
        public static void ShowSnackBar(Activity activity, View parentview, string message)
        {
            try
            {
                // With no activity there is nothing to show and nothing to log against, so the
                // method returns quietly.
                if (activity == null)
                {
                    return;
                }

                // The snackbar stays until the user dismisses it. The empty OK action exists only
                // to give the user a button that closes it.
                Snackbar snackbar = Snackbar.Make(parentview, message, Snackbar.LengthIndefinite)
                .SetAction("OK", (action) =>
                {


                });
                snackbar.Show();

            }
            catch (Exception ex)
            {
                LogException(ex, activity);
            }
        }

        /// <summary>
        /// This method shows the alert message when app can not make web service calls or any other calls which are simple command 
        /// calls. The simple command calls can not be handled with activity or controller callers because, there are message which are 
        /// handled by the previous callers with a return Boolean value
        /// </summary>
        /// <param name="activity">The activity from which this method will be calling.</param>
        /// <param name="title">The title for the dialog box must be passed</param>
        /// <param name="message">The message app wants to show to the used must be passed</param>
        public static void Alert(Activity activity, string title, string message)
        {
            try
            {
                // The whole method is inside a try block, so any failure to build or show the
                // dialog is passed to LogException.
                var builder = new AlertDialog.Builder(activity, Resource.Style.AlertDialogTheme);
                Android.App.AlertDialog alert = builder.Create();
                alert.SetTitle(title);
                alert.SetMessage(message);
                alert.SetButton("OK", delegate (object c, DialogClickEventArgs ev)
                {
                    // The dialog is dismissed from inside its own button handler; this works
                    // because the alert is already assigned before the button can be tapped.
                    alert.Dismiss();
                });
                alert.Show();

            }
            catch (Exception ex)
            {
                LogException(ex, activity);
            }

        }
        /// <summary>
        /// Shows the marking period list in popup window
        /// </summary>
        /// <param name="activity">The activity from which this method will be calling</param>
        /// <param name="selection">Instance of selection class which specifies which marking period item to be displyed for the user</param>
        public static void ShowPopUpWindow(Activity activity, IMainView selection)
        {
            try
            {
                AlertDialog alert = null;
                AlertDialog.Builder builder = new AlertDialog.Builder(activity, Resource.Style.CatAlert);
                TextView dialogTitle = new TextView(activity);
                dialogTitle.Text = "Select Marking Period";
                dialogTitle.SetPadding(30, 30, 30, 30);
                dialogTitle.SetTextSize(ComplexUnitType.Dip, 16);
                dialogTitle.SetTextColor(Color.ParseColor("#0093b2"));
                ListView listView = new ListView(activity);
                listView.AddHeaderView(dialogTitle);
                List<string> markingPeriodNames = new List<string>();
                var dbBL =  new Dralevik.GradeBook.Utility.DataAccess.GradeBookDBBL();
                var getStatistics=dbBL.GetColumnViewStatistics();
              
                List<Dralevik.GradeBook.Entity.GradeBook.MarkingPeriod> markingPeriodsList =  dbBL.GetMarkingPeriod();
                foreach (var markingPeriod in markingPeriodsList)
                {
                    // A new en-US culture is built for each item so the title casing does not
                    // depend on the device locale; for example "FIRST QUARTER" becomes "First
                    // Quarter".
                    markingPeriodNames.Add((new System.Globalization.CultureInfo("en-US", false).
                         TextInfo.ToTitleCase(markingPeriod.CharName25.ToLower()))); // Character stored in the DB;
                } 

                listView.Adapter = new ArrayAdapter(activity, Android.Resource.Layout.SimpleListItem1, markingPeriodNames);
                listView.ItemClick += (s, e) =>
                {
                    // The header row at position 0 takes no action, so the dialog stays open until
                    // an item is picked.
                    if (e.Position > 0)
                    {
                        // The alert is assigned only when builder.Show returns, which happens
                        // before any tap can arrive, so it is set by the time this handler runs.
                        alert.Dismiss();
                        // Position 0 is the header title view, so the data index is the position
                        // minus one; a tap on the header is ignored.
                        selection.OnMarkingPeriodSelection(markingPeriodNames[e.Position - 1], markingPeriodsList[e.Position - 1].MarkingPeriodID);
                        // Flags the column data as changed so that code reading this shared
                        // constant knows the marking period changed.
                        Dralevik.GradeBook.Droid.Util.Constants.isColumnDataModified = true;
                    }

                };
                builder.SetView(listView);
                alert = builder.Show();
            }

            catch (Exception ex)
            {
                LogException(ex, activity);
            }
        }

        public static void ShowGradebookList(Activity activity, Dralevik.GradeBook.Droid.IMainView selection)
        {
            try
            {
                AlertDialog alert = null;
                AlertDialog.Builder builder = new AlertDialog.Builder(activity, Resource.Style.CatAlert);
                TextView dialogTitle = new TextView(activity);
                dialogTitle.Text = "Select Gradebook";
                dialogTitle.SetPadding(30, 30, 30, 30);
                dialogTitle.SetTextSize(ComplexUnitType.Dip, 16);
                dialogTitle.SetTextColor(Color.ParseColor("#0093b2"));
                ListView listView = new ListView(activity);
                listView.AddHeaderView(dialogTitle);
                List<string> gradebookNameList = new List<string>();
                var dbBL = new Dralevik.GradeBook.Utility.DataAccess.GradeBookDBBL();
                List<Dralevik.GradeBook.Entity.LocalEntity.GradebookDetail> gradebookDetail = dbBL.GetGradebook();
                foreach (var details in gradebookDetail)
                {
                    gradebookNameList.Add(details.SectionDescription);
                }

                listView.Adapter = new ArrayAdapter(activity, Android.Resource.Layout.SimpleListItem1, gradebookNameList);
                listView.ItemClick += (s, e) =>
                {
                    if (e.Position > 0)
                    {
                        alert.Dismiss();
                        // The name and section lists are built in the same loop from the same
                        // query result, so one index addresses both.
                        selection.OnGradeBookSelection(gradebookNameList[e.Position - 1], gradebookDetail[e.Position - 1].SectionID);
                    }

                };
                builder.SetView(listView);
                alert = builder.Show();
            }

            catch (Exception ex)
            {
                LogException(ex, activity);
            }
        }

        /// <summary>
        /// Common log Exception
        /// </summary>
        /// <param name="ex">The exception with start trace passed as an argument</param>
        public static void LogException(Exception ex, Context activity)
        {
            try
            {
                // NOTE: Do NOT throw here, as that can result in an endless loop when a exception occurs.
                // Represents any detail about internet connections are not a catched error 
                if (ex is System.OperationCanceledException ||
                    ex is SocketException ||
                    ex is HttpRequestException)
                {
                    // The cast to Activity is needed for the dialog; when a non-Activity context
                    // is passed in, the cast throws and the outer catch swallows it, so no alert
                    // is shown.
                    var androidActivity = (Activity)activity;
                    Alert(androidActivity, "Connection Failed", "There may be a problem in your internet connection. Please try again.");

                }

                //if connection is fine the below lines will log all the details to the app center with parameter school,user, username.

                else
                {
                    LocalDataSource localDataSource = null;
                    // GetInstance can throw before the local store has been set up; in that case
                    // the instance is created from the given context.
                    try
                    {
                        localDataSource = LocalDataSource.GetInstance();
                    }
                    catch (Exception e)
                    {
                        localDataSource = LocalDataSource.InitializeInstance(activity);
                        System.Console.WriteLine(e.StackTrace);
                    }
                    string school = !String.IsNullOrEmpty(localDataSource.GetSelectedSchool()) ? localDataSource.GetSelectedSchool() : " -- ";
                    string user = !String.IsNullOrEmpty(localDataSource.GetUserEmailId()) ? localDataSource.GetUserEmailId() : " -- ";
                    // The joined text always contains ", ", so it is never empty and the " -- "
                    // fallback is never used here; missing names come out as ", ".
                    string staffName = !String.IsNullOrEmpty(localDataSource.GetUserLastName() + ", " +  localDataSource.GetUserFirstName()) ? localDataSource.GetUserLastName() + ", " +  localDataSource.GetUserFirstName() : " -- ";
                    // The " -- " fallback is used only when ToString returns null or an empty
                    // string.
                    string schoolcode = !String.IsNullOrEmpty(localDataSource.GetSchoolCode().ToString()) ? localDataSource.GetSchoolCode().ToString() : " -- ";

                    // The crash report carries the school, the email, the staff name and the
                    // school code, so errors can be traced to a school and a staff member.
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> {
                                                    { "School", school},{ "Username", user},{ "Staff Name", staffName},{ "SchoolCode", schoolcode } });
                }
            }

            catch (Exception)
            {
                
            }
        }

        public static void UnauthorizedAlertShow(Activity activity, string serverMessage)
        {
            try
            {
                // A dialog shown on a finishing activity can fail, so the alert is skipped when
                // the activity is going away.
                if (activity != null && !activity.IsFinishing)
                {
                    var builder = new AlertDialog.Builder(activity, Resource.Style.AlertDialogTheme);
                    var alert = builder.Create();
                    alert.SetTitle("Alert");
                    alert.SetMessage(serverMessage);
                    alert.SetButton("OK", delegate (object c, DialogClickEventArgs ev)
                    {
                        // Only this exact server-unreachable text keeps the session. Any other
                        // message clears the local tables and opens the sign-in screen.
                        if (serverMessage != "Unable to reach server. Please try again after sometime.")
                        {
                            Utility.DataAccess.GradeBookDBBL helper = new Utility.DataAccess.GradeBookDBBL();
                            // The local tables are removed before the sign-in screen starts, so
                            // the next user does not see the previous user's data.
                            helper.DeleteTablesOnLogout();
                            Intent intent = new Intent(activity, typeof(Account.AuthActivity));
                            // A new task, so Back cannot return to the signed-out screens.
                            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                            activity.StartActivity(intent);
                        }
                        else
                        {
                            alert.Dismiss();
                        }
                    });
                    alert.Show();
                }
            }
            catch (Exception ex)
            {
                LogException(ex, activity);
            }
        }
    }
}
