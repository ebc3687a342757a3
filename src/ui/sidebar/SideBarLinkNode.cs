/*
 * TreeNode for a link that shows its display text and grays it when the target is visited and not
 * updated. It takes its icon from the target's type; without a target it keeps the folder icon
 * chosen from its expansion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using mixibrowse.Object;

namespace mixibrowse.ui.sidebar
{
	public class SideBarLinkNode : SideBarNode
	{
		private MixiObjectLink link;

		public SideBarLinkNode(MixiObjectLink link) : base(link) {
			this.link = link;
		}

		public override void Update(bool recursive) {
			this.Text = link.GetDisplayText();

			this.ImageIndex = 
				this.SelectedImageIndex = this.IsExpanded ? SideBar.FOLDER_OPENED : SideBar.FOLDER_CLOSED;

			this.ForeColor = 
				link.TargetObject != null && link.TargetObject.Visited && !link.TargetObject.Updated ? SystemColors.GrayText : SystemColors.WindowText;

			MixiPage target = link.TargetObject;
			if(target != null) {
				this.ImageIndex = this.SelectedImageIndex = MixiObject.TypeToIconIndex(target.Type);
			}	
		}
	}
}
