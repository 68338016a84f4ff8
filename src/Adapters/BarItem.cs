using System;
using System.Drawing;
using System.Windows.Forms;
using Editor;
using Lib;

namespace Adapters
{
    /// <summary>
    /// Base of the owner-drawn items a ButtonBar docks. It wraps one control, holds the text,
    /// image, size and colours, and works out the colours to paint with from the hover, toggle
    /// and enabled state. Subclasses create the control and paint it.
    /// </summary>
    internal abstract class BarItem
    {
        protected Control control;
        protected Image img;
        protected bool imgHasAlpha;
        protected Font font = AppFonts.BodyFont;
        /// <summary>
        /// Gap before and after the content, in pixels.
        /// </summary>
        protected int left = 8;
        protected int radius = 6;

        protected Color _textColor = Color.Black;
        protected Color _innerColor = Color.Transparent;
        protected bool _isHover;

        /// <summary>
        /// The colours the next paint uses; UpdateGraphicsColor sets them.
        /// </summary>
        protected Color btnForeColor;
        protected Color btnInnerColor;

        private string text;
        private int height = 26;
        private bool isChecked;
        private bool showFocusFrame;
        private Font switchFont = AppFonts.TinyBoldFont;
        private Color activeBackColor = Color.White;
        private Color shadowColor = Color.WhiteSmoke;
        private Color? highlightColor;

        private bool isToggleButton;
        private string toggleOnText;
        private string toggleOffText;
        private Color toggleOnColor;
        private Color toggleOffColor;

        public event EventHandler OnClick;

        public ItemAlignment Alignment { get; set; } = ItemAlignment.Left;
        public object Tag { get; set; }

        public string Text
        {
            get { return text; }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        /// <summary>
        /// Fill of the item's shape.
        /// </summary>
        public Color LineColor
        {
            get { return _innerColor; }
            set { _innerColor = value; }
        }

        /// <summary>
        /// Text and image colour while the item is disabled.
        /// </summary>
        public Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }

        /// <summary>
        /// Fill while the mouse is over the item.
        /// </summary>
        public Color ActiveBackgroundColor
        {
            get { return activeBackColor; }
            set { activeBackColor = value; }
        }

        public Control GetControl()
        {
            return control;
        }

        /// <summary>
        /// Takes the colours set after construction into use and repaints.
        /// </summary>
        public void Init()
        {
            btnForeColor = _textColor;
            btnInnerColor = _innerColor;
            control.Font = font;
            Redraw();
        }

        public void SetText(string value)
        {
            Set_Text(value);
            Redraw();
        }

        public void SetImage(Image image)
        {
            Set_Img(image);
            Redraw();
        }

        public void SetFont(Font value)
        {
            font = value;
            control.Font = value;
            Redraw();
        }

        public void SetHeight(int value)
        {
            Set_Height(value);
            control.Height = value;
            Redraw();
        }

        public void SetPadding(int value)
        {
            left = value;
            Redraw();
        }

        public void SetEnabled(bool enabled)
        {
            control.Enabled = enabled;
            Redraw();
        }

        public void IsToggleButton(bool value)
        {
            isToggleButton = value;
            Redraw();
        }

        public bool IsToggled()
        {
            return isChecked;
        }

        public void ToggleOnText(string value)
        {
            toggleOnText = value;
        }

        public void ToggleOffText(string value)
        {
            toggleOffText = value;
        }

        public void ToggleOnColor(Color value)
        {
            toggleOnColor = value;
        }

        public void ToggleOffColor(Color value)
        {
            toggleOffColor = value;
        }

        /// <summary>
        /// Text and image colour while the mouse is over the item; the fill colour when unset.
        /// </summary>
        public void HighlightColor(Color value)
        {
            highlightColor = value;
        }

        /// <summary>
        /// Click action: a toggle button flips its state and takes the matching text, then the
        /// item repaints and the click handlers run.
        /// </summary>
        public virtual void Toggle()
        {
            if (isToggleButton)
            {
                isChecked = !isChecked;
                string caption = isChecked ? toggleOnText : toggleOffText;
                if (caption != null)
                {
                    Set_Text(caption);
                }
            }
            Redraw();
            OnClick?.Invoke(this, EventArgs.Empty);
        }

        public abstract void Redraw();

        protected void Set_Text(string value)
        {
            text = value;
        }

        protected void Set_Height(int value)
        {
            height = value;
        }

        protected int Get_Height()
        {
            return height;
        }

        protected void Set_Img(Image image)
        {
            img = image;
            imgHasAlpha = image != null && Image.IsAlphaPixelFormat(image.PixelFormat);
        }

        protected void Set_Checked(bool value)
        {
            isChecked = value;
        }

        protected bool get_ShowFocusFrame()
        {
            return showFocusFrame;
        }

        /// <summary>
        /// Height of a switch track: the item height less the gap above and below.
        /// </summary>
        protected int Get_switchDiameter()
        {
            return height - 2 * left;
        }

        protected Font get_switchFont()
        {
            return switchFont;
        }

        protected Brush GetBrush()
        {
            return new SolidBrush(btnInnerColor);
        }

        protected void UpdateGraphicsColor()
        {
            btnForeColor = _textColor;
            btnInnerColor = _innerColor;
            if (isToggleButton)
            {
                btnInnerColor = isChecked ? toggleOnColor : toggleOffColor;
            }
            if (_isHover)
            {
                btnInnerColor = activeBackColor;
                btnForeColor = highlightColor ?? _innerColor;
            }
            if (control != null && !control.Enabled)
            {
                btnForeColor = shadowColor;
            }
        }
    }
}
