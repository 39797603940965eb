using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.UtilityBL;

namespace Dralevik.GradeBook.Utility.Factory
{
    /// <summary>
    /// Singleton factory; the private constructor keeps GetInstance as the only way to reach it.
    /// </summary>
    public class AttendanceFactory
    {
        private AttendanceFactory()
        {
        }
        /// <summary>
        /// Returns the attendance instance
        /// </summary>
        public static AttendanceFactory GetInstance
        {
            get
            {
                return instance;
            }
        }
        private static readonly AttendanceFactory instance = new AttendanceFactory();

        /// <summary>
        /// Create & return attendance instance with corresponding attendance type
        /// </summary>
        /// <param name="attendanceType"></param>
        /// <returns>IAttendance</returns>
        public IAttendance CreateAttendanceInstance(AttendanceTypeEnum attendanceType)
        {
            // The attendance type is ignored and an AttendanceFacade is always returned.
            return new AttendanceFacade();
        }
    }
}
