using System;
using System.Windows.Forms;

namespace mixibrowse.ui
{
    /// <summary>
    /// TreeView のクリックイベントの派生クラス
    /// クリック時にどのボタンが押されているかもわかるようになりました
    /// </summary>
    public class TreeClickEventArgs : EventArgs
    {
        TreeNode node;

        /// <summary>
        /// ここで押されたノードを取得します
        /// </summary>
        public TreeNode Node
        {
            get { return this.node; }
        }

        MouseButtons button;

        /// <summary>
        /// どのボタンが押されたかを取得します
        /// </summary>
        public MouseButtons Button
        {
            get { return this.button; }
        }

        /// <summary>
        /// <see cref="TreeClickEventArgs"/> クラスのインスタンスを初期化します。
        /// </summary>
        public TreeClickEventArgs(TreeNode node, MouseButtons button) {
            // Node may be null when the click was not on a node; nothing here checks for it.
            this.node = node;
            this.button = button;
        }
    }
}
