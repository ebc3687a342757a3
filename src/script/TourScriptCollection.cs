/*
 * Holds the tour scripts, with at most one script per folder tracked in `folderToScript`.
 * `SetScript` builds a `TourScript` for a folder from a file in the script folder, enables it,
 * compiles it and runs it. Only after that does it replace the folder's earlier script. `TourAll`
 * tours with each script in the collection in order.
 */
using System;
using mixibrowse.Object;
using System.Collections;
using System.IO;

namespace mixibrowse.script
{
    /// <summary>
    /// ツアー用のスクリプト群
    /// </summary>
    public class TourScriptCollection : ScriptCollection
    {
        private string folderPath;
        private MixiPageCache cache;
        /// <summary>
        /// Maps each folder to its current script, so assigning a new script can find and remove
        /// the old one.
        /// </summary>
        private Hashtable folderToScript;

        /// <summary>
        /// スクリプトファイルが格納されているパス
        /// </summary>
        public string FolderPath
        {
            get { return this.folderPath; }
        }

        /// <summary>
        /// TourScriptCollection クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="path">スクリプトファイルが格納されているパス</param>
        public TourScriptCollection(string path) {
            this.folderPath = path;
            // Every tour script shares the application's page cache, which is taken once here.
            this.cache = MixiBrowse.PageCache;
            folderToScript = new Hashtable();
        }

        /// <summary>
        /// 指定したフォルダにスクリプトをセットします
        /// </summary>
        /// <param name="folder">スクリプトをセットするフォルダ</param>
        /// <param name="scriptName">スクリプトファイルの名前</param>
        public TourScript SetScript(MixiObjectFolder folder, string scriptName) {
            TourScript script = new TourScript(folder, this.cache);
            try {
                script.Init(Path.Combine(folderPath, scriptName));
                script.Enabled = true;
                // `Compile` returning false doesn't throw, so a script that fails to compile still
                // replaces the old one. Its `pageList` stays null and it never tours.
                script.Compile();
                script.Run();
                // The folder's previous script is reset and dropped from the map and from this
                // collection once the new one has run, so a rejected name leaves it touring.
                if (folderToScript.Contains(folder)) {
                    try {
                        ((Script)folderToScript[folder]).Reset();
                        this.Remove((Script)folderToScript[folder]);
                        folderToScript.Remove(folder);
                    }
                    catch {
                    }
                }
                this.Add(script);
                folderToScript[folder] = script;
                return script;
            }
            catch (InvalidCastException ex) {
                // This catches the conversion failure from `TourScript.Run` when `GetTourPages`
                // returns something that can't be converted to an array of strings.
                MixiBrowse.Log.AppendError(ex.Message + "スクリプトの戻り値を正しく変換できませんでした。", "スクリプトの実行時エラー");
                // A failed script is reset but never added, so the folder keeps any script it had
                // before.
                script.Reset();
                return null;
            }
            catch (Exception ex) {
                MixiBrowse.Log.AppendError(ex.Message);
                script.Reset();
                return null;
            }
        }

        /// <summary>
        /// 全部のスクリプトを動かします
        /// </summary>
        public void TourAll() {
            // The cast to `TourScript` assumes only `SetScript` ever adds items.
            foreach (TourScript item in this) {
                item.Tour();
            }
        }

        /// <summary>
        /// `new` hides the base `ToArray` so callers get typed `TourScript` elements.
        /// </summary>
        public new TourScript[] ToArray() {
            return (TourScript[])InnerList.ToArray(typeof(TourScript));
        }
    }
}
