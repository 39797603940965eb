/*
 * Drives the app's start and exit through a test phone host: each test builds a phone, starts the
 * app or signs in, presses back, buttons or pull-to-refresh, then checks which activities are
 * still open, which fragment fills the frame and which dialogs are showing. The assembly attribute
 * turns off test parallelization, so every test in this assembly runs one at a time.
 */
using Android.App;
using Android.Support.V4.App;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Account;
using System;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The start of the app and leaving it, on the phone stand-in.
    /// </summary>
    public class AccountScreenTests
    {
        /// <summary>
        /// Runs twice: with no school stored the registration fragment must fill the frame, and
        /// with "RHS" stored the login fragment must.
        /// </summary>
        [Theory]
        [InlineData(false, typeof(RegistrationFragment))]
        [InlineData(true, typeof(LoginFragment))]
        public void Start_SplashOpensSignInAndCloses_RegistrationOrLoginAsASchoolIsStored(bool schoolStored, Type shown)
        {
            using var phone = new TestPhone();
            if (schoolStored)
            {
                phone.StoreSchool("RHS");
            }

            phone.Host.Start();

            // The activity list holds the sign-in activity alone, so whatever ran before it has
            // already finished.
            Assert.Equal(new[] { typeof(AuthActivity) }, phone.Host.Activities.Select(a => a.GetType()));
            var auth = (FragmentActivity)phone.Host.Foreground;
            Assert.IsType(shown, phone.Host.Run(() => auth.SupportFragmentManager.FindFragmentById(Resource.Id.frame_layout)));
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void Back_OnSignIn_AsksToExit_NoStays_YesFinishesTheApp()
        {
            using var phone = new TestPhone();
            phone.Host.Start();

            phone.Host.Back();
            var ask = Assert.IsType<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            // -1 and -2 are the positive and negative button ids of an Android alert dialog.
            Assert.Equal(("GradeBook", "Do you want to exit GradeBook?", "Yes", "No"), (ask.Title, ask.Message, ask.GetButton(-1).Text, ask.GetButton(-2).Text));

            // No must close the dialog and keep the sign-in activity in front.
            phone.Host.Button("No");
            Assert.Empty(phone.Host.OverlaysShown);
            Assert.IsType<AuthActivity>(phone.Host.Foreground);

            phone.Host.Back();
            phone.Host.Button("Yes");
            // Yes must leave no foreground activity and no open activities at all.
            Assert.Null(phone.Host.Foreground);
            Assert.Empty(phone.Host.Activities);
        }

        [Fact]
        public void SessionRefused_OkOpensSignInAlone_TheSignedOutScreensAreClosed()
        {
            using var phone = new TestPhone();
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity");
            // Emptying the service's sessions makes the pull-to-refresh on the gradebook screen be
            // refused; OK on that alert must leave only the sign-in activity open.
            phone.Service.Store.Sessions.Clear();
            phone.Host.Refresh("swipeRefreshLayout");
            phone.Host.Button("OK");

            Assert.Equal(new[] { typeof(AuthActivity) }, phone.Host.Activities.Select(a => a.GetType()));
        }
    }
}
