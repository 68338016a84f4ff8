/*
 * Supplies a paged list with one fixed-size panel per Transaction. Each panel has a colored icon
 * at the top left, a bold description at the top right, a date line at the bottom right, and a
 * channel text that wraps between the icon and the right-hand labels. SetItems replaces the items
 * with a copy of the given list and notifies the pager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Lib;

using Dialogs;
using App.Search;
using Editor;
using Localization;

namespace Expressions {
    internal class ItemListPanel : IPageSource {
        private List<Transaction> items = new List<Transaction> ();

        private const int ItemWidth = 480;
        private const int ItemHeight = 80;
        private const int MaxTextWidth = 250;

        public override int GetItemCount () {
            return items.Count;
        }

        public override Control CreateItemControl (int index) {
            var panel = new Panel ();
            panel.Width = ItemWidth;
            panel.Height = ItemHeight;
            panel.BackColor = ThemeColors.FocusColor;

            // With ItemWidth 480, the icon is 20 pixels square and the margin is 8.
            int iconSize = ItemWidth / 24;
            int margin = ItemWidth / 60;
            var transaction = items[index];

            var icon = new StatusIcon ();
            // Credit transactions get the selection color; all others get the hover color.
            icon.FillColor = transaction.IsCredit () ? ThemeColors.SelectionColor : ThemeColors.HoverColor;
            icon.Radius = 0f;
            icon.Width = iconSize;
            icon.Height = iconSize;
            icon.Left = margin;
            icon.Top = margin;
            
            panel.Controls.Add ( icon );

            var descriptionLabel = ControlFactory.CreateLabel ( transaction.Describe (), 0 , 0, 0, 0, AppFonts.BodyBoldFont );
            descriptionLabel.Left = ItemWidth - descriptionLabel.Width - margin;
            descriptionLabel.Top = margin;
            panel.Controls.Add ( descriptionLabel );

            var dateLabel = ControlFactory.CreateLabel ( StringTable.ohf () + transaction.CreatedLocalText (), 0, 0, 0, 0, null );
            dateLabel.Left = ItemWidth - dateLabel.Width - margin;
            dateLabel.Top = ItemHeight - dateLabel.Height - margin;
            panel.Controls.Add ( dateLabel );

            var channelLabel = ControlFactory.CreateLabel ( transaction.Channel2 (), 0, 0, 0, 0, null );
            channelLabel.AutoSize = true;
            // The channel text starts at icon.Right + margin = 36 and ends at x = 250 or at the
            // left edge of the nearer right-hand label, whichever is smaller. With a right label
            // at 300, its width limit is 250 − 36 = 214.
            int textWidth = Math.Min ( MaxTextWidth, Math.Min ( dateLabel.Left, descriptionLabel.Left ) ) - margin - icon.Right;
            // A height of zero in MaximumSize leaves the height free, so AutoSize wraps long text
            // onto more lines.
            channelLabel.MaximumSize = new System.Drawing.Size ( textWidth, 0 );
            channelLabel.Left = icon.Right + margin;
            channelLabel.Top = margin;
            panel.Controls.Add ( channelLabel );
            return panel;
        }

        /// <summary>
        /// newItems is copied rather than kept, so later changes to the caller's list do not show
        /// until SetItems is called again.
        /// </summary>
        public void SetItems ( List<Transaction> newItems) {
            items.Clear ();
            items.AddRange ( newItems );
            NotifyChanged ();
        }
    }
}
