using Newtonsoft.Json;
using Ray.Common;
using Ray.Models.Models.Theme;
using System.Collections.Generic;

namespace Ray.Services.Api
{
    public class ThemeService
    {
        /// <summary>
        /// Structure holds a second JSON document inside the theme response, so it is parsed twice.
        /// A failed request gives null.
        /// </summary>
        public List<SectionsColor> GetAll()
        {
            var response = new Services().Get<ThemeModel>(new ParamService
            {
                Url = AppSettings.GetTheme
            });

            var themeResult = string.IsNullOrEmpty(response?.Data?.Structure) ? null : JsonConvert.DeserializeObject<ThemesConfig>(response.Data.Structure);

            return themeResult?.SectionsColors;
        }
    }
}
