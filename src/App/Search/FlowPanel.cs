using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using NiceViews;
using System.Linq;

namespace App.Search {
    /// <summary>
    /// A classs that can resemble an expandable panel with
    /// an item header and an item list.
    /// 
    /// The GroupHeader can only return 1 control, and the
    /// item list can only also hold one type of list,
    /// listed by MessageItem
    /// </summary>
    class MessageGroup
    {
        /// <summary>
        /// Gets or sets the value of the container panel for the header, and its children.
        /// </summary>
        private FlowLayoutPanel container;

        /// <summary>
        /// Gets or sets the value of the list's container.
        /// </summary>
        private FlowLayoutPanel listContainer;

        /// <summary>
        /// Contains the list of items
        /// </summary>
        private List<MessageItem> items;

        /// <summary>
        /// Gets or sets the value of the prefix label
        /// </summary>
        private LineLabel preLabel;

        /// <summary>
        /// Gets or sets the value of the header used.
        /// </summary>
        private GroupHeader header;

        /// <summary>
        /// Determines if the list is visible
        /// </summary>
        private bool listVisible = false;

        /// <summary>
        /// Determines the value of the prefix color.
        /// </summary>
        private Color preColor;

        /// <summary>
        /// Determines if the value of the item is selected.
        /// </summary>
        private bool selected = false;

        /// <summary>
        /// Gets or sets the value of the item manager used for this object.
        /// </summary>
        private GroupManager manager;

        /// <summary>
        /// Gets or sets the value of the item manager used
        /// </summary>
        public GroupManager Manager
        {
            get { return this.manager; }
            set { this.manager = value; }
        }

        /// <summary>
        /// Gets or sets whether an item of this group is selected
        /// </summary>
        public bool HasSelection
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        /// <summary>
        /// Gets or sets the value of the prefix color
        /// </summary>
        public Color LineColor
        {
            get { return this.preColor; }
            set { this.preColor = value; }
        }

        /// <summary>
        /// Gets or sets the value of the prefix width
        /// </summary>
        public int LineThickness
        {
            get { return this.preWidth; }
            set { this.preWidth = value; }
        }

        /// <summary>
        /// Determines if the list is expanded or not
        /// </summary>
        public bool IsExpanded
        {
            get { return this.listVisible; }
        }

        /// <summary>
        /// Gets or sets the value of the header.
        /// </summary>
        public GroupHeader Header
        {
            get { return this.header; }
            set { this.header = value; }
        }

        /// <summary>
        /// Gets or sets the value of the list
        /// </summary>
        public List<MessageItem> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        /// <summary>
        /// Gets or sets the value of the preix width
        /// </summary>
        private int preWidth = 1;

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public MessageGroup(GroupHeader header)
        {
            this.header = header;
            this.items = new List<MessageItem>();
        }

        /// <summary>
        /// Constructor with arg for list
        /// </summary>
        public MessageGroup(GroupHeader header, List<MessageItem> items)
        {
            this.header = header;
            this.items = items;
        }

        /// <summary>
        /// Initializes the panels
        /// </summary>
        private void InitPanels()
        {
            // Back-references are set here, so items passed to the constructor get their group
            // only when the control is built.
            this.header.Group = this;
            foreach(MessageItem item in items)
            {
                item.Group = this;
            }
            this.container = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode= AutoSizeMode.GrowAndShrink,
                Margin = new Padding(0),
                Padding = new Padding(0),
            };
            this.listContainer = new FlowLayoutPanel()
            {
                FlowDirection= FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Margin = new Padding(0),
                Padding = new Padding(0),
                Left = 0,
                Visible = true,
            };
            // Height and thickness both use preWidth, so the separator is exactly one line tall;
            // the width of 10 is replaced in BuildControl.
            this.preLabel = new LineLabel()
            {
                LinePad = 0,
                LineColor = this.preColor,
                Height = this.preWidth,
                LineThickness = this.preWidth,
                Margin = new Padding(0),
                Padding = new Padding(0),
                Top = 0,
                Left = 0,
                Width= 10,
            };
            // The separator is added first, so it sits above the header in the top-down flow.
            this.container.Controls.Add(this.preLabel);
        }

        /// <summary>
        /// Adds an item to the item list
        /// </summary>
        public void AddItem(MessageItem item)
        {
            item.Group = this;
            items.Add(item);
            // If the list is open, it is rebuilt by clearing the flag and expanding, so the new
            // item shows at once.
            if (this.listVisible)
            {
                this.listVisible = false;
                this.Expand();
            }
        }

        /// <summary>
        /// Gets the item in the specific index
        /// </summary>
        public MessageItem GetItem(int index)
        {
            return items[index];
        }

        /// <summary>
        /// Returns the count of the list
        /// </summary>
        public int GetItemCount()
        {
            return items.Count;
        }

        /// <summary>
        /// Shows the list
        /// </summary>
        public void Expand()
        {
            if (this.listVisible)
                return;
            // Every item control is recreated through GetControl on each expand, so state held
            // only in an old control is lost.
            this.listContainer.Controls.Clear();
            this.listContainer.Visible = true;
            foreach (MessageItem item in items)
            {
                this.listContainer.Controls.Add(item.GetControl());
            }
            this.listVisible = true;
            // notify the header
            this.header.SetOpen(this.listVisible);
        }

        /// <summary>
        /// Hides the list
        /// </summary>
        public void Collapse()
        {
            if (!this.listVisible)
                return;
            // The item controls are removed here, which is why Expand must rebuild them.
            this.listContainer.Controls.Clear();
            this.listContainer.Visible = false;
            this.listVisible = false;
            // notify the header
            this.header.SetOpen(this.listVisible);
        }

        /// <summary>
        /// Loads the panels
        /// </summary>
        public Control BuildControl(bool preVisible = true)
        {
            // Each build makes new panels, so any control returned by an earlier build is orphaned;
            // an expanded list is refilled in the new panel below.
            this.InitPanels();
            Control item = this.header.GetControl();
            this.container.Controls.Add(item);
            // The separator matches the header's width at the moment it is added, so a later
            // header resize does not update it.
            this.preLabel.Width = item.ClientSize.Width;
            this.preLabel.Visible = preVisible;
            this.preLabel.Invalidate();
            this.container.Controls.Add(this.listContainer);
            if (this.listVisible)
            {
                this.listVisible = false;
                this.Expand();
            }
            return this.container;
        }

        /// <summary>
        /// Toggles the state of the list.
        /// </summary>
        public void Toggle()
        {
            // The manager is told after the state change, so setting ActiveGroup to this does not
            // collapse the group that just opened.
            if (this.listVisible)
            {
                this.Collapse();
                this.manager.ActiveGroup = null;
                return;
            }
            this.Expand();
            this.manager.ActiveGroup = this;
        }

        /// <summary>
        /// Selects the item
        /// </summary>
        public void Select(MessageItem item)
        {
            // Setting ActiveItem deactivates the previously selected item, which keeps one
            // selection across all groups.
            this.manager.ActiveItem = item;
            selected = true;
        }

        /// <summary>
        /// Gets the index of the item in the list
        /// </summary>
        public int IndexOfItem(MessageItem item)
        {
            return (this.items.IndexOf(item));
        }

        /// <summary>
        /// Returns the index of this item
        /// </summary>
        public int GetManagerIndex()
        {
            return this.manager.GetGroupIndex(this);
        }
    }

    /// <summary>
    /// Resembles a list item holder.
    /// </summary>
    abstract class MessageItem
    {
        /// <summary>
        /// Gets or sets the value of this control holder
        /// </summary>
        protected Control control;

        /// <summary>
        /// Gets or sets the value if this control is selected
        /// </summary>
        protected bool isActive;

        /// <summary>
        /// Gets or sets the value of the container
        /// </summary>
        protected MessageGroup group;

        /// <summary>
        /// Gets or sets the event of this item on activation
        /// </summary>
        protected EventHandler onActivated;

        /// <summary>
        /// Creates the control of this item.
        /// </summary>
        public abstract Control CreateControl();

        /// <summary>
        /// Updates the item after a change of its dimension or state.
        /// </summary>
        public abstract void UpdateLayout();

        /// <summary>
        /// Applies the selected or unselected look.
        /// </summary>
        public abstract void ApplyActiveState(bool active);

        /// <summary>
        /// Gets or sets the value of the height; setting it updates the item
        /// </summary>
        public int Height
        {
            get { return this.height; }
            set
            {
                this.height = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the value of the width; setting it updates the item
        /// </summary>
        public int Width
        {
            get { return this.width; }
            set
            {
                this.width = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the container
        /// </summary>
        public MessageGroup Group
        {
            get { return this.group; }
            set { this.group = value; }
        }

        /// <summary>
        /// Gets or sets the selected value
        /// </summary>
        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                // The activation hook runs before the flag is stored, so handlers still see the
                // old IsActive value.
                if (value)
                    this.OnActivated();
                else
                    this.OnDeactivated();
                this.isActive = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the height
        /// </summary>
        protected int height = 250;

        /// <summary>
        /// Gets or sets the value of the width of the windows
        /// </summary>
        protected int width = 60;

        /// <summary>
        /// Creates the control, keeps it and returns it
        /// </summary>
        public Control GetControl()
        {
            this.control = this.CreateControl();
            return this.control;
        }

        /// <summary>
        /// Called when the item gets selected
        /// </summary>
        public virtual void OnActivated()
        {
            this.ApplyActiveState(true);
            this.UpdateLayout();
            // Selection is reported to the group and manager, so the item must already belong to a
            // group with a manager, or this throws.
            this.group.Select(this);
            if (this.onActivated != null)
                this.onActivated(this, null);
        }

        /// <summary>
        /// Called when the item gets unselected
        /// </summary>
        public virtual void OnDeactivated()
        {
            this.ApplyActiveState(false);
            this.UpdateLayout();
            // This clears the group's flag even when another item of the same group is becoming
            // active, because the manager deactivates the old item only after the new one is
            // selected.
            this.group.HasSelection = false;
        }

        /// <summary>
        /// gets the index of this item
        /// </summary>
        public int GetIndex()
        {
            return this.group.IndexOfItem(this);
        }
    }

    /// <summary>
    /// Resembles the header of a group.
    /// </summary>
    abstract class GroupHeader
    {
        /// <summary>
        /// Gets or sets the value of the header control
        /// </summary>
        protected Control headerControl;

        /// <summary>
        /// Gets or sets the value of the group of this header
        /// </summary>
        private MessageGroup group;

        /// <summary>
        /// Determines if the group is open
        /// </summary>
        protected bool isOpen;

        /// <summary>
        /// Creates the control of this header.
        /// </summary>
        public abstract Control CreateControl();

        /// <summary>
        /// Updates the header after a change of its dimension or state.
        /// </summary>
        public abstract void UpdateLayout();

        /// <summary>
        /// Sets the open state of the header.
        /// </summary>
        public abstract void SetOpen(bool open);

        /// <summary>
        /// Returns if the group is open
        /// </summary>
        public bool IsOpen
        {
            get { return this.isOpen; }
        }

        /// <summary>
        /// Gets or sets the value of the height
        /// </summary>
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Gets or sets the value of the width
        /// </summary>
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// Gets or sets the group
        /// </summary>
        public MessageGroup Group
        {
            get { return this.group; }
            set { this.group = value; }
        }

        /// <summary>
        /// Gets or sets the value of the height
        /// </summary>
        protected int height = 250;

        /// <summary>
        /// Gets or sets the value of the width
        /// </summary>
        protected int width = 60;

        /// <summary>
        /// Creates the control, keeps it and returns it
        /// </summary>
        public Control GetControl()
        {
            this.headerControl = this.CreateControl();
            return this.headerControl;
        }

        /// <summary>
        /// Toggles the group of this header
        /// </summary>
        protected virtual void OnToggle()
        {
            // Requires the header's group to be set, which happens in InitPanels or when the
            // header is first assigned through BuildControl.
            this.group.Toggle();
        }
    }

    /// <summary>
    /// The manager that modifies the model of the groups and their items
    /// </summary>
    class GroupManager
    {
        /// <summary>
        /// Gets or sets the flow layout panel
        /// </summary>
        private FlowLayoutPanel container;

        /// <summary>
        /// Gets or sets the value of the list of items
        /// </summary>
        private List<MessageGroup> items;

        /// <summary>
        /// Gets or sets the value of the last list header
        /// </summary>
        private MessageGroup listHeader;

        /// <summary>
        /// Gets or sets the value of the last item
        /// </summary>
        private MessageItem item;

        /// <summary>
        /// Determines if collapsing the previous group is suspended
        /// </summary>
        private bool listExpanded;

        /// <summary>
        /// Gets or sets if collapsing the previous group is suspended.
        /// </summary>
        public bool Suspended
        {
            get { return this.listExpanded; }
            set { this.listExpanded = value; }
        }

        /// <summary>
        /// Gets the value of the list
        /// </summary>
        public List<MessageGroup> Groups
        {
            get { return this.items; }
        }

        /// <summary>
        /// Gets or sets the value of the last clicked group
        /// </summary>
        public MessageGroup ActiveGroup
        {
            get { return this.listHeader; }
            set
            {
                // Switching groups collapses the previous one unless Suspended is set; assigning
                // the same group or null after a collapse leaves it alone.
                if (!this.Suspended && this.listHeader != null && !this.listHeader.Equals(value))
                    this.listHeader.Collapse();
                this.listHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected item
        /// </summary>
        public MessageItem ActiveItem
        {
            get { return this.item; }
            set
            {
                // Reassigning the same item does nothing, and assigning null deactivates the
                // current item.
                if (this.item != null && !this.item.Equals(value))
                {
                    // unselect the old selected item
                    this.item.IsActive = false;
                }
                this.item = value;
            }
        }

        /// <summary>
        /// Basic entry
        /// </summary>
        public GroupManager()
        {
            this.items = new List<MessageGroup>();
            this.InitContainer();
        }

        /// <summary>
        /// With param value
        /// </summary>
        public GroupManager(List<MessageGroup> items)
        {
            // The given list is shared, not copied, so later outside changes to it show up on the
            // next Refresh.
            this.items = items;
            this.InitContainer();
        }

        /// <summary>
        /// Initializes the flow layout panel
        /// </summary>
        private void InitContainer()
        {
            foreach (MessageGroup item in this.items)
            {
                item.Manager = this;
            }
            this.container = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Margin = new Padding(0),
                Padding = new Padding(0),
            };
        }

        /// <summary>
        /// Adds an item
        /// </summary>
        public void AddGroup(MessageGroup item)
        {
            item.Manager = this;
            this.items.Add(item);
            this.Refresh();
        }

        /// <summary>
        /// Shows the list of the groups including their items.
        /// </summary>
        public void Refresh()
        {
            // Every group is rebuilt on each refresh, and expanded groups refill their new list
            // panels.
            this.container.Controls.Clear();
            int count = 0;
            foreach (MessageGroup item in this.items)
            {
                // The first group hides its separator, so lines appear only between groups.
                this.container.Controls.Add(item.BuildControl(count != 0));
                count++;
            }
        }

        /// <summary>
        /// Clears the list
        /// </summary>
        public void Clear()
        {
            // Only the controls are removed; the groups and the active selection stay in the
            // model.
            this.container.Controls.Clear();
        }

        /// <summary>
        /// Returns the render of the list
        /// </summary>
        public Control GetControl()
        {
            this.Refresh();
            return this.container;
        }

        /// <summary>
        /// Gets the index of the selected item within its group.
        /// </summary>
        public int GetActiveItemIndex()
        {
            if(this.item == null)
                return -1;
            // Returns -1 if the item has been removed from its group's list.
            return item.GetIndex();
        }

        /// <summary>
        /// Gets the index of the group of the selected item
        /// </summary>
        public int GetActiveGroupIndex()
        {
            if (this.item == null)
                return -1;
            MessageGroup header = this.item.Group;
            return this.items.IndexOf(header);
        }

        /// <summary>
        /// Returns the index of this header
        /// </summary>
        public int GetGroupIndex(MessageGroup header)
        {
            return this.items.IndexOf(header);
        }
    }
}
