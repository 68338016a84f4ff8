/*
 * Builds themed pop-up menus and a header strip that opens one. ActionMenu wraps a single
 * ContextMenuStrip: callers add items, submenus and separators in display order, then show the
 * menu at a point or under a control, with each icon tinted in the accent color and pre-sized to
 * 20x20. DropdownHeader owns a panel holding an arrow button, a title label and an ActionMenu that
 * the arrow button opens just below itself. Extra buttons are added with AddButton and lined up
 * from the right by SetWidth, which should run after every AddButton because AddButton sets only
 * Top.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms ;
using System.Drawing ;
using Localization;

namespace Editor
{
    /// <summary>
    /// 公用：弹出菜单
    /// </summary>
    class ActionMenu
    {
        /// <summary>
        /// Caller-owned value exposed through Tag; nothing in this class reads it.
        /// </summary>
        private Object userdata ;

        /// <summary>
        /// The one strip that every Add method appends to and every Show method displays; the
        /// constructor creates it with a hand cursor and the body font.
        /// </summary>
        private ContextMenuStrip contextMenu;

        public Object Tag
        {
            get { return this.userdata; }
            set { this.userdata = value; }
        }

        public ContextMenuStrip Menu()
        {
            return this.contextMenu;
        }

        public ActionMenu()
        {
            this.contextMenu = new ContextMenuStrip
            {
                Cursor = Cursors.Hand,
                Font = AppFonts.BodyFont
            };
        }


        public ToolStripMenuItem AddItem( string text , Image image  ,Action onClick, Keys shortcut = Keys.None)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            menuItem.Font = AppFonts.BodyFont;
            if (image != null)
            {
                // The image is tinted first and then resized to a fixed 20x20; ImageScaling is set
                // to None below so the strip does not scale the prepared image a second time.
                menuItem.Image = CustomGraphics.ResizeImage(CustomGraphics.Tint(image, ThemeColors.AccentBackColor), new Size(20, 20), true);
            }
            this.contextMenu.Items.Add(menuItem);

            menuItem.ImageScaling = ToolStripItemImageScaling.None;

            // The null-conditional call lets a caller pass null for an item that shows only text
            // and does nothing when clicked.
            menuItem.Click += (sender, e) => {
                onClick?.Invoke();
            };
            return menuItem;
        }

        /// <summary>
        /// Adds one parent item whose drop-down holds one entry per dictionary key, in the
        /// dictionary's enumeration order; a null image value gives that entry no icon. Clicking an
        /// entry calls onClick with that entry's key text, so one handler serves the whole submenu.
        /// </summary>
        public ToolStripMenuItem AddItemWithSubmenu(string text, Image image ,Dictionary<string, Image> actionList, Action<string> onClick )
        {
            int image_default_size = 20;
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            menuItem.Font = AppFonts.BodyFont;
            if (image != null)
            {
                menuItem.Image = CustomGraphics.ResizeImage(CustomGraphics.Tint(image, ThemeColors.AccentBackColor), new Size(image_default_size, image_default_size), true);
            }

            foreach (string actionItem_text in actionList.Keys)
            {
                Image actionItem_image = actionList[actionItem_text];
                ToolStripMenuItem actionItem = new ToolStripMenuItem(actionItem_text);
                if (actionItem_image != null)
                {
                    actionItem.Image = CustomGraphics.ResizeImage(CustomGraphics.Tint(actionItem_image, ThemeColors.AccentBackColor), new Size(image_default_size, image_default_size), true);
                }
                menuItem.DropDownItems.Add(actionItem);

                actionItem.ImageScaling = ToolStripItemImageScaling.None;

                // The foreach variable is fresh on each pass, so every lambda keeps its own key
                // text rather than the last key.
                actionItem.Click += (sender, e) => {onClick.Invoke(actionItem_text);};
            }


           
            this.contextMenu.Items.Add(menuItem);

            menuItem.ImageScaling = ToolStripItemImageScaling.None;
            return menuItem;
        }
       
        public void AddSeparator()
        {
            this.contextMenu.Items.Add(new ToolStripSeparator());
        }


        public void ShowAt(Control deployControl, Point point)
        {
            this.contextMenu.Show(deployControl, point);
        }

        /// <summary>
        /// With onTop true the menu opens at (0, Height) in the control's coordinates, left-aligned
        /// and just under the control. With false it is shifted left by its own width, so its right
        /// edge meets the control's left edge: a control 32 high and a menu 150 wide give (-150,
        /// 32).
        /// </summary>
        public void ShowBelow(Control deployControl, bool onTop)
        {
            Point showPoint = new Point();
            if (onTop)
            {
                showPoint = new Point(0, deployControl.Height);
            }
            else
            {

                showPoint = new Point(-this.contextMenu.Width, deployControl.Height);
            }

            this.contextMenu.Show(deployControl, showPoint);
        }
    }

    /// <summary>
    /// 公用题目栏panel
    /// </summary>
    class DropdownHeader
    {
        private Panel container;
        private NiceViews.RoundButton dropdownButton;
        private Label titleLabel;
        private ActionMenu menu;

        public Panel Container
        {
            get { return this.container; }
        }

        public Label TitleLabel
        {
            get { return this.titleLabel; }
        }

        public ActionMenu Menu
        {
            get { return this.menu; }
        }

        /// <summary>
        /// Extra buttons in the order they were added; SetWidth places the first one rightmost.
        /// </summary>
        private List<NiceViews.RoundButton> buttons = new List<NiceViews.RoundButton>();
        public DropdownHeader()
        {
            this.init();
        }
        private void init()
        {

            // Starting size only: SetWidth sets the real width, and the height is recomputed from
            // the arrow button further down.
            this.container = new Panel
            {

                Width = 100,
                Height = 40
            };

            int pad = 8;
            int readyTop = 0 ;

            
            this.dropdownButton = ControlFactory.CreateRoundButton(StringTable.CachedText54(), 40 , 32, 0, 0, new Color?( ThemeColors.GridLineColor ), ContentEditor.Properties.Resources.arrow_down1  );
            this.dropdownButton.ImagePad = 4;
            this.dropdownButton.ImageAlign = ContentAlignment.MiddleCenter;
            this.dropdownButton.Text = StringTable.CachedText54();
            this.dropdownButton.AnchorTextToImage = true;
            this.dropdownButton.Top = readyTop;
            this.dropdownButton.Left = pad;
            this.container.Controls.Add(this.dropdownButton);

            this.titleLabel = new Label
            {


                Font = AppFonts.BodyFont,
                TextAlign = ContentAlignment.MiddleLeft,
                Height = dropdownButton.Height,
                Left = this.dropdownButton.Right + pad,
                Top = this.dropdownButton.Top,
                Width = 100,

                ForeColor = ThemeColors.DefaultTextColor,
                Text = StringTable.CachedText54()
            };
            this.container.Controls.Add(this.titleLabel);

            this.menu = new ActionMenu();


            // The height follows the arrow button plus one pad beneath it, so a button ending at
            // 32 gives a 40-pixel panel.
            this.container.Height = this.dropdownButton.Bottom + pad;


            this.dropdownButton.Click += this.dropdownButton_Click;
        }



        public void AddButton( NiceViews.RoundButton roundButton)
        {
            this.buttons.Add(roundButton);
            roundButton.Top = 0 ;
            this.container.Controls.Add(roundButton);
            // Brought to the front because SetWidth widens the title label toward the right edge,
            // and the label may then lie under these buttons.
            roundButton.BringToFront();

        }

        /// <summary>
        /// transferX is a right edge in the parent's coordinates, so the container's Left is
        /// subtracted to get its width. The title label stretches to 8 pixels short of that edge,
        /// and the buttons are packed right to left with an 8-pixel gap before each one. Example: a
        /// container at Left 10 with transferX 310 gets width 300, and two 32-wide buttons land at
        /// Left 260 and 220.
        /// </summary>
        public void SetWidth( int transferX)
        {
            transferX -= this.container.Left;
            this.container.Width = transferX;
            this.titleLabel.Width = transferX - this.titleLabel.Left - 8;
            int layoutX = transferX ;

            
            foreach ( NiceViews.RoundButton roundButton_item in this.buttons )
            {
                roundButton_item.Left = layoutX - roundButton_item.Width - 8 ;
                layoutX = roundButton_item.Left;
            }


        }

        private void dropdownButton_Click(object sender, EventArgs e)
        {
            // Opens the menu at the button's bottom-left corner.
            this.menu.ShowAt(this.dropdownButton, new Point(0, this.dropdownButton.Height) );
        }

    }

}
