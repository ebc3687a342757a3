/*
 * Sidebar parts implement this single Update method, which takes a recursive flag.
 */
namespace mixibrowse.ui.sidebar
{
	public interface ISideBarComponent
	{
		void Update(bool recursive);
	}
}
