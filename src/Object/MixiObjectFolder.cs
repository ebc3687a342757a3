/*
 * Adds touring settings to a composite tree node: a script file name, an enable flag and a child
 * limit, all kept in the base value store. Setting ScriptFileName asks the tour script collection
 * to bind a script to this folder, and keeps the name only if a script comes back. The folder
 * takes that collection from MixiBrowse.Scripts when it is built. Tour runs the bound script only
 * when touring is enabled and a script is bound. Because the constructor reads MixiBrowse.Scripts,
 * building a folder before MixiBrowse.Start has set it throws.
 */
using System;
using System.ComponentModel;

using mixibrowse.script;

namespace mixibrowse.Object
{
    /// <summary>
    /// MixiObjectFolderオブジェクトは巡回機能を備えたMixiObjectComponentです。
    /// </summary>
    /// <seealso cref="MixiObjectFolderEditor"/>
    /// <seealso cref="TourScript"/>
    public class MixiObjectFolder : MixiObjectComposite
    {
        private TourScript tourScript;
        private TourScriptCollection tourScriptCollection;

        /// <summary>
        /// 巡回をするスクリプトファイルのファイル名です。
        /// </summary>
        [CategoryAttribute("巡回")]
        [Description("巡回を行うスクリプト名を設定します。")]
        public string ScriptFileName
        {
            get {
                return GetValue("ScriptFileName");
            }
            set {
                SetValue("ScriptFileName", value);
            }
        }

        /// <summary>
        /// 巡回を行うかを判定する値を取得または設定します。
        /// </summary>
        [DescriptionAttribute("巡回を行うかどうかを設定します。")]
        [CategoryAttribute("巡回")]
        public bool TourEnabled
        {
            get {
                return (bool) GetValue("TourEnabled", typeof(bool)) ;
            }
            set {
                SetValue("TourEnabled", value);
            }
        }

        /// <summary>
        /// スクリプト オブジェクトを返します。
        /// </summary>
        [Browsable(false)]
        public TourScript TourScript {
            get {
                return tourScript;
            }
        }

        /// <summary>
        /// 最大保存数を取得または設定します。
        /// この値以上のアイテムが追加され次第、古いアイテムから順に削除されます。
        /// </summary>
        [DescriptionAttribute("巡回後、ツリーに表示する最大アイテム数を設定します。")]
        [CategoryAttribute("巡回")]
        public int MaxChildren
        {
            get {
                return (int) GetValue("MaxChildren", typeof(int)) ;
            }
            set {
                SetValue("MaxChildren", value);
            }
        }
        /// <summary>
        /// MixiObjectFolderの新しいインスタンスを初期化します。
        /// </summary>
        public MixiObjectFolder() : this(string.Empty)
        {
        }
        
        /// <summary>
        /// 指定した名前を持つMixiObjectFolderの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="n">MixiObjectFolderの名前を表す文字列。</param>
        public MixiObjectFolder(string n) : base(n, MixiObjectType.Folder)
        {
            // Cached once, so a later change to MixiBrowse.Scripts does not reach a folder that
            // already exists.
            tourScriptCollection = MixiBrowse.Scripts.TourScriptCollection;
        }
        internal override void SetValue(string key, object val)
        {
            if (key=="ScriptFileName") {
                // Binding uses the text form of val, while the base store receives val itself.
                string str = (val is string) ? (string) val : val.ToString();

                if (val==null || str==string.Empty) {
                    throw new ArgumentNullException();
                }

                // The script is bound first and the name stored only if binding returned a script,
                // so a failed name leaves the folder's script and its name as they were.
                TourScript script = tourScriptCollection.SetScript(this, str);

                if (script!=null) {
                    tourScript = script;
                    // Stored through the base store, so the name is kept with the other values and
                    // read back by the getter.
                    base.SetValue(key, val);
                }
                
            } else {
                base.SetValue (key, val);
            }
        }

        /// <summary>
        /// MixiObjectFolderオブジェクトを巡回します。
        /// </summary>
        public void Tour()
        {
            // A folder with touring off, or whose name never bound a script, does nothing.
            if (TourEnabled && tourScript!=null)
                tourScript.Tour();
        }
    }
}
