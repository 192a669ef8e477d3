/*
 * Carries one news item as plain data. Authors, Galleries and GalleryMediaUrls start as empty
 * lists, while Nodes_slug and MediaSizesPaths start null. GetAuthors joins the author names into
 * one comma-separated string.
 */
using System;
using System.Collections.Generic;

namespace Ray.Models.Models.News
{
    public class NewsModel
    {
        public int Id { get; set; }
        public string Title_en { get; set; }
        public string Description_en { get; set; }
        public string Content_en { get; set; }
        public List<string> Nodes_slug { get; set; }
        public List<string> Authors { get; set; } = new List<string>();
        public DateTime PublicationDate { get; set; }
        public List<int> Galleries { get; set; } = new List<int>();
        public Dictionary<string, string> MediaSizesPaths { get; set; }
        public List<string> GalleryMediaUrls { get; set; } = new List<string>();
        public string MediaUrl { get; set; }

        /// <summary>
        /// Joins Authors with a comma and a space. For example, ["A", "B"] gives "A, B", and the
        /// default empty list gives an empty string.
        /// </summary>
        public string GetAuthors()
        {
            return string.Join(", ", Authors);
        }
    }
}
