/*
 * Runs a password change screen: it checks the entered passwords on the device and only then hands
 * them to the presenter, which reports back through this fragment's view methods. OnCreate builds
 * the presenter with this fragment as its view, and OnCreateView inflates the layout, finds the
 * fields and wires the button. A click runs isPasswordValid, then checks the network, then calls
 * the presenter with the new and current text. The presenter answers through GetChangePwd, which
 * opens the login screen, or OnErrorChangePasswd, which shows an alert with the server's message.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dralevik.GradeBook.Droid.Account;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity.LocalEntity;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;

namespace Dralevik.GradeBook.Droid.ChangePassword
{
    /// <summary>
    /// Checks the new password locally, then sends it through the presenter; results return through
    /// the view interface.
    /// </summary>
    public class ChangePasswordFragment : Android.Support.V4.App.Fragment, IChangePasswordView
    {
        /// <summary>
        /// Assigned in OnCreateView; the three inputs are read on each click and the four hint
        /// labels are recoloured from the rule result.
        /// </summary>
        EditText etCurrentPasswd, etNewPasswd, etConfirmPasswd;
        Button btnChangePaswd;
        TextView tvLowerCase, tvUpperCase, tvCharct, tvNum;
        ChangePasswordPresenter presenter;
        View view;

        /// <summary>
        /// Takes no arguments and sets no Bundle, so the fragment starts with no arguments.
        /// </summary>
        public static ChangePasswordFragment NewInstance()
        {
            return new ChangePasswordFragment();
        }

        /// <summary>
        /// Drops the presenter reference so a late async reply finds no presenter via this
        /// fragment.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (presenter != null)
            {
                presenter = null;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Built here, before OnCreateView, so a presenter exists by the time the button can be
            // clicked.
            presenter = new ChangePasswordPresenter(this);


        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // attachToRoot is false because the fragment manager adds the returned view to the
                // container itself.
                view = inflater.Inflate(Resource.Layout.changePasswordFragment, container, false);


                etCurrentPasswd = view.FindViewById<EditText>(Resource.Id.etCurrentPasswd);
                etNewPasswd = view.FindViewById<EditText>(Resource.Id.etNewPasswd);
                etConfirmPasswd = view.FindViewById<EditText>(Resource.Id.etConfirmPasswd);
                btnChangePaswd = view.FindViewById<Button>(Resource.Id.btnChangePaswd);
                tvLowerCase = view.FindViewById<TextView>(Resource.Id.tvLowerCase);
                tvUpperCase = view.FindViewById<TextView>(Resource.Id.tvUpperCase);
                tvCharct = view.FindViewById<TextView>(Resource.Id.tvCharct);
                tvNum = view.FindViewById<TextView>(Resource.Id.tvNum);



                // Each OnCreateView inflates a new layout, so the handler goes onto a new button
                // each time.
                btnChangePaswd.Click += BtnChangePaswd_Click;


            }
            catch (Exception e)
            {
                // A failure is only logged; the method still returns whatever view holds, which is
                // null if inflation threw.
                UIHelper.LogException(e, Activity);
            }
            return view;
        }

        void BtnChangePaswd_Click(object sender, EventArgs e)
        {
            try
            {

                // Nothing is sent unless the local checks pass; a failed check has already set a
                // field error or recoloured the hints.
                if (isPasswordValid())
                {
                    // Connectivity is checked on every click; when offline only a snackbar is
                    // shown and no request is made.
                    if (Droid.Util.Utils.IsConnected(Activity))
                    {
                        // The new password goes first, matching the presenter's order of new then
                        // current.
                        presenter.ChangePwd(Activity, etNewPasswd.Text, etCurrentPasswd.Text);
                    }
                    else
                    {
                        // The snackbar is anchored to the inflated root view of this fragment.
                        UIHelper.ShowSnackBar(Activity, view, GetString(Resource.String.CheckNetwork));
                    }
                }

            }
            catch (Exception exception)
            {
                // Any exception from validation or the presenter call is only logged, with no
                // message to the user.
                UIHelper.LogException(exception, Activity);
            }

        }

        /// <summary>
        /// Order of checks: new differs from current, confirm matches new, new is not empty, then
        /// the server-side rules. Two empty fields equal each other, so empty current and new fail
        /// the first check.
        /// </summary>
        bool isPasswordValid()
        {
            AccountFactory factory = AccountFactory.GetInstance;
            // ValidatePsw returns its result directly rather than as a task, so the click handler
            // waits for it.
            IAccount account = factory.CreateAccountInstance(Entity.Common.AccountTypeEnum.REMOTE_FILE);
            // The rule check runs before any local check, even when the result is not used.
            ChangePswValidationResponse chgPswRes = account.ValidatePsw(etNewPasswd.Text);
            if (etCurrentPasswd.Text != etNewPasswd.Text) // check new and old password should not be same
            {

                if (etNewPasswd.Text != etConfirmPasswd.Text)
                {
                    // Example: new "Abc12345" and confirm "Abc1234" differ, so the error lands on
                    // the confirm field, focus moves there and nothing is sent.
                    etConfirmPasswd.Error = "New Password and Confirm Password Does not match";
                    etConfirmPasswd.RequestFocus();
                    return false;
                }

                // Reached only when new equals confirm and differs from current, so an empty new
                // password here means the current field holds text.
                if (string.IsNullOrEmpty(etNewPasswd.Text))
                {
                    etNewPasswd.Error = "Field Cannot be Empty";
                    etNewPasswd.RequestFocus();
                    return false;
                }

                // No rule result means no rules to enforce, so the password is accepted.
                if (chgPswRes == null)
                {
                    return true;
                }
                // Any flag true means a rule is not yet met: a true flag turns its hint purple, a
                // false one red, and the password is rejected. When every flag is false all hints
                // turn red and the password is accepted.
                if (chgPswRes.HasLowerCase || chgPswRes.HasUpperCase || chgPswRes.HasMinimumCharacter || chgPswRes.HasNumericValue)
                {
                    // Colouring failures are only logged; the password is still rejected below.
                    try
                    {
                        if (chgPswRes.HasLowerCase)
                        {
                            tvLowerCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_purple)));
                        }
                        else
                        {
                            tvLowerCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        }

                        if (chgPswRes.HasUpperCase)
                        {
                            tvUpperCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_purple)));
                        }
                        else
                        {
                            tvUpperCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        }

                        if (chgPswRes.HasMinimumCharacter)
                        {
                            tvCharct.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_purple)));
                        }
                        else
                        {
                            tvCharct.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        }

                        if (chgPswRes.HasNumericValue)
                        {
                            tvNum.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_purple)));
                        }
                        else
                        {
                            tvNum.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        }
                    }
                    catch (Exception e)
                    {
                        UIHelper.LogException(e, Activity);
                    }

                    // Rejection happens whichever hints were recoloured, so the user must fix the
                    // password and click again.
                    return false;
                }
                else
                {
                    // Resets all four hints to red before acceptance; a failure here is logged and
                    // the password is still accepted.
                    try
                    {
                        tvLowerCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        tvUpperCase.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        tvCharct.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                        tvNum.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.color_red)));
                    }
                    catch (Exception e)
                    {
                        UIHelper.LogException(e, Activity);
                    }
                }
                return true;
            }
            else
            {
                try
                {
                    // Example: current "Pass1" and new "Pass1" are equal, so the error goes on the
                    // new password field and nothing is sent.
                    etNewPasswd.Error = "New Password and Current Password should not match";
                    etNewPasswd.RequestFocus();
                }
                catch (Exception e)
                {
                    UIHelper.LogException(e, Activity);
                }
                return false;
            }
        }

        /// <summary>
        /// Success always sends the user back to the login screen, whatever the flag.
        /// </summary>
        public void GetChangePwd(bool success)
        {
            try
            {
                // Starts the login activity with no intent flags; this fragment's activity is not
                // finished here.
                Intent loginIntent = new Intent(Activity, typeof(AuthActivity));
                StartActivity(loginIntent);
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }

        public void OnErrorChangePasswd(string response)
        {
            try
            {
                // The dialog is created first and then configured, so title, message and button
                // are set on the AlertDialog itself.
                Android.App.AlertDialog.Builder alertDiag = new Android.App.AlertDialog.Builder(Activity);
                Android.App.AlertDialog alert = alertDiag.Create();
                alert.SetTitle(GetString(Resource.String.error_invalidpassword));
                // The message is the server's error text passed in by the presenter, not a local
                // string.
                alert.SetMessage(response);
                alert.SetButton(GetString(Resource.String.ok), (c, ev) =>
                {
                    // The only button just closes the dialog; the fields keep what the user typed.
                    alert.Dismiss();
                });
                alert.Show();
            }
            catch (Exception e)
            {
                UIHelper.LogException(e, Activity);
            }
        }
    }



}
