/*
 * Holds a user's profile as page values: full name, sex, location, birthday, birth year, blood
 * type, hobby, hometown, introduction, photo URL and friend count. Sex and BloodType are enums
 * whose Description attributes carry the labels to display. The typed properties convert stored
 * text back through the typed GetValue overload. SetBirthYearFromAge works out a birth year from
 * an age and the current year.
 */
using System;
using System.ComponentModel;

namespace mixibrowse.Object
{
    public enum Sex
    {
        /// <summary>
        /// Unknown is listed first, so it has the value 0 and is the enum's default.
        /// </summary>
        [Description("?")]     Unknown,
        [Description("男性")]  Male,
        [Description("女性")]  Female,
    }

    public enum BloodType
    {
        /// <summary>
        /// Unknown is first here too, so it has the value 0 and is the default.
        /// </summary>
        [Description("?")]     Unknown,
        [Description("A型")]   A,
        [Description("B型")]   B,
        [Description("O型")]   O,
        [Description("AB型")]  AB,
        [Description("その他")]Other,
    }   
    /// <summary>
    /// ユーザについての情報を管理します。
    /// </summary>
    public class Person : MixiPage
    {
        /// <summary>
        /// 氏名を取得または設定します。
        /// </summary>
        public string FullName {
            get {
                return GetValue("FullName");
            }
            set {
                SetValue("FullName", value);
            }
        }

        /// <summary>
        /// 性別を取得または設定します。
        /// </summary>
        public Sex Sex {
            get {
                // The typed GetValue converts the stored text into a Sex value.
                return (Sex) GetValue("Sex", typeof(Sex));
            }
            set {
                SetValue("Sex", value);
            }
        }

        /// <summary>
        /// 地域を取得または設定します。
        /// </summary>
        public string Location {
            get {
                return GetValue("Location");
            }
            set {
                SetValue("Location", value);
            }
        }

        /// <summary>
        /// 生年月日を取得または設定します。
        /// </summary>
        public string Birthday {
            get {
                return GetValue("Birthday");
            }
            set {
                SetValue("Birthday", value);
            }
        }
        
        /// <summary>
        /// 生年を取得または設定します。
        /// </summary>
        public int BirthYear {
            get {
                // The typed GetValue converts the stored text into an int.
                return (int) GetValue("BirthYear", typeof(int));
            }
            set {
                SetValue("BirthYear", value);
            }
        }

        /// <summary>
        /// 血液型を取得または設定します。
        /// </summary>
        public BloodType BloodType {
            get {
                return (BloodType) GetValue("BloodType", typeof(BloodType));
            }
            set {
                SetValue("BloodType", value);
            }
        }

        /// <summary>
        /// 趣味を取得または設定します。
        /// </summary>
        public string Hobby {
            get {
                return GetValue("Hobby");
            }
            set {
                SetValue("Hobby", value);
            }
        }

        /// <summary>
        /// 出身地を取得または設定します。
        /// </summary>
        public string Hometown {
            get {
                return GetValue("Hometown");
            }
            set {
                SetValue("Hometown", value);
            }
        }

        /// <summary>
        /// 紹介文を取得または設定します。
        /// </summary>
        public string Introduction {
            get {
                return GetValue("Introduction");
            }
            set {
                SetValue("Introduction", value);
            }
        }
        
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
        /// フレンド数を取得または設定します。
        /// </summary>
        public int MyMixiCount {
            get {
                // Converted through the typed GetValue, the same way as BirthYear.
                return (int) GetValue("MyMixiCount", typeof(int));
            }
            set {
                SetValue("MyMixiCount", value);
            }
        }

        public Person(string id) : this(id, MixiObjectType.Person)
        {
        }

        /// <summary>
        /// Lets derived classes build a Person with a different MixiObjectType.
        /// </summary>
        protected Person(string id, MixiObjectType type) : base(id, type)
        {
        }


        /// <summary>
        /// 年齢から生年を設定します。
        /// </summary>
        public void SetBirthYearFromAge(int age)
        {
            // Age 30 in year Y gives Y - 30. The calculation does not check whether the birthday
            // has passed this year, so it can be one year later than the true birth year.
            BirthYear = DateTime.Now.Year - age;
        }
    }    
}
