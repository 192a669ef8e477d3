/*
 * Registration form that collects first name, last name, email, sex and a password typed twice.
 * Each field is checked as the user types, and on submit all checks run before a UserRegisterModel
 * is sent through UserService. A failed check shows a tooltip at the field, and that tooltip's
 * view Id is set to its ValidateFieldEnum value. The Id is how the shared tooltipsViews list finds
 * and dismisses the tooltips for a check once it passes. Email and password format come from
 * IsValid and IsValidPassword, used both by the tooltips and by the final gate in
 * ValidateInputsFields.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using Ray.Common;
using Ray.Common.Helpers;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.User;
using Ray.Services.Api;

namespace Ray
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RegisterActivity : BaseActivity
    {
        TextInputLayout birthdateLayout;
        TextInputEditText txtUserEmail;
        TextInputEditText txtUserName;
        TextInputEditText txtUserLastName;
        TextInputEditText txtUserPassword;
        TextInputEditText txtUserConfirmPassword;
        RadioGroup rbtSex;
        Button btnRegister;
        RadioButton rbtMale;
        RadioButton rbtFemale;
        RadioButton rbtDontApply;

        /// <summary>
        /// Sent as Gender if the radio group never changes. It is also the value for any checked id
        /// that is not one of the three buttons.
        /// </summary>
        private int selectedSex = (int)Sex.Male;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_register);
            SetupActionbar(true, GetString(Resource.String.Register), true);
            AnalyticsHelper.TrackScreen(this, "Registro");
            birthdateLayout = FindViewById<TextInputLayout>(Resource.Id.birthdateLayout);
            txtUserEmail = FindViewById<TextInputEditText>(Resource.Id.txtUserEmail);
            txtUserName = FindViewById<TextInputEditText>(Resource.Id.txtUserName);
            txtUserLastName = FindViewById<TextInputEditText>(Resource.Id.txtUserLastName);
            txtUserPassword = FindViewById<TextInputEditText>(Resource.Id.txtUserPassword);
            txtUserConfirmPassword = FindViewById<TextInputEditText>(Resource.Id.txtUserConfirmPassword);
            btnRegister = FindViewById<Button>(Resource.Id.btnWebrivateRegister);
            rbtSex = FindViewById<RadioGroup>(Resource.Id.rbtSex);
            rbtMale = FindViewById<RadioButton>(Resource.Id.rbtMale);
            rbtFemale = FindViewById<RadioButton>(Resource.Id.rbtFemale);
            rbtDontApply = FindViewById<RadioButton>(Resource.Id.rbtDontApply);
            TextView lblName = FindViewById<TextView>(Resource.Id.lblName);
            TextView lblSex = FindViewById<TextView>(Resource.Id.lblSex);
            txtUserPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            txtUserConfirmPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            lblName.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            lblSex.SetTypeface(RobotoBold, TypefaceStyle.Bold);


            rbtSex.CheckedChange += (sender, e) =>
            {
                switch (e.CheckedId)
                {
                    case Resource.Id.rbtMale:
                        selectedSex = (int)Sex.Male;
                        break;
                    case Resource.Id.rbtFemale:
                        selectedSex = (int)Sex.Female;
                        break;
                    case Resource.Id.rbtDontApply:
                        selectedSex = (int)Sex.NoAppliable;
                        break;
                    default:
                        selectedSex = (int)Sex.Male;
                        break;
                }
            };

            // Rechecks the match whenever the password is edited, anchoring any mismatch tooltip
            // on the password field.
            txtUserPassword.TextChanged += (sender, e) =>
            {
                InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordMatch, txtUserPassword, txtUserConfirmPassword);
            };

            txtUserConfirmPassword.TextChanged += (sender, e) =>
            {
                // Compares the confirmation with the password, so a mismatch shows while typed.
                InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordMatch, txtUserConfirmPassword, txtUserPassword);
            };

            txtUserName.TextChanged += (sender, e) =>
            {
                // Editing first name, last name or email reruns only that field's required or
                // format check.
                InputFieldChangeStatus(false, (int)ValidateFieldEnum.FirstName, txtUserName);
            };

            txtUserLastName.TextChanged += (sender, e) =>
            {
                InputFieldChangeStatus(false, (int)ValidateFieldEnum.LasteName, txtUserLastName);
            };

            txtUserEmail.TextChanged += (sender, e) =>
            {
                InputFieldChangeStatus(false, (int)ValidateFieldEnum.Email, txtUserEmail);
            };


            btnRegister.Click += (sender, e) =>
            {
                // On failure the tooltips have already been shown by ValidateInputsFields, so
                // nothing is sent.
                if (!ValidateInputsFields())
                {
                    return;
                }
                // Gender is the int value of the chosen Sex member; both password texts are sent.
                UserRegisterModel userRegister = new UserRegisterModel()
                {
                    FirstName = txtUserName.Text,
                    LastName = txtUserLastName.Text,
                    Email = txtUserEmail.Text,
                    Gender = selectedSex,
                    Password = txtUserPassword.Text,
                    ConfirmPassword = txtUserConfirmPassword.Text
                };
                bool registerResult = false;
                System.Threading.ManualResetEvent resetEvent = new System.Threading.ManualResetEvent(false);
                System.Threading.ThreadPool.QueueUserWorkItem(arg =>
                {
                    registerResult = new UserService().RegisterUser(userRegister);
                    resetEvent.Set();
                });
                // The UI thread blocks until RegisterUser returns.
                resetEvent.WaitOne();
                // A false result shows the server-error modal; success shows the
                // registration-success modal, and both have only a positive button.
                if (!registerResult)
                {

                    ModalHelper modalHelper = new ModalHelper()
                    {
                        Context = this,
                        Message = GetString(Resource.String.GeneralServerError),
                        Title = GetString(Resource.String.AttentionString),
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Error
                    };
                    modalHelper.ShowModal();
                }
                else
                {

                    ModalHelper modalHelper = new ModalHelper()
                    {
                        Context = this,
                        Message = GetString(Resource.String.RegisterUserAndPasswordSuccess),
                        Title = GetString(Resource.String.AttentionString),
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Success
                    };
                    modalHelper.ShowModal();
                }
            };
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, [GeneratedEnum] Intent data)
        {
            switch (requestCode)
            {
                case 1001:
                    // Only request code 1001 is inspected, and only when the result is Ok with
                    // data present.
                    if (resultCode == Result.Ok && data != null)
                    {
                        var uri = data.Data;
                    }
                    break;


            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar Home arrow closes the screen like back; other items are also
                // reported as handled.
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    Finish();
                    OverridePendingTransition(Resource.Transition.nothing, Resource.Transition.slide_in_left_animation);
                    return true;
            }
            return true;
        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
            OverridePendingTransition(Resource.Transition.nothing, Resource.Transition.slide_in_left_animation);
        }
        /// <summary>
        /// Runs every field check first so all failing tooltips appear at once, then decides the
        /// result from the raw texts, not from the tooltips. The match check runs in both
        /// directions, so a mismatch can show a tooltip on each password field. For example,
        /// password "Abc12!" with confirmation "Abc12?" passes every format rule and fails only the
        /// final equality.
        /// </summary>
        private bool ValidateInputsFields()
        {
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.FirstName, txtUserName);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.LasteName, txtUserLastName);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.Email, txtUserEmail);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.Password, txtUserPassword);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordConfirm, txtUserConfirmPassword);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordValidaton, txtUserPassword);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordMatch, txtUserPassword, txtUserConfirmPassword);
            InputFieldChangeStatus(false, (int)ValidateFieldEnum.PasswordMatch, txtUserConfirmPassword, txtUserPassword);

            // An empty email is rejected by IsValid, which is grouped here with the password
            // non-empty test.
            return !string.IsNullOrEmpty(txtUserName.Text)
                && !string.IsNullOrEmpty(txtUserLastName.Text)
                && (!string.IsNullOrEmpty(txtUserPassword.Text) && IsValid(txtUserEmail.Text))
                && IsValidPassword(txtUserPassword.Text)
                && !string.IsNullOrEmpty(txtUserConfirmPassword.Text)
                && txtUserPassword.Text == txtUserConfirmPassword.Text;
        }
        /// <summary>
        /// Returns at once when hasFocus is true; every call here passes false. The
        /// typeFieldValidate value picks the rule and also becomes the tooltip's Id.
        /// </summary>
        private void InputFieldChangeStatus(bool hasFocus, int typeFieldValidate, TextInputEditText field, TextInputEditText field2 = null)
        {
            if (hasFocus)
            {
                return;
            }
            View tooltipView = null;
            // Taken before any new tooltip is shown, so a tooltip created in this call is never in
            // the dismiss list.
            var viewsToDismiss = tooltipsViews.Where(v => v.Id == typeFieldValidate).ToList();

            switch (typeFieldValidate)
            {
                //Confirmar contraseña
                case (int)ValidateFieldEnum.PasswordMatch:
                    // Compares the two texts. On a mismatch the tooltip is anchored to the first
                    // field, so the argument order decides where it appears.
                    if (field?.Text != field2?.Text)
                    {
                        string message = ((ValidateFieldEnum)typeFieldValidate).GetEnumDescription();
                        tooltipView = toolTipsManager.Show(ToolTipHelper.GetTooltipByField(this, field, FindViewById<RelativeLayout>(Resource.Id.ll_RegisrterPage), message, true));
                        tooltipView.Id = typeFieldValidate;
                    }
                    break;
                //Email
                case (int)ValidateFieldEnum.Email:
                    if (!IsValid(field.Text))
                    {
                        tooltipView = toolTipsManager.Show(ToolTipHelper.GetTooltipByField(this, field, FindViewById<RelativeLayout>(Resource.Id.ll_RegisrterPage), ((ValidateFieldEnum)typeFieldValidate).GetEnumDescription(), true));
                        tooltipView.Id = typeFieldValidate;
                    }
                    break;
                //Password
                case (int)ValidateFieldEnum.PasswordValidaton:
                    // An empty password returns here without adding or dismissing anything.
                    // Emptiness is reported by the Password check, which uses the default branch.
                    if (string.IsNullOrEmpty(field.Text))
                    {
                        return;
                    }
                    if (!IsValidPassword(field.Text))
                    {
                        string message = ((ValidateFieldEnum)typeFieldValidate).GetEnumDescription();
                        tooltipView = toolTipsManager.Show(ToolTipHelper.GetTooltipByField(this, field, FindViewById<RelativeLayout>(Resource.Id.ll_RegisrterPage), message, false));
                        tooltipView.Id = typeFieldValidate;
                    }
                    break;


                // Required-field check for FirstName, LasteName, Password and PasswordConfirm:
                // only empty text shows a tooltip.
                default:
                    if (string.IsNullOrEmpty(field.Text))
                    {
                        tooltipView = toolTipsManager.Show(ToolTipHelper.GetTooltipByField(this, field, FindViewById<RelativeLayout>(Resource.Id.ll_RegisrterPage), ((ValidateFieldEnum)typeFieldValidate).GetEnumDescription(), true));
                        tooltipView.Id = typeFieldValidate;
                    }
                    break;
            }
            // A new tooltip is added without dismissing one already open for the same check, so
            // repeated failures can stack tooltips; once the check passes, all of them go.
            if (tooltipView != null) { tooltipsViews.Add(tooltipView); return; }
            // Reached only when this check passed. Each earlier tooltip for it is clicked,
            // dismissed and removed from the shared list.
            foreach (var viewToDismiss in viewsToDismiss) { viewToDismiss.PerformClick(); toolTipsManager.Dismiss(viewToDismiss, true); tooltipsViews.Remove(viewToDismiss); }
        }

        /// <summary>
        /// Regex para validar el formato de un correo electrónico
        /// </summary>
        /// <param name="emailaddress">email a validar</param>
        /// <returns>si cumple o no con el formato de un email</returns>
        private bool IsValid(string emailaddress)
        {
            // Regex.IsMatch throws on a null input, so a null address lands in the catch and
            // yields false, as does any other regex exception.
            try
            {
                bool isValidEmail = Regex.IsMatch(emailaddress, AppSettings.RegexEmailValidation, RegexOptions.IgnoreCase);
                bool isEmpty = string.IsNullOrEmpty(emailaddress);
                return (isValidEmail && !isEmpty);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Regex para validar que una contraseña cumpla con las características necesarias
        /// </summary>
        /// <param name="password">contraseña a validar</param>
        /// <returns>si cumple o no con el formato de una contraseña valida</returns>
        private bool IsValidPassword(string password)
        {
            // The lookaheads require at least one lowercase letter, one uppercase letter, one
            // digit and one character that is neither a word character nor whitespace. The whole
            // string must be 6 to 12 non-whitespace characters. "Abc12!" passes; "abc12!" fails
            // for lack of an uppercase letter, and the 13-character "Abcdefg12!xyz" fails on
            // length.
            Match match = Regex.Match(password, "^(?=\\S*[a-z])(?=\\S*[A-Z])(?=\\S*\\d)(?=\\S*[^\\w\\s])\\S{6,12}$");
            return match.Success;
        }
    }
}
