using System.Drawing;

namespace App.Search
{
    /// <summary>
    /// What one notification shows and for how long (milliseconds); NotificationCenter.Show
    /// displays it.
    /// </summary>
    class NotificationBuilder
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public Image Image { get; private set; }
        public int Duration { get; private set; }

        public NotificationBuilder SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public NotificationBuilder SetMessage(string message)
        {
            Message = message;
            return this;
        }

        public NotificationBuilder SetImage(Image image)
        {
            Image = image;
            return this;
        }

        public NotificationBuilder SetDuration(int duration)
        {
            Duration = duration;
            return this;
        }
    }
}
