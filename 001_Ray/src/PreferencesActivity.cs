/*
 * Lets the user switch push notifications on or off and choose topic categories. On creation it
 * reads the saved SegmentModel JSON from shared preferences and builds one checkbox per app menu
 * item with no URL. Categories whose titles are among the saved topics start checked, and
 * selectedCategories follows every checkbox change. A "receive all" checkbox checks or clears all
 * categories. Each category change re-syncs that box with the master handler detached, so the two
 * handlers do not trigger each other. Saving sends the user id, app id and topics through
 * SendService and, on success, stores the model back as JSON; the master toggle sets the OneSignal
 * subscription and stores the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.OneSignal;
using Newtonsoft.Json;
using Ray.Common;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.Notifications;
using Ray.Services.Api;

namespace Ray
{
    [Activity(Label = "PreferencesActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class PreferencesActivity : BaseActivity
    {
        CheckBox chk_activarNotificaciones,
                chk_receive_all;

        Button btn_save;

        /// <summary>
        /// Category checkboxes in the order they were built; the count is compared with
        /// selectedCategories.Count to decide whether "receive all" is checked.
        /// </summary>
        List<CheckBox> checkboxes = new List<CheckBox>();
        SegmentModel segments = new SegmentModel();
        /// <summary>
        /// Titles of the checked categories. After loading it is the same list object as
        /// segments.Topics, so check and uncheck changes edit that list directly.
        /// </summary>
        List<string> selectedCategories = new List<string>();
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_preferences);

            chk_activarNotificaciones = FindViewById<CheckBox>(Resource.Id.chk_activarNotificaciones);
            chk_receive_all = FindViewById<CheckBox>(Resource.Id.chk_receive_all);

            LinearLayout notificationsLayout = FindViewById<LinearLayout>(Resource.Id.ll_notifications);
            TextView txtSubtitle = FindViewById<TextView>(Resource.Id.txtSubtitle);

            chk_receive_all.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            chk_activarNotificaciones.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtSubtitle.SetTypeface(RobotoRegular, TypefaceStyle.Normal);

            SetupActionbar(true, GetString(Resource.String.ConfigNotifications), true);
            AnalyticsHelper.TrackScreen(this, "Preferencias");
            string segmentsJson = sharedPreferences.GetKey<string>(SharedPreferencesKey.Topics.ToString());
            // The result can be null, which is why every later use of segments is guarded.
            segments = JsonConvert.DeserializeObject<SegmentModel>(segmentsJson);

            // When the stored flag is false, the master box starts unchecked and gets the "Recibir
            // notificaciones" label.
            if (!sharedPreferences.GetKey<bool>(SharedPreferencesKey.NotificationsActivated.ToString()))
            {
                chk_activarNotificaciones.Text = "Recibir notificaciones";
                chk_activarNotificaciones.Checked = false;
            }
            else
            {
                chk_activarNotificaciones.Checked = true;
            }
            if (segments != null)
            {
                selectedCategories = segments.Topics;
            }



            // Only menu items with an empty Url become categories; for example, a menu of 5 items
            // where 2 have URLs yields 3 checkboxes.
            foreach (var menuItem in RayApplication.appMenu)
            {
                if (string.IsNullOrEmpty(menuItem.Url))
                {

                    var view = LayoutInflater.Inflate(Resource.Layout.item_notification_floats, null);
                    var chk = view.FindViewById<CheckBox>(Resource.Id.check_rojo);
                    TextView txtTitle = view.FindViewById<TextView>(Resource.Id.txt_notificacion);
                    // The tag holds the Title of the first menu item with this NodeId. That title,
                    // not the id, is the value added to or removed from the topics.
                    chk.SetTag(Resource.Id.titleProg, RayApplication.appMenu.FirstOrDefault(x => x.NodeId == menuItem.NodeId).Title);
                    txtTitle.Text = menuItem.Title;
                    txtTitle.SetTypeface(RobotoRegular, TypefaceStyle.Normal);

                    // Matching is exact on Title here and in the change handler below.
                    if (segments != null && segments.Topics.Contains(menuItem.Title))
                    {
                        // Set before the CheckedChange handler is attached, so pre-checking saved
                        // topics does not fire it.
                        chk.Checked = true;
                    }
                    // Keeps selectedCategories free of duplicates: the tag is added on check only
                    // if absent and removed on uncheck only if present.
                    chk.CheckedChange += (sender, e) =>
                    {
                        if (chk.Checked)
                        {
                            if (!selectedCategories.Contains(chk.GetTag(Resource.Id.titleProg)?.ToString()))
                            {
                                selectedCategories.Add(chk.GetTag(Resource.Id.titleProg)?.ToString());
                            }
                        }
                        else
                        {
                            if (selectedCategories.Contains(chk.GetTag(Resource.Id.titleProg)?.ToString()))
                            {
                                selectedCategories.Remove(chk.GetTag(Resource.Id.titleProg)?.ToString());
                            }
                        }
                        // The master handler is detached while "receive all" is set, so syncing it
                        // does not check or clear every box. For example, with 4 categories and 4
                        // selected it becomes checked; unchecking one leaves 3 of 4, so it is
                        // cleared and the others keep their state.
                        if (selectedCategories.Count == checkboxes.Count)
                        {
                            chk_receive_all.CheckedChange -= chk_receive_all_checked;
                            chk_receive_all.Checked = true;
                            chk_receive_all.CheckedChange += chk_receive_all_checked;
                        }
                        else
                        {
                            chk_receive_all.CheckedChange -= chk_receive_all_checked;
                            chk_receive_all.Checked = false;
                            chk_receive_all.CheckedChange += chk_receive_all_checked;
                        }
                    };
                    checkboxes.Add(chk);
                    notificationsLayout.AddView(view);
                }
            }

            // Built in code and appended under the category rows, 700 px wide with a 100 px top
            // margin.
            btn_save = new Button(this);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(700, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(0, 100, 0, 0);
            layoutParams.Gravity = GravityFlags.CenterHorizontal;
            btn_save.LayoutParameters = layoutParams;
            btn_save.Background = GetDrawable(Resource.Drawable.selector_button_actions);
            btn_save.Gravity = GravityFlags.Center;
            btn_save.SetLines(1);
            btn_save.SetTextColor(Color.White);
            btn_save.SetText("GUARDAR", TextView.BufferType.Normal);
            btn_save.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);

            btn_save.Click += (sender, e) =>
            {
                bool saveResult = false;
                // A fresh model on each save: the user id comes from the application object, and
                // Topics is the live selectedCategories list itself.
                segments = new SegmentModel()
                {
                    UserId = ((RayApplication)Application).OneSignalUserId,
                    AppId = AppSettings.OneSignalAppId,
                    Topics = selectedCategories
                };
                System.Threading.ManualResetEvent resetEvent = new System.Threading.ManualResetEvent(false);
                System.Threading.ThreadPool.QueueUserWorkItem(arg =>
                {
                    // The UI thread blocks until SetSegments returns.
                    saveResult = new SendService().SetSegments(segments);
                    resetEvent.Set();
                });
                resetEvent.WaitOne();

                // Topics are stored locally only when the send succeeds, so the next visit
                // pre-checks what was accepted; a failure shows the server-error modal and keeps
                // the old stored value.
                if (saveResult)
                {
                    sharedPreferences.SaveKey(SharedPreferencesKey.Topics.ToString(), JsonConvert.SerializeObject(segments));
                    ModalHelper modalHelper = new ModalHelper()
                    {
                        Context = this,
                        Message = GetString(Resource.String.ConfigSaveSuccessMessage),
                        Title = GetString(Resource.String.GeneralSuccess),
                        NegativeAction = null,
                        PositiveAction = null,
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Success
                    };
                    modalHelper.ShowModal();
                }
                else
                {
                    ModalHelper modalHelper = new ModalHelper()
                    {
                        Context = this,
                        Message = GetString(Resource.String.GeneralServerError),
                        Title = GetString(Resource.String.AttentionString),
                        NegativeAction = null,
                        PositiveAction = null,
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Error
                    };
                    modalHelper.ShowModal();
                }
            };

            notificationsLayout.AddView(btn_save);


            // Attached only after all rows exist. The initial sync below still detaches it, so
            // setting the starting state does not change any category.
            chk_receive_all.CheckedChange += chk_receive_all_checked;
            chk_activarNotificaciones.CheckedChange += (sender, e) =>
            {
                if (chk_activarNotificaciones.Checked)
                {
                    // Checking subscribes through OneSignal and stores true; unchecking
                    // unsubscribes, restores the label and stores false.
                    OneSignal.Current.SetSubscription(true);
                    sharedPreferences.SaveKey(SharedPreferencesKey.NotificationsActivated.ToString(), true);
                }
                else
                {
                    OneSignal.Current.SetSubscription(false);
                    chk_activarNotificaciones.Text = "Recibir notificaciones";
                    sharedPreferences.SaveKey(SharedPreferencesKey.NotificationsActivated.ToString(), false);
                }
            };
            // Starting state of "receive all". With no categories and nothing selected, 0 equals 0
            // and it starts checked.
            if (selectedCategories.Count == checkboxes.Count)
            {
                chk_receive_all.CheckedChange -= chk_receive_all_checked;
                chk_receive_all.Checked = true;
                chk_receive_all.CheckedChange += chk_receive_all_checked;
            }
            else
            {
                chk_receive_all.CheckedChange -= chk_receive_all_checked;
                chk_receive_all.Checked = false;
                chk_receive_all.CheckedChange += chk_receive_all_checked;
            }

        }
        /// <summary>
        /// Checking or clearing a box fires that box's own CheckedChange whenever its state
        /// actually changes. That handler then updates selectedCategories and re-syncs this box
        /// with this handler detached.
        /// </summary>
        private void chk_receive_all_checked(object sender, EventArgs e)
        {
            if (chk_receive_all.Checked)
            {
                checkboxes.ForEach(chk => chk.Checked = true);
            }
            else
            {
                checkboxes.ForEach(chk => chk.Checked = false);
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar Home arrow closes the screen like back. Every other item is also
            // reported as handled by returning true.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:                    
                    base.OnBackPressed();
                    Finish();
                    OverridePendingTransition(Resource.Transition.nothing, Resource.Transition.slide_in_left_animation);
                    return true;
            }
            return true;
        }
        public override void OnBackPressed()
        {
            // Closes the screen, then swaps in the slide-in transition for the exit.
            base.OnBackPressed();
            Finish();
            OverridePendingTransition(Resource.Transition.nothing, Resource.Transition.slide_in_left_animation);
        }

    }
}
