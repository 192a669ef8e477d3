/*
 * Reads the minimum required app version from its settings URL; a failed request or a missing body
 * gives null.
 */
using Ray.Common;
using Ray.Models.Models.App;

namespace Ray.Services.Api
{
    public class AppService
    {
        public string GetAppVersionRequired()
        {
            var parameters = new ParamService
            {
                Url = AppSettings.GetMinimumAppVersion
            };
            return new Services().Get<AppVersionModel>(parameters)?.RequiredAppVersion;
        }
    }
}
