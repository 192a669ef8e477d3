using System.Collections.Generic;

namespace Ray.Models.Models.Menu
{
    public class MenuModel
    {
        public List<MenuItemModel> Items { get; set; }
    }

    /// <summary>
    /// An entry with no Url is a news category; NodeId is its node.
    /// </summary>
    public class MenuItemModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public int NodeId { get; set; }
    }
}
