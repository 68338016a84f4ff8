/*
 * Builds the shared top toolbar: a save button on the left, a title item in the centre and a
 * profile button on the right, all docked on one ButtonBar whose control and bounds are exposed to
 * callers. Save disables its button, posts a saving entry to StatusPanel and asks the current
 * EditorView to save. The save callback removes that entry, re-enables the button and shows the
 * result message as a notification. The profile button calls ShowLogin on MainMenu's instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Adapters;
using App.Search;
using Lib;
using Localization;

namespace Editor
{
    class MainToolbar
    {
        const string _MESSAGE_SERVER_STARTING = "server_starting";

        /// <summary>
        /// Set by GetInstance on its first call and returned on every later one.
        /// </summary>
        static MainToolbar _instance = null;

        // Main Dock
        ButtonBar _contentDock = null;
        ButtonItem _saveButton = null;
        ToolItem _titleItem = null;
        ButtonItem _profileButton = null;

       
        public ButtonBar Toolbar
        {
            get { return this._contentDock; }
        }

        public ButtonItem SaveButton
        {
            get { return this._saveButton; }
        }

        public ToolItem TitleItem
        {
            get { return this._titleItem; }
        }

        public ButtonItem ProfileButton
        {
            get { return this._profileButton; }
        }

        public MainToolbar()
        {
            Color logoColor = ThemeColors.TertiaryBackColor;
            _contentDock = new ButtonBar(logoColor, 36, 8);

            _saveButton = ControlFactory.CreateListItem(StringTable.SaveText(), ContentEditor.Properties.Resources.save, ItemAlignment.Left, StringTable.CachedText54(), 26);
            // Items are docked in creation order, each with its own alignment: save left, title
            // centre, profile right.
            _contentDock.AddDock(_saveButton);

            _titleItem = ControlFactory.CreateIconListItem(StringTable.CachedText54(), null, ItemAlignment.Center, StringTable.CachedText54(), 26);
            _contentDock.AddDock(_titleItem);

            _profileButton = ControlFactory.CreateListItem(StringTable.CachedText54(), ContentEditor.Properties.Resources.profile_icon, ItemAlignment.Right, StringTable.CachedText54(), 26);
            _contentDock.AddDock(_profileButton);

            _saveButton.OnClick += OnSaveClicked;
            _profileButton.OnClick += (o, e) =>
            {
                MainMenu.GetInstance().ShowLogin();
            };
        }

        public int GetLeft()
        {
            return _contentDock.GetControl().Left;
        }

        public int GetTop()
        {
            return _contentDock.GetControl().Top;
        }

        public int GetWidth()
        {
            return this._contentDock.GetControl().Width;
        }

        public int GetHeight()
        {
            return this._contentDock.GetControl().Height;
        }

        public Control GetControl()
        {
            return this._contentDock.GetControl();
        }

        public static MainToolbar GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MainToolbar();
            }

            return _instance;
        }

        void OnSaveClicked(object o, EventArgs args)
        {
            // Disabled first so another click cannot start a second save while this one is
            // pending; only the save callback turns it back on.
            _saveButton.SetEnabled(false);
            StatusPanel panel = StatusPanel.GetInstance();
            // The same key adds this entry and later removes it. StatusPanel.AddItem returns early
            // for a key already present, so a repeated click cannot add a duplicate entry.
            string panelKey = StringTable.SavingStatusKey();
            panel.AddItem(StringTable.SavingText(), ContentEditor.Properties.Resources.save, ItemAlignment.Center, panelKey);
            EditorView.Current().Save((result) =>
            {
                panel.RemoveItem(panelKey);
                _saveButton.SetEnabled(true);
                NotificationHelper.ShowNotification(StringTable.SaveResultTitle(), result.Message(), null);
            });
        }
    }
}
