using System;

namespace Ray.Models.Models.PrintEdition
{
    public class PrintEditionModel
    {
        public int Id { get; set; }
        public DateTime MigrationDate { get; set; }
        /// <summary>
        /// Folder of the scanned pages, named 1.jpg to PageCount.jpg.
        /// </summary>
        public string PagesPath { get; set; }
        public int PageCount { get; set; }
    }

    public class PrintEditionPage
    {
        public int Number { get; set; }
        public string ImageUrl { get; set; }
    }
}
