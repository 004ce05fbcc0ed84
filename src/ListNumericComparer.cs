/*
 * Orders ListView items by their SubItems[0] text through StringLogicalComparer, so numbers inside
 * names compare by their value.
 */
using System.Collections;
using System.Windows.Forms;

namespace TSSplitter
{
    public class ListNumericComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            ListViewItem itemX = (ListViewItem)x;
            ListViewItem itemY = (ListViewItem)y;

            return StringLogicalComparer.Compare(itemX.SubItems[0].Text, itemY.SubItems[0].Text);
        }
    }
}
