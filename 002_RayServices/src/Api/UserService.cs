/*
 * Wraps the account endpoints: password and external login, reading and updating the profile,
 * registration and password reset. Login chains two calls. It trades the credentials for an access
 * token, then fetches the profile with that token as a Bearer header, and the profile comes back
 * with the token attached. Requests go through Services and are form-encoded, except the profile
 * GET. Failures mostly surface as null or false rather than as exceptions.
 */
using Ray.Common;
using Ray.Models.Models.User;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ray.Services.Api
{
    public class UserService
    {
        /// <summary>
        /// Posts an OAuth password grant, with the email sent as the username. If the reply carries
        /// no access token, whether from a failed call or an error body, the result is null.
        /// </summary>
        public UserModel Login(LoginModel loginModel)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.GetToken
            };
            var data = new NameValueCollection
            {
                { "username", loginModel.Email},
                 { "password", loginModel.Password},
                { "grant_type", "password"}
            };

            var response = new Services().Post<LoginResultModel>(parameters, data);

            if (string.IsNullOrEmpty(response?.Access_token))
            {
                return null;
            }
            else
                return GetUserData(response.Access_token);
        }

        /// <summary>
        /// Fetches the profile for a bearer token. A failed call gives null; otherwise the token is
        /// copied onto the returned model, so the caller holds the profile and the token in one
        /// object.
        /// </summary>
        public UserModel GetUserData(string token)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.GetUserInfo,
                Header = new Dictionary<string, string>
                {
                    { "Authorization", "Bearer " + token }
                }
            };

            var response = new Services().Get<UserModel>(parameters);

            if (response == null)
            {
                return null;
            }
            else
                response.AccessToken = token;

            return response;
        }

        /// <summary>
        /// Sends the profile as a form-encoded PUT. Put never returns null, since it starts from a
        /// new model, so Success can be read directly; an error status other than 400 leaves that
        /// model as first constructed.
        /// </summary>
        public bool UpdateProfileUser(string token, UserModel userProfile)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.UpdateUserProfile,
                Header = new Dictionary<string, string>
                {
                    { "Authorization", "Bearer " + token }
                }
            };
            var response = new Services().Put(parameters, GetUserParametersToUpdate(userProfile));

            return response.Success;

        }

        public bool RegisterUser(UserRegisterModel user)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.RegisterUser
            };
            // Success here means an empty response body, which Post gives as "". Any body, including
            // a parsed error at 400 or 500, counts as failure, and so does a network failure (null).
            var response = new Services().Post<string>(parameters, ParseUserParametersToRegister(user));

            return response == string.Empty;
        }

        /// <summary>
        /// The Post result is ignored, so this returns true whatever the server answers, even when
        /// the call fails.
        /// </summary>
        public bool ForgotPassword(ForgotPasswordModel forgotPasswordUser)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.ForgotPassword
            };

            var data = new NameValueCollection
            {
                { "email", forgotPasswordUser.Email},
            };

            new Services().Post<string>(parameters, data);
            return true;

        }

        /// <summary>
        /// True when the reply carries an access token; unlike Login, the token itself is not kept.
        /// </summary>
        public bool ExternalLogin(ExternalLoginModel externalLoginModel)
        {
            var parameters = new ParamService
            {
                Url = AppSettings.ExternalLogin
            };

            var data = new NameValueCollection
            {
                { "email", externalLoginModel.Email},
                { "facebookId", externalLoginModel.FacebookId},
            };

            var response = new Services().Post<LoginResultModel>(parameters, data);
            return !string.IsNullOrEmpty(response?.Access_token);
        }

        /// <summary>
        /// Nullable fields become null strings through ?.ToString(), and Put sends those as empty
        /// values; for example, a missing BirthDate goes out as "BirthDate=".
        /// </summary>
        private NameValueCollection GetUserParametersToUpdate(UserModel userProfile)
        {
            return new NameValueCollection
            {
                { "Id", userProfile.Id.ToString()},
                { "Email", userProfile.Email},
                { "FirstName", userProfile.FirstName},
                { "LastName", userProfile.LastName},
                { "Address", userProfile.Address},
                { "CellPhone", userProfile.CellPhone },
                { "Country", userProfile.Country },
                { "State", userProfile.State },
                { "City", userProfile.City },
                { "Neighborhood", userProfile.Neighborhood},
                { "ZipCode", userProfile.ZipCode},
                { "Description", userProfile.Description },
                { "FacebookId", userProfile.FacebookId },
                { "IdentificationNumber", userProfile.IdentificationNumber },
                { "Gender", userProfile.Gender?.ToString() },
                { "Reference", userProfile.Reference },
                { "BirthDate", userProfile.BirthDate?.ToString() },
                { "ProfileImagePath", userProfile.ProfileImagePath },
                { "CreationDate", userProfile.CreationDate?.ToString() },
                { "HasRegistered", userProfile.HasRegistered.ToString() },
                { "LoginProvider", userProfile.LoginProvider },
                { "TimeZoneId", userProfile.TimeZoneId.ToString() },
                { "LanguageId", userProfile.LanguageId.ToString() }
            };
        }

        /// <summary>
        /// When Gender's string form is empty, "1" is sent in its place. Null values, such as a
        /// missing FacebookId, are sent empty by Post.
        /// </summary>
        private NameValueCollection ParseUserParametersToRegister(UserRegisterModel user)
        {
            return new NameValueCollection
            {
                { "FirstName", user.FirstName },
                { "LastName", user.LastName },
                { "Email", user.Email},
                { "Gender", string.IsNullOrEmpty(user.Gender.ToString()) ? "1" : user.Gender.ToString() },
                { "Password", user.Password },
                { "FacebookId", user.FacebookId},
                { "ConfirmPassword", user.ConfirmPassword },
                { "TimeZoneId", user.TimeZoneId.ToString()},
                { "LanguageId", user.LanguageId.ToString()},
            };
        }
    }
}
