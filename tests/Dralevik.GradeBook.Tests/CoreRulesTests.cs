/*
 * Checks the business-layer rules the screens rely on, with no phone or service involved: password
 * rules, score entry, choosing the current marking period, the attendance button label and the
 * column-settings message. Each test builds its facade or BL object fresh and calls one method
 * with inline data. The only thing the cases share is the read-only symbol list used by the score
 * tests.
 */
using Dralevik.GradeBook.Core;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.UtilityBL;
using System;
using System.Collections.Generic;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The local rules of the business layer, through the facades that the screens call.
    /// </summary>
    public class CoreRulesTests
    {
        /// <summary>
        /// Each flag is true when its rule is not met, so the first row passes every rule and the
        /// empty string fails all four. The six-character password is flagged as too short, while
        /// the eight-character rows are not.
        /// </summary>
        [Theory]
        [InlineData("Abcdefg1", false, false, false, false)]
        [InlineData("ABCDEFG1", true, false, false, false)]
        [InlineData("abcdefg1", false, true, false, false)]
        [InlineData("Abcdefgh", false, false, true, false)]
        [InlineData("Abcde1", false, false, false, true)]
        [InlineData("", true, true, true, true)]
        public void ValidatePsw_FlagsEachUnmetRule(string psw, bool noLower, bool noUpper, bool noDigit, bool tooShort)
        {
            var result = new AccountFacade().ValidatePsw(psw);

            Assert.Equal(noLower, result.HasLowerCase);
            Assert.Equal(noUpper, result.HasUpperCase);
            Assert.Equal(noDigit, result.HasNumericValue);
            Assert.Equal(tooShort, result.HasMinimumCharacter);
        }

        /// <summary>
        /// Holds one symbol, shared by the score tests; the symbol test types its shortcut E in
        /// lower case.
        /// </summary>
        private static readonly List<ScoreSymbol> Symbols = new List<ScoreSymbol>
        {
            new ScoreSymbol { SymbolID = 7, SymbolCode = "EXC", SymbolName = "Excused", Shortcut = "E" }
        };

        /// <summary>
        /// Status 0 accepts the score. Status 1 asks whether to keep a score over the 100 possible
        /// points, and appears only when the warn setting is 1. Status 2 rejects 1001, which lies
        /// outside 0 to 1000. So 101 with setting 0 is accepted silently.
        /// </summary>
        [Theory]
        [InlineData("85", 1, 0, null)]
        [InlineData("101", 1, 1, "Entered score exceeds the Possible Points. Do you want to keep the score?")]
        [InlineData("101", 0, 0, null)]
        [InlineData("1001", 1, 2, "Please enter a valid score between 0 to 1000, or a predefined score symbol.")]
        public void ValidateScore_Number(string entered, int warnSetting, int status, string message)
        {
            var result = new ScoreFacade().ValidateScore(new StudentScoreDetails { StudentID = 3 }, entered, "70", 100m, Symbols, warnSetting);

            Assert.Equal(status, result.EnteredScoreStatus);
            Assert.Equal(message, result.ValidationMessage);
            // A rejected score leaves no score behind; the null-conditional also covers the
            // details object itself being null.
            Assert.Equal(status == 2 ? null : entered, result.StudentScoreDetails?.Score);
        }

        [Fact]
        public void ValidateScore_SymbolShortcutGivesItsCode()
        {
            // The shortcut still matches when typed in lower case, and the result carries the
            // symbol's code and ID in place of a numeric score.
            var result = new ScoreFacade().ValidateScore(new StudentScoreDetails { StudentID = 3 }, "e", "", 100m, Symbols, 1);

            Assert.Equal(0, result.EnteredScoreStatus);
            Assert.Null(result.StudentScoreDetails.Score);
            Assert.Equal("EXC", result.StudentScoreDetails.Symbol);
            Assert.Equal(7, result.StudentScoreDetails.SymbolID);
        }

        [Fact]
        public void GetCurrentMarkingPeriod_IsTheLatestStarted()
        {
            // The start dates are 60 days back, 30 days ahead and 5 days back, and the one 5 days
            // back is the latest that has begun. A list holding only the future period, or an
            // empty list, gives null.
            var periods = new List<MarkingPeriod>
            {
                new MarkingPeriod { CharName25 = "First Quarter", StartDate = DateTime.Today.AddDays(-60) },
                new MarkingPeriod { CharName25 = "Third Quarter", StartDate = DateTime.Today.AddDays(30) },
                new MarkingPeriod { CharName25 = "Second Quarter", StartDate = DateTime.Today.AddDays(-5) }
            };

            Assert.Equal("Second Quarter", new GradebookBL().GetCurrentMarkingPeriod(periods).CharName25);
            Assert.Null(new GradebookBL().GetCurrentMarkingPeriod(periods.GetRange(1, 1)));
            Assert.Null(new GradebookBL().GetCurrentMarkingPeriod(new List<MarkingPeriod>()));
        }

        /// <summary>
        /// Status S and a lower-case m both count as filled; N leaves the day unfilled with a plain
        /// Submit label.
        /// </summary>
        [Theory]
        [InlineData("S", "Un-Submit", true)]
        [InlineData("m", "Re-Submit", true)]
        [InlineData("N", "Submit", false)]
        public void GetAttendanceButtonText_FollowsSubmitStatus(string status, string text, bool filled)
        {
            Assert.Equal(text, new AttendanceFacade().GetAttendanceButtonText(status, out bool isFilled));
            Assert.Equal(filled, isFilled);
        }

        [Theory]
        [InlineData(true, true, false, true, "This column will be shared on the PlusPortals yet will not count in the students' averages.")]
        [InlineData(false, true, true, true, "This column will be shared on the PlusPortals and will count in the students' averages.")]
        [InlineData(true, false, true, false, "This column will not be shared on the PlusPortals but will count in the students' averages.")]
        public void GetColumnSettingMessage_CountFollowsSchoolLock(bool countEnabled, bool defaultCount, bool columnCount, bool makePublic, string message)
        {
            // In these rows, when the school enables the count choice, the column's own choice
            // decides. The message joins its sharing half and its counting half with yet, and, or
            // but.
            var spec = new ColumnSpecification { CountInAverageIsEnabled = countEnabled, CountInAverage = defaultCount };

            var result = new GradeBookFacade().GetColumnSettingMessage(spec, columnCount, makePublic);

            Assert.Equal(makePublic, result.PublicAssignment);
            // The text "will not count" does not contain the substring "will count", so the
            // expected flag can be derived from the message itself.
            Assert.Equal(message.Contains("will count"), result.CountInAverage);
            Assert.Equal(message, result.Message);
        }
    }
}
