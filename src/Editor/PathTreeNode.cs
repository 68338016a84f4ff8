/*
 * Extends the WinForms TreeNode with helpers for a tree whose levels carry meaning: level 0 is a
 * root, level 1 a category, and deeper nodes are items that either stand alone or group further
 * items. Paths come from FullPath split on the owning TreeView's separator, so most path helpers
 * need the node to be attached to a tree. Children can be found by case-insensitive text, added,
 * deep-copied, reordered or sorted. Removing an item can also prune item ancestors that are left
 * empty, stopping at the category. The move and sort helpers restore the TreeView's selected node
 * after they rearrange a sibling collection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Localization;


namespace Editor
{
    internal class PathTreeNode : TreeNode
    {
        /// <summary>
        /// IsExpandable and IsFlaggedLeaf read this marker. CloneNode does not carry it, so a copy
        /// starts unflagged.
        /// </summary>
        private bool flagged;
        public bool Flagged() => flagged;
        public void Flagged(bool value) => flagged = value;

        public PathTreeNode(string text) : base(text)
        {
        }

        public bool IsRoot() => Level == 0;

        public bool IsCategory() => Level == 1;

        public bool IsEmptyItem() => Level > 1 && Nodes.Count == 0;

        public bool IsGroupItem() => Level > 1 && Nodes.Count > 0;

        /// <summary>
        /// For any node below the root, this is the exact negation of IsFlaggedLeaf: a flagged node
        /// with no children is the only kind that is not expandable.
        /// </summary>
        public bool IsExpandable() => Level > 0 && (Nodes.Count > 0 || !Flagged());

        public bool IsFlaggedLeaf() => Level > 0 && Nodes.Count == 0 && Flagged();

        /// <summary>
        /// Empty segments are dropped. The number of parts therefore follows the node texts rather
        /// than Level whenever a text is empty or contains the separator.
        /// </summary>
        public string[] SplitPath() => FullPath.Split(new string[] { TreeView.PathSeparator }, System.StringSplitOptions.RemoveEmptyEntries);

        public string GetRootName() => SplitPath()[0];

        /// <summary>
        /// Needs Level of at least 1; a root's path has a single part, so index 1 fails.
        /// </summary>
        public string GetCategoryName() => SplitPath()[1];

        public string GetPathFrom(int lvl)
        {
            if (Level < lvl)
            {
                return StringTable.CachedText54();
            }
            var parts = SplitPath();
            var N = parts.Length;
            var trimmed = new string[N - lvl];
            System.Array.Copy(parts, lvl, trimmed, 0, N - lvl);
            return string.Join(TreeView.PathSeparator, trimmed);
        }
        public string GetItemPath() => GetPathFrom(2);

        public string GetCategoryPath() => GetPathFrom(1);

        public List<string> GetChildTexts()
        {
            var ls = new List<string>();
            foreach (TreeNode node in Nodes)
            {
                ls.Add(node.Text);
            }
            return ls;
        }

        /// <summary>
        /// Returns the first child whose text matches using an ordinal, case-ignoring comparison,
        /// or null when none matches.
        /// </summary>
        public PathTreeNode FindChild(string text)
        {
            foreach (TreeNode node in Nodes)
            {
                if (node.Text.Equals(text, System.StringComparison.OrdinalIgnoreCase))
                {
                    return node as PathTreeNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls AddChild with expand false, so creating a missing child leaves this node's
        /// expansion state unchanged.
        /// </summary>
        public PathTreeNode FindOrAddChild(string text)
        {
            PathTreeNode node = FindChild(text);
            if (node == null)
            {
                return AddChild(text, false);
            }
            return node;
        }

        public PathTreeNode AddChild(string text, bool expand = true)
        {
            var node = new PathTreeNode(text);
            Nodes.Add(node);
            if (expand)
            {
                Expand();
            }
            return node;
        }

        /// <summary>
        /// Deep-copies each child of this node into the given node and returns that node. This node
        /// keeps its own children.
        /// </summary>
        public PathTreeNode AppendCopies(PathTreeNode node)
        {
            foreach (TreeNode n in Nodes)
            {
                node.Nodes.Add(CloneNode(n as PathTreeNode));
            }
            return node;
        }

        /// <summary>
        /// Copies the text, the context menu and the child subtree, recursively. Any non-negative
        /// state image index becomes 0, so a leaf image (index 1) is copied as 0.
        /// </summary>
        public static PathTreeNode CloneNode(PathTreeNode old)
        {
            var node = new PathTreeNode(old.Text);
            if (old.StateImageIndex >=0)
            {
                node.StateImageIndex = 0;
            }
            
            node.ContextMenuStrip = old.ContextMenuStrip;
            foreach (TreeNode n in old.Nodes)
            {
                node.Nodes.Add(CloneNode(n as PathTreeNode));
            }
            return node;
        }

        /// <summary>
        /// A root or category is removed on its own. For deeper nodes, the parent is taken before
        /// Remove, then each ancestor above level 1 that is left without children is removed in
        /// turn. Example: removing D from R/C/G/D, where G has no other child, also removes G and
        /// stops at category C, which stays even if empty.
        /// </summary>
        public void RemoveWithEmptyParents()
        {
            if (IsRoot() || IsCategory())
            {
                Remove();
                return;
            }
            var walker = Parent as PathTreeNode;
            Remove();
            while(walker.Level > 1 && walker.Nodes.Count == 0)
            {
                var temp = walker;
                walker = walker.Parent as PathTreeNode;
                temp.Remove();
            }
        }

        /// <summary>
        /// Set the State Image of the node to Leaf or NotLeaf
        /// 
        /// When a node has children, it is set to NO State Image
        /// since the children have a leaf state image
        /// </summary>
        /// <param name="isLeaf">If the node is a leaf</param>
        public void UpdateStateImage(bool isLeaf)
        {
            // A leaf maps to index 1 and a non-leaf to 0; -1 clears the image.
            if (Nodes.Count > 0)
            {
                StateImageIndex = -1;
            }
            else
            {
                var index = isLeaf ? 1 : 0;
                StateImageIndex = index;
            }
        }

        /// <returns>The node's sibling collection (Its parent children)</returns>
        public TreeNodeCollection GetSiblings()
        {
            // Top-level nodes have no Parent, so a root's siblings are the TreeView's own Nodes
            // collection.
            var collection = default(TreeNodeCollection);
            if (IsRoot())
            {
                collection = TreeView.Nodes;
            }
            else
            {
                collection = Parent.Nodes;
            }
            return collection; 
        }

        /// <summary>
        /// Move a node to another position among its siblings
        /// The node's sibling collection (Its parent children)
        /// will be reshifted
        /// </summary>
        /// <param name="i">The new index of the node</param>
        public void MoveToIndex(int i)
        {
            // Taking the node out of its collection can change the selection, so the selected node
            // is saved here and restored after the node is reinserted.
            var old = TreeView.SelectedNode;
            var col = GetSiblings();
            var N = col.Count;
            var deger = col.IndexOf(this);
            // Targets out of range are ignored, not clamped. A single-node collection and a move
            // to the current index also do nothing.
            if (N <= 1 || i < 0 || i >= N || i == deger)
            {
                return;
            }
            // i counts positions after the removal. With siblings a, b, c and this node a, i = 2
            // removes a to leave b, c, then inserts it at the end, giving b, c, a.
            col.RemoveAt(deger);
            col.Insert(i, this);
            TreeView.SelectedNode = old;
        }

        /// <summary>
        /// A step past either end falls outside the range and MoveToIndex ignores it, so MoveBy(-1)
        /// on the first sibling does nothing.
        /// </summary>
        public void MoveBy(int diff)
        {
            var index = GetSiblings().IndexOf(this);
            MoveToIndex(index + diff);
        }

        public void MoveToEnd()
        {
            var col = GetSiblings();
            MoveToIndex(col.Count - 1);
        }

        /// <summary>
        /// Sort the nodes of the treeView
        /// </summary>
        public void SortChildren(bool ascending)
        {
            // Reorders only this node's direct children; SortNodes does not recurse.
            SortNodes(TreeView, Nodes, ascending);
        }

        /// <summary>
        /// Returns null for a level deeper than this node, and this node itself when level equals
        /// its Level. Otherwise it climbs through parents until it reaches the level.
        /// </summary>
        public PathTreeNode GetAncestorAtLevel(int level)
        {
            if (Level < level)
            {
                return null;
            }
            var node = this;
            while(node.Level > level && node.Level > 0)
            {
                node = node.Parent as PathTreeNode;
            }
            return node;
        }

        public PathTreeNode GetRootNode() => GetAncestorAtLevel(0);
        public PathTreeNode GetCategoryNode() => GetAncestorAtLevel(1);

        /// <summary>
        /// Convert the node and its children to the FullTree format
        /// </summary>
        public List<string> GetLeafPaths()
        {
            // Paths are relative to this node and leave out its own text. Children X (no children)
            // and Y (holding Z) give X, and Y joined to Z by the separator. Each deeper path is
            // built by prefixing the child's text to the child's own results.
            var ls = new List<string>();
            foreach (var @object in Nodes)
            {
                var node = @object as TreeNode as PathTreeNode;
                if (node.Nodes.Count == 0)
                {
                    ls.Add(node.Text);
                    continue;
                }
                var results = node.GetLeafPaths();
                foreach (var entry in results)
                {
                    ls.Add(node.Text + TreeView.PathSeparator + entry);
                }
            }
            return ls;
        }

        /// <summary>
        /// Find a specified node in the tree
        /// </summary>
        /// <param name="parts">The path to the node</param>
        public static PathTreeNode FindNodeByPath(TreeView root, List<string> parts)
        {
            // Consumes the caller's list: each matched step removes the first entry, so the list
            // is changed after the call. A one-element list that matches a top-level node passes
            // an empty list to the TreeNode overload, which returns that node.
            if (parts.Count == 0)
            {
                return null;
            }
            var first = parts[0];
            parts.RemoveAt(0);
            foreach (TreeNode node in root.Nodes)
            {
                if (node.Text.Equals(first, System.StringComparison.OrdinalIgnoreCase))
                {
                    return FindNodeByPath(node, parts) as PathTreeNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Similar to TreeView
        /// </summary>
        public static PathTreeNode FindNodeByPath(PathTreeNode node, List<string> parts)
        {
            // When the argument is typed as PathTreeNode, an empty list returns null here, while
            // the TreeNode overload returns the node itself. Children are passed on as TreeNode,
            // so every deeper step goes through that overload.
            if (parts.Count == 0)
            {
                return null;
            }
            var first = parts[0];
            parts.RemoveAt(0);
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Text.Equals(first, System.StringComparison.OrdinalIgnoreCase))
                {
                    return FindNodeByPath(child, parts) as PathTreeNode;
                }
            }
            return null;
        }
        public static TreeNode FindNodeByPath(TreeNode node, List<string> parts)
        {
            // An empty remaining path means this node is the target.
            if (parts.Count == 0)
            {
                return node;
            }
            var first = parts[0];
            parts.RemoveAt(0);
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Text.Equals(first, System.StringComparison.OrdinalIgnoreCase))
                {
                    return FindNodeByPath(child, parts);
                }
            }
            return null;
        }
        /// <summary>
        /// Sort the nodes of the treeView
        /// </summary>
        public static void SortNodes(TreeView view, TreeNodeCollection nodes, bool ascending)
        {
            // With fewer than two nodes there is nothing to sort, and the selection is left
            // untouched.
            if (nodes.Count <= 1)
            {
                return;
            }
            var temp = view.SelectedNode;
            // Cast throws if any node in the collection is not a PathTreeNode.
            var arr = nodes.Cast<PathTreeNode>().ToArray();
            System.Array.Sort(arr, (a, b) =>
            {
                var av = a.Text; var bv = b.Text;
                // Numeric order applies only when both texts parse as double, so 9 sorts before
                // 10, where text order would put 10 first. A pair with any non-numeric text falls
                // back to culture-sensitive string comparison. Array.Sort is not stable, so equal
                // texts may swap places.
                if (double.TryParse(av, out var aval) && double.TryParse(bv, out var bval))
                {
                    if (!ascending)
                    {
                        return bval.CompareTo(aval);
                    }
                    return aval.CompareTo(bval);
                }
                if (!ascending)
                {
                    return bv.CompareTo(av);
                }
                return av.CompareTo(bv);
            });
            // The collection is rebuilt in sorted order, and the selection saved before the sort
            // is restored.
            nodes.Clear();
            nodes.AddRange(arr);
            view.SelectedNode = temp;
        }
    }
}
