namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Answer of a service call that returns no data; a null ErrorMessage means success.
    /// </summary>
    public class ErrorMessageModel
    {
        public string ErrorMessage { get; set; }
    }
}
