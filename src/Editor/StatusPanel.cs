/*
 * Shared status bar: a leading item shows a ready or busy state, followed by entries keyed by id.
 * AddItem docks a new entry, generating an id when none is given, and RemoveItem undocks one. Both
 * then call updateState, which shows the ready look when no entries remain and the busy look
 * otherwise. GetInstance creates the instance on first use and returns it afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Adapters;
using App.Search;
using Lib;
using Localization;

namespace Editor
{
    class StatusPanel
    {
        /// <summary>
        /// This is the height of every item. _BOTTOM_DOCK_SIZE is the 16x16 state icon size, the
        /// item padding and the entry size argument. _HEADER_HEIGHT reaches the ButtonBar through
        /// PanelWidth2.
        /// </summary>
        const int _TOP_DOCK_SIZE = 20;
        const int _BOTTOM_DOCK_SIZE = 16;
        const int _HEADER_HEIGHT = 30;
        const string _STATE_READY = "Ready";
        const string _STATE_BUSY = "Busy";

        static StatusPanel _instance = null;

        // classes
        ButtonBar _contentDock = null;
        Image _imgStateReady = null;
        Image _imgStateBusy = null;
        /// <summary>
        /// The connected color is shown while entries exist, and the disconnected one when none do.
        /// </summary>
        Color _dockConnectedBackColor;
        Color _dockDisconnectedBackColor;
        ToolItem _dockHorizontalPanel = null;

        // objects
        Dictionary<string, BarItem> _objectList = null;

        // properties
        public int PanelWidth2 { get { return _HEADER_HEIGHT; } }
        public ButtonBar ItemGroup { get { return _contentDock; } }
        
        public StatusPanel()
        {
            _dockConnectedBackColor = ThemeColors.LinkColor;
            _dockDisconnectedBackColor = ThemeColors.TertiaryBackColor;
            // Both state icons are tinted white and scaled to 16x16 once, then swapped by
            // updateState.
            _imgStateReady = CustomGraphics.ResizeImage(CustomGraphics.Tint(ContentEditor.Properties.Resources.no_signal, Color.White), new Size(_BOTTOM_DOCK_SIZE, _BOTTOM_DOCK_SIZE), true);
            _imgStateBusy = CustomGraphics.ResizeImage(CustomGraphics.Tint(ContentEditor.Properties.Resources.signal, Color.White), new Size(_BOTTOM_DOCK_SIZE, _BOTTOM_DOCK_SIZE), true);
            _contentDock = new ButtonBar(_dockDisconnectedBackColor, PanelWidth2, 4);
            _objectList = new Dictionary<string, BarItem>();
            // The state item is never put in _objectList, so it does not count toward the busy
            // state and RemoveItem cannot remove it.
            _dockHorizontalPanel = ControlFactory.CreateIconListItem(StringTable.ReadyText(), _imgStateReady, ItemAlignment.Left, StringTable.CachedText54(), 26);
            setStyle(_dockHorizontalPanel);
            _contentDock.AddDock(_dockHorizontalPanel);
        }

        void setStyle(BarItem label)
        {
            label.SetFont(AppFonts.BodyFont);
            label.SetHeight(_TOP_DOCK_SIZE);
            label.SetPadding(_BOTTOM_DOCK_SIZE);
        }

        static string randomID()
        {
            // A random short string serves as the id of entries added without one.
            return Path.GetRandomFileName();
        }

        public BarItem FindItem(string id)
        {
            if(!_objectList.ContainsKey(id))
            {
                return null;
            }

            return _objectList[id];
        }

        /// <summary>
        /// Returns the id to pass to RemoveItem later. If the given id is already present, the
        /// method returns at once and leaves the existing entry and its text unchanged.
        /// </summary>
        public string AddItem(string text, Image image = null, ItemAlignment alignment = ItemAlignment.Center, string id = null)
        {
            if(image != null)
            {
                // Entry images are tinted white like the state icons.
                image = CustomGraphics.Tint(image, Color.White);
            }

            if (string.IsNullOrEmpty(id))
            {
                id = randomID();
            }
            else
            {
                if(_objectList.ContainsKey(id))
                {
                    return id;
                }
            }

            ToolItem dock = ControlFactory.CreateIconListItem(text, image, alignment, StringTable.CachedText54(), _BOTTOM_DOCK_SIZE);
            dock.SetFont(AppFonts.SmallBoldFont);
            setStyle(dock);

            _objectList[id] = dock;
            _contentDock.AddDock(dock);
            updateState();
            return id;
        }

        public void RemoveItem(string id)
        {
            // Unknown ids are ignored, so removing the same id twice has no effect.
            if (!_objectList.ContainsKey(id))
            {
                return;
            }

            _contentDock.RemoveDock(_objectList[id]);
            _objectList.Remove(id);
            updateState();
        }

        void updateState()
        {
            // For example, one AddItem followed by its RemoveItem switches to busy and then back
            // to ready.
            if(_objectList.Count == 0)
            {
                _contentDock.SetBackColor(_dockDisconnectedBackColor);
                _dockHorizontalPanel.SetImage(_imgStateReady);
                _dockHorizontalPanel.SetText(StringTable.ReadyText());
            }
            else
            {
                _contentDock.SetBackColor(_dockConnectedBackColor);
                _dockHorizontalPanel.SetImage(_imgStateBusy);
                _dockHorizontalPanel.SetText(StringTable.BusyText());
            }
            _contentDock.Update();
        }

        public static StatusPanel GetInstance()
        {
            if (_instance == null)
            {
                _instance = new StatusPanel();
            }

            return _instance;
        }
    }
}
