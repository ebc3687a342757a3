/*
 * Base TreeNode that keeps the model component it shows; Update only copies the component's name,
 * and subclasses extend this with icons and colors.
 */
using System.Windows.Forms;

using mixibrowse.Object;

namespace mixibrowse.ui.sidebar
{
	public class SideBarNode : TreeNode, ISideBarComponent
	{
		private MixiObjectComponent component;

		public MixiObjectComponent Component {
			get {
				return component;
			}
		}

		public SideBarNode(MixiObjectComponent component) : base() {
			this.component = component;
		}

		public virtual void Update(bool recursive) {
			Text = component.Name;
		}
	}
}
