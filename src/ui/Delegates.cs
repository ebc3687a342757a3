/*
 * Delegate signatures for UI events: tree clicks, boolean changes, per-browser boolean changes and
 * tab collection actions.
 */
namespace mixibrowse.ui
{
	public delegate void TreeClickEventHandler(object sender, TreeClickEventArgs e);
	public delegate void BoolChanged(bool value);
	public delegate void BrowserBooleanChanged(MxWebBrowser browser, bool value);
	public delegate void TabCollectionActionHandler(TabCollection collection, int index, Tab tab);
}
