using System.Collections.Generic;
using System.Linq;
using Ray.Models.Models.PrintEdition;

namespace Ray.Helpers
{
    public class PrintEditionHelper
    {
        /// <summary>
        /// The edition's pages in order: 1.jpg to PageCount.jpg in its PagesPath.
        /// </summary>
        public List<PrintEditionPage> BuildPrintEdition(PrintEditionModel edition)
        {
            return Enumerable.Range(1, edition.PageCount)
                .Select(number => new PrintEditionPage { Number = number, ImageUrl = $"{edition.PagesPath}/{number}.jpg" })
                .ToList();
        }
    }
}
