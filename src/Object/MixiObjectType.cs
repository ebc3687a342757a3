namespace mixibrowse.Object
{
	/// <summary>
	/// Saved by name in mixiobject.xml, so the names must stay as they are.
	/// </summary>
	public enum MixiObjectType
	{
		Default,
		Root,
		Tab,
		Folder,
		Link,
		Person,
		Diary,
		Community,
		CommunityBBS,
		Comment,
		Ashiato,
		DiaryComment
	}

	public delegate void ValueChangedEventHandler(MixiObject sender, string key, string val);
	public delegate void ComponentActionHandler(MixiObjectComponentCollection sender, int index, MixiObjectComponent item);
}
