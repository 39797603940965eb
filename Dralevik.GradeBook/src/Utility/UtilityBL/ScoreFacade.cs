/*
 * Serves score data to callers through IScore, mixing a local-database cache with service calls.
 * The symbol and quick-note lists are read from the local database first and fetched from
 * ScoreServiceProxy only when the stored list is null or empty, and then stored. Quick-note
 * updates and batch score updates always go straight to the service, and ValidateScore hands its
 * work to ScoreBL synchronously.
 */
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.DataAccess;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralevik.GradeBook.ServiceAccess;
using Dralevik.GradeBook.Core;

namespace Dralevik.GradeBook.Utility.UtilityBL
{
    public class ScoreFacade : IScore
    {
        /// <summary>
        /// Replaced with a new instance at the start of each cached lookup.
        /// </summary>
        GradeBookDBBL gradeBookDBBL;
        /// <summary>
        /// Get the grade symbol list
        /// </summary>
        /// <returns></returns>
        public async Task<GradeSymbolResponse> GetGBScoreSymbolList()
        {
            ScoreServiceProxy scoreServiceProxy = null;
            GradeSymbolResponse gradeSymbolResponse = null;
            gradeBookDBBL = new GradeBookDBBL();
            List<ScoreSymbol> gradeSymbolList = gradeBookDBBL.GetGradeSymbol();
            if (gradeSymbolList == null || gradeSymbolList.Count == 0)
            {
                scoreServiceProxy = new ScoreServiceProxy();
                gradeSymbolResponse = await scoreServiceProxy.GetGBScoreSymbolList();
                // An empty or null service result is not stored, so the next call asks the service
                // again.
                if (gradeSymbolResponse != null && gradeSymbolResponse.AddScoreSymbols != null && gradeSymbolResponse.AddScoreSymbols.Count != 0)
                {
                    gradeBookDBBL.InsertGradeSymbol(gradeSymbolResponse.AddScoreSymbols);
                }
            }
            else
            {
                // The stored symbols are read a second time to build the response.
                gradeSymbolResponse = new GradeSymbolResponse()
                {
                    AddScoreSymbols = gradeBookDBBL.GetGradeSymbol()
                };
            }
            return gradeSymbolResponse;
        }

        /// <summary>
        /// Returns local quick notes if any exist; otherwise fetches them from the service and
        /// stores the Annotations, even when that list is null or empty.
        /// </summary>
        public async Task<QuickNoteListResponse> GBQuickNoteServicesList()
        {
            ScoreServiceProxy scoreServiceProxy = null;
            QuickNoteListResponse responseData = null;
            gradeBookDBBL = new GradeBookDBBL();
            List<QuickNoteList> quickNoteList = gradeBookDBBL.GetQuickNote();
            if (quickNoteList == null || quickNoteList.Count == 0)
            {
                scoreServiceProxy = new ScoreServiceProxy();
                responseData = await scoreServiceProxy.GBQuickNoteServicesList();
                // Unlike the symbol path, the result is stored with no empty check; a null
                // response is returned as it is.
                if (responseData != null)
                {
                    gradeBookDBBL.InsertQuickNote(responseData.Annotations);
                }
               
            }
            else
            {
                responseData = new QuickNoteListResponse()
                {
                    Annotations = gradeBookDBBL.GetQuickNote()
                };
            }
            return responseData;
        }

        /// <summary>
        /// Passes the request straight to the service and returns its result; the local quick-note
        /// cache is not changed.
        /// </summary>
        public async Task<bool> UpdateQuickNote(UpdateQuickNoteRequest updateQuickNoteRequest)
        {
            ScoreServiceProxy scoreServiceProxy = new ScoreServiceProxy();
            bool response = await scoreServiceProxy.UpdateQuickNote(updateQuickNoteRequest);
            return response;
        }
      
        /// <summary>
        /// Sends all student scores in one service call and returns the service's error model
        /// unchanged.
        /// </summary>
        public async Task<ErrorMessageModel> BatchStudentScoreUpdate(StudentsAssignmentScoreRequest studentsAssignmentScoreRequest)
        {
            ScoreServiceProxy scoreServiceProxy = new ScoreServiceProxy();
            ErrorMessageModel response = await scoreServiceProxy.BatchStudentScoreUpdate(studentsAssignmentScoreRequest);
            return response;
        }

        /// <summary>
        /// Runs without any service call; the rules live in ScoreBL.ValidateScore.
        /// </summary>
        public ScoreValidationResponse ValidateScore(StudentScoreDetails studentScoreDetails, String enteredScore,
          String previousScore, decimal possiblePoints, List<ScoreSymbol> gradeSymbolResponse, int scoreExceedWarnSetting)
        {
            ScoreBL scoreBL = new ScoreBL();
            return scoreBL.ValidateScore(studentScoreDetails, enteredScore, previousScore, possiblePoints, gradeSymbolResponse, scoreExceedWarnSetting);
        }
    }
}
