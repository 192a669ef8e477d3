using System.Collections.Generic;

namespace Ray.Models.Models.Theme
{
    public class ThemeModel
    {
        public ThemeData Data { get; set; }
    }

    public class ThemeData
    {
        /// <summary>
        /// A JSON document of its own, read as ThemesConfig.
        /// </summary>
        public string Structure { get; set; }
    }

    public class ThemesConfig
    {
        public List<SectionsColor> SectionsColors { get; set; }
    }

    public class SectionsColor
    {
        public string Name { get; set; }
        public string Color { get; set; }
    }
}
