using System.Collections.Generic;

namespace Ray.Models.Models.Gallery
{
    public class GalleryModel
    {
        /// <summary>
        /// One JSON object of size name to image address per media entry.
        /// </summary>
        public List<string> MediaSizesPaths { get; set; } = new List<string>();
        public List<string> Discriminator { get; set; } = new List<string>();
    }
}
