/*
 * Loads the `.js` scripts from one folder into the collection, using the folder's `index.txt` to
 * decide whether each script is enabled, and writes those flags back with `Save`. Subclasses
 * decide which kind of `Script` gets built by overriding `CreateScript`. `Load` keeps only the
 * files for which that override returns a non-null script. `Save` writes each line as
 * `Enabled<TAB>file name`, which is the same format `Load` parses. `RunEnabledItem` then compiles
 * and runs each enabled script that is idle, and resets each disabled script that is still
 * running.
 */
using System;
using System.Collections;
using System.IO;

namespace mixibrowse.script
{
    /// <summary>
    /// フォルダをもとにしたスクリプトの集合
    /// </summary>
    public class IOScriptCollection : ScriptCollection
    {
        private string folderPath;
        private string indexPath;
        private bool autoAdd;
        
        /// <summary>
        /// 追加されたスクリプトの有効化フラグを ON にするか
        /// </summary>
        public bool AutoAdd
        {
            get { return autoAdd; }
            set { autoAdd = value; }
        }

        /// <summary>
        /// インデックスファイルが格納されているフォルダのパス
        /// </summary>
        public string FolderPath
        {
            get { return folderPath; }
        }

        /// <summary>
        /// スクリプトの集合を初期化します。
        /// </summary>
        public IOScriptCollection(string folderPath) {
            this.folderPath = folderPath;
            // The index file always lives directly inside the script folder, so `Load` and `Save`
            // read and write the same file.
            this.indexPath = Path.Combine(folderPath, "index.txt");
        }

        /// <summary>
        /// 継承先で、適当なスクリプトインスタンスを生成して返してください
        /// </summary>
        protected virtual Script CreateScript() {
            // Returning null makes `Load` skip every file, so a subclass that doesn't override
            // this loads nothing.
            return null;
        }

        /// <summary>
        /// スクリプトファイルを全部読み込みます。
        /// </summary>
        public void Load() {
            // フォルダと有効化ファイルを読む
            string[] files = Directory.GetFiles(folderPath);
            Hashtable enabled = new Hashtable();
            // `OpenOrCreate` lets a missing `index.txt` be read as an empty index, so every script
            // found then defaults to enabled.
            using (FileStream fs = new FileStream(indexPath, FileMode.OpenOrCreate, FileAccess.Read)) {
                using (StreamReader sr = new StreamReader(fs)) {
                    string line;
                    string[] strs;
                    while ((line = sr.ReadLine()) != null) {
                        strs = line.Split('\t');
                        // Only lines with exactly one tab are used. Any value other than `"True"`
                        // counts as disabled, and a later line for the same file name overwrites
                        // an earlier one.
                        if (strs.Length == 2) {
                            enabled[strs[1]] = (strs[0] == bool.TrueString);
                        }
                    }
                }
            }
            foreach (string fileName in files) {
                // The extension check is an exact, case-sensitive match, so only files ending in
                // lower-case `.js` are loaded.
                if (Path.GetExtension(fileName) == ".js") {
                    Script script = CreateScript();
                    if (script != null) {
                        script.Init(fileName);
                        // The index is keyed by bare file name, so the full path from `GetFiles`
                        // is reduced the same way before lookup.
                        if (enabled.Contains(Path.GetFileName(fileName))) {
                            script.Enabled = (bool) enabled[Path.GetFileName(fileName)];
                        }
                        else {
                            script.Enabled = true;
                        }
                        // `Load` appends to whatever is already in the collection and never clears
                        // it first.
                        this.Add(script);
                    }
                }
            }
        }

        public void Save() {
            using (FileStream fs = new FileStream(indexPath, FileMode.OpenOrCreate, FileAccess.Write)) {
                // Truncating after `OpenOrCreate` drops the old contents, so entries for scripts
                // that are gone from the collection disappear.
                fs.SetLength(0);
                using (StreamWriter sw = new StreamWriter(fs)) {
                    foreach(Script script in this) {
                        // `bool.ToString` gives `"True"` or `"False"`, which `Load` compares
                        // against `bool.TrueString`, so a save followed by a load keeps every
                        // flag.
                        sw.WriteLine("{0}\t{1}", 
                            script.Enabled.ToString(),
                            Path.GetFileName(script.SourcePath));
                    }
                }
            }
        }

        public virtual void RunEnabledItem() {
            foreach (Script item in this) {
                try {
                    if (item.Enabled && !item.IsRunning) {
                        item.Compile();
                        item.Run();
                    }
                    else if (!item.Enabled && item.IsRunning) {
                        item.Reset();
                    }
                }
                catch (System.Exception ex) {
                    // Each script's failure is logged on its own and the loop moves on to the next
                    // script.
                    MixiBrowse.Log.AppendError(ex.ToString(), "スクリプト");
                }
            }
        }
    }
}
