/*
 * Holds one comment's time, author name, author ID and body as page values. Its ID comes from a
 * counter shared by the whole process rather than from the site. MixiPage.Create has no case for
 * MixiObjectType.Comment, and MixiPageCache keeps no cache for that type.
 */
using System;

namespace mixibrowse.Object
{
    /// <summary>
    /// 日記やコミュニティBBSなどのページが持つコメントデータを格納するオブジェクトです。
    /// ページキャッシュには保存されませんので注意してください。
    /// </summary>
    public class Comment : MixiPage
    {
        
        /// <summary>
        /// Each new comment takes the next number as its ID.
        /// </summary>
        private static int idCounter = 0;

        /// <summary>
        /// Interlocked.Increment gives each constructor call a distinct number, even across
        /// threads, and the first comment gets "1". The counter starts at 0 again on every run, so
        /// the numbers repeat between runs.
        /// </summary>
        public Comment() : base(Convert.ToString(System.Threading.Interlocked.Increment(ref idCounter)), MixiObjectType.Comment)
        {
        }
        
        /// <summary>
        /// コメントされた時刻を設定、または取得します。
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
        /// コメントしたユーザ名を取得、または設定します。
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
        /// コメントしたユーザのPersonObjectのIDを取得、または設定します。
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
        /// コメント本文を取得、または設定します。
        /// </summary>
        public string Value {
            get {
                return GetValue("Value");
            }
            set {
                SetValue("Value", value);
            }
        }
    }
}
