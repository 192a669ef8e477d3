/*
 * Plain data with no behavior: a header holds a list of programs, each described by text fields
 * and two flags.
 */
using System.Collections.Generic;

namespace Ray.Models.Models.Header
{
    public class HeaderModel
    {
        public List<Program> Program { get; set; }
    }

    public class Program
    {
        public string Title { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
        public string su { get; set; }
        public bool WifiRequired { get; set; }
        public bool Live { get; set; }
    }
}
