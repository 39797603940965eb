/*
 * Drives the change-password screen and the daily health questionnaire through the app host,
 * opening each screen already signed in because login itself is refused. The password tests fill
 * three fields through TypePasswords. Each test then checks one outcome: a field error, the rule
 * hint colours, the service's alert, or the new stored password with sign-in opened. Reading staff
 * 1's stored password before and after shows whether anything reached the service. The
 * questionnaire tests go through StartQuestions, and any answer saved at or after its start time
 * proves a submit arrived.
 */
using Android.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.Account;
using Dralevik.GradeBook.Droid.GradeBook;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Common;
using Dralevik.GradeBook.Utility.UtilityBL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// Change password and the health questionnaire, behind the licence, on the phone stand-in.
    /// </summary>
    public class PasswordAndHealthScreenTests
    {
        private const string ChangePassword = "Dralevik.GradeBook.Droid.ChangePassword.ChangePasswordActivity";
        private const string HealthHome = "Dralevik.GradeBook.Droid.HealthQuestionnaire.HealthQuestionnaireHomeActivity";

        /// <summary>
        /// Staff 1 is the member StartSignedIn signs in by default, so this is the password the
        /// screen under test would change.
        /// </summary>
        private static string StaffPassword(TestPhone phone) => phone.Service.Store.Staff.First(x => x.StaffId == 1).Password;

        private static void TypePasswords(TestPhone phone, string current, string changed, string confirm)
        {
            // Each call starts a fresh signed-in activity, so the three fields begin empty and no
            // earlier test's input remains.
            phone.StartSignedIn(ChangePassword);
            phone.Host.Type("etCurrentPasswd", current);
            phone.Host.Type("etNewPasswd", changed);
            phone.Host.Type("etConfirmPasswd", confirm);
            phone.Host.Click("btnChangePaswd");
        }

        /// <summary>
        /// Each row breaks one local rule: the new password equals the current one, the
        /// confirmation differs from the new one, or the new password is empty; the error must
        /// appear on the named field.
        /// </summary>
        [Theory]
        [InlineData("Teach3r!", "Teach3r!", "Teach3r!", "etNewPasswd", "New Password and Current Password should not match")]
        [InlineData("Teach3r!", "Newpass12", "Newpass13", "etConfirmPasswd", "New Password and Confirm Password Does not match")]
        [InlineData("Teach3r!", "", "", "etNewPasswd", "Field Cannot be Empty")]
        public void ChangePassword_LocalChecks_ShowTheFieldErrorAndSendNothing(string current, string changed, string confirm, string field, string error)
        {
            using var phone = new TestPhone();
            string before = StaffPassword(phone);

            TypePasswords(phone, current, changed, confirm);

            // The message is read from the field's Error property, so the check passes only if the
            // screen reports it on that field rather than in a dialog.
            Assert.Equal(error, ((TextView)phone.Host.Find(field)).Error);
            // An unchanged stored password shows the local check stopped the request before it was
            // sent.
            Assert.Equal(before, StaffPassword(phone));
        }

        [Fact]
        public void ChangePassword_RuleHints_UnmetRulePurpleMetRulesRed_NotSent()
        {
            using var phone = new TestPhone();
            string before = StaffPassword(phone);

            // "newpass12" has lower case letters, length and a digit but no upper case letter, so
            // exactly one rule hint stays unmet.
            TypePasswords(phone, "Teach3r!", "newpass12", "newpass12");

            int purple = ContextCompat.GetColor(phone.Host.Foreground, Resource.Color.color_purple), red = ContextCompat.GetColor(phone.Host.Foreground, Resource.Color.color_red);
            // Colours are compared in id order (lower, upper, length, number), so the unmet
            // upper-case hint is the only purple one and the three met hints are red.
            Assert.Equal(new[] { red, purple, red, red }, new[] { "tvLowerCase", "tvUpperCase", "tvCharct", "tvNum" }.Select(x => ((TextView)phone.Host.Find(x)).CurrentTextColor));
            Assert.Equal(before, StaffPassword(phone));
        }

        [Fact]
        public void ChangePassword_Valid_ServiceStoresItAndSignInOpens()
        {
            using var phone = new TestPhone();
            TypePasswords(phone, "Teach3r!", "Newpass12", "Newpass12");

            // The expected value is encrypted the same way the service stores it, which holds only
            // while Encrypt gives the same output for the same input.
            Assert.Equal(CipherUtility.Encrypt("Newpass12"), StaffPassword(phone));
            Assert.IsType<AuthActivity>(phone.Host.Foreground);
        }

        [Fact]
        public void ChangePassword_WrongCurrent_ShowsTheServiceMessage()
        {
            using var phone = new TestPhone();
            string before = StaffPassword(phone);

            // A wrong current password passes every local check, because it differs from the new
            // one and the new one matches the confirmation, so the request reaches the service and
            // its refusal comes back as the one dialog.
            TypePasswords(phone, "Wrong1pass", "Newpass12", "Newpass12");

            var alert = Assert.IsType<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Invalid Password", "The current password is incorrect."), (alert.Title, alert.Message));
            Assert.Equal(before, StaffPassword(phone));
        }

        /// <summary>
        /// Fetches the questionnaire as login does, lets the test change it, starts the home screen
        /// with it as "HealthData" and opens the questions.
        /// </summary>
        private static DateTime StartQuestions(TestPhone phone, Action<Entity.Account.HealthQuesResponse> change = null)
        {
            // Taken before anything is sent, so answers this test stores have SavedOn at or after
            // it, and rows stored earlier are left out of the checks.
            DateTime started = DateTime.Now;
            // A fresh session for staff 1, valid for an hour, is set as the access token before
            // the fetch, so the facade call runs signed in.
            SharedConstants.AccessToken = phone.Service.Store.AddSession(1, DateTime.UtcNow.AddHours(1)).Token;
            var questionnaire = new AccountFacade().GetHealthQuestionnaire("mjohnson").Result;
            // The hook runs after the fetch and before serialisation, so a change such as an
            // unknown question id reaches the screen as if the service had sent it.
            change?.Invoke(questionnaire);
            phone.StartSignedIn(HealthHome, 1, new Dictionary<string, string> { ["HealthData"] = JsonConvert.SerializeObject(questionnaire) });
            // The heading and guideline confirm the home screen read the HealthData extra before
            // the questions open.
            Assert.Equal("Daily Health Screening", ((TextView)phone.Host.Find("tv_heading")).Text);
            Assert.StartsWith("Answer each question", ((TextView)phone.Host.Find("tv_guideline")).Text);
            phone.Host.Click("tv_startquestionnaire");
            return started;
        }

        [Fact]
        public void Questionnaire_ShowsQuestionsBySection_MarksUnansweredAndScrollsToTheFirst()
        {
            using var phone = new TestPhone();
            DateTime started = StartQuestions(phone);
            var list = (ExpandableListView)phone.Host.Find("question_list");
            // A section header row has titleTextView and a question row has questionTextView, so
            // whichever the row holds gives its text.
            string RowText(int row) => phone.Host.Run(() => ((TextView)list.GetChildAt(row).FindViewById(Resource.Id.titleTextView) ?? (TextView)list.GetChildAt(row).FindViewById(Resource.Id.questionTextView)).Text);
            Assert.Equal(new[] { "Symptoms", "A fever of 100.4 F or higher, or chills?", "A new cough or shortness of breath?", "A new loss of taste or smell?", "Exposure" }, Enumerable.Range(0, 5).Select(RowText));

            // Radio buttons are numbered by question, with headers not counted, so this answers
            // questions 0, 1, 2 and 4 and leaves question 3, the first under Exposure.
            phone.Host.Check("noRadioButton@0", true);
            phone.Host.Check("yesRadioButton@1", true);
            phone.Host.Check("noRadioButton@2", true);
            phone.Host.Check("noRadioButton@4", true);
            phone.Host.Click("img_done");

            // Rows 0 and 4 are headers, so question 3 sits at list row 5, which makes it the only
            // marked row and the scroll target.
            int[] marked = phone.Host.Run(() => Enumerable.Range(0, list.ChildCount).Where(i => list.GetChildAt(i).FindViewById(Resource.Id.validationMessageTextView)?.Visibility == ViewStates.Visible).ToArray());
            Assert.Equal(new[] { 5 }, marked);
            Assert.Equal(5, list.ScrolledToPosition);
            // A refused done keeps every answer as ticked, and only question 1 holds yes.
            Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(i => ((RadioButton)phone.Host.Find("yesRadioButton@" + i)).Checked));
            Assert.Empty(phone.Host.OverlaysShown);
            Assert.DoesNotContain(phone.Service.Store.HealthAnswers, x => x.SavedOn >= started);
        }

        [Fact]
        public void Questionnaire_WithAYes_AsksToConfirm_SubmitStoresTheAnswersAndOpensTheHome()
        {
            using var phone = new TestPhone();
            DateTime started = StartQuestions(phone);
            for (int i = 0; i < 5; i++)
            {
                // Only question 3 gets yes, and that single yes is enough to bring up the
                // confirmation dialog.
                phone.Host.Check((i == 3 ? "yesRadioButton@" : "noRadioButton@") + i, true);
            }

            phone.Host.Click("img_done");
            var ask = Assert.IsType<Android.Support.V7.App.AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Attention", "Please stay home today and tell the school office. Contact your health care provider if your symptoms get worse."), (ask.Title, ask.Message));
            // REVIEW closes the dialog without sending, as the next check shows.
            phone.Host.Button("REVIEW");
            Assert.DoesNotContain(phone.Service.Store.HealthAnswers, x => x.SavedOn >= started);

            phone.Host.Click("img_done");
            // The second done asks again, and SUBMIT sends the five answers.
            phone.Host.Button("SUBMIT");

            // The stored answers are expected as question ids 1 to 5 in screen order, with
            // IsSelected true only for id 4, the question answered yes.
            Assert.Equal(new[] { (1, false), (2, false), (3, false), (4, true), (5, false) }, phone.Service.Store.HealthAnswers.Where(x => x.StaffId == 1 && x.SavedOn >= started).OrderBy(x => x.QuestionId).Select(x => (x.QuestionId, x.IsSelected)));
            Assert.IsType<GradeBookActivity>(phone.Host.Foreground);
        }

        [Fact]
        public void Questionnaire_ServiceRefusesTheAnswers_ShowsTheAlert()
        {
            using var phone = new TestPhone();
            // The second question of the second section is radio index 4; it gets id 99, which the
            // service refuses, and because every answer is no, done submits without a confirmation
            // first.
            DateTime started = StartQuestions(phone, q => q.Questionnaire[0].Sections[1].Questions[1].Id = 99);
            for (int i = 0; i < 5; i++)
            {
                phone.Host.Check("noRadioButton@" + i, true);
            }

            phone.Host.Click("img_done");

            var alert = Assert.IsType<AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
            Assert.Equal(("Alert", "Error submitting Health Questionnaire. Please try again."), (alert.Title, alert.Message));
            // The refusal stores none of the five answers, not even the four with valid ids.
            Assert.DoesNotContain(phone.Service.Store.HealthAnswers, x => x.SavedOn >= started);
        }
    }
}
