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
        /// A failed request leaves response null and then throws.
        /// </summary>
        public List<SectionsColor> GetAll()
        {
            var headerParameters = new ParamService();
            var service = new Services();
            var response = service.Get<ThemeModel>(new ParamService
            {
                Url = AppSettings.GetTheme
            });

            var themeResult = JsonConvert.DeserializeObject<ThemesConfig>(response.Data.Structure);

            return themeResult?.SectionsColors;
        }
    }
}
