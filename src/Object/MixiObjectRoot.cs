/*
 * The top node of the sidebar object tree, which writes itself to an XML file and rebuilds itself
 * from one. Save walks the tree depth first. Each child node becomes an element named after its
 * object type, with a Name attribute, a Values element holding one child element per stored key,
 * and a Children element for composites. Load clears the tree and reads that shape back with
 * LoadRecursive. It then compares the stored Version with MixiBrowse.VersionText and, on most
 * mismatches, replaces the tree with Init's defaults. Init builds two tabs, with five touring
 * folders under the first.
 */
using System;

namespace mixibrowse.Object
{
    /// <summary>
    /// MixiObjectRootは、ツリービューのルートにあたるオブジェクトです。
    /// </summary>
    public class MixiObjectRoot : MixiObjectComposite
    {
        /// <summary>
        /// Resolved from the application's startup folder when the class is first used.
        /// </summary>
        public static readonly string FilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "mixiobject.xml");

        public MixiObjectRoot() : base(MixiObjectType.Root)
        {
            // Each new root carries the running version, which Load later compares with the saved
            // one.
            this.SetValue("Version", MixiBrowse.VersionText);
        }

        /// <summary>
        /// Appends to Children without clearing, so calling it on a filled root adds a second set
        /// of tabs; Load clears the tree before calling it.
        /// </summary>
        public void Init() {
            MixiObjectTab latestTab = (MixiObjectTab) MixiObjectTab.Create(
                MixiObjectType.Tab, "最新"
            );
            MixiObjectTab favoriteTab = (MixiObjectTab) MixiObjectTab.Create(
                MixiObjectType.Tab, "お気に入り"
            );
            Children.Add(latestTab);
            Children.Add(favoriteTab);

            MixiObjectFolder newDiaryFolder = new MixiObjectFolder("最新の日記");
            // Each folder binds its script here, which needs MixiBrowse.Scripts to exist; a name
            // that fails to bind leaves the folder without a script.
            newDiaryFolder.ScriptFileName = "diary.js";
            newDiaryFolder.TourEnabled = true;
            newDiaryFolder.MaxChildren = 15;
            latestTab.Children.Add(newDiaryFolder);
            
            MixiObjectFolder diaryCommentFolder = new MixiObjectFolder("日記コメント記入履歴");
            diaryCommentFolder.ScriptFileName = "diarycomment.js";
            diaryCommentFolder.TourEnabled = true;
            diaryCommentFolder.MaxChildren = 15;
            latestTab.Children.Add(diaryCommentFolder);

            MixiObjectFolder communityBBSFolder = new MixiObjectFolder("コミュニティ最新書き込み");
            communityBBSFolder.ScriptFileName = "communitybbs.js";
            communityBBSFolder.TourEnabled = true;
            communityBBSFolder.MaxChildren = 15;
            latestTab.Children.Add(communityBBSFolder);

            MixiObjectFolder myDiaryCommentFolder = new MixiObjectFolder("最近の書き込み");
            myDiaryCommentFolder.ScriptFileName = "mydiarycomment.js";
            myDiaryCommentFolder.TourEnabled = true;
            myDiaryCommentFolder.MaxChildren = 15;
            latestTab.Children.Add(myDiaryCommentFolder);

            MixiObjectFolder ashiatoFolder = new MixiObjectFolder("あしあと");
            ashiatoFolder.ScriptFileName = "ashiato.js";
            ashiatoFolder.TourEnabled = true;
            ashiatoFolder.MaxChildren = 15;
            latestTab.Children.Add(ashiatoFolder);
        }

        public void Save(string filePath) {
            if (filePath == null) {
                throw new ArgumentNullException("filePath");
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement("Root");
        
            AppendRecursive(doc, root, this);

            doc.AppendChild(root);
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
                
                foreach ( string key in item.GetValueKeys() ) {
                    // The name is written as an attribute instead, so it is skipped here so that
                    // it is not stored twice.
                    if (key=="Name")
                        continue; // Nameは保存しない
                    System.Xml.XmlElement valueInstance = doc.CreateElement(key);
                    // InnerText escapes markup characters, but the key must be a valid XML element
                    // name or CreateElement throws.
                    valueInstance.InnerText = item[key];
                    valueElem.AppendChild(valueInstance);
                }
                
                parent.AppendChild(valueElem);
            }

            if (!item.IsLeaf) {
                // サブオブジェクトを持っているならそれら (Children 要素を) 追加
                System.Xml.XmlElement children = doc.CreateElement("Children");
                
                foreach (mixibrowse.Object.MixiObjectComponent child in item.Children) {
                    // The element name records the child's type so LoadRecursive can recreate the
                    // right class; a name that StringToType rejects loads as Default.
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
                // A missing file is an error here, unlike Settings.Load, which falls back to
                // defaults.
                throw new ArgumentException("file not found");
            }

            // 現在保持しているすべての子オブジェクトを削除
            Children.Clear();

            // XMLを読み込み
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // XmlDocument drops whitespace-only nodes by default, so the indentation that Save
            // writes does not appear as extra child nodes below.
            doc.Load(filePath);
            // Values loaded from the file, Version included, overwrite the ones the constructor
            // set.
            LoadRecursive(doc.DocumentElement, this);
            
            // バージョンを比較して、上書きが必要な場合は再度初期化
            string prevVersion = GetValue("Version");
            string currentVersion = MixiBrowse.VersionText;

            // beta2-beta1間は特別な状況なので、アップグレード時のみバージョン書き換えだけ行う
            if (currentVersion == "2.0.0 beta2" && prevVersion == "2.0.0 beta1") {
                SetValue("Version", currentVersion);
            }else if (currentVersion != prevVersion) {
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
                        // Element names become value keys and their text becomes the values,
                        // mirroring AppendRecursive.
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
                             // Any failure to convert the element name leaves the type as Default.
                             type = MixiObject.StringToType(subNode.Name);
                        } catch (Exception) {}
                        
                        // The child joins the tree before LoadRecursive restores its name, values
                        // and children.
                        MixiObjectComponent child = MixiObjectComponent.Create(type, "");
                        item.Children.Add(child);

                        LoadRecursive(subNode, child);
                    }
                }
            }
        }
    }
}
