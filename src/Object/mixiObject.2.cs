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
        /// <summary>
        /// Stays null until ScriptFileName is accepted by the collection, so Tour and
        /// GetDisplayText must check it before use.
        /// </summary>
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
                // Reads through SetValue's storage, so a name rejected by the collection is never
                // what this returns.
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
                // The bool cast assumes GetValue with a type returns a boxed bool even when the
                // key was never set.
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
            // Taken once per folder, so every folder shares the collection that MixiBrowse.Scripts
            // held when it was built.
            tourScriptCollection = MixiBrowse.Scripts.TourScriptCollection;
        }
        internal override void SetValue(string key, object val)
        {
            if (key=="ScriptFileName") {
                // ToString runs before the null test, so a null value throws
                // NullReferenceException here and never reaches the ArgumentNullException below.
                string str = (val is string) ? (string) val : val.ToString();

                // An empty name is refused outright rather than clearing the script, so a folder
                // cannot be switched back to having no script through this key.
                if (val==null || str==string.Empty) {
                    throw new ArgumentNullException();
                }

                // The script is bound first and the name stored only if binding returned a script,
                // so a failed name leaves the folder's script and its name as they were.
                TourScript script = tourScriptCollection.SetScript(this, str);

                if (script!=null) {
                    tourScript = script;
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
            // Both checks are needed: a folder can be enabled with no script bound, and a bound
            // script is skipped while TourEnabled is false.
            if (TourEnabled && tourScript!=null)
                tourScript.Tour();
        }
    }
    /// <summary>
    /// リンクオブジェクトは、page.jsで抽出されたページをリンクするオブジェクトです。
    /// 抽出されるのは文字列ですが、実際に保持されているのはオブジェクトだけのインスタンスです。
    /// 下記の<see cref="TargetType"/>を指定することで、どの種類のページを指すのかを知らせます。
    /// </summary>
    /// <seealso cref="TargetType"/>
    /// <seealso cref="TargetObject"/>
    public class MixiObjectLink : MixiObjectLeaf
    {
        protected MixiPage targetObject;
        /// <summary>
        /// Subscribers are kept here, not on the target page, so they survive the target being
        /// swapped and are raised with the link as sender.
        /// </summary>
        private ValueChangedEventHandler h;

        /// <summary>
        /// objectTypeに設定したページの値が更新された時に発生します。
        /// </summary>
        public event ValueChangedEventHandler TargetValueChanged
        {
            add {
                h += value;
            }
            remove {
                h -= value;
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照するページのIDを取得または設定します。
        /// </summary>
        public string TargetID
        {
            get {
                return GetValue("TargetID");
            }
            set {
                SetValue("TargetID", value);
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照する MixiPage オブジェクトの種類を取得または設定します。
        /// </summary>
        public MixiObjectType TargetType
        {
            get {
                return MixiObject.StringToType(GetValue("TargetType"));
            }
            set {
                SetValue("TargetType", value);
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照する MixiPage オブジェクトを返します。
        /// </summary>
        public MixiPage TargetObject
        {
            get {
                return targetObject;
            }
        }

        /// <summary>
        /// MixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        public MixiObjectLink() : this(MixiObjectType.Link)
        {
        }
        
        /// <summary>
        /// 指定したタイプを持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">このオブジェクトのタイプ。</param>
        public MixiObjectLink(MixiObjectType type) : this(string.Empty, type)
        {
        }
        /// <summary>
        /// 指定した名前を持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="name">MixiObjectLinkの名前を表す文字列。</param>
        public MixiObjectLink(string name) : this(name, MixiObjectType.Link)
        {
        }

        /// <summary>
        /// One delegate instance is kept so the same object can be removed from the old page's
        /// ValueChanged that was added to it.
        /// </summary>
        private ValueChangedEventHandler targetValueChangedHandler = null;

        /// <summary>
        /// 指定した名前とタイプを持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="name">MixiObjectLinkの名前を表す文字列。</param>
        /// <param name="type">このオブジェクトのタイプ。</param>
        public MixiObjectLink(string name, MixiObjectType type) : base(name, type)
        {
            // Built here because TargetObjectChanged may run from a derived constructor and needs
            // a non-null delegate to subscribe.
            targetValueChangedHandler = new ValueChangedEventHandler(TargetValueChangedHandler);
        }

        /// <summary>
        /// 指定したページを参照するMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="page">参照するページ。</param>
        public MixiObjectLink(MixiPage page) : this()
        {
            if (page == null) {
                throw new ArgumentNullException();
            }
            // Goes through SetTarget so the lookup runs only once both ID and type are stored.
            SetTarget(page.ID, page.Type);
        }

        internal override void SetValue(string key, object val)
        {
            // The value is stored before the lookup so the TargetID and TargetType getters below
            // read the new value.
            base.SetValue(key, val);
            if (key=="TargetID") {
                // The page is looked up only once both keys exist; setting just one of them leaves
                // targetObject as it was.
                if (Contains("TargetType")) {
                    MixiPage oldObj = targetObject;
                    // GetPage creates the page when absent, so assigning an ID makes a cache
                    // entry, and for Person, Diary, Community and CommunityBBS, a file as well.
                    targetObject = MixiBrowse.PageCache.GetPage(TargetID, TargetType);
                    TargetObjectChanged(oldObj, targetObject);
                }
            } else if (key=="TargetType") {
                if (Contains("TargetID")) {
                    MixiPage oldObj = targetObject;
                    targetObject = MixiBrowse.PageCache.GetPage(TargetID, TargetType);
                    TargetObjectChanged(oldObj, targetObject);
                }
            }
        }

        /// <summary>
        /// ターゲットを解除します。
        /// </summary>
        public void SetTargetNull()
        {
            // Both keys are removed first so that the assignments in SetTarget each find the other
            // key missing until the second one lands, giving one lookup instead of two.
            Remove("TargetID"); Remove("TargetType");
            MixiPage oldTarget = targetObject;
            targetObject = null;
            // Passing null lets overrides reset their typed field and detaches the handler from
            // the old page.
            TargetObjectChanged(oldTarget, null);
        }
        
        /// <summary>
        /// ターゲットを再設定します。
        /// </summary>
        /// <param name="id">参照ページのID</param>
        /// <param name="type">参照ページのオブジェクトタイプ</param>
        public void SetTarget(string id, MixiObjectType type)
        {
            // Clearing first means the lookup fires once, on the TargetType assignment, with the
            // new ID already in place.
            SetTargetNull();
            TargetID = id;
            // TargetType is stored as an enum and read back through StringToType, so the enum must
            // round-trip through its string form.
            TargetType = type;
        }
        
        /// <summary>
        /// ターゲットが変更された際の動作を設定します。これを上書きすることでカスタマイズしたターゲットを実現することができます。
        /// </summary>
        /// <param name="oldObject">変更前のターゲット</param>
        /// <param name="newObject">変更後のターゲット</param>
        protected virtual void TargetObjectChanged(MixiPage oldObject, MixiPage newObject)
        {
            // ValueChangedイベントのハンドラ関連付けを解除
            if (oldObject!=null) {
                // Detaching matters because the cached page outlives this link and would otherwise
                // keep it alive and keep raising its events.
                oldObject.ValueChanged -= targetValueChangedHandler;
            }
            // ターゲットのValueChangedイベントを取り扱うハンドラを関連付け
            if (newObject!=null) {
                newObject.ValueChanged += targetValueChangedHandler;
            }
        }
        private void TargetValueChangedHandler(MixiObject sender, string name, string val)
        {
            if (h!=null) {
                // Only the page's field name and value are forwarded; the page itself is replaced
                // by this link as sender.
                h(this, name, val);
            }
        }
        internal virtual string GetDisplayText()
        {
            // The folder's script takes over the text of every link under it; the link's own
            // override is not consulted when the script answers.
            if (parent is MixiObjectFolder && ((MixiObjectFolder)parent).TourScript!=null) {
                TourScript script = ((MixiObjectFolder)parent).TourScript;
                try {
                    // The script is called with no arguments, so it cannot tell which link it is
                    // labelling.
                    return (string) script.Invoke("GetDisplayText", new object[0]);
                } catch (ArgumentException) {
                } catch (NullReferenceException) {
                } catch (InvalidCastException) {
                    // Only a wrong return type is logged; a missing function or a null result fall
                    // through silently to the page's own text.
                    MixiBrowse.Log.AppendError(script.SourcePath + "の GetDisplayText の戻り値が文字列ではありませんでした。", "スクリプト");
                }
            }
            {
                // parentがMixiObjectFolderでないか、メソッドが見つからなかった場合
                return (targetObject!=null) ? targetObject.GetDisplayText() : string.Empty;
            }
        }
    }
    /// <summary>
    /// MixiObjectRootは、ツリービューのルートにあたるオブジェクトです。
    /// </summary>
    public class MixiObjectRoot : MixiObjectComposite
    {
        /// <summary>
        /// Kept beside the executable, so the folder must be writable for Save to succeed.
        /// </summary>
        public static readonly string FilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "mixiobject.xml");

        public MixiObjectRoot() : base(MixiObjectType.Root)
        {
            // Set in the constructor so a freshly built tree is saved with the version that Load
            // compares against.
            this.SetValue("Version", MixiBrowse.VersionText);
        }

        public void Init() {
            MixiObjectTab tab1 = (MixiObjectTab) MixiObjectTab.Create(
                MixiObjectType.Tab, "最新"
            );
            MixiObjectTab tab2 = (MixiObjectTab) MixiObjectTab.Create(
                MixiObjectType.Tab, "お気に入り"
            );
            Children.Add(tab1);
            Children.Add(tab2);

            // Each folder sets ScriptFileName first, which throws if the script collection rejects
            // nothing but an empty name; an unknown script leaves the folder without a tour.
            MixiObjectFolder newDairyFolder = new MixiObjectFolder("最新の日記");
            newDairyFolder.ScriptFileName = "diary.js";
            newDairyFolder.TourEnabled = true;
            // With 15 as the limit, a folder keeps the newest 15 items after a tour.
            newDairyFolder.MaxChildren = 15;
            tab1.Children.Add(newDairyFolder);
            
            MixiObjectFolder diaryCommentFolder = new MixiObjectFolder("日記コメント記入履歴");
            diaryCommentFolder.ScriptFileName = "diarycomment.js";
            diaryCommentFolder.TourEnabled = true;
            diaryCommentFolder.MaxChildren = 15;
            tab1.Children.Add(diaryCommentFolder);

            MixiObjectFolder communityBBSFolder = new MixiObjectFolder("コミュニティ最新書き込み");
            communityBBSFolder.ScriptFileName = "communitybbs.js";
            communityBBSFolder.TourEnabled = true;
            communityBBSFolder.MaxChildren = 15;
            tab1.Children.Add(communityBBSFolder);

            MixiObjectFolder myDiaryCommentFolder = new MixiObjectFolder("最近の書き込み");
            myDiaryCommentFolder.ScriptFileName = "mydiarycomment.js";
            myDiaryCommentFolder.TourEnabled = true;
            myDiaryCommentFolder.MaxChildren = 15;
            tab1.Children.Add(myDiaryCommentFolder);

            MixiObjectFolder ashiatoFolder = new MixiObjectFolder("あしあと");
            ashiatoFolder.ScriptFileName = "ashiato.js";
            ashiatoFolder.TourEnabled = true;
            ashiatoFolder.MaxChildren = 15;
            tab1.Children.Add(ashiatoFolder);
        }

        public void Save(string filePath) {
            if (filePath == null) {
                throw new ArgumentNullException("filePath");
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The root object's own Name, Values and Children go on this element, so the saved
            // file has Root as the document element.
            System.Xml.XmlElement root = doc.CreateElement("Root");
        
            AppendRecursive(doc, root, this);

            doc.AppendChild(root);
            // The writer is closed only on success; an exception from Save leaves the file open
            // until collection.
            System.Xml.XmlTextWriter txtWrite = new System.Xml.XmlTextWriter(filePath, System.Text.Encoding.UTF8);
            txtWrite.Formatting = System.Xml.Formatting.Indented;
            doc.Save(txtWrite);
            txtWrite.Close();
        }

        private void AppendRecursive(System.Xml.XmlDocument doc, System.Xml.XmlElement parent, mixibrowse.Object.MixiObjectComponent item) {
            
            {
                // 名前を追加する
                System.Xml.XmlAttribute nameAttr = doc.CreateAttribute("Name");
                nameAttr.Value = item.Name;
                parent.Attributes.Append(nameAttr);
            }
                    
            {
                // values要素を追加
                System.Xml.XmlElement valueElem = doc.CreateElement("Values");
                
                // Every value is written as an element named by its key, so a key that is not a
                // valid XML name makes CreateElement throw.
                foreach ( string key in item.GetValueKeys() ) {
                    if (key=="Name")
                        continue; // Nameは保存しない
                    System.Xml.XmlElement valueInstance = doc.CreateElement(key);
                    // Values are saved as strings only; typed values come back as text on Load.
                    valueInstance.InnerText = item[key];
                    valueElem.AppendChild(valueInstance);
                }
                
                parent.AppendChild(valueElem);
            }

            if (!item.IsLeaf) {
                // サブオブジェクトを持っているならそれら (Children 要素を) 追加
                System.Xml.XmlElement children = doc.CreateElement("Children");
                
                foreach (mixibrowse.Object.MixiObjectComponent child in item.Children) {
                    // The element name carries the object type, which LoadRecursive turns back
                    // into the type to create.
                    System.Xml.XmlElement obj = doc.CreateElement(child.Type.ToString());
                    AppendRecursive(doc, obj, child);
                    children.AppendChild(obj);
                }
                parent.AppendChild(children);
            }
           
        }

        public void Load(string filePath) {
            if (filePath == null) {
                throw new ArgumentNullException("filePath");
            }

            if (!System.IO.File.Exists(filePath)) {
                // A missing file is reported as ArgumentException, not FileNotFoundException, so
                // callers must catch that.
                throw new ArgumentException("file not found");
            }

            // 現在保持しているすべての子オブジェクトを削除
            Children.Clear();

            // XMLを読み込み
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(filePath);
            // Loading overwrites the Version value set by the constructor with the one stored in
            // the file.
            LoadRecursive(doc.DocumentElement, this);
            
            // バージョンを比較して、上書きが必要な場合は再度初期化
            string prevVersion = GetValue("Version");
            string currentVersion = MixiBrowse.VersionText;

            // beta2-beta1間は特別な状況なので、アップグレード時のみバージョン書き換えだけ行う
            if (currentVersion == "2.0.0 beta2" && prevVersion == "2.0.0 beta1") {
                SetValue("Version", currentVersion);
            }else if (currentVersion != prevVersion) {
                // A file without a Version value also differs from the current version and is
                // replaced by the default tree.
                Children.Clear();
                Init();
                SetValue("Version", MixiBrowse.VersionText);
            }
        }

        private void LoadRecursive(System.Xml.XmlNode node, mixibrowse.Object.MixiObjectComponent item) {
            
            {
                // 名前を復元
                if (node.Attributes["Name"] != null) {
                    item.Name = node.Attributes["Name"].Value;
                }       
            }
            
            {
                // Value要素を検索し取得
                System.Xml.XmlNode valueElem = node.SelectSingleNode("Values");
                
                if (valueElem != null) {
                    foreach ( System.Xml.XmlNode valueInstance in valueElem.ChildNodes ) {
                        // The indexer is used, so keys such as ScriptFileName and TargetID still
                        // run the SetValue overrides, binding scripts and looking up pages while
                        // loading.
                        item[valueInstance.Name] = valueInstance.InnerText;
                    }
                }
            }
            {
                // Children要素を検索し取得
                System.Xml.XmlNode children = node.SelectSingleNode("Children");
                
                if (children != null) {
                    foreach ( System.Xml.XmlNode subNode in children.ChildNodes ) {

                        // 要素名からMixiObjectType enum型の値を取得する
                        MixiObjectType type = MixiObjectType.Default;
                        try {
                             // An unknown element name falls back to Default instead of failing
                             // the whole load.
                             type = MixiObject.StringToType(subNode.Name);
                        } catch (Exception) {}
                        
                        MixiObjectComponent child = MixiObjectComponent.Create(type, "");
                        // The child is attached before its values are read, so a link's parent is
                        // already the folder when its target is set.
                        item.Children.Add(child);

                        LoadRecursive(subNode, child);
                    }
                }
            }
        }
    }

    /// <summary>
    /// MixiObjectTabは、コンポジットオブジェクト用タブを作成します。
    /// </summary>
    public class MixiObjectTab : MixiObjectComposite
    {
        /// <summary>
        /// MixiObjectTabの新しいインスタンスを初期化します。
        /// </summary>
        public MixiObjectTab() : this(string.Empty)
        {
        }
        
        /// <summary>
        /// 指定した名前を持つMixiObjectTabの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="n">MixiObjectTabの名前を表す文字列。</param>
        public MixiObjectTab(string n) : base(n, MixiObjectType.Tab)
        {
        }
    }
}
