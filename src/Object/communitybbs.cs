/*
 * Holds a community board topic's comment count, owning community, creation time, author name and
 * ID, and body as page values. The comment count is read with a fallback to -1, and changing it
 * marks the page Updated. GetDisplayText builds a list label from the name, the community name and
 * the count.
 */
using System;

namespace mixibrowse.Object
{
	/// <summary>
	/// コミュニティの掲示板ページの情報を取り扱います。
	/// </summary>
	public class CommunityBBS : MixiPage {
        /// <summary>
        /// コメント数が不明であることを示す値です。
        /// CommentCount がこの値と等しい場合に、コメント数が不明である事を判定できます。
        /// </summary>
        public static int COMMENT_COUNT_UNKNOWN = -1;
        
        /// <summary>
        /// CommunityBBSオブジェクトのコメント数プロパティです。
        /// コメント数が未知の場合は COMMENT_COUNT_UNKNOWN を返します。
        /// </summary>
        public int CommentCount {
            get {
                // Only conversion failures end up here. Convert.ToInt32 returns 0 for a null
                // string, so that case reads as 0 comments, not unknown.
                try {
                    return Convert.ToInt32(GetValue("CommentCount"));
                } catch {
                    return COMMENT_COUNT_UNKNOWN;
                }
            }
            set {
                // The old count is read before SetValue so a real change can be detected. Going
                // from unknown (-1) to 5 sets Updated, while setting the same value leaves Updated
                // as it was instead of clearing it.
                if (CommentCount!=value) {
                    Updated = true;
                }
                SetValue("CommentCount", value);
            }
        }
        
        /// <summary>
        /// ページが所属しているコミュニティのID。
        /// </summary>
        public string CommunityID {
            get {
                return GetValue("CommunityID");
            }
            set {
                SetValue("CommunityID", value);
            }
        }
        
        /// <summary>
        /// ページが所属しているコミュニティの名前。
        /// </summary>
        public string CommunityName {
            get {
                return GetValue("CommunityName");
            }
            set {
                SetValue("CommunityName", value);
            }
        }
        
        /// <summary>
        /// トピック作成された時刻。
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
        /// 作成者の名前。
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
        /// 作成者のPersonオブジェクトの ID。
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
        /// トピック本文。
        /// </summary>
        public string Value {
            get {
                return GetValue("Value");
            }
            set {
                SetValue("Value", value);
            }
        }

        public CommunityBBS(string id) : base(id, MixiObjectType.CommunityBBS)
        {
        }

        internal override string GetDisplayText()
        {
            // Name "T", CommunityName "C" and CommentCount 12 give "T (C) (12)". When the
            // community name is empty and the count is unknown, only "T" is returned.
            string retVal = Name;
            if (CommunityName!=string.Empty)
                retVal += " (" + CommunityName + ")";
            if (CommentCount!=COMMENT_COUNT_UNKNOWN)
                retVal += " (" + CommentCount + ")";

            return retVal;
        }
    }
}
