/*
 * Static hook that receives a OneSignal notification-opened result; its body does nothing with the
 * result.
 */
using Android.OS;
using Android.Widget;
using Com.OneSignal.Abstractions;
using Ray.Common;
using Ray.Models.Enums;
using Ray.Services.Api;

namespace Ray.Notifications
{
    public class NotificationHandler
    {        
        public static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
        }
    }
}
