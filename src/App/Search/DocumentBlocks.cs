/*
 * Holds the ordered top-level paragraphs and tables read from a Word body, and rewrites their
 * indentation and list labels in place. RenumberIds makes two passes over Blocks. The first pass
 * collects each distinct indent into ItemIds and gives each numbered paragraph a running count per
 * number format and indent. The second pass replaces each block's indent with its rank among the
 * collected values. DocumentReader calls it once every block has been added, because a rank
 * depends on the whole set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Search
{
    internal class DocumentBlocks
    {
        public List<object> Blocks { get; set; } = new List<object>();

        public HashSet<int> ItemIds { get; set; } = new HashSet<int>();

        public bool IsEmpty()
        {
            return this.Blocks.Count == 0;
        }

        /// <summary>
        /// 对段落标记重新排序，使标记UID是连续的增长的整数
        /// </summary>
        public void RenumberIds()
        {
            // Maps each number format to a table of indent value and count. The count starts at 0
            // for the first numbered paragraph at that indent.
            Dictionary<string, Dictionary<int, int>> mapStackToUniqueIDList = new Dictionary<string, Dictionary<int, int>>();

            foreach (var item in this.Blocks)
            {
                // Blocks that are neither paragraphs nor tables keep 0 here. The pruning below
                // then drops every counter above indent 0.
                int currentUid = 0;

                if (item is ParagraphContent)
                {
                    ParagraphContent para = item as ParagraphContent;

                    this.ItemIds.Add(para.IndentLevel2);

                    currentUid = para.IndentLevel2;

                    if (para.HasNumberFormat())
                    {
                        if (!mapStackToUniqueIDList.ContainsKey(para.NumberFormat2))
                        {
                            mapStackToUniqueIDList[para.NumberFormat2] = new Dictionary<int, int>();
                        }

                        var mapUid2Count = mapStackToUniqueIDList[para.NumberFormat2];
                        // Example: three numbered paragraphs with the same format at indent 0 get
                        // labels 0, 1 and 2. A following paragraph at 720 gets 0.
                        if (mapUid2Count.ContainsKey(para.IndentLevel2))
                        {
                            mapUid2Count[para.IndentLevel2]++;
                        }
                        else
                        {
                            mapUid2Count[para.IndentLevel2] = 0;
                        }
                        para.SetLabel(mapUid2Count[para.IndentLevel2]);

                    }
                }
                else if (item is TableBlock)
                {
                    TableBlock tbl = item as TableBlock;

                    this.ItemIds.Add(tbl.Indentation);

                    currentUid = tbl.Indentation;
                }

                // 列表是嵌套结构的,上级节点删掉了,下级节点也要删掉
                foreach (var mapUid2Count in mapStackToUniqueIDList.Values)
                {
                    // The keys are copied to a list because entries are removed while looping.
                    foreach (var uuid in mapUid2Count.Keys.ToList())
                    {
                        // A shallower block ends any deeper sublist. For example, after a block at
                        // indent 0, the counter for 720 is removed, so the next paragraph at 720
                        // restarts at 0.
                        if (currentUid < uuid)
                        {
                            mapUid2Count.Remove(uuid);
                        }
                    }
                }
            }

            // 对所有的段落按UID排序
            List<int> ls = this.ItemIds.ToList();
            ls.Sort();

            // 替换段落UID为顺序增长的整数
            foreach (var item in this.Blocks)
            {

                if (item is ParagraphContent)
                {
                    ParagraphContent para = item as ParagraphContent;
                    // The rank in the sorted distinct values replaces the raw indent. For example,
                    // indents 0, 720 and 1440 become 0, 1 and 2.
                    para.NumberingLevel2 = ls.IndexOf(para.IndentLevel2);
                }
                else if (item is TableBlock)
                {
                    TableBlock tbl = item as TableBlock;
                    tbl.Margin = ls.IndexOf(tbl.Indentation);
                }
            }
        }
    }
}
