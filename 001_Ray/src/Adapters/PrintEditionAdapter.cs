using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using Ray.Fragments;
using Ray.Models.Models.PrintEdition;

namespace Ray.Adapters
{
    /// <summary>
    /// A page of the pager for each page of a print edition.
    /// </summary>
    public class PrintEditionAdapter : FragmentStatePagerAdapter
    {
        private readonly List<PrintEditionPage> pages;

        public PrintEditionAdapter(FragmentManager fm, List<PrintEditionPage> pages, Context context) : base(fm)
        {
            this.pages = pages;
        }

        public override int Count => pages.Count;

        public override Fragment GetItem(int position)
        {
            return new PrintEditionFragment(pages[position]);
        }
    }
}
