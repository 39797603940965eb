namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Kind of account service asked of AccountFactory; callers name it differently.
    /// </summary>
    public enum AccountTypeEnum
    {
        Dralevik,
        GradeBook,
        Login,
        REMOTE_FILE,
        Remote
    }
}
