using System;
using mixibrowse.Object;

namespace mixibrowse.script
{
    /// <summary>
    /// Parser スクリプト群を格納する構造です
    /// </summary>
    public class ParserScriptCollection : IOScriptCollection
    {
        MixiPageCache cache;

        /// <summary>
        /// Parser スクリプト群を格納する構造を初期化します。
        /// </summary>
        /// <param name="path">Parser スクリプトを格納するフォルダ</param>
        public ParserScriptCollection(string path) :
            base(path) {
            this.cache = MixiBrowse.PageCache;
        }

        protected override Script CreateScript() {
            return new ParserScript(cache);
        }

        public MixiPage Parse(string url, string html) {
            Uri uri = new Uri(url);
            string path = uri.PathAndQuery.Substring(1);

            object[] args = new object[] { path , html };
            // Parsers are tried in collection order and the first MixiPage result wins; later
            // parsers are not called.
            foreach(Script parser in this) {
                // Invoke refuses a disabled script, so a parser switched off in the dialog is
                // passed over.
                if (!parser.Enabled) {
                    continue;
                }
                object obj = parser.Invoke("Parse", args);
                if (obj != null && obj is MixiPage) {
                    return obj as MixiPage;
                }
            }

            return null;
        }
    }
}
