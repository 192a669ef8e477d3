/*
 * Shows the pages of a print edition for a category whose id and name come from the intent.
 * GetPrintEditionsAndSetAdapter fetches the edition list once on a pool thread while the UI thread
 * waits, limits the date picker to days that have an edition, picks an edition by id or takes the
 * first, and builds its pages into the pager. A date chosen in the dialog is matched to an edition
 * and reloads the pager, or shows a not-found modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.FloatingActionButton;
using Ray.Adapters;
using Ray.Common;
using Ray.Controls;
using Ray.Fragments;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.PrintEdition;
using Ray.Models.Models.Solr;
using Ray.Services;
using Ray.Services.Api;
using Wdullaer.MaterialDateTimePicker.Date;

namespace Ray
{
    [Activity(Theme = "@style/AppTheme", MainLauncher = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PrintEditionActivity : BaseActivity , DatePickerDialog.IOnDateSetListener
    {
        CustomViewPager printEditionPager;
        CirclePageIndicator pageIndicator;
        /// <summary>
        /// Null until the first load; later calls reuse this list instead of fetching again.
        /// </summary>
        SolrResponse<PrintEditionModel> printedEditions;
        LinearLayout container;
        PrintEditionAdapter adapter;
        FloatingActionButton btnCalendar;
        /// <summary>
        /// When no edition matches, the previous pages stay here and are shown again.
        /// </summary>
        List<PrintEditionPage> printEditionPages = new List<PrintEditionPage>();
        DateTime currentSelectedDate = DateTime.Now;
        int newsCategoryId;
        private DatePickerDialog datePickerDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_printededition);

            printEditionPager = FindViewById<CustomViewPager>(Resource.Id.printEditionPager);
            btnCalendar = FindViewById<FloatingActionButton>(Resource.Id.fabSearch);
            container = FindViewById<LinearLayout>(Resource.Id.container);
            newsCategoryId = Intent.GetIntExtra(Extras.PrintEditionCategoryId.ToString() , 0);
            string nodeName = Intent.GetStringExtra(Extras.PrintEditionCategoryName.ToString());

            SetupActionbar(false , nodeName , true);

            // Java calendar months are zero-based, hence Month - 1; the dialog starts on today.
            datePickerDialog = DatePickerDialog.NewInstance(this , DateTime.Now.Year , DateTime.Now.Month - 1 , DateTime.Now.Day);

            // A missing category extra reads as 0 and closes the screen.
            if(newsCategoryId == 0)
               Finish();

            // -1 selects the first edition in the fetched list.
            GetPrintEditionsAndSetAdapter(-1);

            btnCalendar.Click += (sender , e) => 
            {
                ShowDatePicker();
            };
        }

        /// <summary>
        /// Each edition's MigrationDate becomes one selectable day, with the month shifted to
        /// zero-based; with no editions an empty array is passed.
        /// </summary>
        void SetupDatePicker()
        {
            var selectableDays = new List<Java.Util.Calendar>();

            foreach(var editionItem in printedEditions?.response?.docs ?? new List<PrintEditionModel>())
            {
                var calendar = Java.Util.Calendar.Instance;
                    calendar.Set(Java.Util.CalendarField.DayOfMonth , editionItem.MigrationDate.Day);
                    calendar.Set(Java.Util.CalendarField.Month , editionItem.MigrationDate.Month - 1);
                    calendar.Set(Java.Util.CalendarField.Year , editionItem.MigrationDate.Year);
                    selectableDays.Add(calendar);
            }
            
            datePickerDialog.SetSelectableDays(selectableDays.ToArray());
        }

        void ShowDatePicker()
        {
            datePickerDialog.Show(FragmentManager , "DatePickerDialog");
        }

        void GetPrintEditionsAndSetAdapter(int id)
        {
            var resetEvent = new ManualResetEvent(false);

            System.Threading.ThreadPool.QueueUserWorkItem(arg =>
            {
                // Runs only on the first call, which is also the only time the picker's selectable
                // days are set.
                if(printedEditions == null)
                {
                    var service = new PrintedEditionService();
                    printedEditions = service.GetAllSolr(new ParamService()
                    {
                        Url = String.Format(AppSettings.GetPrintedEditionByNode , newsCategoryId)
                    });

                    SetupDatePicker();
                }

                var printEditionModel = new PrintEditionModel();

                if(id != -1)
                    printEditionModel = printedEditions?.response?.docs?.FirstOrDefault(x => x.Id == id);
                else
                    printEditionModel = printedEditions?.response?.docs?.FirstOrDefault();

                if(printEditionModel != null)
                    printEditionPages = new PrintEditionHelper().BuildPrintEdition(printEditionModel);

                resetEvent.Set();
            });

            resetEvent.WaitOne();

            // A new adapter replaces the old one on each call, so selecting a date rebuilds the
            // pager.
            adapter = new PrintEditionAdapter(SupportFragmentManager , printEditionPages , this);
	        printEditionPager.Adapter = adapter;
            printEditionPager.OffscreenPageLimit = 1;

            HideLoading();
        }

        public override void OnBackPressed()
        {
            CleanSelectedCategory();
            // Back sets the fragment's toolbar status to hide, while the Home item sets it to
            // show.
            PrintEditionFragment.toolbarStatus = PhotoViewTagStatus.TatusBarToHide;
            Finish();
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:

                    CleanSelectedCategory();
                    PrintEditionFragment.toolbarStatus = PhotoViewTagStatus.TatusBarToShow;
                    base.OnBackPressed();
                    Finish();
                    OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);

                    break;

                default:

                    break;
            }

            return true;
        }

        /// <summary>
        /// monthOfYear is zero-based, hence the + 1; the lookup runs after a 1000 ms delay with the
        /// loading view shown, and matches editions by date only, ignoring time.
        /// </summary>
        public void OnDateSet(DatePickerDialog view , int year , int monthOfYear , int dayOfMonth)
        {
            ShowLoading(false);

            new Android.OS.Handler().PostDelayed(() => 
            {
                currentSelectedDate = new DateTime(year , monthOfYear + 1 , dayOfMonth);

                var edition = printedEditions.response.docs.FirstOrDefault(x => x.MigrationDate.Date == currentSelectedDate.Date);

                if(edition != null)
                {
                    GetPrintEditionsAndSetAdapter(edition.Id);
                }
                else
                {
                    HideLoading();

                    new ModalHelper(){
                        Context = this,
                        Message = GetString(Resource.String.print_edition_not_found_content),
                        Title = GetString(Resource.String.print_edition_not_found_title),
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Option2
                    }.ShowModal();
                }

            }, 1000);
        }
    }
}
