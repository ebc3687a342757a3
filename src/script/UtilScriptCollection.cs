/*
 * Loads the util scripts and keeps their compiled DLLs in the script cache folder up to date. Its
 * constructor empties that folder. `UpdatePeFiles` recompiles and saves each new or changed util
 * script. If any DLL changed, it resets, recompiles and runs every script from
 * `GetAllEnabledScripts`, so they pick up the new DLL paths.
 */
using System;
using System.IO;

namespace mixibrowse.script
{
    public class UtilScriptCollection : IOScriptCollection
    {
        public UtilScriptCollection(string path) : base(path) {
            AutoAdd = true;

            // キャッシュフォルダのファイルをすべて消す
            foreach (string delFile in Directory.GetFiles(Settings.ScriptCachePath)) {
                // Clearing the cache at startup means every util script starts with no saved DLL
                // until `UpdatePeFiles` compiles it.
                File.Delete(delFile);
            }
        }

        protected override Script CreateScript() {
            return new UtilScript();
        }

        /// <summary>
        /// `CollectionBase` calls this for the operations it validates, and it rejects any value
        /// that isn't a `UtilScript`.
        /// </summary>
        protected override void OnValidate(object value) {
            base.OnValidate(value);
            if (!(value is UtilScript)) {
                throw new ArgumentException("UtilScript 以外は操作できません");
            }
        }

        public bool UpdatePeFiles() {
            bool updated = false;
            foreach (UtilScript script in this) {
                try {
                    // Scripts that are already compiled and unchanged on disk are skipped, so
                    // unchanged scripts aren't written again.
                    if (script.Engine.IsCompiled && !script.IsScriptChanged()) {
                        continue;
                    }
                    script.Compile();

                    // コンパイルが失敗していたなら仕方ないから先のスクリプトは処理を続ける
                    if (!script.Engine.IsCompiled) {
                        continue;
                    }

                    // Each save writes a new file name, because `GetNewCachePath` never reuses an
                    // existing one.
                    script.SaveToPeFile();
                    script.Reset();
                    updated = true;

                    MixiBrowse.Log.AppendTrace("util\\" + Path.GetFileName(script.SourcePath) + "を更新しました", "スクリプト");
                } catch (System.Exception ex) {
                    MixiBrowse.Log.AppendError(ex.ToString(), "スクリプト");
                } finally {
                    // Any script left running by an exception is reset, so it doesn't stay loaded.
                    if (script.IsRunning) {
                        script.Reset();
                    }
                }
            }

            // Dependent scripts are recompiled only when at least one DLL changed, because
            // `SetupEngine` reads `PeFilePath` only at compile time.
            if (updated) {
                ScriptCollection allScripts = MixiBrowse.Scripts.GetAllEnabledScripts();
                foreach (Script script in allScripts) {
                    if (script.IsRunning) {
                        script.Reset();
                    }
                    script.Compile();
                    script.Run();
                }
            }

            return updated;
        }

        private void SaveScript(string path, Script script) {
            byte[] pe, debugInfo;

            script.Engine.SaveCompiledState(out pe, out debugInfo);
            using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate)) {
                fs.SetLength(0);
                using(BinaryWriter bw = new BinaryWriter(fs)) {
                    bw.Write(pe);
                }
            }
        }
    }
}
