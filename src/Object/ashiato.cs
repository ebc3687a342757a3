/*
 * Wraps a link to a Person page and reads that person's ID, Url and Name through it, while keeping
 * its own Time value. The id constructor fetches or creates the Person through
 * MixiBrowse.PageCache and points the link at it. TargetObjectChanged stores the linked object in
 * the person field, so ID, Url and Name work only once that field holds a Person. GetDisplayText
 * puts the time in front of the name.
 */
using System;

using mixibrowse.Object;

namespace mixibrowse.Object
{
    /// <summary>
    /// Ashiatoオブジェクトは、あしあとのようなページが持つデータを取り扱います。
    /// </summary>
    public class Ashiato : MixiObjectLink
    {
        /// <summary>
        /// Set only by TargetObjectChanged; null when the link has no target.
        /// </summary>
        private Person person;

        public string ID {
            get {
                return person.ID;
            }
        }
        
        public string Url {
            get {
                return person.Url;
            }
            set {
                person.Url = value;
            }
        }
                
        public string Name {
            get {
                return person.Name;
            }
            set {
                person.Name = value;
            }
        }

        /// <summary>
        /// あしあとを残した時刻を取得または設定します。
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
        /// Ashiatoの新しいインスタンスを初期化します。
        /// </summary>
        public Ashiato() : base(MixiObjectType.Ashiato)
        {
        }

        /// <summary>
        /// idからAshiatoの新しいインスタンスを初期化します。
        /// </summary>
        public Ashiato(string id) : base(MixiObjectType.Ashiato)
        {
            // GetPerson with no createNew flag creates and saves a new Person entry when the id is
            // not cached yet.
            MixiPage page = MixiBrowse.PageCache.GetPerson(id);
            TargetType = page.Type;
            TargetID = page.ID;
        }
        
        protected override void TargetObjectChanged(MixiPage oldPage, MixiPage newPage)
        {
            base.TargetObjectChanged(oldPage, newPage);

            // Any target that is not a Person is rejected. A null target is let through and clears
            // the person field.
            if (targetObject!=null && !(targetObject is Person)) {
                throw new InvalidOperationException("AshiatoオブジェクトはPersonへのリンクでなければなりません");
            } else {
                person = (Person) targetObject;
            }
        }
        internal override string GetDisplayText()
        {
            // With Time "10:05" and Name "N" this gives "10:05 N"; when Time is null only the name
            // is returned.
            return ((Time!=null) ? Time + " " : "") + Name;
        }
    }
}
