/*
 * Sends a password change to the remote account service and reports the outcome to the view.
 * ChangePwd only forwards to the async GetChangePwd, which builds the request from stored account
 * data and the encrypted passwords, awaits the service, and calls the view's success or error
 * method.
 */
using Android.App;
using Dralevik.GradeBook.Droid.LocalData;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Account;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Utility.Common;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;
namespace Dralevik.GradeBook.Droid.ChangePassword
{
    class ChangePasswordPresenter
    {
        /// <summary>
        /// The fragment that receives the success call or the error message.
        /// </summary>
        IChangePasswordView iView;
        /// <summary>
        /// Reassigned on every call, so it holds whichever instance the latest call created.
        /// </summary>
        LocalDataSource localDataSource;

        public ChangePasswordPresenter(IChangePasswordView view)
        {
            iView = view;
        }

        /// <summary>
        /// Returns at once; the result arrives later through iView.
        /// </summary>
        public void ChangePwd(Activity context, string newPasswd, string currentPasswd)
        {
            GetChangePwd(context, newPasswd, currentPasswd);
        }

        /// <summary>
        /// Async void; errors are shown through the view, the unauthorized alert or the log.
        /// </summary>
        public async void GetChangePwd(Activity context, string newPasswd, string currentPasswd)
        {

            // Declared before the try but only read inside it.
            ErrorMessageModel res = null;
            try
            {
                // If this throws, the general catch below logs it and no request is sent.
                localDataSource = LocalDataSource.GetInstance();
                // The instance is always reinitialized from this activity, replacing the one just
                // fetched.
                localDataSource = LocalDataSource.InitializeInstance(context);
                AccountFactory factory = AccountFactory.GetInstance;
                IAccount account = factory.CreateAccountInstance(AccountTypeEnum.REMOTE_FILE);
                // Both passwords are encrypted before leaving the device; account ids come from
                // local storage.
                PswChangeRequest pswReq = new PswChangeRequest
                {
                    Username = localDataSource.GetUserEmailId(),
                    CurrentPassword = CipherUtility.Encrypt(currentPasswd),
                    NewPassword = CipherUtility.Encrypt(newPasswd),
                    SchoolId = localDataSource.GetSchoolId(),
                    StaffId = localDataSource.GetStaffId(),
                    YearId = localDataSource.GetYearId()

                };
                res = await account.ChangePsw(pswReq);
                // Success is signalled only by a null ErrorMessage on the reply.
                if (res.ErrorMessage == null)
                {
                    iView.GetChangePwd(true);
                }
                else
                {
                    iView.OnErrorChangePasswd(res.ErrorMessage);
                }
            }

            catch (CustomServiceException unauthorized)
            {
                // The unauthorized alert is shown against the activity passed in by the caller.
                UIHelper.UnauthorizedAlertShow(context, unauthorized.Message);

            }
            catch (Exception e)
            {
                // Other failures are only logged; the view gets no callback.
                UIHelper.LogException(e, context);
            }
        }
    }
}
