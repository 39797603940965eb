/*
 * Defines an exception that carries only a message, which is passed straight to Exception.
 */
namespace Dralevik.GradeBook.Entity
{
    using System;
    public class CustomServiceException : Exception
    {
        public CustomServiceException(string message)
            : base(message)
        {

        }
    }
}
