/*
 * Stores the grade book's offline data in one SQLite file through the sqlite-net library, using a
 * single shared instance that owns one connection. Callers reach it through Instance, which opens
 * the connection on first access. CreateDatabase must have run against the file before any table
 * is read or written, since it creates the eleven mapped tables. Each record class at the end of
 * the file maps one table, and the data methods pair insert, read and delete calls per table,
 * mostly as whole-table operations. The insert and update methods reopen the connection when it is
 * missing, while the read and delete methods use the field as it stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;
using Dralevik.GradeBook.Utility.Common;

namespace Dralevik.GradeBook.Utility.DataAccess
{
    public class GradeBookDAL
    {
        /// <summary>
        /// The file name is joined to the user's personal folder in DbPath, so every instance opens
        /// the same database file.
        /// </summary>
        private const string GradeBookDbName = "GradeBook.sqlite";
        /// <summary>
        /// The raw SQL table names in these strings must match the Table attributes on the record
        /// classes below, for example "ColumnStaistics", or the statements fail at run time.
        /// </summary>
        private const string SelectAllSchoolInfoQuery = "select * from SchoolInfo";
        private const string SelectAllMarkingPeriodQuery = "select * from MarkingPeriod";
        private const string SelectAllStaffPhotoQuery = "select * from StaffPhoto";
        private const string SelectAllColumnViewStatistics = "select * from ColumnStaistics";

        private const string DeleteColumnStatistics = "Delete from ColumnStaistics";

        /// <summary>
        /// Delete statements are run through Query&lt;T&gt;, which executes the SQL and returns an
        /// empty list that the callers discard.
        /// </summary>
        private const string DeleteMarkingPeriodQuery = "Delete from MarkingPeriod";
        private const string DeleteStaffPhotoQuery = "Delete from StaffPhoto";
        /// <summary>
        /// The question mark is bound as a parameter to the staff id passed in, so the value is
        /// never spliced into the SQL text.
        /// </summary>
        private const string DeleteStaffPhotoOfStaffQuery = "Delete from StaffPhoto where StaffId = ?";

        /// <summary>
        /// The one open connection shared by every method; it stays null if opening the file threw
        /// inside Instance.
        /// </summary>
        private SQLiteConnection connection;

        // Creating a static constructor to get the singleton
        static readonly GradeBookDAL instance;

        /// <summary>
        /// The static constructor creates the shared object once, before the first use of the type,
        /// so instance is not null when the Instance getter runs.
        /// </summary>
        static GradeBookDAL()
        {
            instance = new GradeBookDAL();
        }

        /// <summary>
        /// Lazily opens the connection on first access rather than in the constructor, so building
        /// the object never touches the file system.
        /// </summary>
        public static GradeBookDAL Instance
        {
            get
            {
                try
                {
                    // If opening the file throws, the exception is swallowed and the object comes
                    // back with a null connection; later reads and deletes then throw a
                    // NullReferenceException, while the insert and update methods try to open it
                    // again.
                    if (instance != null && instance.connection == null)
                    {
                        instance.connection = new SQLiteConnection(instance.DbPath, true);
                    }
                }
                catch (Exception)
                {
                }

                return instance;
            }
        }
        /// <summary>
        /// Creates GradeBook DB in System folders
        /// </summary>
        /// <value>The db path.</value>
        public string DbPath
        {
            get
            {
                // The Personal special folder gives the per-user documents or home directory of
                // the platform, so the path differs per device and per user.
                string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                return System.IO.Path.Combine(folder, GradeBookDbName);
            }
        }

        /// <summary>
        /// Creates the database. This db name is GradeBook
        /// </summary>
        public void CreateDatabase()
        {
            // sqlite-net creates each table only if it does not exist and adds any newly mapped
            // columns, so calling this again on an existing file keeps the stored rows.
            connection.CreateTable<SchoolInfoTable>();
            connection.CreateTable<SchoolDetailsTable>();
            connection.CreateTable<MarkingPeriodTable>();
            connection.CreateTable<StaffPhotoTable>();
            connection.CreateTable<ColumnStatisticsTable>();
            connection.CreateTable<AttendanceCodeTable>();
            connection.CreateTable<GradebookTable>();
            connection.CreateTable<GradeSymbolTable>();
            connection.CreateTable<QuickNoteTable>();
            connection.CreateTable<UpdateScoreTable>();
            connection.CreateTable<StudentsPhotoTable>();
        }

        /// <summary>
        /// Inserts Schoool INFO
        /// </summary>
        /// <param name="schoolInfo">School info.</param>
        public void AddSchoolInfo(SchoolInfoTable schoolInfo)
        {
            // The connection is opened here on demand, using the shared instance's path, in case
            // Instance failed to open it earlier.
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.Insert(schoolInfo);
        }

        /// <summary>
        /// Gets the School INFO
        /// </summary>
        /// <returns>School info</returns>
        public List<SchoolInfoTable> GetAllSchoolInfo()
        {
            // Reads every row with no ordering, so callers get them in whatever order SQLite
            // returns.
            return connection.Query<SchoolInfoTable>(SelectAllSchoolInfoQuery);
        }

        /// <summary>
        /// Inserts SchoolDetails
        /// </summary>
        /// <param name="schoolDetailsTableList">School details table list.</param>
        public void AddSchoolDetails(List<SchoolDetailsTable> schoolDetailsTableList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            // InsertAll writes the whole list inside one transaction, so a failure on any row
            // leaves none of them inserted.
            connection.InsertAll(schoolDetailsTableList);
        }

        /// <summary>
        /// Gets all school details.
        /// </summary>
        /// <returns>All school details.</returns>
        public List<SchoolDetailsTable> GetAllSchoolDetails()
        {
            return connection.Table<SchoolDetailsTable>().ToList();
        }

        /// <summary>
        /// Deletes all school details.
        /// </summary>
        public void DeleteSchoolDetails(List<SchoolDetailsTable> schoolDetailsTables)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);
            
            List<SchoolDetailsTable> schoolDetailsTendingTobeDeleted;
            // All stored rows are loaded first and then filtered in memory, so the cost grows with
            // stored rows times requested rows.
            List<SchoolDetailsTable> schoolDetailsAllList = GetAllSchoolDetails();

            // Rows are matched by SchoolCode, not by Id: if rows A, B and C are stored and the
            // argument holds one item with code B, only the stored B row is selected, and every
            // stored row sharing that code is selected too.
            schoolDetailsTendingTobeDeleted = schoolDetailsAllList.Where(x => schoolDetailsTables.Any(y => y.SchoolCode == x.SchoolCode)).ToList();

            foreach (var schoolDetail in schoolDetailsTendingTobeDeleted)
            {
                // Delete removes each row by its primary key Id, which the loaded rows carry from
                // the database.
                connection.Delete(schoolDetail);
            }
        }

        /// <summary>
        /// Inserts MarkingPeriod
        /// </summary>
        /// <param name="markingPeriod">Marking period.</param>
        public void AddMarkingPeriod(List<MarkingPeriodTable> markingPeriod)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(markingPeriod);
        }

        /// <summary>
        /// Gets all Marking periods
        /// </summary>
        /// <returns>Marking period</returns>
        public List<MarkingPeriodTable> GetAllMarkingPeriod()
        {
            return connection.Query<MarkingPeriodTable>(SelectAllMarkingPeriodQuery);
        }

        /// <summary>
        /// Deletes marking period
        /// </summary>
        public void DeleteMarkingPeriod()
        {
            // Removes every marking period row, since the statement has no WHERE clause.
            connection.Query<MarkingPeriodTable>(DeleteMarkingPeriodQuery);
        }

        /// <summary>
        /// Adds the staff photo.
        /// </summary>
        /// <param name="staffPhotoTable">Staff photo table.</param>
        public void AddStaffPhoto(StaffPhotoTable staffPhotoTable)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.Insert(staffPhotoTable);
        }

        public StaffPhotoTable GetStaffPhoto(int staffId)
        {
            // All photos are read, then searched in memory, rather than filtered in SQL.
            List<StaffPhotoTable> staffPhotoTables = GetAllStaffPhoto();
            // List.Find returns the first photo whose StaffId matches, or null when none does, so
            // callers must handle a null result.
            return staffPhotoTables.Find(x =>
            {
                return x.StaffId == staffId;
            });
        }

        /// <summary>
        /// Gets the staff photo table.
        /// </summary>
        /// <returns>The staff photo table.</returns>
        public List<StaffPhotoTable> GetAllStaffPhoto()
        {
            return connection.Query<StaffPhotoTable>(SelectAllStaffPhotoQuery);
        }

        /// <summary>
        /// Deletes all staff photo.
        /// </summary>
        public void DeleteAllStaffPhoto()
        {
            connection.Query<StaffPhotoTable>(DeleteStaffPhotoQuery);
        }

        /// <summary>
        /// Deletes the staff member's photos.
        /// </summary>
        public void DeleteStaffPhoto(int staffId)
        {
            // Removes every photo row for that staff id, however many there are.
            connection.Query<StaffPhotoTable>(DeleteStaffPhotoOfStaffQuery, staffId);
        }

        /// <summary>
        /// Adds the column view statistics.
        /// </summary>
        /// <param name="columnStatisticsTableList">Column statistics table list.</param>
        public void AddColumnViewStatistics(List<ColumnStatisticsTable> columnStatisticsTableList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(columnStatisticsTableList);
        }

        /// <summary>
        /// Gets all statistics.
        /// </summary>
        /// <returns>The all satistics.</returns>
        public List<ColumnStatisticsTable> GetColumnViewStatistics()
        {
            return connection.Query<ColumnStatisticsTable>(SelectAllColumnViewStatistics);
        }

        public void UpdateColumnStatistics(List<ColumnStatisticsTable> columnStatisticsTableList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);
            
            // UpdateAll matches each item to its row by the Id primary key, so items whose Id is
            // not stored change nothing.
            connection.UpdateAll(columnStatisticsTableList);
        }

        /// <summary>
        /// Deletes all statistics.
        /// </summary>
        public void DeleteColumnViewStatistics()
        {
            connection.Query<ColumnStatisticsTable>(DeleteColumnStatistics);
        }

        /// <summary>
        /// Inserts the attendance code.
        /// </summary>
        /// <param name="attendanceCodeResponse">Attendance code response.</param>
        public void InsertAttendanceCode(List<AttendanceCodeTable> attendanceCodeResponse)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(attendanceCodeResponse);
        }

        /// <summary>
        /// Gets the attendance code.
        /// </summary>
        /// <returns>The attendance code.</returns>
        public List<AttendanceCodeTable> GetAttendanceCode()
        {
            return connection.Table<AttendanceCodeTable>().ToList();
        }

        /// <summary>
        /// Deletes all attendance code.
        /// </summary>
        public void DeleteAllAttendanceCode()
        {
            // DeleteAll empties the table without needing a primary key, which this table lacks.
            connection.DeleteAll<AttendanceCodeTable>();
        }

        /// <summary>
        /// Inserts the gradebook.
        /// </summary>
        /// <param name="gradebookTable">Gradebook table.</param>
        public void InsertGradebook(List<GradebookTable> gradebookTable)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(gradebookTable);
        }

        /// <summary>
        /// Gets the gradebook.
        /// </summary>
        /// <returns>The gradebook.</returns>
        public List<GradebookTable> GetGradebook()
        {
            return connection.Table<GradebookTable>().ToList();
        }

        /// <summary>
        /// Deletes all gradebook.
        /// </summary>
        public void DeleteAllGradebook()
        {
            connection.DeleteAll<GradebookTable>();
        }

        /// <summary>
        /// Inserts the grade symbol.
        /// </summary>
        /// <param name="gradeSymbolList">Grade symbol list.</param>
        public void InsertGradeSymbol(List<GradeSymbolTable> gradeSymbolList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(gradeSymbolList);
        }

        /// <summary>
        /// Gets the grade symbol.
        /// </summary>
        /// <returns>The grade symbol.</returns>
        public List<GradeSymbolTable> GetGradeSymbol()
        {
            return connection.Table<GradeSymbolTable>().ToList();
        }

        /// <summary>
        /// Deletes all grade symbol.
        /// </summary>
        public void DeleteAllGradeSymbol()
        {
            connection.DeleteAll<GradeSymbolTable>();
        }

        /// <summary>
        /// Inserts the quick note.
        /// </summary>
        /// <param name="quickNoteList">Quick note list.</param>
        public void InsertQuickNote(List<QuickNoteTable> quickNoteList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(quickNoteList);
        }

        /// <summary>
        /// Gets the quick note.
        /// </summary>
        /// <returns>The quick note.</returns>
        public List<QuickNoteTable> GetQuickNote()
        {
            return connection.Table<QuickNoteTable>().ToList();
        }

        /// <summary>
        /// Deletes all quick note.
        /// </summary>
        public void DeleteAllQuickNote()
        {
            connection.DeleteAll<QuickNoteTable>();
        }

        /// <summary>
        /// Inserts the score.
        /// </summary>
        /// <param name="updateScoreTable">Update score table.</param>
        public void InsertScore(UpdateScoreTable updateScoreTable)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            // StudentID is the primary key, so inserting a second score for a student already
            // stored fails with a constraint error.
            connection.Insert(updateScoreTable);
        }

        public void UpdateStudentScore(UpdateScoreTable updateScoreTable)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            // The row is chosen by StudentID; if no row has that id, nothing is changed.
            connection.Update(updateScoreTable);
        }

        /// <summary>
        /// Gets the score.
        /// </summary>
        /// <returns>The score.</returns>
        public List<UpdateScoreTable> GetScore()
        {
            return connection.Table<UpdateScoreTable>().ToList();
        }

        /// <summary>
        /// Deletes all students score.
        /// </summary>
        public void DeleteAllStudentsScore()
        {
            connection.DeleteAll<UpdateScoreTable>();
        }

        /// <summary>
        /// Deletes the student score by identifier.
        /// </summary>
        /// <param name="studentId">Student identifier.</param>
        public void DeleteStudentScoreByID(int studentId)
        {
            // Deletes by primary key, which for this table is StudentID, so the argument is a
            // student id and not a row counter.
            connection.Delete<UpdateScoreTable>(studentId);
        }

        /// <summary>
        /// Inserts the students photo.
        /// </summary>
        /// <param name="studentsPhotoTableList">Students photo table list.</param>
        public void InsertStudentsPhoto(List<StudentsPhotoTable> studentsPhotoTableList)
        {
            if (connection == null)
                connection = new SQLiteConnection(instance.DbPath, true);

            connection.InsertAll(studentsPhotoTableList);
        }

        /// <summary>
        /// Gets all students photo.
        /// </summary>
        /// <returns>The all students photo.</returns>
        public List<StudentsPhotoTable> GetAllStudentsPhoto(int staffId)
        {
            // The Where lambda is turned into an SQL WHERE clause by sqlite-net, so only photos
            // for that staff id are read.
            return connection.Table<StudentsPhotoTable>().Where(x => x.StaffId == staffId).ToList();
        }

        /// <summary>
        /// Deletes all students photo.
        /// </summary>
        public void DeleteAllStudentsPhoto()
        {
            connection.DeleteAll<StudentsPhotoTable>();
        }

        public void DeleteStudentsPhotoByStaffId(int staffId)
        {
            // The table name in the SQL matches the Table attribute on StudentsPhotoTable, and the
            // staff id is bound as a parameter.
            connection.Query<StudentsPhotoTable>("Delete from StudentsPhotoTable Where StaffId = ?", staffId);
        }

        /// <summary>
        /// Deletes the tables when the user logout.
        /// </summary>
        public void DeleteTablesOnLogout()
        {
            // Clears six tables on logout; school info, school details, column statistics, scores
            // and student photos keep their rows.
            connection.DeleteAll<GradebookTable>();
            connection.DeleteAll<MarkingPeriodTable>();
            connection.DeleteAll<AttendanceCodeTable>();
            connection.DeleteAll<GradeSymbolTable>();
            connection.DeleteAll<QuickNoteTable>();
            connection.DeleteAll<StaffPhotoTable>();
        }
    }

    /// <summary>
    /// Auto-increment Id is filled in by the database and copied back onto the object on Insert.
    /// </summary>
    [Table("SchoolInfo")]
    public class SchoolInfoTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int SchoolId { get; set; }
        public int YearId { get; set; }
        public string YearName { get; set; }
        public string School { get; set; }
        public string SchoolCode { get; set; }
        public string LicenseKey { get; set; }
    }

    /// <summary>
    /// Mapped to "SchoolDetail", a table separate from SchoolInfo; DeleteSchoolDetails identifies
    /// rows by SchoolCode rather than Id.
    /// </summary>
    [Table("SchoolDetail")]
    public class SchoolDetailsTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string SchoolCode { get; set; }
        public string LicenseKey { get; set; }
        public string SchoolName { get; set; }

    }

    [Table("MarkingPeriod")]
    public class MarkingPeriodTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MarkingPeriodID { get; set; }
        public int ApMarkingperiodID { get; set; }
        public string CharName25 { get; set; }
        /// <summary>
        /// The connection is opened with ticks storage enabled, so this date is saved as a tick
        /// count.
        /// </summary>
        public DateTime StartDate { get; set; }
    }

    /// <summary>
    /// Holds the photo both as raw bytes and as a Base64 string; GetStaffPhoto and DeleteStaffPhoto
    /// look rows up by StaffId.
    /// </summary>
    [Table("StaffPhoto")]
    public class StaffPhotoTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int StudentId { get; set; }
        public int StaffId { get; set; }
        public byte[] StaffPhoto { get; set; }
        public string Base64String { get; set; }
    }

    /// <summary>
    /// The table name here must equal the one in the select and delete statements above.
    /// </summary>
    [Table("ColumnStaistics")]
    public class ColumnStatisticsTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string StatisticsName { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// This table and the next three declare no primary key, so this class only inserts, reads and
    /// clears them wholesale.
    /// </summary>
    [Table("AttendanceCode")]
    public class AttendanceCodeTable
    {
        public string Attendancecode { get; set; }
        public string AttendancecodeDescription { get; set; }
    }

    [Table("GradebookTable")]
    public class GradebookTable
    {
        public int SectionID { get; set; }
        public string SectionDescription { get; set; }
        public bool IsSelected { get; set; }
    }

    [Table("GradeSymbolTable")]
    public class GradeSymbolTable
    {
        public int SymbolID { get; set; }
        public string SymbolName { get; set; }
        public string SymbolCode { get; set; }
        public string Shortcut { get; set; }
        public string Value { get; set; }
    }

    [Table("QuickNoteTable")]
    public class QuickNoteTable
    {
        public int NoteID { get; set; }
        public string Code { get; set; }
        public string Note { get; set; }
    }

    [Table("UpdateScoreTable")]
    public class UpdateScoreTable
    {
        /// <summary>
        /// StudentID is the primary key and is not auto-increment, so the caller supplies it and it
        /// must be unique per row.
        /// </summary>
        [PrimaryKey]
        public int StudentID { get; set; }
        public string PrevScore { get; set; }
        public string Score { get; set; }
        public string ScoreRemarks { get; set; }
        /// <summary>
        /// Nullable, so a score without a grade symbol is stored with a NULL column.
        /// </summary>
        public int? SymbolID { get; set; }
        public string Symbol { get; set; }
    }

    /// <summary>
    /// Rows are scoped by StaffId, which both the filtered read and the staff delete use.
    /// </summary>
    [Table("StudentsPhotoTable")]
    public class StudentsPhotoTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int StaffId { get; set; }
        public int StudentID { get; set; }
        public int SectionID { get; set; }
        public byte[] Photo { get; set; }
    }
}
