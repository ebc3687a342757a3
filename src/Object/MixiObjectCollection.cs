/*
 * Typed list of MixiObject built on CollectionBase, with each method forwarding to InnerList.
 * Working on InnerList directly means CollectionBase's OnInsert and OnRemove hooks are not called.
 */
using System;
using System.Collections;

namespace mixibrowse.Object
{
	public class MixiObjectCollection : CollectionBase
	{
		public MixiObject this[int index]               
		{
			get 
			{
				return (MixiObject)InnerList[index]; 
			}
		}
		public int Add(MixiObject item)
		{
			return InnerList.Add(item);
		}
		/// <summary>
		/// Appends the other collection's items in their order.
		/// </summary>
		public void AddRange(MixiObjectCollection collection)
		{
			InnerList.AddRange(collection);
		}
		public void Insert(int index, MixiObject item)     
		{
			InnerList.Insert(index, item);
		}
		public void Remove(MixiObject item)
		{
			InnerList.Remove(item);
		}
		public void RemoveAt(int index)
		{
			InnerList.RemoveAt(index);
		}
		public bool Contains(MixiObject item)
		{
			return InnerList.Contains(item);
		}
		public int IndexOf(MixiObject item)
		{
			return InnerList.IndexOf(item);
		}
	}
}
