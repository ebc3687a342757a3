/*
 * Base class for mixi items that stores every property as a string in one Hashtable keyed by name.
 * Typed properties write through SetValue, which stores the value's ToString and raises
 * ValueChanged only when the stored string changes. They read back through the typed GetValue,
 * which parses the string. The object type is fixed at construction and cannot be set as a value.
 */
using System;
using System.Collections; // Hashtable
using System.Text.RegularExpressions; // Regex
using System.Reflection; // MethodInfo
using System.ComponentModel; // Description, Browsable

namespace mixibrowse.Object
{
	/// <summary>
	/// mixi内部の個々の値を表すクラスです。
	/// 日記やコメントなど実際の情報を表します。
	/// </summary>
	public abstract class MixiObject
	{
		/// <summary>
		/// 値が変更された時発行されるイベント
		/// </summary>
		public event ValueChangedEventHandler ValueChanged;

		Hashtable values;
		MixiObjectType type;

		/// <summary>
		/// 名前
		/// </summary>
		[ Description("アイテムの名前を設定します。")]
		public string Name { set{ SetValue( "Name", value ); } get{ return GetValue("Name"); } }
	
		/// <summary>
		/// オブジェクトのタイプ
		/// </summary>
		[ Browsable(false) ]
		public MixiObjectType Type { get { return type; } }

		//
		// constructor
		//

		protected MixiObject( MixiObjectType type ) : this( String.Empty, type ) {}
		protected MixiObject( string n, MixiObjectType type )
		{
			// Created before Name is assigned, because the Name setter goes through SetValue.
			this.values = new Hashtable();
			this.Name = n;
			this.type = type;
		}

		//
		// method
		//
		
		protected bool Contains( string key )
		{
			return values.Contains( key );
		}

		public void Remove( string key )
		{
			values.Remove( key );
		}

		/// <summary>
		/// キーを全て取得する
		/// </summary>
		/// <returns></returns>
		public System.Collections.ICollection GetValueKeys()
		{
			return values.Keys;
		}
		
		/// <summary>
		/// プロパティハメるのに使ってください。
		/// </summary>
		public string this[ string key ] 
		{ 
			set { SetValue( key, value ); } 
			get { return GetValue( key ); } 
		}
	
		internal virtual string GetValue( string key )
		{
			if ( values.Contains( key ) )
			{
				return (string)values[ key ];
			}
			// A missing key reads as an empty string, never null.
			return string.Empty;
		}
			
		/// <summary>
		/// Parses the string with Enum.Parse for an enum, else with the type's static
		/// Parse(string). A missing key or a failure returns a default instance, for example false
		/// for bool.
		/// </summary>
		internal virtual object GetValue( string key, Type type )
		{
			try
			{
				if ( values.Contains( key ) )
				{
					string str = (string)values[ key ];
					if ( type.IsEnum )
					{
						return Enum.Parse( type, str );
					}
					MethodInfo parse = type.GetMethod("Parse", new Type[] {typeof(string) });
					return parse.Invoke( null, new object[] { str } );
				}
			}
			catch
			{
			}
			return Activator.CreateInstance(type);
		}
			
		
		internal virtual void SetValue( string key, object val )
		{
			// Refusing a stored value named Type keeps that key out of GetValueKeys and
			// CopyValuesTo.
			if ( key == "Type" ) throw new NotSupportedException( "Type はあとから変更できません" );
			if ( !values.Contains( key ) )
			{
				// Checked only for new keys. The key needs at least one word character anywhere,
				// so "a-b" passes while "" or "--" is rejected.
				Regex regex = new Regex( @"\w+" );
				if ( !regex.IsMatch( key ) ) 
					throw new ArgumentException( key + "をキーに値を設定できません" );
			}
			string strVal = val is string ? (string) val : val.ToString();
			// A missing key gives null on the right, so the first assignment of a key always
			// stores it and raises the event.
			if ( !strVal.Equals( values[key] as string ) ) // Addすると前の値がEQUALをオーバーライドするので参照一致になってしまう。
			{
				values[key] = strVal;
				if ( ValueChanged != null ) 
				{
					ValueChanged( this, key, strVal );
				}
			}
		}

		/// <summary>
		/// ハッシュテーブルをコピーする。
		/// </summary>
		internal void CopyValuesTo( MixiObject target )
		{
			foreach ( string key in values.Keys )
			{
				// Goes through SetValue, so the target raises ValueChanged for every key whose
				// string differs from its own.
				target.SetValue( key, values[key] );
			}
		}

		public static string TypeToString( MixiObjectType type )
		{
			return Enum.GetName( typeof(MixiObjectType), type );
		}

		public static MixiObjectType StringToType( string type )
		{
			// Throws ArgumentException for a name that is not a MixiObjectType member.
			return (MixiObjectType)Enum.Parse( typeof(MixiObjectType), type );
		}
		
		public static int TypeToIconIndex( MixiObjectType type )
		{
			switch ( type )
			{
				case MixiObjectType.Folder: return 1;
				case MixiObjectType.Tab: return 3;
				case MixiObjectType.Person: return 4;
				case MixiObjectType.CommunityBBS: return 6;
				// Ashiato shares Person's icon 4, and any type not listed gets 0.
				case MixiObjectType.Ashiato: return 4;
				case MixiObjectType.Diary: return 5;
			}
			return 0;
		}
	}
}
