/*
 * Exposes one static method that accepts an exception; its body is empty, so calls have no effect.
 */
using System;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.ServiceAccess;

namespace Dralevik.GradeBook.Utility.Common
{
    public static class Helper
    {
        public static void LogException(Exception ex)
        {
        }
    }
}
