using Android.App;
using Android.Host;
using Android.Widget;
using Dralevik.GradeBook.Droid;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Utility.DataAccess;
using GradeBookServer;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// One run of the app on the phone stand-in for a test: the service in process, a host with a data
    /// folder of its own, and the app's process-wide singletons as a new process has them.
    /// </summary>
    internal sealed class TestPhone : IDisposable
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private readonly string folder = Directory.CreateTempSubdirectory("gradebook-").FullName;

        public TestPhone()
        {
            Service = TestService.Start();
            // A new process would hold no LocalDataSource and no SQLite connection to another folder.
            typeof(LocalDataSource).GetField("INSTANCE", Hidden).SetValue(null, null);
            object dal = typeof(GradeBookDAL).GetField("instance", Hidden).GetValue(null);
            FieldInfo connection = typeof(GradeBookDAL).GetField("connection", Hidden);
            (connection.GetValue(dal) as SQLiteConnection)?.Dispose();
            connection.SetValue(dal, null);
            Host = new AppHost(typeof(Resource).Assembly, folder);
        }

        public RunningService Service { get; }

        public AppHost Host { get; }

        /// <summary>
        /// Stores a school of the service as registration does: its row and the selected school.
        /// </summary>
        public void StoreSchool(string schoolCode)
        {
            School school = Service.Store.Schools.First(x => x.SchoolCode == schoolCode);
            var model = new SchoolInfoOnLoginModel { SchoolCode = school.SchoolCode, SchoolName = school.SchoolName };
            var db = new GradeBookDBBL();
            db.CreateGradeBookDB();
            db.AddSchoolDetails(new List<SchoolInfoOnLoginModel> { model });
            Data.SaveSelectedSchools(Application.Context.GetString(Resource.String.local_selected_schools), JsonConvert.SerializeObject(model));
        }

        /// <summary>
        /// Behind the licence: the database the app start makes, and a session for the staff member
        /// in the service, saved through LocalDataSource as login saves it; then starts the activity.
        /// </summary>
        public void StartSignedIn(string activityClass, int staffId = 1, IDictionary<string, string> extras = null)
        {
            Session session = Service.Store.AddSession(staffId, DateTime.UtcNow.AddHours(1));
            School school = Service.Store.Schools.First(x => x.SchoolCode == session.SchoolCode);
            global::Device.Session.Save(session.Token, staffId, school.SchoolCode, school.SchoolId, school.YearId, Service.Store.Staff.First(x => x.StaffId == staffId).UserName, session.Expires.ToLocalTime());
            Host.Start(activityClass, extras);
        }

        /// <summary>
        /// The text of a text view on the screen (as the host names views).
        /// </summary>
        public string Text(string view) => Host.Run(() => ((TextView)Host.Find(view)).Text);

        /// <summary>
        /// Whether the foreground activity's window takes no touches.
        /// </summary>
        public bool Untouchable => Host.Run(() => Host.Foreground.Window.Flags.HasFlag(Android.Views.WindowManagerFlags.NotTouchable));

        private static LocalDataSource Data => LocalDataSource.InitializeInstance(Application.Context);

        public void Dispose()
        {
            Host.Dispose();
            Android.Net.ConnectivityManager.Online = true;
            // The school as shipped again: what this test changed in the shared service is put back.
            SchoolStore school = SchoolStore.Load(Path.Combine(AppContext.BaseDirectory, "school.json"));
            lock (Service.Store)
            {
                typeof(SchoolStore).GetProperties().ToList().ForEach(p => p.SetValue(Service.Store, p.GetValue(school)));
            }
            Directory.Delete(folder, true);
        }
    }
}
