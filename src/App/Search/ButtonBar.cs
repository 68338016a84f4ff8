using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Adapters;
using Lib;

namespace App.Search
{
    /// <summary>
    /// A strip of bar items: left items stack from the left edge, right items from the right
    /// edge, and centre items sit together in the middle. Every item is centred vertically, with
    /// the spacing between items and at both ends.
    /// </summary>
    internal class ButtonBar
    {
        private readonly Panel container;
        private readonly int spacing;
        private readonly List<BarItem> items = new List<BarItem>();

        public ButtonBar(Color backColor, int height, int spacing)
        {
            this.spacing = spacing;
            container = new Panel
            {
                Height = height,
                BackColor = backColor,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            container.Resize += (o, e) => Update();
        }

        public Control GetControl()
        {
            return container;
        }

        public void AddDock(BarItem item)
        {
            items.Add(item);
            Control c = item.GetControl();
            // Items size themselves when they paint, so a new width moves the items after it.
            c.SizeChanged += (o, e) => Update();
            container.Controls.Add(c);
            Update();
        }

        public void RemoveDock(BarItem item)
        {
            items.Remove(item);
            Control c = item.GetControl();
            container.Controls.Remove(c);
            c.Dispose();
            Update();
        }

        public void SetBackColor(Color color)
        {
            container.BackColor = color;
        }

        /// <summary>
        /// Places the items again and repaints them.
        /// </summary>
        public void Update()
        {
            int leftX = spacing;
            int rightX = container.Width - spacing;
            int centerWidth = 0;
            foreach (BarItem item in items)
            {
                if (item.Alignment == ItemAlignment.Center)
                {
                    centerWidth += item.GetControl().Width + spacing;
                }
            }
            int centerX = (container.Width - centerWidth + spacing) / 2;

            foreach (BarItem item in items)
            {
                Control c = item.GetControl();
                c.Top = (container.Height - c.Height) / 2;
                switch (item.Alignment)
                {
                    case ItemAlignment.Left:
                        c.Left = leftX;
                        leftX += c.Width + spacing;
                        break;
                    case ItemAlignment.Right:
                        rightX -= c.Width;
                        c.Left = rightX;
                        rightX -= spacing;
                        break;
                    default:
                        c.Left = centerX;
                        centerX += c.Width + spacing;
                        break;
                }
            }
            container.Invalidate(true);
        }
    }
}
