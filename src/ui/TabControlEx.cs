/*
 * Adds an insert to `TabControl` that moves only the tab captions and tooltips along, after
 * appending one blank tab at the end.
 */
using System;
using System.Windows.Forms;

namespace mixibrowse.ui
{
    public class TabControlEx : TabControl
    {
        public TabControlEx() {
        }

        public void Insert(int index, TabPage page) {
            // `index` may equal the count, which places the page's text on the new last tab.
            if (index < 0 || index > TabPages.Count) {
                throw new IndexOutOfRangeException();
            }

            TabPage pg = new TabPage();
            TabPages.Add(pg);
            // Captions shift right from the end down to `index`. `Math.Max` keeps `i-1` at zero or
            // above when inserting at 0. For example, A,B,C with `Insert(1, X)` becomes A,X,B,C.
            for (int i = TabPages.Count - 1; i >= Math.Max(index, 1); i--) {
                TabPages[i].Text = TabPages[i-1].Text;
                TabPages[i].ToolTipText = TabPages[i-1].ToolTipText;
            }
            // Only the text and tooltip of `page` are copied. The page object itself isn't added.
            TabPages[index].Text = page.Text;
            TabPages[index].ToolTipText = page.ToolTipText;
        }
    }
}
