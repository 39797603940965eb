namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Kind of gradebook service asked of GradeBookFactory; callers name it differently.
    /// </summary>
    public enum GradeBookTypeEnum
    {
        DataService,
        GradeBook,
        GradeBookFacade,
        Mobile,
        Online,
        REMOTE_FILE,
        Rest,
        Server,
        ServiceAccess
    }
}
