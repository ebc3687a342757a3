/*
 * Sets up the util, parser and tour script collections from subfolders of Settings.ScriptsPath.
 * Start loads the util scripts and updates their files, then loads the parser scripts and runs the
 * enabled ones; the tour collection is not loaded there. GetAllEnabledScripts gathers the enabled
 * parser and tour scripts into a new collection and leaves out the util scripts.
 */
using System.IO;

using mixibrowse.script;

namespace mixibrowse.script
{
    /// <summary>
    /// MixiBrowseに含まれるスクリプトを管理するクラスです。
    /// </summary>
    public class MixiBrowseScripts
    {
        private UtilScriptCollection utils;
        private ParserScriptCollection parsers;
        private TourScriptCollection tours;

        public ParserScriptCollection ParserScriptCollection {
            get {
                return parsers;
            }
        }
        public TourScriptCollection TourScriptCollection {
            get {
                return tours;
            }
        }
        public UtilScriptCollection UtilScriptCollection {
            get {
                return utils;
            }
        }

        public MixiBrowseScripts() {
            // Each collection gets its own subfolder: "util", "parser" and "tour".
            utils = new UtilScriptCollection(Path.Combine(Settings.ScriptsPath, "util"));
            parsers = new ParserScriptCollection(Path.Combine(Settings.ScriptsPath, "parser"));
            tours = new TourScriptCollection(Path.Combine(Settings.ScriptsPath, "tour"));
        }

        public void Start() {
            // The util scripts are loaded and updated before any parser script is loaded or run.
            utils.Load();
            utils.UpdatePeFiles();
            parsers.Load();
            parsers.RunEnabledItem();
        }

        public ScriptCollection GetAllEnabledScripts() {
            ScriptCollection scripts = new ScriptCollection();

            // Parser scripts come first in the result, then tour scripts, each in its collection's
            // order.
            foreach (Script script in parsers) {
                if (script.Enabled) {
                    scripts.Add(script);
                }
            }
            foreach (Script script in tours) {
                if (script.Enabled) {
                    scripts.Add(script);
                }
            }

            return scripts;
        }
    }
}
