/*
 * Maps between the app's model objects and the local database row types, and passes each call to
 * the data layer object from GradeBookDAL.Instance. Most write methods replace what is stored:
 * they clear the matching table, project the incoming models into row objects and insert the new
 * list. Read methods project rows back into fresh model objects. Column statistics get eleven
 * disabled default rows when a read finds none. Logout clears tables through the data layer and
 * resets the session values kept in SharedConstants.
 */
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Attendance;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.DBEntity;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Entity.Score;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dralevik.GradeBook.Utility.DataAccess
{
	/// <summary>
	/// Holds no data of its own: every call goes through the data layer object, and results are
	/// rebuilt as new model instances on each read.
	/// </summary>
	public class GradeBookDBBL
	{
		/// <summary>
		/// Assigned once in the constructor from the static GradeBookDAL.Instance property, not
		/// built per instance.
		/// </summary>
		private readonly GradeBookDAL gradeBookDAL;
		public GradeBookDBBL()
		{
			gradeBookDAL = GradeBookDAL.Instance;
		}

		public void CreateGradeBookDB()
		{
			gradeBookDAL.CreateDatabase();
		}

		/// <summary>
		/// The row type is passed straight through with no mapping, unlike the other writes in this
		/// class.
		/// </summary>
		public void AddSchoolInfo(SchoolInfoTable schoolInfo)
		{
			gradeBookDAL.AddSchoolInfo(schoolInfo);
		}

		public List<SchoolInfoResponse> GetAllSchoolInfo()
		{
			var schoolInfoList = gradeBookDAL.GetAllSchoolInfo();

			// Copies each field into a new response object, so changes to the returned list do not
			// touch the row objects from the data layer.
			var result = schoolInfoList.Select(x => new SchoolInfoResponse
			{
				SchoolId = x.SchoolId,
				YearId = x.YearId,
				YearName = x.YearName,
				School = x.School,
				SchoolCode = x.SchoolCode,
				LicenseKey = x.LicenseKey
			}).ToList();

			return result;
		}
		
		#region School Details

		/// <summary>
		/// No stored rows are cleared first, so whether repeated calls add duplicates depends on
		/// the data layer's AddSchoolDetails.
		/// </summary>
		public void AddSchoolDetails(List<SchoolInfoOnLoginModel> schoolInfoOnLoginModelList)
		{
			var schoolDetailsTableList = schoolInfoOnLoginModelList.Select(x => new SchoolDetailsTable
			{
				SchoolCode = x.SchoolCode,
				SchoolName = x.SchoolName,
				LicenseKey = x.LicenseKey
			}).ToList();

			gradeBookDAL.AddSchoolDetails(schoolDetailsTableList);
		}

		public List<SchoolInfoOnLoginModel> GetAllSchoolDetails()
		{
			var schoolDetails = gradeBookDAL.GetAllSchoolDetails();

			var result = schoolDetails.Select(x => new SchoolInfoOnLoginModel
			{
				SchoolCode = x.SchoolCode,
				SchoolName = x.SchoolName,
                LicenseKey = x.LicenseKey
            }).ToList();

			return result;
		}

		/// <summary>
		/// Builds the same row objects as AddSchoolDetails from the models; how the data layer
		/// finds the rows to remove is decided there.
		/// </summary>
		public void DeleteSchoolDetails(List<SchoolInfoOnLoginModel> schoolInfoOnLoginModelList)
		{
			var schoolDetailsTableList = schoolInfoOnLoginModelList.Select(x => new SchoolDetailsTable
			{
				SchoolCode = x.SchoolCode,
				SchoolName = x.SchoolName,
				LicenseKey = x.LicenseKey
			}).ToList();

			gradeBookDAL.DeleteSchoolDetails(schoolDetailsTableList);
		}

        #endregion School Details

        #region Marking Period

		/// <summary>
		/// Replaces the whole marking period table: existing rows are deleted, then the mapped
		/// input list is inserted.
		/// </summary>
		public void AddMarkingPeriod(List<MarkingPeriod> markingPeriod)
		{
			var markingPeriodTableList = gradeBookDAL.GetAllMarkingPeriod();
			// Deletion runs whenever the read returns a list, even an empty one; only a null
			// result skips it.
			if (markingPeriodTableList != null)
				gradeBookDAL.DeleteMarkingPeriod();

			// CharName25 is lowercased and then title-cased with en-US rules that ignore user
			// overrides, e.g. "FIRST QUARTER" becomes "First Quarter". A null CharName25 throws
			// here, before anything is inserted but after the old rows are gone.
			var markingPeriodList = markingPeriod.Select(x => new MarkingPeriodTable
			{
				MarkingPeriodID = x.MarkingPeriodID,
				ApMarkingperiodID = x.ApMarkingperiodID,
				CharName25 = new CultureInfo("en-US", useUserOverride: false).TextInfo.ToTitleCase(x.CharName25.ToLower()),
				StartDate = x.StartDate
			}).ToList();
			gradeBookDAL.AddMarkingPeriod(markingPeriodList);
		}

		/// <summary>
		/// Names come back as stored, so those saved through AddMarkingPeriod are already
		/// title-cased.
		/// </summary>
		public List<MarkingPeriod> GetMarkingPeriod()
		{
			var markingPeriodList = gradeBookDAL.GetAllMarkingPeriod();

			var result = markingPeriodList.Select(x => new MarkingPeriod
			{
				MarkingPeriodID = x.MarkingPeriodID,
				ApMarkingperiodID = x.ApMarkingperiodID,
				CharName25 = x.CharName25,
				StartDate = x.StartDate
			}).ToList();

			return result;
		}

        #endregion Marking Period

		#region Staff Photo

		/// <summary>
		/// True only when the data layer returns a row for this staff ID.
		/// </summary>
		public bool isStaffPhotoExists(int staffId)
        {
			var staffPhoto = gradeBookDAL.GetStaffPhoto(staffId);
			return staffPhoto != null ? true : false;
			
		}

		public void AddStaffPhoto(StaffStudentPhotoResponse staffStudentPhotoResponse)
		{
			var staffPhotoList = gradeBookDAL.GetAllStaffPhoto();
			// A stored row for this staff ID is replaced; other staff members' photos stay. If no
			// row matches, the new row is added next to the existing ones.
			if(staffPhotoList.Any(x=>x.StaffId == staffStudentPhotoResponse.StaffID))
				gradeBookDAL.DeleteStaffPhoto(staffStudentPhotoResponse.StaffID);

			// StudentId is copied along with the staff fields, so the row keeps whatever student
			// ID the response carried.
			var staffPhotoTable = new StaffPhotoTable
			{
				StudentId = staffStudentPhotoResponse.StudentID,
				StaffId = staffStudentPhotoResponse.StaffID,
				StaffPhoto = staffStudentPhotoResponse.StaffPhoto,
				Base64String = staffStudentPhotoResponse.Base64String
			};
			gradeBookDAL.AddStaffPhoto(staffPhotoTable);
		}

		/// <summary>
		/// Returns null when no photo row exists for the staff ID, so callers must check before
		/// using the result.
		/// </summary>
		public StaffStudentPhotoResponse GetStaffPhoto(int staffId)
		{
			StaffStudentPhotoResponse result = null; ;

			var staffPhotoTable = gradeBookDAL.GetStaffPhoto(staffId);

			if(staffPhotoTable != null)
            {
				result = new StaffStudentPhotoResponse
				{
					StudentID = staffPhotoTable.StudentId,
					StaffID = staffPhotoTable.StaffId,
					StaffPhoto = staffPhotoTable.StaffPhoto,
					Base64String = staffPhotoTable.Base64String
				};
			}
			return result;
		}

		/// <summary>
		/// Removes every staff photo row, not just one staff member's.
		/// </summary>
		public void DeleteStaffPhoto()
        {
			gradeBookDAL.DeleteAllStaffPhoto();
        }

        #endregion Staff Photo
        #region Column View Statistics Data

		/// <summary>
		/// Appends eleven named statistics, all disabled, without clearing the table first. Id is
		/// left at its default, so the data layer decides the stored keys. GetColumnViewStatistics
		/// calls this only when the table is null or empty.
		/// </summary>
		public void InsertDefaultColumnViewStatisticsData()
        {
			var columnStatisticsDBList = new List<ColumnStatisticsTable>();
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Mean", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Median", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Student Score Count", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Range", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Standard Deviation", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Variance", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Interquartile Range", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "High Score", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Low Score", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Top Quartile", IsEnabled = false });
			columnStatisticsDBList.Add(new ColumnStatisticsTable { StatisticsName = "Bottom Quartile", IsEnabled = false });


			gradeBookDAL.AddColumnViewStatistics(columnStatisticsDBList);
		}

		/// <summary>
		/// Replaces all rows with the input, keeping each item's Id, name and enabled flag.
		/// </summary>
		public void AddColumnViewStatistics(List<ColumnStatisticsDB> columnStatisticsDBList)
		{
			var columnStatisticsTable = gradeBookDAL.GetColumnViewStatistics();
			if (columnStatisticsTable != null)
				gradeBookDAL.DeleteColumnViewStatistics();

			var columnStatisticsList = columnStatisticsDBList.Select(x => new ColumnStatisticsTable
			{
				Id = x.Id,
				StatisticsName = x.StatisticsName,
				IsEnabled = x.isEnabled,
			}).ToList();
			gradeBookDAL.AddColumnViewStatistics(columnStatisticsList);
		}

		public List<ColumnStatisticsDB> GetColumnViewStatistics()
		{

			// Seeds the defaults when the table is missing or empty, then reads again so the
			// result includes them. On a fresh database the first call returns the eleven disabled
			// entries.
			if (gradeBookDAL.GetColumnViewStatistics() == null || gradeBookDAL.GetColumnViewStatistics().Count==0) InsertDefaultColumnViewStatisticsData();
			var columnStatisticsList = gradeBookDAL.GetColumnViewStatistics();

			var result = columnStatisticsList.Select(x => new ColumnStatisticsDB
			{
				Id = x.Id,
				StatisticsName = x.StatisticsName,
				isEnabled = x.IsEnabled
			}).ToList();

			return result;
		}

		/// <summary>
		/// Unlike AddColumnViewStatistics, nothing is deleted; the rows, with their input Ids, go
		/// to the data layer's update.
		/// </summary>
		public void UpdateColumnViewStatistics(List<ColumnStatisticsDB> columnStatisticsDBList)
		{
			var columnStatisticsList = columnStatisticsDBList.Select(x => new ColumnStatisticsTable
			{
				Id = x.Id,
				StatisticsName = x.StatisticsName,
				IsEnabled = x.isEnabled,
			}).ToList();
			gradeBookDAL.UpdateColumnStatistics(columnStatisticsList);
		}

		#endregion

		#region Attendance Code

		/// <summary>
		/// Replaces the stored attendance codes; a null read skips the delete, as in
		/// AddMarkingPeriod.
		/// </summary>
		public void InsertAttendanceCode(List<GBAttendanceCodeListResponse> attendanceCodeList)
		{
			var attendanceCodeTableList = gradeBookDAL.GetAttendanceCode();
			if (attendanceCodeTableList != null)
				gradeBookDAL.DeleteAllAttendanceCode();

			var attendanceCodeDBList = attendanceCodeList.Select(x => new AttendanceCodeTable
			{
				Attendancecode = x.Attendancecode,
				AttendancecodeDescription = x.AttendancecodeDescription
			}).ToList();
			gradeBookDAL.InsertAttendanceCode(attendanceCodeDBList);
		}

		public List<GBAttendanceCodeListResponse> GetAttendanceCode()
		{
			var attendanceCodeTableList = gradeBookDAL.GetAttendanceCode();
			var gBAttendanceCodeListResponse = attendanceCodeTableList.Select(x => new GBAttendanceCodeListResponse
			{
				Attendancecode = x.Attendancecode,
				AttendancecodeDescription = x.AttendancecodeDescription
			}).ToList();
			return gBAttendanceCodeListResponse;
        }
        #endregion

        #region Gradebook

        /// <summary>
        /// Clears the gradebook table, stores every section as unselected, then marks the first one
        /// selected. With three sections, only the first has IsSelected true. An empty input leaves
        /// the table empty with no selection.
        /// </summary>
        public void InsertGradebook(List<GradebookDetail> gradebookList)
        {
			gradeBookDAL.DeleteAllGradebook();
			var gradebookTableList = gradebookList.Select(x => new GradebookTable
            {
				SectionID = x.SectionID,
				SectionDescription = x.SectionDescription,
				IsSelected = false
			}).ToList();
			if (gradebookTableList.Count > 0)
				gradebookTableList.First().IsSelected = true;
			gradeBookDAL.InsertGradebook(gradebookTableList);

		}

		/// <summary>
		/// Same replace as InsertGradebook, but IsSelected comes from the input, so the caller's
		/// choice is kept. Nothing here checks that exactly one section is selected.
		/// </summary>
		public void UpdateGradebook(List<GradebookDetail> gradebookList)
		{
			gradeBookDAL.DeleteAllGradebook();
			var gradebookTableList = gradebookList.Select(x => new GradebookTable
			{
				SectionID = x.SectionID,
				SectionDescription = x.SectionDescription,
				IsSelected = x.IsSelected
			}).ToList();
			gradeBookDAL.InsertGradebook(gradebookTableList);

		}

		/// <summary>
		/// Returns sections in the order the data layer gives them, with their stored selection
		/// flags.
		/// </summary>
		public List<GradebookDetail> GetGradebook()
        {
			var gradebookTableList = gradeBookDAL.GetGradebook();
			var result = gradebookTableList.Select(x => new GradebookDetail
			{
				SectionID = x.SectionID,
				SectionDescription = x.SectionDescription,
				IsSelected = x.IsSelected
			}).ToList();
			return result;
		}

		public void DeleteGradebook()
        {
			gradeBookDAL.DeleteAllGradebook();
		}

		#endregion

		#region Grade Symbol
		/// <summary>
		/// The delete runs unconditionally, so an empty input list leaves the symbol table empty.
		/// </summary>
		public void InsertGradeSymbol(List<ScoreSymbol> gradeSymbolList)
		{
			gradeBookDAL.DeleteAllGradeSymbol();
			var gradeSymbolTableList = gradeSymbolList.Select(x => new GradeSymbolTable
			{
				SymbolID = x.SymbolID,
				SymbolCode = x.SymbolCode,
				SymbolName = x.SymbolName,
				Shortcut = x.Shortcut,
				Value = x.Value
			}).ToList();
			gradeBookDAL.InsertGradeSymbol(gradeSymbolTableList);

		}

		public List<ScoreSymbol> GetGradeSymbol()
		{
			var gradeSymbolTableList = gradeBookDAL.GetGradeSymbol();
			var result = gradeSymbolTableList.Select(x => new ScoreSymbol
			{
				SymbolID = x.SymbolID,
				SymbolCode = x.SymbolCode,
				SymbolName = x.SymbolName,
				Shortcut = x.Shortcut,
				Value = x.Value
			}).ToList();
			return result;
		}

		#endregion

		#region Quick_Note
		/// <summary>
		/// Clears all quick notes before inserting, so the table ends up holding exactly the input
		/// list.
		/// </summary>
		public void InsertQuickNote(List<QuickNoteList> quickNoteList)
		{
			gradeBookDAL.DeleteAllQuickNote();
			var quickNoteTableList = quickNoteList.Select(x => new QuickNoteTable
			{
				NoteID = x.NoteID,
				Note = x.Note,
				Code	 = x.Code
			}).ToList();
			gradeBookDAL.InsertQuickNote(quickNoteTableList);

		}

		public List<QuickNoteList> GetQuickNote()
		{
			var quickNoteTableList = gradeBookDAL.GetQuickNote();
			var result = quickNoteTableList.Select(x => new QuickNoteList
			{
				NoteID = x.NoteID,
				Note = x.Note,
				Code = x.Code
			}).ToList();
			return result;
		}

		#endregion

		#region Student Score
		/// <summary>
		/// PrevScore is stored along with the new score and symbol for the student.
		/// </summary>
		public void InsertScore(StudentScoreDetails studentScoreDetails)
		{
			var updateScoreTable = new UpdateScoreTable
			{
				StudentID = studentScoreDetails.StudentID,
				PrevScore = studentScoreDetails.PrevScore,
				Score = studentScoreDetails.Score,
				Symbol = studentScoreDetails.Symbol,
				SymbolID = studentScoreDetails.SymbolID
			};
			gradeBookDAL.InsertScore(updateScoreTable);
		}

		/// <summary>
		/// Builds the same row as InsertScore; the data layer's UpdateStudentScore decides which
		/// stored row changes.
		/// </summary>
		public void UpdateStudentScore(StudentScoreDetails studentScoreDetails)
		{
			var updateScoreTable = new UpdateScoreTable
			{
				StudentID = studentScoreDetails.StudentID,
				PrevScore = studentScoreDetails.PrevScore,
				Score = studentScoreDetails.Score,
				Symbol = studentScoreDetails.Symbol,
				SymbolID = studentScoreDetails.SymbolID
			};
			gradeBookDAL.UpdateStudentScore(updateScoreTable);
		}

		/// <summary>
		/// PrevScore is not mapped back, so each returned object keeps its default PrevScore even
		/// though InsertScore stores one.
		/// </summary>
		public List<StudentScoreDetails> GetScore()
		{
			var updateScoreTable = gradeBookDAL.GetScore();
			var result = updateScoreTable.Select(x => new StudentScoreDetails
			{
				StudentID = x.StudentID,
				Score = x.Score,
				Symbol = x.Symbol,
				SymbolID = x.SymbolID
			}).ToList();
			return result;
		}

		public void DeleteAllStudentsScore()
        {
			gradeBookDAL.DeleteAllStudentsScore();
		}

		/// <summary>
		/// Removes only the score row or rows for this student, leaving others in place.
		/// </summary>
		public void DeleteStudentScoreByID(int studentId)
        {
			gradeBookDAL.DeleteStudentScoreByID(studentId);
        }
		#endregion

		#region Student Photo

		/// <summary>
		/// Only this staff member's photos are deleted before the insert, and staffId is stamped on
		/// every new row, so photos stored for other staff IDs stay.
		/// </summary>
		public void InsertAllStudentsPhoto(List<AllStudentsPhotoResponse> allStudentsPhotoResponses, int staffId)
        {
			gradeBookDAL.DeleteStudentsPhotoByStaffId(staffId);
			var stuPhotoTableList = allStudentsPhotoResponses.Select(x => new StudentsPhotoTable
            {
				StaffId = staffId,
				StudentID = x.StudentID,
				SectionID = x.SectionID,
				Photo = x.Photo
			}).ToList();
			gradeBookDAL.InsertStudentsPhoto(stuPhotoTableList);
        }

		/// <summary>
		/// Returns only rows stored under this staff ID; StaffId is not copied into the response
		/// objects.
		/// </summary>
		public List<AllStudentsPhotoResponse> GetAllStudentsPhoto(int staffId)
        {
			var stuPhotoTableList = gradeBookDAL.GetAllStudentsPhoto(staffId);
			var result = stuPhotoTableList.Select(x => new AllStudentsPhotoResponse
			{
				StudentID = x.StudentID,
				SectionID = x.SectionID,
				Photo = x.Photo
			}).ToList();
			return result;
		}

		/// <summary>
		/// Removes student photos for all staff IDs, unlike the staff-scoped delete in
		/// InsertAllStudentsPhoto.
		/// </summary>
		public void DeleteAllStudentsPhoto()
        {
			gradeBookDAL.DeleteAllStudentsPhoto();
		}

        #endregion

		#region Logout

		/// <summary>
		/// Tables are cleared through the data layer first; the session values in SharedConstants
		/// are reset afterwards.
		/// </summary>
		public void DeleteTablesOnLogout()
        {
			gradeBookDAL.DeleteTablesOnLogout();

			//set all shared constants to empty
			SharedConstants.AccessToken = "";
			// The token expiry, school code and staff ID are reset along with the access token, so
			// no value from the previous session is left behind.
			SharedConstants.TokenExpiryDate = "";
			SharedConstants.SchoolCode = "";
			SharedConstants.StaffID = 0;
		}

        #endregion Logout
    }
}
