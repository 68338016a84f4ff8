/*
 * Abstract base for editor panels: it keeps the title, icon, key and ContentPackage given at
 * construction and creates its control lazily through the subclass's CreateControl. A registry
 * maps event type to subscriber id to callback. ShowConfirmation stores a callback, ShowMessage
 * runs every callback of one type, Unsubscribe drops one id from one type, and ShowStatusText
 * drops an id from all types. pagesByKey holds section pages by id in insertion order, both for
 * lookup and for GetItemAt.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using Dialogs;
using Localization;

namespace Editor
{
    abstract class PanelBase
    {
        protected Image icon;
        protected string key;
        protected Control control;
        protected ContentPackage data;

        // abstract functions
        protected abstract Control CreateControl();
        protected abstract void LayoutControl();

        public abstract void Commit();
        public abstract Dictionary<string, object> GetSettings();
        public abstract bool Load(ContentPackage package, Dictionary<string, object> value);
        public abstract void Refresh();
        public abstract void ApplyObject(object value);
        public abstract void ApplyItem(ContentPackage package);

        /// <summary>
        /// The field initializer runs before the constructor body, which then replaces this value
        /// with the given name.
        /// </summary>
        protected string title = StringTable.CachedText54();

        /// <summary>
        /// The outer key is the event type and the inner key is the subscriber id; registering an
        /// id again replaces its earlier callback.
        /// </summary>
        protected Dictionary<string, Dictionary<string, Action>> actionsByEvent = new Dictionary<string, Dictionary<string, Action>>();
        protected OrderedDictionary pagesByKey = new OrderedDictionary();

        // properties

        public string Title
        {
            get { return title; }
        }

        public Image Icon
        {
            get { return icon; }
        }

        public Control RootControl
        {
            get { return control; }
        }

        public ContentPackage Data
        {
            get { return data; }
        }

        public PanelBase(string name, Image image, string modalName, ContentPackage package)
        {
            title = name;
            icon = image;
            key = modalName;
            data = package;
        }

        public virtual void OnLoad() { }
        public bool HasControl()
        {
            return this.control != null;
        }

        /// <summary>
        /// Creates the control at most once; later calls keep the existing one.
        /// </summary>
        public virtual void EnsureControl()
        {
            if (HasControl())
            {
                return;
            }

            this.control = this.CreateControl();
        }

        public virtual void Activate() { }

        /// <summary>
        /// The control must already exist, for example through EnsureControl. The new size is
        /// applied before LayoutControl so the subclass lays out against it.
        /// </summary>
        public void Resize(int w, int h)
        {
            this.control.Width = w;
            this.control.Height = h;

            this.LayoutControl();
        }

        public int Width()
        {
            return this.control.Width;
        }

        public int Height()
        {
            return this.control.Height;
        }

        public string Key()
        {
            return this.key;
        }

        public void ShowConfirmation(string type, Action action, string id)
        {
            Dictionary<string, Action> list = new Dictionary<string, Action>();

            if (this.actionsByEvent.ContainsKey(type))
            {
                list = this.actionsByEvent[type];
            }
            else
            {
                // The new empty dictionary is stored under the type before the callback is added,
                // so the assignment below fills the stored dictionary.
                this.actionsByEvent[type] = list;

            }

            list[id] = action;
        }

        public void ShowMessage(string type)
        {
            if (!this.actionsByEvent.ContainsKey(type))
            {
                return;
            }

            foreach (Action a in this.actionsByEvent[type].Values)
            {
                // Null callbacks are skipped; the rest run in the inner dictionary's enumeration
                // order.
                a?.Invoke();
            }
        }

        public void Unsubscribe(string type, string id)
        {
            if (!this.actionsByEvent.ContainsKey(type))
            {
                return;
            }

            this.actionsByEvent[type].Remove(id);
        }

        public void ShowStatusText(string id)
        {
            foreach (var temp in this.actionsByEvent.Values)
            {
                // Empty inner dictionaries stay in place, so a later ShowMessage on that type
                // simply runs nothing.
                temp.Remove(id);
            }
        }

        public bool IsSectionVisible(string dockID)
        {
            return pagesByKey.Contains(dockID);
        }

        public ControlBase FindSection(string dockID)
        {
            if (pagesByKey.Contains(dockID))
            {
                return pagesByKey[dockID] as ControlBase;
            }

            return null;
        }

        public DisplayOptions GetItemAt(int size)
        {
            // With no pages a default DisplayOptions is returned; otherwise the last page in
            // insertion order builds the model.
            if (pagesByKey.Count == 0)
            {
                return new DisplayOptions();
            }

            return (pagesByKey[pagesByKey.Count - 1] as ControlBase).CreateModel(size);
        }
    }
}
