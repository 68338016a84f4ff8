/*
 * Builds a named tree in which each node holds a parent, a depth, a name, an arbitrary Data object
 * and an ordered child list. Name lookups ignore case, so GetOrAddChild and the path finders treat
 * "Math" and "math" as one node. The path helpers read or produce names joined by the shared
 * PathSeparator, and the static path walkers use up the name list passed to them.
 */
using System;
using System.Collections.Generic;
using Localization;

namespace Dialogs
{
    class NamedTreeNode {
        public List<NamedTreeNode> Children {
            get { return children; }
            set { children = value; } }
        public NamedTreeNode Parent {
            get { return parent; }
            set { parent = value; } }
        public int Depth {
            get { return depth; }
            set { depth = value; } }

        public string Name {
            get { return name; }
            set { name = value; } }

        public object Data {
            get { return data; }
            set { data = value; } }

        public NamedTreeNode() {
            children = new List<NamedTreeNode>(); }
        public NamedTreeNode(string name) : this() {
            this.Name = name; }
        public NamedTreeNode(NamedTreeNode parent) : this() {
            this.SetParentNode(parent); }
        public NamedTreeNode(string name, NamedTreeNode parent) : this() {
            this.Name = name;
            this.SetParentNode(parent); }
        /// <summary>
        /// Depth is copied from the parent plus one at this moment only, so descendants already
        /// under this node keep their old Depth values; a null parent leaves Depth unchanged.
        /// </summary>
        public void SetParentNode(NamedTreeNode parent) {
            this.Parent = parent;
            if (parent != null) this.Depth = parent.Depth + 1; }
        public bool IsRoot() {
            return this.Parent == null || this.Depth == 0; }

        /// <summary>
        /// The result includes this node's own name and every ancestor's name, root first: on a
        /// node "C" under "B" under root "A", the result is "A", the separator, "B", the separator,
        /// then "C".
        /// </summary>
        public string GetFullPath() {
            List<string> res = new List<string>();
            res.Add(this.Name);
            for (NamedTreeNode p = this.Parent; p != null; p = p.Parent)
                res.Insert(0, p.Name);
            return string.Join(PathSeparator, res); }
        /// <summary>
        /// List.Contains compares references here because the class does not override Equals, so
        /// two distinct nodes with the same name can both be added; adding the same instance again
        /// is ignored and leaves its Parent and Depth untouched.
        /// </summary>
        public void AddChild(NamedTreeNode node) {
            if (!Children.Contains(node)) {
                Children.Add(node);
                node.SetParentNode(this); } }
        public void AddChildren(List<NamedTreeNode> nodes) {
            foreach (NamedTreeNode node in nodes)
                this.AddChild(node); }

        public List<string> GetChildNames() {
            var outList = new List<string>();
            foreach (NamedTreeNode node in Children) {
                outList.Add(node.Name); }
            return outList; }

        public NamedTreeNode FindChild(string text) {
            foreach (NamedTreeNode node in this.Children) {
                if (node.Name.Equals(text, System.StringComparison.OrdinalIgnoreCase))
                    return node; }
            return null; }

        /// <summary>
        /// Not exactly a "get", GetOrCreate in a way.
        /// as of 1.0.6.8, the new node will be added if not found
        /// </summary>
        public NamedTreeNode GetOrAddChild(string text)
        {
            NamedTreeNode possibleNode = this.FindChild(text);
            if (possibleNode == null)
            { //there is no node - create it on the fly
                return this.AddNewChild(text);
            }
            return possibleNode;
        }
        public NamedTreeNode AddNewChild(string name) {
            NamedTreeNode dn = new NamedTreeNode(name);
            this.AddChild(dn);
            return dn; }

        /// <summary>
        /// Clones are appended straight to target.Children rather than through AddChild, so their
        /// Parent stays null and no duplicate check is made; the target is returned for chaining.
        /// </summary>
        public NamedTreeNode CopyChildrenTo(NamedTreeNode target) {
            foreach (NamedTreeNode node in this.Children) {
                target.Children.Add(DeepClone(node)); }
            return target; }
        /// <summary>
        /// Only Name and the child structure are copied, recursively; Data is not copied, and the
        /// returned clone has no parent.
        /// </summary>
        public static NamedTreeNode DeepClone(NamedTreeNode t) {
            NamedTreeNode newnode = new NamedTreeNode(t.Name);
            foreach (NamedTreeNode node in t.Children) {
                newnode.AddChild(DeepClone(node)); }
            return newnode; }

        public void SortChildren(bool acc) {
            SortByName(this.Children, acc); }

        /// <summary>
        /// Walks up through parents until it reaches the requested depth: a node at depth 3 returns
        /// its grandparent for level 1, itself for level 3, and null for level 4.
        /// </summary>
        public NamedTreeNode GetAncestorAtDepth(int level) {
            if (this.Depth < level) return null; // if this level < 'level', return null
            NamedTreeNode ele = this;
            while (ele.Depth > level && ele.Depth > 0)
                ele = ele.Parent;
            return ele; } // reduce the depth layer to limited level

        /// <summary>
        /// Paths are relative to this node and leave out its own name: with a leaf child "B" and a
        /// child "C" holding leaf "D", the result is "B" and "C", the separator, "D". A node with
        /// no children gives an empty list.
        /// </summary>
        public List<string> GetAllPaths() {
            var outList = new List<string>();
            foreach (NamedTreeNode node in this.Children) {
                if (node.Children.Count == 0) {
                    // it is a leaf element
                    outList.Add(node.Name);
                } else {
                    // it is a node element
                    foreach (string nodenames in node.GetAllPaths()) {
                        outList.Add(node.Name + PathSeparator + nodenames); } } }
            return outList; }

        /// <summary>
        /// The caller's list is used up as the method descends: each step removes the first name
        /// and creates the child if it is missing, so ["a","b"] ends empty and returns b under a
        /// under root. A null or empty list returns root itself.
        /// </summary>
        public static NamedTreeNode GetOrCreatePath(NamedTreeNode root, List<string> path) {
            if (path == null || path.Count == 0) return root;
            string text = path[0];
            NamedTreeNode currentNode = root.GetOrAddChild(text);
            path.RemoveAt(0);
            return GetOrCreatePath(currentNode, path); }
        /// <summary>
        /// Unlike FindByPathFrom, an empty list yields null here rather than the starting node. The
        /// method follows only the first child whose name matches, ignoring case, so a miss below
        /// it returns null even if a later sibling also matches.
        /// </summary>
        public static NamedTreeNode FindByPath(NamedTreeNode node, List<string> names) {
            if (names.Count == 0) return null;
            string text = names[0];
            names.RemoveAt(0);
            foreach (NamedTreeNode n in node.Children) {
                if (n.Name.Equals(text, System.StringComparison.OrdinalIgnoreCase)) {
                    return FindByPathFrom(n, names); } }
            return null; }
        public static NamedTreeNode FindByPathFrom(NamedTreeNode ele, List<string> names) {
            if (names.Count == 0) return ele;
            string name = names[0];
            names.RemoveAt(0);
            foreach (NamedTreeNode n in ele.Children) {
                if (n.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase)) {
                    return FindByPathFrom(n, names); } }
            return null; }

        /// <summary>
        /// A copy is sorted and the original list is then refilled, so the caller's list object,
        /// such as a node's Children, is reordered in place. Names are compared with the
        /// culture-sensitive CompareTo, and ac set to false reverses the order.
        /// </summary>
        public static void SortByName(List<NamedTreeNode> nodes, bool ac) {
            if (nodes.Count <= 1) return;
            List<NamedTreeNode> sorted = new List<NamedTreeNode>(nodes);
            sorted.Sort((l, r) => {
                if (ac) {
                    return l.Name.CompareTo(r.Name); } else {
                    return r.Name.CompareTo(l.Name); } });
            nodes.Clear();
            nodes.AddRange(sorted); }

        /// <summary>
        /// This one value is shared by every node and read at call time, so changing it affects
        /// every path string built afterwards.
        /// </summary>
        public static string PathSeparator = StringTable.CachedText92();


        private NamedTreeNode parent;
        private int depth;
        private string name = StringTable.CachedText54();
        private List<NamedTreeNode> children = new List<NamedTreeNode>();
        private object data;
    }
}
