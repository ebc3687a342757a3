/*
 * Holds a community's photo URL, category, opening date, administrator ID, member count,
 * participation level and details as page values. The int properties convert the stored text back
 * to numbers. CommunityCategory pairs category numbers with their Japanese labels by array index.
 */
using System;
using System.ComponentModel;

namespace mixibrowse.Object
{
    public class CommunityCategory
    {
        private int category = 0;

        /// <summary>
        /// Index 0 is the empty label, which is also what Parse falls back to.
        /// </summary>
        public readonly string[] categoryName = { 
            "", "学校", "会社、団体", "サークル、ゼミ", "地域", "同年代", "音楽", "スポーツ", "ゲーム", "映画", "本、マンガ", "アート", "PC、インターネット", "グルメ、お酒", "旅行", "動物、ペット", "趣味", "ビジネス、経済", "学問、研究", "その他", "内定者", "テレビ番組", "芸能人、有名人", "お笑い", "車、バイク", "ファッション", "占い", "アダルト" };
        /// <summary>
        /// Being private, this constructor can be called only from code inside CommunityCategory.
        /// </summary>
        private CommunityCategory() {
        }

        public override string ToString()
        {
            return categoryName[category];
        }

        /// <summary>
        /// Does a linear search for an exact match. "ゲーム" returns 8, and any unmatched text returns
        /// 0, the same as the empty label.
        /// </summary>
        public int Parse(string val) {
            for (int i = 0; i < categoryName.Length; i++) {
                if (categoryName[i] == val) {
                    return i;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// コミュニティの情報を取り扱います。
    /// </summary>
    public class Community : MixiPage
    {
        /// <summary>
        /// プロフィール写真 の URL。
        /// </summary>
        public string Photo {
            get {
                return GetValue("Photo");
            }
            set {
                SetValue("Photo", value);
            }
        }

        /// <summary>
        /// カテゴリ。
        /// </summary>
        public int Category {
            get {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for text
                // that is not a number, including "".
                return Convert.ToInt32(GetValue("Category"));
            }
            set {
                SetValue("Category", value);
            }
        }

        /// <summary>
        /// 開設日。
        /// </summary>
        public string OpenDate {
            get {
                return GetValue("OpenDate");
            }
            set {
                SetValue("OpenDate", value);
            }
        }

        /// <summary>
        /// コミュニティ管理者 PersonオブジェクトのID。
        /// </summary>
        public int AdministratorID {
            get {
                // Converts the same way as Category, so a null value reads as 0.
                return Convert.ToInt32(GetValue("AdministratorID"));
            }
            set {
                SetValue("AdministratorID", value);
            }
        }

        /// <summary>
        /// メンバー数。
        /// </summary>
        public int MemberCount {
            get {
                return Convert.ToInt32(GetValue("MemberCount"));
            }
            set {
                SetValue("MemberCount", value);
            }
        }

        /// <summary>
        /// 参加レベル。
        /// </summary>
        public int Level {
            get {
                // Unlike the properties above, this one relies on the typed GetValue overload to
                // convert the stored text.
                return (int) GetValue("Level", typeof(int));
            }
            set {
                SetValue("Level", value);
            }
        }

        /// <summary>
        /// コミュニティ詳細。
        /// </summary>
        public string Details {
            get {
                return GetValue("Details");
            }
            set {
                SetValue("Details", value);
            }
        }

        public Community(string id) : base(id, MixiObjectType.Community)
        {
        }
    }
}
