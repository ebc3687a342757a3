/*
 * TreeNode for a folder that shows its name, picks its icon from the node's own expansion, and
 * expands when the model's Expanded flag is set.
 */
using System.Windows.Forms;

using mixibrowse.Object;

namespace mixibrowse.ui.sidebar 
{
	public class SideBarFolderNode : SideBarNode
	{
		private MixiObjectFolder folder;

		public SideBarFolderNode(MixiObjectFolder folder) : base(folder) {
			this.folder = folder;
		}

		public override void Update(bool recursive) {
			this.Text = folder.Name;
			this.ImageIndex = 
				this.SelectedImageIndex = this.IsExpanded ? SideBar.FOLDER_OPENED : SideBar.FOLDER_CLOSED;
			if(folder.Expanded) this.Expand();
		}
	}
}
