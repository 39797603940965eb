namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Kind of score service asked of ScoreFactory; callers name it differently.
    /// </summary>
    public enum ScoreTypeEnum
    {
        DataService,
        Grading,
        Percentage,
        SqliteNetCore
    }
}
