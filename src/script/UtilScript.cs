/*
 * Compiles a shared utility script and saves its compiled assembly as a `.dll` in the script cache
 * folder. `PeFilePath` points at that file, and `SetupEngine` in other scripts adds it as a
 * reference. The script exposes no global objects.
 */
using System.IO;
using Microsoft.JScript.Vsa;

namespace mixibrowse.script
{
    /// <summary>
    /// UtilScript.
    /// </summary>
    public class UtilScript : Script
    {
        private string peFilePath;

        /// <summary>
        /// This is null until `SaveToPeFile` has run, and other scripts skip the reference while it
        /// is.
        /// </summary>
        public string PeFilePath
        {
            get { return peFilePath; }
        }

        public UtilScript() {
            typeNamespace = "Util";
        }

        protected override object GlobalInstanceHandler(string name) {
            switch (name) {
            default:
                throw new Microsoft.Vsa.VsaException(Microsoft.Vsa.VsaError.GlobalInstanceInvalid);
            }
        }

        public void SaveToPeFile() {
            byte[] pe, debugInfo;

            // This takes the engine's compiled image, so it must be called after a successful
            // compile and before `Reset`.
            Engine.SaveCompiledState(out pe, out debugInfo);

            string fileName = GetNewCachePath();
            using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate)) {
                fs.SetLength(0);
                using (BinaryWriter bw = new BinaryWriter(fs)) {
                    bw.Write(pe);
                }
            }

            // The path is recorded only after the file is fully written.
            peFilePath = fileName;
        }

        /// <summary>
        /// This never returns an existing file. For example, if `foo.dll` and `foo.1.dll` both
        /// exist, it returns `foo.2.dll`.
        /// </summary>
        private string GetNewCachePath() {
            int seed = 0;
            string filePath = Path.Combine(Settings.ScriptCachePath, ClassName) + ".";
            while (true) {
                string fileName = filePath  
                    + (seed == 0 ? "" : (seed.ToString() + "."))
                    + "dll";
                if(File.Exists(fileName)) {
                    seed++;
                    continue;
                }
                return fileName;
            }
        }
    }
}
