/*
 * Drives the gradebook app on a TestPhone and checks both what the column detail screen shows and
 * what it writes to the service's SchoolStore. The constructor gives each test a fresh phone,
 * signed in at the home activity, and clicks the view GV_Ll@0 so every test starts on the detail
 * screen; Dispose releases that phone. The helpers read view texts on the host, the four visible
 * score cells, a student's stored score row, and the count of scores kept locally. Most tests
 * alternate taps on the host with assertions against the screen, the local store and the service
 * store.
 */
using Android.Support.V7.Widget;
using Android.Widget;
using Dralevik.GradeBook.Droid.Annotation;
using Dralevik.GradeBook.Droid.ColumnDetail;
using Dralevik.GradeBook.Droid.Score;
using Dralevik.GradeBook.Utility.DataAccess;
using GradeBookServer;
using System;
using System.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// A gradebook's latest column (Bonus Puzzle, 5 points, Algebra I - Period 1) opened from the
    /// home: scores, the keypad, saving, withdrawn students, the header toggles, annotations and the
    /// single-student score screens.
    /// </summary>
    public class ColumnDetailScreenTests : IDisposable
    {
        /// <summary>
        /// Assignment id of the opened column: Row looks scores up under it by default, and the
        /// refresh test adds a score under it to see that score appear on screen.
        /// </summary>
        private const int Column = 508;
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own phone
        /// and its own service data.
        /// </summary>
        private readonly TestPhone phone = new TestPhone();

        public ColumnDetailScreenTests()
        {
            phone.StartSignedIn("Dralevik.GradeBook.Droid.GradeBook.GradeBookActivity");
            phone.Host.Click("GV_Ll@0");
        }

        private SchoolStore Store => phone.Service.Store;

        /// <summary>
        /// Reads inside Run so the view is touched on the host; the cast means an id that names a
        /// view other than a TextView throws instead of returning text.
        /// </summary>
        private string Text(string view) => phone.Host.Run(() => ((TextView)phone.Host.Find(view)).Text);

        private string[] Scores() => Enumerable.Range(0, 4).Select(i => Text("edittext_studentscore@" + i)).ToArray();

        /// <summary>
        /// Finds the student by first name with First, so an unknown name throws, then returns that
        /// student's first row for the column, or null when the service holds none; tests use null
        /// to mean nothing was saved.
        /// </summary>
        private ScoreRow Row(string firstName, int column = Column) => Store.Scores.FirstOrDefault(x => x.AssignmentID == column && x.StudentID == Store.Students.First(y => y.FirstName == firstName).StudentID);

        /// <summary>
        /// Counts the scores held in the phone's local database through GradeBookDBBL, which are
        /// the entries typed but not yet sent by Done.
        /// </summary>
        private int Pending() => phone.Host.Run(() => new GradeBookDBBL().GetScore().Count());

        [Fact]
        public void Open_ShowsEveryStudentsScoreAndTheHeader_RefreshReloads()
        {
            Assert.Equal("Bonus Puzzle", phone.Host.Foreground.Title);
            Assert.Equal(new[] { "Algebra I - Period 1", "14 DEC 2026", "Quarter 2", "Homework", "(5.00)", "Students  (4/4)" },
                new[] { "textview_classname", "textview_assignmentdate", "textview_markingperiod", "textview_category", "textview_possiblepoints", "textview_students" }.Select(Text));
            // Empty cells are students with no stored row; cell 0 belongs to Ava, as the row added
            // below shows.
            Assert.Equal(new[] { "", "4.00", "4.00", "" }, Scores());
            Assert.Contains("imageview_lock ImageView image drawable/ic_lock_open", phone.Host.Screen());

            // Changing the store behind the app's back does not update the screen; only the swipe
            // refresh on the next line makes it reload and show 2.00.
            Store.Scores.Add(new ScoreRow { StudentID = Store.Students.First(x => x.FirstName == "Ava").StudentID, AssignmentID = Column, Score = 2 });
            phone.Host.Refresh("swipeRefresh");
            Assert.Equal("2.00", Scores()[0]);
            Assert.Empty(phone.Host.Crashes);
        }

        [Fact]
        public void Keypad_EntriesAreCheckedAndKeptPendingLocally()
        {
            phone.Host.Click("edittext_studentscore@0");
            // A 9 against 5 possible points raises the over-points warning, and ignoreButton keeps
            // the score.
            phone.Host.Click("selection_button_9");
            Assert.Equal("Entered score exceeds the Possible Points. Do you want to keep the score?", Text("warningMessageTextView"));
            phone.Host.Click("ignoreButton");
            phone.Host.Click("edittext_studentscore@3");
            phone.Host.Click("KeyC");
            phone.Host.Click("KeyRT");
            phone.Host.Click("KeyAP");
            // The cell reads "X" while it is still being edited; once focus moves to cell 1 it
            // shows "EX".
            Assert.Equal("X", Text("edittext_studentscore@3"));
            phone.Host.Click("edittext_studentscore@1");

            Assert.Equal(new[] { "9.00", "4.00", "4.00", "EX" }, Scores());
            // Two entries are pending, the 9 for cell 0 and the symbol for cell 3, and neither
            // reaches the service before Done, so Ava still has no row.
            Assert.Equal(2, Pending());
            Assert.Null(Row("Ava"));
        }

        [Theory]
        [InlineData(0, "warningLayout", false)]
        [InlineData(1, "warningLayout", true)]
        [InlineData(2, "errorLayout", true)]
        public void Keypad_OverPossiblePoints_FollowsTheColumnSetting(int warnSetting, string bar, bool shown)
        {
            // The setting is read from the service, so it is changed first and then reloaded by
            // refresh; 0 shows no bar, 1 the warning bar and 2 the error bar for the same 9 over
            // 5.
            Store.ScoreExceedWarn = warnSetting;
            phone.Host.Refresh("swipeRefresh");
            phone.Host.Click("edittext_studentscore@0");
            phone.Host.Click("selection_button_9");
            Assert.Equal(shown, phone.Host.Screen().Contains(bar + " LinearLayout"));
        }

        [Fact]
        public void Keypad_OutOfRangeAndUnknownSymbolsAreErrors()
        {
            phone.Host.Click("edittext_studentscore@0");
            // Four 9s make 9999, which is above the 1000 limit in the error message.
            phone.Host.Click("selection_button_9");
            phone.Host.Click("selection_button_9");
            phone.Host.Click("selection_button_9");
            phone.Host.Click("selection_button_9");
            Assert.Equal("Please enter a valid score between 0 to 1000, or a predefined score symbol.", Text("errorMessageTextView"));
            // Four keyID presses, one for each typed digit, remove the error bar.
            foreach (int _ in Enumerable.Range(0, 4))
            {
                phone.Host.Click("keyID");
            }
            Assert.DoesNotContain("errorLayout LinearLayout", phone.Host.Screen());
            // KeyC followed by KeyBm is a sequence the keypad rejects, so the error bar returns.
            phone.Host.Click("KeyC");
            phone.Host.Click("KeyBm");
            Assert.Contains("errorLayout LinearLayout", phone.Host.Screen());
        }

        [Fact]
        public void Done_SavesThePendingScores_CancelDropsThem()
        {
            phone.Host.Click("edittext_studentscore@0");
            phone.Host.Click("selection_button_3");
            // Done sends Ava's 3 and empties the local pending list.
            phone.Host.Click("doneImageView");
            Assert.Equal(3m, Row("Ava").Score);
            Assert.Equal(0, Pending());

            phone.Host.Click("edittext_studentscore@1");
            phone.Host.Click("selection_button_1");
            phone.Host.Click("edittext_studentscore@2");
            // Liam's 1 is left by moving focus, then Cancel with "without save" drops it: the
            // local list is emptied and Liam keeps his stored 4.
            phone.Host.Click("cancelImageView");
            phone.Host.Click("txt_WithoutSave");
            Assert.Equal(new[] { "3.00", "4.00", "4.00", "" }, Scores());
            Assert.Equal(0, Pending());
            Assert.Equal(4m, Row("Liam").Score);
        }

        [Fact]
        public void Done_OnAColumnLockedMeanwhile_ShowsTheServiceError_NothingSaved_ScoresStayPending()
        {
            // The lock is set only in the service, so the screen still allows typing and the
            // refusal comes when Done sends.
            Store.Assignments.First(x => x.AssignmentID == Column).ColumnLock = true;
            phone.Host.Click("edittext_studentscore@0");
            phone.Host.Click("selection_button_3");
            phone.Host.Click("doneImageView");

            Assert.Equal("The column is locked; its scores cannot change.", phone.Host.Run(() => ((Android.App.AlertDialog)phone.Host.OverlaysShown.Single()).Message));
            Assert.Null(Row("Ava"));
            // The refused score stays pending locally instead of being lost.
            Assert.Equal(1, Pending());
            phone.Host.Button("OK");
            phone.Host.Click("edittext_studentscore@1");
            // After the alert is dismissed, tapping another cell must not leave the save spinner
            // on screen.
            Assert.DoesNotContain("progressbar_columndetail", phone.Host.Screen());
        }

        [Theory]
        [InlineData("doneImageView")]
        [InlineData("txt_WithSaveAndExit")]
        public void Save_AfterAScoreTypedBackToTheStoredOne_LeavesTheScreenUsable(string save)
        {
            // Liam's stored 4 is changed to 3 and then typed back to 4, so the pending entry
            // equals the stored score when it is saved, by Done or by Cancel then "save and exit".
            phone.Host.Click("edittext_studentscore@1");
            phone.Host.Click("selection_button_3");
            phone.Host.Click("edittext_studentscore@2");
            phone.Host.Click("edittext_studentscore@1");
            phone.Host.Click("selection_button_4");
            phone.Host.Click("edittext_studentscore@2");
            if (save == "txt_WithSaveAndExit")
            {
                phone.Host.Click("cancelImageView");
            }
            phone.Host.Click(save);

            phone.Host.Click("edittext_studentscore@0");
            Assert.DoesNotContain("progressbar_columndetail", phone.Host.Screen());
        }

        [Fact]
        public void Done_SendsOnlyThisColumnsScores_NotThoseLeftInAColumnClosedWithoutDone()
        {
            phone.Host.Click("edittext_studentscore@0");
            phone.Host.Click("selection_button_3");
            phone.Host.Click("edittext_studentscore@1");
            // Two Back presses leave Ava's 3 pending for column 508 without Done, then another
            // column is opened through the home.
            phone.Host.Back();
            phone.Host.Back();
            phone.Host.Click("LV_column@0");
            phone.Host.Row("recyclerviewHomeScreen", 1);
            // Ava's score in column 504 is read before the save so the test can see that Done in
            // this column leaves it unchanged.
            decimal? ava = Row("Ava", 504).Score;
            phone.Host.Click("edittext_studentscore@1");
            phone.Host.Click("selection_button_7");
            phone.Host.Click("edittext_studentscore@2");
            phone.Host.Click("doneImageView");

            Assert.Equal(ava, Row("Ava", 504).Score);
            // Ava's entry from the closed column was not sent either.
            Assert.Null(Row("Ava"));
        }

        [Fact]
        public void IncludeWithdrawn_SavesTheSectionSetting_AndReloadsWithThem()
        {
            // Switching on stores "Y" under "SDS" in section 201's specifications and reloads the
            // list with the withdrawn student Schultz, Mia.
            phone.Host.Check("switch_btn", true);
            Assert.Equal("Y", Store.Sections.First(x => x.SectionID == 201).Specifications["SDS"]);
            Assert.Contains("Schultz, Mia", phone.Host.Screen());

            phone.Host.Check("switch_btn", false);
            Assert.DoesNotContain("Schultz, Mia", phone.Host.Screen());
        }

        [Fact]
        public void Header_LocksAndPublishes_ALockedColumnsMenuOffersOnlyInfo()
        {
            // The lock tap writes ColumnLock to the service, and a locked column's menu disables
            // Edit and Delete and keeps Column Info.
            phone.Host.Click("imageview_lock");
            Assert.True(Store.Assignments.First(x => x.AssignmentID == Column).ColumnLock);
            Assert.Contains("menu: Edit Column [disabled] | Delete Column [disabled] | Column Info", phone.Host.Screen());
            phone.Host.Click("imageview_lock");
            // The type icon asks for confirmation before the column is made public, and the icon
            // then changes to ic_public.
            phone.Host.Click("imageview_type");
            phone.Host.Button("Continue");
            Assert.True(Store.Assignments.First(x => x.AssignmentID == Column).PublicAssignment);
            Assert.Contains("imageview_type ImageView image drawable/ic_public", phone.Host.Screen());
        }

        [Fact]
        public void Annotations_StoredNotePickedAgainClosesTheScreen_RefusedNoteShowsTheAlert()
        {
            // Ava's note is chosen once and stored; picking the same note again closes the
            // annotation screen without an alert.
            phone.Host.Click("txtAnnotation@0");
            phone.Host.Click("tv_AnnotationText@1");
            phone.Host.Click("txtAnnotation@0");
            phone.Host.Click("tv_AnnotationText@1");
            Assert.Equal((typeof(ColumnDetailActivity), 0), (phone.Host.Foreground.GetType(), phone.Host.OverlaysShown.Count));

            phone.Host.Click("txtAnnotation@1");
            // Locking the column in the service before the pick makes the update fail, and the app
            // shows its retry alert.
            Store.Assignments.First(x => x.AssignmentID == Column).ColumnLock = true;
            phone.Host.Click("tv_AnnotationText@1");
            Assert.Equal("The annotation could not be updated. Please try again.", phone.Host.Run(() => ((Android.App.AlertDialog)phone.Host.OverlaysShown.Single()).Message));
        }

        [Fact]
        public void Annotations_ListRowsBoundAgain_ATapSendsOneUpdate()
        {
            phone.Host.Click("txtAnnotation@1");
            // NotifyDataSetChanged binds the annotation rows again; after that one tap on a locked
            // column must give exactly one alert, one for each update sent.
            phone.Host.Run(() => ((RecyclerView)phone.Host.Find("recyclerview_Annotation")).GetAdapter().NotifyDataSetChanged());
            Store.Assignments.First(x => x.AssignmentID == Column).ColumnLock = true;
            phone.Host.Click("cb_Annotation@1");
            Assert.Single(phone.Host.OverlaysShown);
        }

        [Fact]
        public void Annotations_OpenedAsTheNetworkDrops_NoSpinnerIsLeft()
        {
            // The tap and the network drop run together in one Run, so the list load starts just
            // as the connection goes; WaitIdle then lets the queued work finish.
            phone.Host.Run(() =>
            {
                phone.Host.Find("txtAnnotation@1").PerformClick();
                Android.Net.ConnectivityManager.Online = false;
            });
            phone.Host.WaitIdle();
            Assert.IsType<AnnotationActivity>(phone.Host.Foreground);
            Assert.DoesNotContain(phone.Host.OverlaysShown, x => x is Android.App.ProgressDialog);
        }

        [Fact]
        public void Annotations_ListLoadFailing_NoSpinnerIsLeft()
        {
            // The list is opened while the AnsweringService made here is in place, so its load
            // fails; the annotation screen must stay with no ProgressDialog left behind.
            using (new AnsweringService(500, ""))
            {
                phone.Host.Click("txtAnnotation@1");
            }
            Assert.IsType<AnnotationActivity>(phone.Host.Foreground);
            Assert.DoesNotContain(phone.Host.OverlaysShown, x => x is Android.App.ProgressDialog);
        }

        [Theory]
        [InlineData(1, "Next")]
        [InlineData(1, "tv_ClearAnnotation")]
        [InlineData(0, "tv_ClearAnnotation_List")]
        [InlineData(0, "tv_AnnotationText@0")]
        public void Annotations_NoteRequestWhenSignedOut_ShowsOnlyTheSignOutAlert(int tab, string action)
        {
            // As in the first annotation test, a note is stored for Ava and her list is opened
            // again, so clearing has something to remove.
            phone.Host.Click("txtAnnotation@0");
            phone.Host.Click("tv_AnnotationText@1");
            phone.Host.Click("txtAnnotation@0");
            if (tab == 1)
            {
                phone.Host.Page("tabs", 1);
                phone.Host.Type("et_FreeAnnotation", "Good effort");
            }
            // Emptying the sessions makes the service treat the phone as signed out before the
            // request is sent.
            Store.Sessions.Clear();
            if (action == "Next")
            {
                phone.Host.Menu(action);
            }
            else
            {
                phone.Host.Click(action);
            }
            // Whichever action sends the request, the sign-out alert is the only overlay shown.
            Assert.IsType<Android.App.AlertDialog>(Assert.Single(phone.Host.OverlaysShown));
        }

        [Fact]
        public void Annotations_QuickNoteFreeFormAndClear_AreSavedAndShown()
        {
            phone.Host.Click("txtAnnotation@0");
            phone.Host.Click("tv_AnnotationText@1");
            // The quick note stores both its code and its text on Ava's row.
            Assert.Equal(("GW", "Great work!"), (Row("Ava").NoteCode, Row("Ava").Note));
            Assert.Equal("Great work!", Text("txtAnnotation@0"));

            phone.Host.Click("txtAnnotation@1");
            phone.Host.Page("tabs", 1);
            phone.Host.Type("et_FreeAnnotation", "Good effort");
            // A free-form note is saved by the Next menu item and stored under the code ">>".
            phone.Host.Menu("Next");
            Assert.Equal((">>", "Good effort"), (Row("Liam").NoteCode, Row("Liam").Note));
            Assert.Equal("Good effort", Text("txtAnnotation@1"));

            phone.Host.Click("txtAnnotation@0");
            phone.Host.Click("tv_ClearAnnotation_List");
            // Ava had a note but no score, so clearing the note removes her row and the cell goes
            // back to "+ Add annotation".
            Assert.Null(Row("Ava"));
            Assert.Equal("+ Add annotation", Text("txtAnnotation@0"));
        }

        [Fact]
        public void StudentScreen_UnsavedScore_HoldsThePageUntilSaved()
        {
            phone.Host.Click("textview_studentname@1");
            phone.Host.Type("studentScoreValue", "3");
            // While the typed 3 is unsaved, swiping to page 2 leaves Liam's page in place; after
            // the done key saves it, the same swipe shows Noah.
            phone.Host.Page("viewpager_container", 2);
            Assert.Equal("Nguyen, Liam", Text("studentName"));

            phone.Host.KeyAction("studentScoreValue", "done");
            phone.Host.Page("viewpager_container", 2);
            Assert.Equal("Okafor, Noah", Text("studentName"));
        }

        [Fact]
        public void StudentScreen_NoteWithoutACode_TheScoreIsStillSaved()
        {
            // The note is given no code and the change is reloaded by refresh; saving a score must
            // still work and show the note after " - ".
            Row("Liam").Note = "Left early";
            phone.Host.Refresh("swipeRefresh");
            phone.Host.Click("textview_studentname@1");
            phone.Host.Type("studentScoreValue", "3");
            phone.Host.KeyAction("studentScoreValue", "done");
            Assert.Equal((" - Left early", 3m), (Text("annotationValue"), Row("Liam").Score));
        }

        [Fact]
        public void StudentScreen_SymbolRowClosedThenAnotherOpened_OpensAgain()
        {
            phone.Host.Click("textview_studentname@1");
            phone.Host.Click("specialScore");
            // Row 0 is opened, closed again, then row 1 and row 0 are opened, so the indicator
            // must end pointing up.
            foreach (string row in new[] { "dropdown@0", "dropdown@0", "dropdown@1", "dropdown@0" })
            {
                phone.Host.Click(row);
            }
            Assert.Contains("indicatorIv ImageView image drawable/ic_up", phone.Host.Screen());
        }

        [Fact]
        public void StudentScreens_PageEnterScoreSymbolAndAnnotations()
        {
            phone.Host.Click("textview_studentname@1");
            Assert.Equal(("Nguyen, Liam", "4.00"), (Text("studentName"), Text("studentScoreValue")));
            phone.Host.Type("studentScoreValue", "7");
            phone.Host.KeyAction("studentScoreValue", "done");
            // 7 is over the 5 possible points, so the app asks first and Yes keeps the score.
            phone.Host.Button("Yes");
            Assert.Equal(7m, Row("Liam").Score);

            phone.Host.Page("viewpager_container", 2);
            phone.Host.Type("studentScoreValue", "2000");
            phone.Host.KeyAction("studentScoreValue", "done");
            // 2000 is out of range; after Ok the field shows Noah's stored 4.00 again.
            phone.Host.Button("Ok");
            Assert.Equal("4.00", Text("studentScoreValue"));
            phone.Host.Click("specialScore");
            // The second symbol in the list shows as "MI" and is stored as SymbolID 2.
            phone.Host.Click("multiple_choice_radio_btn@1");
            phone.Host.KeyAction("studentScoreValue", "done");
            Assert.Equal(("MI", 2), (Text("studentScoreValue"), Row("Noah").SymbolID));

            phone.Host.Click("annotationFromList");
            phone.Host.Click("multiple_choice_radio_btn@2");
            Assert.Equal(("LT", " - Turned in late", "LT"), (Text("annotationId"), Text("annotationValue"), Row("Noah").NoteCode));
            // Removing the annotation clears the stored code; the free-form note after it is
            // stored under ">>".
            phone.Host.Click("removeAnnotation");
            Assert.Null(Row("Noah").NoteCode);
            phone.Host.Click("freeFormAnnotation");
            phone.Host.Type("EditText", "Well done");
            phone.Host.Button("OK");
            Assert.Equal((">>", "Well done"), (Row("Noah").NoteCode, Row("Noah").Note));
            Assert.IsType<ScoreActivity>(phone.Host.Foreground);
            Assert.Empty(phone.Host.Crashes);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, which frees the phone made for it.
        /// </summary>
        public void Dispose()
        {
            phone.Dispose();
        }
    }
}
