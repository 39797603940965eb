/*
 * Runs a health screening flow across two dialog-themed activities, both of which ignore the back
 * button. The home screen reads the "HealthData" JSON extra, shows its heading and guidelines,
 * opens an external guidance page when the guidelines row is tapped, and passes the same JSON on
 * to the main screen. The main screen turns the first questionnaire's sections into HQSection and
 * Questionnaire objects with empty answers and gives them to an expandable-list adapter. Pressing
 * done checks that every question is answered. If any answer is positive, it first shows the
 * positive-answer instructions. It then submits through the GradeBook account and, on success,
 * restarts at GradeBookActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Utility.Factory;

namespace Dralevik.GradeBook.Droid.HealthQuestionnaire
{
    [Activity(Theme = "@style/DialogTheme", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HealthQuestionnaireHomeActivity : AppCompatActivity
    {
        /// <summary>
        /// Kept as the raw JSON string so it can be forwarded unchanged to the main screen.
        /// </summary>
        private string healthResponse;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_health_ques);
                healthResponse = Intent.GetStringExtra("HealthData");
                var tv_startquestionnaire = FindViewById<TextView>(Resource.Id.tv_startquestionnaire);
                var tv_guideline = FindViewById<TextView>(Resource.Id.tv_guideline);
                var tv_heading = FindViewById<TextView>(Resource.Id.tv_heading);
                var ll_guidelines = FindViewById<LinearLayout>(Resource.Id.ll_guidelines);
                ll_guidelines.Click += Ll_guidelines_Click;
                // A missing or malformed extra throws here and is caught below; the start button
                // is then left without its click handler, which is attached later.
                tv_guideline.Text = JsonConvert.DeserializeObject<HealthQuesResponse>(healthResponse).Guidelines;
                tv_heading.Text = JsonConvert.DeserializeObject<HealthQuesResponse>(healthResponse).Heading;
                // JustificationMode exists only from API 26 (Oreo), so older devices keep the
                // default alignment.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    tv_guideline.JustificationMode = Android.Text.JustificationMode.InterWord;
                }
                tv_startquestionnaire.Click += Tv_start_Click;
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        private void Ll_guidelines_Click(object sender, EventArgs e)
        {
            try
            {
                var uri = Android.Net.Uri.Parse("https://www.cdc.gov/coronavirus/2019-ncov/community/schools-childcare/symptom-screening.html");
                var intent = new Intent(Intent.ActionView, uri);
                // If no installed app handles the view intent, StartActivity throws, and the
                // exception is logged.
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }

        }

        /// <summary>
        /// No try/catch here, unlike the other handlers.
        /// </summary>
        private void Tv_start_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(HealthQuestionnaireMainActivity));
            intent.PutExtra("HealthData", healthResponse);
            StartActivity(intent);
        }

        /// <summary>
        /// Empty override: the back button does nothing, so this screen is left only through the
        /// start button.
        /// </summary>
        public override void OnBackPressed()
        {
        }
    }
    [Activity(Theme = "@style/DialogTheme", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HealthQuestionnaireMainActivity : AppCompatActivity
    {
        private ProgressBar progressBar;
        /// <summary>
        /// Parsed response; it is built from the same extra and is the object sent on submit.
        /// </summary>
        private HealthQuesResponse data;//HealthQuesResponse 
        private ImageView img_done;
        /// <summary>
        /// True when any question in any section is marked positive; reset on each done press.
        /// </summary>
        private bool isYes;
        /// <summary>
        /// Result of NextButtonValidation, read right after it runs.
        /// </summary>
        private bool isAllAnswered;
        private HealthQuestionnaireAdapter listAdapter;
        private ExpandableListView expListView;
        private HealthQues healthQues;
        /// <summary>
        /// The same list instance as healthQues.HQSections and the adapter's list, so section index
        /// i means the same group everywhere.
        /// </summary>
        private List<HQSection> hQSections;
        private View parentLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.health_ques_exp);
                parentLayout = FindViewById(Android.Resource.Id.Content);
                data = JsonConvert.DeserializeObject<HealthQuesResponse>(Intent.GetStringExtra("HealthData"));
                img_done = FindViewById<ImageView>(Resource.Id.img_done);
                expListView = FindViewById<ExpandableListView>(Resource.Id.question_list);
                progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar); //ProgressBar
                // Hidden until a submit is in progress.
                progressBar.Visibility = ViewStates.Gone;                          //ProgressBar
                img_done.Click += Img_done_Click;
                ConvertingDataModel();
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        private void ConvertingDataModel()
        {
            try
            {
                healthQues = new HealthQues();
                healthQues.IsValidated = false;
                hQSections = new List<HQSection>();
                // Only the first questionnaire is used; an empty Questionnaire list throws, is
                // logged, and the list gets no adapter.
                foreach (var item in data.Questionnaire[0].Sections)
                {
                    var hQSection = new HQSection { ID = item.Id, Title = item.Title, Description = item.Description };
                    var questions = new List<Questionnaire>();
                    foreach (var item1 in item.Questions)
                    {
                        // An empty Answer is the marker for an unanswered question that validation
                        // looks for; IsPositive starts false.
                        questions.Add(new Questionnaire { ID = item1.Id, Title = item1.Title, Answer = "", IsPositive = false });
                    }
                    hQSection.Questionnaires = questions;
                    hQSections.Add(hQSection);
                }
                healthQues.HQSections = hQSections;
                // The adapter gets the same section list and healthQues object that validation
                // reads, so neither should be replaced after this point.
                listAdapter = new HealthQuestionnaireAdapter(this, hQSections, healthQues, data);//Adding Adapter
                expListView.SetAdapter(listAdapter); //Setting Adapter
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        private void Img_done_Click(object sender, EventArgs e)
        {
            try
            {
                // Cleared before rescanning so a positive answer from an earlier press does not
                // linger.
                isYes = false;
                NextButtonValidation();

                if (isAllAnswered == true)
                {
                    // Scans every section without stopping early; one positive question anywhere
                    // is enough to set isYes.
                    for (int i = 0; i < hQSections.Count(); i++)
                    {
                        var positiveAnswers = hQSections[i].Questionnaires.Where(x => x.IsPositive == true);
                        if (positiveAnswers.Count() > 0)
                            isYes = true;
                    }
                    if (isYes == false)
                    {
                        PrepareDataForSubmit();
                    }
                    else
                    {
                        var dialogBuilder = new Android.Support.V7.App.AlertDialog.Builder(this);
                        dialogBuilder.SetTitle(Resource.String.Health_title);
                        dialogBuilder.SetMessage(data.PositiveAnswerInstructions);
                        // The dialog cannot be cancelled, so one of the two buttons must be
                        // chosen.
                        dialogBuilder.SetCancelable(false);
                        // Choosing no only closes the dialog and leaves the answers open to
                        // change.
                        dialogBuilder.SetNegativeButton(this.Resources.GetString(Resource.String.Health_no).ToUpper(), (senderAlert, args) =>
                        {
                            dialogBuilder.Dispose();
                        });
                        // Choosing yes submits despite the positive answers.
                        dialogBuilder.SetPositiveButton(this.Resources.GetString(Resource.String.Health_yes).ToUpper(), (senderAlert, args) =>
                        {
                            dialogBuilder.Dispose();
                            PrepareDataForSubmit();
                        });
                        dialogBuilder.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        private void NextButtonValidation()
        {
            try
            {
                // Set before checking, on the healthQues object the adapter also holds.
                healthQues.IsValidated = true;
                var all_questions = new List<Questionnaire>();
                for (int i = 0; i < hQSections.Count; i++)
                {
                    foreach (var q in healthQues.HQSections[i].Questionnaires)
                    {
                        all_questions.Add(q);
                    }
                    var missingAnswers = hQSections[i].Questionnaires.Where(x => x.Answer == "").ToList();
                    // Sections are checked in order. Each complete section sets the flag true. The
                    // first incomplete one sets it false and stops the loop. For sections of 2 and
                    // 3 questions with one gap in the second, the flag is true after i = 0 and
                    // false at i = 1. With no sections, the flag keeps its previous value.
                    if (missingAnswers.Count <= 0)
                        isAllAnswered = true;
                    else
                    {
                        // one or more missing response(s)
                        foreach (var m in missingAnswers)
                        {
                            listAdapter.NotifyDataSetChanged();
                        }
                        // Cannot be null here, because missingAnswers is non-empty.
                        var selectedID = hQSections[i].Questionnaires.Where(x => x.Answer == "").FirstOrDefault().ID; //selector
                        isAllAnswered = false;
                        // all_questions holds only the questions of sections up to and including
                        // this one; with every group expanded, the row is the question's index
                        // plus the i + 1 section rows above it. With sections of 3 and 4
                        // questions, the 2nd question of section two is row 6.
                        var rowPosition = all_questions.FindIndex(x => x.ID == selectedID) + i + 1;
                        // Brings the first unanswered question of the first incomplete section to
                        // the top of the list.
                        expListView.SmoothScrollToPositionFromTop(rowPosition, 0);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        private async void PrepareDataForSubmit()
        {
            try
            {
                // Checked here so the offline alert shows without a request;
                // SaveHealthQuestionnaire checks again.
                if (Util.Utils.IsConnected(this))
                {
                    progressBar.Visibility = ViewStates.Visible;
                    var response = await SaveHealthQuestionnaire(data);
                    // Success needs a response whose ErrorMessage is non-null and blank after
                    // trimming. A null response, returned when offline or after a caught
                    // exception, falls to the error alert.
                    if (response != null && response.ErrorMessage != null && response.ErrorMessage.Trim() == "")
                    {
                        Intent intent = new Intent(this, typeof(GradeBook.GradeBookActivity));
                        // ClearTask with NewTask makes GradeBookActivity the root of a fresh task,
                        // dropping both questionnaire screens so they cannot be reached again by
                        // going back.
                        intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(intent);
                    }
                    else
                        UIHelper.Alert(this, "Alert", "Error submitting Health Questionnaire. Please try again.");
                    // Hidden after both the success and the error outcome.
                    progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    progressBar.Visibility = ViewStates.Gone;
                    UIHelper.ShowNetWorkAlert(this, parentLayout);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        /// <summary>
        /// Returns null when offline or when any exception is caught. A CustomServiceException
        /// shows the unauthorized alert with its message instead of being logged.
        /// </summary>
        public async Task<Entity.Common.ErrorMessageModel> SaveHealthQuestionnaire(HealthQuesResponse result)
        {
            Entity.Common.ErrorMessageModel response = null;
            try
            {
                if (Util.Utils.IsConnected(this))
                {
                    AccountFactory factoryGBUnit = AccountFactory.GetInstance;
                    Utility.Contracts.IAccount gbAccount = factoryGBUnit.CreateAccountInstance(Entity.Common.AccountTypeEnum.GradeBook);
                    response = await gbAccount.SaveHealthQuestionnaire(result);
                }
                else
                {
                    UIHelper.ShowNetWorkAlert(this, parentLayout);
                }
            }
            catch (Entity.CustomServiceException cex)
            {
                UIHelper.UnauthorizedAlertShow(this, cex.Message);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
            return response;
        }

        /// <summary>
        /// Empty override: the back button does nothing, so answering ends only through a submit.
        /// </summary>
        public override void OnBackPressed()
        {
        }

    }
    /// <summary>
    /// Shared with the adapter. IsValidated starts false and becomes true on the first done press,
    /// then stays true.
    /// </summary>
    public class HealthQues
    {
        public bool IsValidated { get; set; }
        public List<HQSection> HQSections { get; set; }
    }

    public class HQSection
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public List<Questionnaire> Questionnaires { get; set; }
    }

    public class Questionnaire
    {
        public int ID { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// An empty string means unanswered, and validation looks for exactly that value.
        /// </summary>
        public string Answer { get; set; }
        public bool IsPositive { get; set; }
    }
}
