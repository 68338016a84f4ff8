/*
 * Holds the logo image and icon that LoadImages reads from embedded resources. Before that call
 * the getters return null and CloneLogoImage throws.
 */
using ContentEditor;
using System.Drawing;

namespace Editor
{
    class AppImages
    {
        private static Image logoImage;
        private static Icon logoIcon;

        public static Image GetLogoImage() => logoImage;

        public static Icon GetLogoIcon() => logoIcon;

        public static void LoadImages()
        {
            logoImage = ContentEditor.Properties.Resources.logo;
            logoIcon = ContentEditor.Properties.Resources.logo_icon;
        }

        public static Image CloneLogoImage() => logoImage.Clone() as Image;
    }
}
