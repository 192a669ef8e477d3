using System.Collections.Generic;

namespace Ray.Models.Models.Notifications
{
    /// <summary>
    /// The notification topics chosen on one install.
    /// </summary>
    public class SegmentModel
    {
        public string UserId { get; set; }
        public string AppId { get; set; }
        public List<string> Topics { get; set; }
    }
}
