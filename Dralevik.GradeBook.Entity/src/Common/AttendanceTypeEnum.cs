namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Kind of attendance service asked of AttendanceFactory; callers name it differently.
    /// </summary>
    public enum AttendanceTypeEnum
    {
        Attendace,
        NGA,
        OnlineMode
    }
}
