/*
 * Holds a diary's comment count, last update time, last updater's name and ID, and title as page
 * values. A change to the comment count or to the title marks the diary Updated. GetDisplayText
 * combines the name, the updater's name and the count for display.
 */
using System;

namespace mixibrowse.Object
{
    /// <summary>
    /// 日記の情報を取り扱います。
    /// </summary>
    public class Diary : MixiPage
    {
        /// <summary>
        /// コメント数が不明であることを示す値です。
        /// CommentCountプロパティがこの値と等しい場合、
        /// コメント数が不明であることがわかります。
        /// </summary>
        public static int COMMENT_COUNT_UNKNOWN = -1;

        /// <summary>
        /// DiaryオブジェクトのCommentCountプロパティは、
        /// コメントの数を設定または取得できるプロパティです。
        /// 不明な場合は COMMENT_COUNT_UNKNOWN を返します。
        /// </summary>
        public int CommentCount {
            get {
                try {
                    // A value that fails to convert gives COMMENT_COUNT_UNKNOWN. A null string
                    // converts to 0 instead.
                    return Convert.ToInt32(GetValue("CommentCount"));
                } catch {
                    return COMMENT_COUNT_UNKNOWN;
                }
            }
            set {
                // The current count is compared before it is stored, so only a different value
                // sets Updated; the flag is never cleared here.
                if (CommentCount!=value) {
                    Updated = true;
                }
                SetValue("CommentCount", value);
            }
        }

        /// <summary>
        /// 最終更新日時を取得または設定します。
        /// </summary>
        public string Time {
            get {
                return GetValue("Time");
            }
            set {
                SetValue("Time", value);
            }
        }

        /// <summary>
        /// 最終更新ユーザの名前を取得または設定します。
        /// </summary>
        public string PersonName {
            get {
                return GetValue("PersonName");
            }
            set {
                SetValue("PersonName", value);
            }
        }

        /// <summary>
        /// 最終更新ユーザのIDを取得または設定します。
        /// </summary>
        public string PersonID {
            get {
                return GetValue("PersonID");
            }
            set {
                SetValue("PersonID", value);
            }
        }

        /// <summary>
        /// 日記のタイトルを取得または設定します。
        /// </summary>
        public string Value {
            get {
                return GetValue("Value");
            }
            set {
                // A changed title marks the diary as Updated too, checked before SetValue
                // overwrites the old value.
                if (Value!=value) {
                    Updated = true;
                }
                SetValue("Value", value);
            }
        }
        
        public Diary(string id) : base(id, MixiObjectType.Diary)
        {
        }

        internal override string GetDisplayText()
        {
            // Name "D", PersonName "P" and CommentCount 3 give "D (P) (3)". An empty PersonName or
            // an unknown count drops its part.
            string retVal = Name;
            if (PersonName!=string.Empty)
                retVal += " (" + PersonName + ")";
            if (CommentCount!=COMMENT_COUNT_UNKNOWN)
                retVal += " (" + CommentCount + ")";

            return retVal;
        }
    }
}
