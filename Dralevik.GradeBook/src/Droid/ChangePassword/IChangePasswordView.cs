/*
 * Receives a password change's success flag, or an error response string.
 */
namespace Dralevik.GradeBook.Droid.ChangePassword
{
    interface IChangePasswordView
    {
        void GetChangePwd(bool success);
        void OnErrorChangePasswd(string response);
    }
}
