/*
 * Builds the tree of stored mixi items on the composite pattern. A component is either a
 * composite, which owns a child collection, or a leaf, whose Children is null. Each component
 * keeps a Parent link that the child collection sets and clears as items are added and removed.
 * Create is the factory that turns a stored type back into an object.
 */
using System;

namespace mixibrowse.Object
{
	/// <summary>
	/// オブジェクトの思想をまとめるためのドキュメント
	/// MixiObject:
	///		MixiObjectComponent: データベースに保存される部分。
	///			MixiObjectComposite: コンポジットパターン圧縮が適用される部分
	///			MixiObjectLeaf: 葉
	///		MixiPage: 
	///			各ページクラスの組み合わせ
	///				Form
	///				==Ashiato
	///					Tr
	///				==Diary
	///					匿名
	///					フレンド限定
	///					Mixi限定
	///					マイミク限定
	///				==Comment
	///				Title
	///				タイトル
	///				本文
	///				
	/// </summary>
	public abstract class MixiObjectComponent : MixiObject
	{
		/// <summary>
		/// 子のコレクション
		/// </summary>
		[ System.ComponentModel.Browsable(false) ]
		public abstract MixiObjectComponentCollection Children { get ; }
		
		/// <summary>
		///「葉」か「コンポジット」か
		/// </summary>
		[ System.ComponentModel.Browsable(false) ]
		public abstract bool IsLeaf { get; }

		/// <summary>
		/// 親（人数たんねえーの）
		/// </summary>
		[ System.ComponentModel.Browsable(false) ]
		public virtual MixiObjectComponent Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		protected MixiObjectComponent parent;

		// コンストラクタあれこれ
		protected MixiObjectComponent( MixiObjectType type ) : this( string.Empty, type )
		{
		}
		
		protected MixiObjectComponent( string n, MixiObjectType type ) : base( n, type )
		{
		}

		public static MixiObjectComponent Create( MixiObjectType type, string name )
		{
			switch ( type )
			{
				// Only these six types can be created. Root, Ashiato and DiaryComment ignore the
				// name, and any other type throws ArgumentException.
				case MixiObjectType.Tab:
					return new MixiObjectTab( name );
				case MixiObjectType.Folder:
					return new MixiObjectFolder( name );
				case MixiObjectType.Root:
					return new MixiObjectRoot();
				case MixiObjectType.Link:
					return new MixiObjectLink( name );
				case MixiObjectType.Ashiato:
					return new Ashiato();
				case MixiObjectType.DiaryComment:
					return new DiaryComment();
				default:
					throw new ArgumentException( "タイプ" + type.ToString() + "は作成することができません" );
			}
		}
	}

	/// <summary>
	/// 複合オブジェクトのクラスです。
	/// フォルダ、タブを表します。
	/// IDはフォルダ名に対応します。
	/// </summary>
	public abstract class MixiObjectComposite : MixiObjectComponent
	{
		/// <summary>
		/// 子のコレクション
		/// </summary>
		public override MixiObjectComponentCollection Children
		{
			// Never null for a composite, because it is created in the constructor and has no
			// setter.
			get { return children; }
		}

		/// <summary>
		///「葉」か「コンポジット」か
		/// </summary>
		public override bool IsLeaf
		{
			get { return false; }
		}
	

		/// <summary>
		/// フォルダ、ルートの開閉コンフィグ値
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool Expanded { get { return (bool)GetValue("Expanded",typeof(bool)); } set { SetValue("Expanded",value); } }

		
		MixiObjectComponentCollection children;

		protected MixiObjectComposite( MixiObjectType type ) : this( string.Empty, type )
		{
		}

		protected MixiObjectComposite( string n, MixiObjectType type ) : base( n, type )
		{
			// The collection constructor checks IsLeaf on this object, which already returns false
			// here, so a composite always passes as a parent. Expanded, stored through SetValue as
			// "True" or "False", reads back as false when never set.
			this.children = new MixiObjectComponentCollection( this );
		}
	}

	/// <summary>
	/// 葉オブジェクトのクラスです。
	/// </summary>
	public abstract class MixiObjectLeaf : MixiObjectComponent
	{		
		/// <summary>
		/// 子のコレクション
		/// </summary>
		public override MixiObjectComponentCollection Children
		{
			// Leaves have no children, so callers test IsLeaf before enumerating Children.
			get { return null; }
		}

		/// <summary>
		///「葉」か「コンポジット」か
		/// </summary>
		public override bool IsLeaf
		{
			get { return true; }
		}
		
		protected MixiObjectLeaf( MixiObjectType type ) : this( string.Empty, type )
		{
		}

		protected MixiObjectLeaf( string n, MixiObjectType type ) : base( n, type )
		{
		}
	}
}
