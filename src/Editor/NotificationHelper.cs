/*
 * Shows a pop-up notification with a title, message and image, falling back to the logo image when
 * none is given.
 */
using Lib;

namespace Editor
{
    ///通知提示辅助类
    class NotificationHelper
    {
        ///@text 弹出通知提示
        public static void ShowNotification(string title, string message, System.Drawing.Image image = null)
        {
            // Display time grows with message length, then is clamped to 6–20 and scaled by 1000:
            // 150 characters gives 10000, 30 characters gives 6000.
            int duration = message.Length / 15;
            duration = System.Math.Max(6, System.Math.Min(20, duration)) * 1000;
            App.Search.NotificationBuilder builder = new App.Search.NotificationBuilder();
            builder.SetTitle(title).SetMessage(message);
            builder.SetImage(image == null ? AppImages.GetLogoImage() : image).SetDuration(duration);
            App.Search.NotificationCenter.Create(400, ItemAlignment.Right).Show(builder);
        }
    }
}
