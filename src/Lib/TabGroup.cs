using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lib
{
    /// <summary>
    /// Row of fixed-size tabs in a panel. The selected tab takes the active colours, the tab under
    /// the mouse the hover colour; clicking a tab selects it and runs its handler.
    /// </summary>
    internal class TabGroup
    {
        /// <summary>
        /// BACKGROUND marks the selected tab by its back colour.
        /// </summary>
        public enum TabStyle
        {
            BACKGROUND = 0,
        }

        public Panel panel;
        public Color HoverColor;

        private readonly int tabWidth;
        private readonly int tabHeight;
        private readonly Color foreColor;
        private readonly Color backColor;
        private readonly Font font;
        private readonly int spacing;
        private readonly TabStyle style;
        private readonly Color activeForeColor;
        private readonly Color activeBackColor;
        private readonly List<Label> tabs = new List<Label>();
        private readonly List<EventHandler> handlers = new List<EventHandler>();
        private int selected = -1;

        /// <param name="spacing">Gap between two tabs.</param>
        public TabGroup(int tabWidth, int tabHeight, Color foreColor, Color backColor, Font font, int spacing,
            TabStyle style, Color activeForeColor, Color activeBackColor)
        {
            this.tabWidth = tabWidth;
            this.tabHeight = tabHeight;
            this.foreColor = foreColor;
            this.backColor = backColor;
            this.font = font;
            this.spacing = spacing;
            this.style = style;
            this.activeForeColor = activeForeColor;
            this.activeBackColor = activeBackColor;
            HoverColor = backColor;
            panel = new Panel { Height = tabHeight };
        }

        /// <summary>
        /// Adds a tab after the last one. The icon sits centred in a box iconWidth wide at the
        /// tab's left; the text fills the rest.
        /// </summary>
        public void AddTab(string text, EventHandler onClick, int iconWidth, Image icon)
        {
            int index = tabs.Count;
            Label tab = new Label
            {
                Text = text,
                Font = font,
                Width = tabWidth,
                Height = tabHeight,
                Left = index * (tabWidth + spacing),
                Top = 0,
                Tag = icon,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(iconWidth, 0, 0, 0),
                Cursor = Cursors.Hand
            };
            tab.Paint += (o, e) => PaintIcon(tab, e.Graphics, iconWidth);
            tab.Click += (o, e) => ClickTab(index);
            tab.MouseEnter += (o, e) => { if (index != selected) tab.BackColor = HoverColor; };
            tab.MouseLeave += (o, e) => ApplyColors(index);
            tabs.Add(tab);
            handlers.Add(onClick);
            ApplyColors(index);
            panel.Controls.Add(tab);
        }

        /// <summary>
        /// Selects the tab at index and runs its handler.
        /// </summary>
        public void ClickTab(int index)
        {
            // An index that names no tab selects nothing.
            if (index < 0 || index >= tabs.Count)
            {
                return;
            }
            int previous = selected;
            selected = index;
            if (previous >= 0)
            {
                ApplyColors(previous);
            }
            ApplyColors(index);
            handlers[index]?.Invoke(tabs[index], EventArgs.Empty);
        }

        private void ApplyColors(int index)
        {
            bool active = index == selected && style == TabStyle.BACKGROUND;
            tabs[index].ForeColor = active ? activeForeColor : foreColor;
            tabs[index].BackColor = active ? activeBackColor : backColor;
        }

        private static void PaintIcon(Label tab, Graphics g, int iconWidth)
        {
            Image icon = tab.Tag as Image;
            if (icon == null)
            {
                return;
            }
            g.DrawImage(icon, (iconWidth - icon.Width) / 2, (tab.Height - icon.Height) / 2, icon.Width, icon.Height);
        }
    }
}
