/*
 * Links a comment to the Diary it belongs to: Url is read and written on that diary, while
 * PersonName and Value are kept on the comment itself. The id constructor fetches or creates the
 * Diary through MixiBrowse.PageCache and points the link at it. TargetObjectChanged keeps the
 * diary field in step with the link and rejects any target that is not a Diary.
 */
using System;
using mixibrowse.Object;

namespace mixibrowse.Object
{
    /// <summary>
    /// DiaryCommentオブジェクトは、日記のコメントについての
    /// 情報を管理するオブジェクトです。
    /// </summary>
    public class DiaryComment : MixiObjectLink
    {
        /// <summary>
        /// Updated by the id constructor and by TargetObjectChanged; Url reads and writes through
        /// it.
        /// </summary>
        private Diary diary;

        public string Url {
            get {
                return diary.Url;
            }
            set {
                diary.Url = value;
            }
        }

        /// <summary>
        /// コメントしたユーザ名を取得または設定します。        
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
        /// コメントを取得または設定します。
        /// </summary>
        public string Value {
            get {
                return GetValue("Value");
            }
            set {
                SetValue("Value", value);
            }
        }

        /// <summary>
        /// DiaryCommentの新しいインスタンスを初期化します。
        /// </summary>
        public DiaryComment() : base(MixiObjectType.DiaryComment)
        {
        }
        
        /// <summary>
        /// idからDiaryCommentの新しいインスタンスを初期化します。
        /// </summary>
        public DiaryComment(string id) : base(MixiObjectType.DiaryComment)
        {
            // GetDiary with createNew true creates and saves a new diary entry when the id is not
            // cached.
            diary = MixiBrowse.PageCache.GetDiary(id);
            TargetType = diary.Type;
            TargetID = diary.ID;
        }
        
        protected override void TargetObjectChanged(MixiPage oldPage, MixiPage newPage)
        {
            base.TargetObjectChanged(oldPage, newPage);

            // A target that is not a Diary throws. A null target is allowed and sets diary to
            // null, so Url cannot be read until a Diary is linked again.
            if (targetObject!=null && !(targetObject is Diary)) {
                throw new InvalidOperationException("DiaryCommentオブジェクトはDiaryへのリンクでなければなりません");
            } else {
                diary = (Diary) targetObject;
            }
        }
        
        internal override string GetDisplayText()
        {
            // Value "V" and PersonName "P" give "V(P)", with no space before the parenthesis.
            return Value + "(" + PersonName + ")";
        }
    }
}
