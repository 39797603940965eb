/*
 * Launcher screen that waits two seconds on a background task, then opens AuthActivity and closes
 * itself. OnCreate returns at once; SimulateStartup does the wait and the switch, logging any
 * failure through UIHelper.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using System;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.Droid.Account
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
    public class SplashActivity : AppCompatActivity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // The Task only runs SimulateStartup up to its first await, because
                // SimulateStartup is async void; the delay and launch continue without being
                // awaited here.
                Task startupWork = new Task(() =>
                {
                    SimulateStartup();
                });
                startupWork.Start();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        /// <summary>
        /// async void: its own try block is the only place its exceptions are caught.
        /// </summary>
        private async void SimulateStartup()
        {
            try
            {
                // Simulating a load process
                await Task.Delay(2000);
                // Starts the next screen after 2000 ms and finishes the splash, so Back cannot
                // return to it.
                StartActivity(new Android.Content.Intent(Application.Context, typeof(AuthActivity)));
                Finish();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }
    }
}
