/*
 * Fetches navigation data: a category's menu, with the id formatted into the menu URL, and the
 * header model. Each call builds a new Services client and returns null when the request or the
 * JSON parse fails.
 */
using Ray.Common;
using Ray.Models.Models.Header;
using Ray.Models.Models.Menu;

namespace Ray.Services.Api
{
    public class MenuService
    {
        public MenuModel GetByCategory(int id)
        {
            var parameters = new ParamService
            {
                Url = string.Format(AppSettings.GetMenu, id)
            };
            return new Services().Get<MenuModel>(parameters);
        }

        public HeaderModel GetHeader()
        {
            var parameters = new ParamService
            {
                Url = AppSettings.GetHeaderJson
            };
            return new Services().Get<HeaderModel>(parameters);
        }
    }
}
