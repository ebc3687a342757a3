/*
 * Base class for the page types kept in the disk cache. The ID is stored in its own read-only
 * field, and the rest of the data lives in MixiObject's string values. Create builds one of the
 * four cacheable page types from a type and an ID. GetCachedPage looks the page up again through a
 * MixiPageCache by its ID and type.
 */
using System;

namespace mixibrowse.Object
{
    /// <summary>
    /// すべてのページに対応するオブジェクトが派生するクラスです。ローカルキャッシュにデータが保存されます。 
    /// </summary>
    public class MixiPage : MixiObject
    {
        /// <summary>
        /// ページのIDです。このフィールドを直接変更することはできません。
        /// </summary>
        private string id;

        // プロパティ
        /// <summary>
        /// ページのIDを示します。
        /// </summary>
        public string ID {
            get{ return id; }
        }
        
        /// <summary>
        /// ページのURLを取得または設定します。
        /// </summary>
        public string Url {
            get { return GetValue("Url"); }
            set { SetValue("Url", value); }
        }
        
        /// <summary>
        /// ページを開いたかどうかを取得または設定します。
        /// </summary>
        public bool Visited {
            get {
                // The typed GetValue overload converts the stored text into a bool.
                return (bool) GetValue("Visited", typeof(bool));
            }
            set {
                // Stored as the text "True" or "False".
                SetValue("Visited", value.ToString());
            }
        }

        /// <summary>
        /// このページに最近更新があったかどうかを示す値を取得または設定します。
        /// updatedがtrueならば、このページの情報は最近更新がありました。
        /// </summary>
        public bool Updated {
            get {
                return (bool) GetValue("Updated", typeof(bool));
            }
            set {
                SetValue("Updated", value.ToString());
            }
        }

        /// <summary>
        /// MixiPageの新しいインスタンスを初期化します。
        /// MixiPageはMixiObjectから派生しますが、IDを必要とします。
        /// </summary>
        /// <param name="id">ページのID</param>
        /// <param name="type">ページのタイプ</param>
        protected MixiPage(string id, MixiObjectType type) : base(string.Empty, type)
        {
            // The base constructor is given an empty string, so the page ID exists only in this
            // field and cannot be changed after construction.
            this.id = id;
        }

        // 内部実装メソッド

        /// <summary>
        /// 指定されたIDからキャッシュを取得して返します
        /// </summary>
        /// <returns>IDをもつキャッシュオブジェクト</returns>
        internal virtual MixiPage GetCachedPage()
        {
            // Uses the application-wide cache held in MixiBrowse.PageCache.
            return GetCachedPage(MixiBrowse.PageCache);
        }

        internal virtual MixiPage GetCachedPage(MixiPageCache cache)
        {
            // GetPage uses createNew true, so a page that is not cached is created and saved. A
            // type with no cache, such as Comment, throws ArgumentException.
            return cache.GetPage(ID, Type);
        }

        /// <summary>
        /// 表示用の文字列を取得します。
        /// </summary>
        /// <returns>表示用の文字列</returns>
        internal virtual string GetDisplayText()
        {
            return Name;
        }

        /// <summary>
        /// ページを作成する
        /// </summary>
        /// <returns>新しい MixiPage オブジェクト</returns>
        public static MixiPage Create(MixiObjectType type, string id)
        {
            // Gives the page an empty Url. When GetCache reads a file afterwards, a stored Url
            // replaces it.
            return Create(type, id, string.Empty);
        }
        /// <summary>
        /// The page is made with url as its Url.
        /// </summary>
        public static MixiPage Create(MixiObjectType type, string id, string url)
        {
            // The object initializer sets Url right after the constructor, before the page is
            // registered with any cache.
            switch (type)
            {
                case MixiObjectType.Community:
                    return new Community(id) { Url = url };
                case MixiObjectType.Diary:
                    return new Diary(id) { Url = url };
                case MixiObjectType.Person:
                    return new Person(id) { Url = url };
                case MixiObjectType.CommunityBBS:
                    return new CommunityBBS(id) { Url = url };
                default :
                    // Every type except the four above ends here, including Comment, Ashiato and
                    // DiaryComment.
                    throw new ArgumentException("タイプ"+type+"は作成することができません");
            }
        }
    }
}
