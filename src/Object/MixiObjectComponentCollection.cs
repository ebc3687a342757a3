/*
 * Ordered child list of a composite that keeps each child's Parent link in step with membership
 * and raises OnInsert or OnRemove with the affected index. The owner is fixed at construction and
 * must be a non-null, non-leaf component.
 */
using System;
using System.Collections; // ArrayList

namespace mixibrowse.Object
{
	/// <summary>
	/// コンポジットオブジェクトの内部で用いられるビューなし
	/// </summary>
	public class MixiObjectComponentCollection 
	{
		private ArrayList InnerList;
		MixiObjectComponent parent;

		/// <summary>
		/// 挿入時に発生するイベントハンドラ
		/// </summary>
		public event ComponentActionHandler OnInsert;

		/// <summary>
		/// 除去時に発生するイベントハンドラ
		/// </summary>
		public event ComponentActionHandler OnRemove;

		/// <summary>
		/// 親から生成するように;
		/// </summary>
		public MixiObjectComponentCollection( MixiObjectComponent parent )
		{
			if ( parent == null ) throw new ArgumentNullException( "parent" );
			if ( parent.IsLeaf ) throw new ArgumentException( "葉を親にすることは出来ません" );
			// Synchronized, so each single call on the list is locked, but a sequence of calls
			// such as Add followed by its event is not one locked step.
			InnerList = ArrayList.Synchronized( new ArrayList() );
			this.parent = parent;
		}
		
		public MixiObjectComponent this[int index]               
		{
			get 
			{
				return (MixiObjectComponent)InnerList[index]; 
			}
		}

		/// <summary>
		/// コレクションに値を追加する
		/// </summary>
		public int Add(MixiObjectComponent item)
		{
			// Parent is set before the item is added, so OnInsert handlers see the finished link.
			// The event receives the index the item landed at, which is the old Count.
			item.Parent = parent;
			int ret = InnerList.Add(item);
			if ( OnInsert != null ) OnInsert( this, ret, item );
			return ret;
		}

		/// <summary>
		/// コレクションの値を追加する
		/// </summary>
		public void AddRange(MixiObjectComponentCollection collection)
		{
			foreach ( MixiObjectComponent mixiObject in collection )
			{
				Add( mixiObject );
			}
		}

		/// <summary>
		/// コレクションにアイテムを挿入する
		/// </summary>
		public void Insert(int index, MixiObjectComponent item)     
		{
			item.Parent = parent;
			InnerList.Insert(index, item);
			if ( OnInsert != null ) OnInsert( this, index, item );
		}

		/// <summary>
		///  アイテムを引数に指定してアイテムを削除を行う
		/// </summary>
		public void Remove( MixiObjectComponent item )
		{
			int index = InnerList.IndexOf( item );
			if ( index != -1 ) 
			{
				item.Parent = parent;
				RemoveAt( index );
			}
		}

		/// <summary>
		/// インデックスを指定してアイテムを削除を行う
		/// </summary>
		public void RemoveAt( int index )
		{	
			// Checked first, so an invalid index throws before any item's Parent is touched.
			if ( index < 0 || index >= InnerList.Count ) throw new ArgumentOutOfRangeException( "index" );
			MixiObjectComponent oldValue = this[index];	
			oldValue.Parent = null;
			InnerList.RemoveAt(index);
			// Handlers receive the index the item had before removal and the removed item, whose
			// Parent is already null.
			if ( OnRemove != null ) OnRemove( this, index, oldValue );
		}

		/// <summary>
		/// アイテムが存在すればtrueを、存在しなければfalseを返す
		/// </summary>
		public bool Contains(MixiObjectComponent item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// アイテムがコレクション内のどこに存在するか取得
		/// </summary>
		public int IndexOf(MixiObjectComponent item)
		{
			return InnerList.IndexOf(item);
		}

		public void Clear()
		{
			// Unlinks every child but raises no OnRemove events.
			foreach ( MixiObjectComponent mixiObject in InnerList )
			{
				mixiObject.Parent = null;
			}
			InnerList.Clear();
		}

		/// <summary>
		/// Lets foreach walk the items, as AddRange does.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return InnerList.GetEnumerator();
		}

		public int Count { get { return InnerList.Count; } }
	}
}
