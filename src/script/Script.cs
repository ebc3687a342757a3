/*
 * Wraps one JScript file in a VSA engine and takes it through `Init`, `Compile`, `Run` and
 * `Invoke`. `Compile` reads the file and calls `SetupEngine`, which adds references, the source
 * code and the global objects. `Run` executes the compiled assembly and creates an instance of the
 * class named after the file. `Invoke` calls that instance's methods by reflection, first
 * recompiling through `Rebuild` when the file has changed. Subclasses set `typeNamespace`,
 * `globalItems` and `referUtilScript`. The engine fetches global objects back through
 * `IVsaSite.GetGlobalInstance`. All instances share one static writer that collects `print` output
 * until `OutputTraceLog` drains it.
 */
using System;
using System.IO;
using System.Text;

using Microsoft.Vsa;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Reflection;

using mixibrowse.Object;
using System.Collections;

namespace mixibrowse.script
{
    /// <summary>
    /// JScript の実行環境
    /// </summary>
    /// <remarks>
    /// Tips: 
    /// Run() を行ったら一度 Reset() しないと、Precompile なドキュメントの
    /// 表示には反映されない？！（このあたりはいろいろ謎）
    /// </remarks>
    public abstract class Script : IVsaSite
    {
        /// <summary>
        /// `SetupEngine` combines this prefix with `typeNamespace` and `className`, and `Run`
        /// rebuilds the same name to find the compiled class.
        /// </summary>
        const string rootNamespace = "mixibrowse.Scripts";
        /// <summary>
        /// `Init` sets `Initiated`, a successful `Compile` sets `Compiled`, `Run` sets `Running`,
        /// and `Reset` sets `Compiled`. Only `Uninitiated` makes `Compile` throw, and
        /// `IsScriptChanged` treats `Uninitiated` and `Initiated` as changed.
        /// </summary>
        private enum ScriptState
        {
            Uninitiated,
            Initiated,
            Compiled,
            Running
        }

        ////////////////////////////////////////////////////
        // メンバ変数

        /* 実行環境の状態 */
        private ScriptState state;

        /* コンパイラ */
        private IVsaEngine engine;

        /* このスクリプトは使われるか */
        private bool enabled;

        /* スクリプトファイルのパス */
        private string sourcePath;

        /* 名前空間なしのスクリプトのクラス名 */
        private string className;

        /* スクリプトの中身 */
        private string code;

        /* スクリプトのコンパイル時刻 */
        private DateTime compiledTime;

        /* 実行環境から本スクリプトのクラスへの参照 */
        private Type classType;

        /* スクリプトのインスタンス */
        private object instance;

        /* トレースログを出力するための TextWriter */
        private static StringWriter traceStream;

        /* 
        /* 以下の 3 変数は、継承先のスクリプトでセットする必要があります。
        /*  * typeNamespace　：スクリプトのたまり場となる namespace
        /*  * globalItems ：スクリプト中で利用するオブジェクトと
        /*    そのオブジェクトが属するクラス（ｎ対 1 だと思ってください）
        /*  * referUtilScript：他のスクリプトをインポートして実行するか
        /*
        /* サンプル：ParserScript : Script
        /*  ParserScript() {
        /*      typeNamespace = "parser";
        /*      referUtilScript = true;
        /*      globalItems["cache"] = "mixibrowse.Object.MixiPageCache";
        /*  }
        /*
        /* サンプルでは JScript 中で使われるオブジェクト名は cache となり
        /* そのオブジェクトは MixiPageCache クラスに属する
        */
        protected string typeNamespace;
        /// <summary>
        /// Each key becomes an `AppGlobal` item whose type is the value string, and the object
        /// itself is supplied by `GlobalInstanceHandler` under the same key.
        /// </summary>
        protected System.Collections.Hashtable globalItems;
        /// <summary>
        /// When true, `SetupEngine` adds a reference to every util script's saved `.dll`.
        /// </summary>
        protected bool referUtilScript = false;



        ////////////////////////////////////////////////
        // プロパティ

        /// <summary>
        /// 当スクリプトのインスタンス
        /// </summary>
        public object Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// スクリプト実行エンジンのインスタンス
        /// </summary>
        public IVsaEngine Engine
        {
            get { return engine; }
        }

        /// <summary>
        /// スクリプト本体のパス
        /// </summary>
        public string SourcePath
        {
            get { return sourcePath; }
        }

        /// <summary>
        /// 名前空間の一部を設定します
        /// </summary>
        public string TypeNamespace
        {
            get { return typeNamespace; }
        }

        /// <summary>
        /// クラス名を設定します
        /// </summary>
        public string ClassName
        {
            get { return className; }
        }

        /// <summary>
        /// スクリプトを有効にするかどうか
        /// </summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        /// <summary>
        /// スクリプトが実行可能な状態か
        /// </summary>
        public bool IsRunning
        {
            // This is false before `Init`, because no engine exists yet.
            get { return this.engine != null && this.engine.IsRunning; }
        }



        ////////////////////////////////////////////////
        // メソッド

        public Script()
        {
            globalItems = new System.Collections.Hashtable();
            this.state = ScriptState.Uninitiated;
        }

        /// <summary>
        /// エンジンを初期化し、指定された JScript を解析する準備をします。
        /// </summary>
        /// <param name="sourcePath">Jscriptファイルのパス</param>
        public void Init(string sourcePath) {
            this.sourcePath = sourcePath;
            // For example, `C:\s\foo.js` gives `foo`, which becomes both a namespace segment and
            // the class name that `Run` looks up, so the script must declare a class with that
            // name.
            className = Path.GetFileNameWithoutExtension(sourcePath);

            engine = new VsaEngine();
            // The moniker includes `typeNamespace`, so a subclass must set that field before
            // `Init` is called.
            engine.RootMoniker = "com.veldevik://mixibrowse/" + typeNamespace + "/" + className;
            engine.Site = this;
            engine.InitNew();

            state = ScriptState.Initiated;
        }

        /// <summary>
        /// スクリプトをコンパイルします
        /// </summary>
        /// <returns>コンパイルできたか</returns>
        /// <exception cref="InvalidOperationException">
        /// Init が未だ呼ばれていない時
        /// </exception>
        public bool Compile() {
            // A disabled script, or one whose subclass set no namespace, returns false without
            // reading the file or changing state.
            if (!this.enabled || typeNamespace == null) { 
                return false; 
            }
            if (this.state == ScriptState.Uninitiated) {
                throw new System.InvalidOperationException();
            }

            // スクリプトファイルのコードを読み込む
            using (StreamReader sr = new StreamReader(sourcePath, Encoding.GetEncoding(932))) {
                // The file is decoded as code page 932 (Shift_JIS), so script files must be saved
                // in that encoding.
                this.code = sr.ReadToEnd();
            }
            // An empty file returns false before `compiledTime` is updated, so `IsScriptChanged`
            // still reports this script as changed.
            if (code == null || code == String.Empty) {
                return false;
            }

            // 日時を更新
            this.compiledTime = DateTime.Now;

            // コンパイラを設定し、実行
            SetupEngine();
            // Compiler errors are reported one by one through `OnCompilerError`, and `Compile`
            // returns false. Any exception instead resets the engine's items so that a later
            // compile starts empty.
            try {
                if (engine.Compile()) {
                    state = ScriptState.Compiled;
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (System.Exception) {
                Reset();
                return false;
            }
        }

        /// <summary>
        /// スクリプトの実行環境を設定します。
        /// </summary>
        private void SetupEngine() {
            // 名前空間を設定
            engine.RootNamespace = rootNamespace + "." + typeNamespace + "." + className;

            // アイテムの作成とコードの設定
            IVsaItems items = engine.Items;

            // system.dll
            IVsaReferenceItem referenceItem
                = (IVsaReferenceItem) items.CreateItem("system.dll",
                VsaItemType.Reference, VsaItemFlag.None);
            // Each call to `SetupEngine` adds its items again, so `Reset` must clear the old ones
            // first.
            referenceItem.AssemblyName = "system.dll";

            // mscorlib.dll
            referenceItem
                = (IVsaReferenceItem) items.CreateItem("mscorlib.dll",
                VsaItemType.Reference, VsaItemFlag.None);
            referenceItem.AssemblyName = "mscorlib.dll";

            // 当アセンブリ
            string asm = Assembly.GetExecutingAssembly().Location;
            // Referencing the running assembly lets scripts use application types such as the ones
            // named in `globalItems`.
            referenceItem
                = (IVsaReferenceItem) items.CreateItem(asm,
                VsaItemType.Reference, VsaItemFlag.None);
            referenceItem.AssemblyName = asm;

            if (referUtilScript) {
                // util のスクリプトを参照させる
                foreach (UtilScript util in MixiBrowse.Scripts.UtilScriptCollection) {
                    string filePath = util.PeFilePath;
                    // A util script that was never saved has a null `PeFilePath`, whose extension
                    // is null, so it is skipped along with anything else that isn't a `.dll`.
                    if (Path.GetExtension(filePath) != ".dll") {
                        continue;
                    }
                    referenceItem = (IVsaReferenceItem)items.CreateItem(filePath, VsaItemType.Reference, VsaItemFlag.None);
                    referenceItem.AssemblyName = filePath;
                }
            }
            
            // 環境の設定
            IVsaCodeItem codeItem = (IVsaCodeItem) items.CreateItem("Script",
                VsaItemType.Code, VsaItemFlag.None);
            codeItem.SourceText = code;

            // The `print` option lets scripts call `print`, whose output goes to
            // `ScriptStream.Out`.
            engine.SetOption("print", true);
            // The writer is static and is attached to `ScriptStream.Out` only once, so output from
            // every script goes into the same buffer.
            if (traceStream == null) {
                traceStream = new StringWriter();
                ScriptStream.Out = traceStream;
            }

            IVsaItem item;

            // グローバルアイテムを登録
            foreach (string itemName in globalItems.Keys) {
                item = items.CreateItem(itemName, VsaItemType.AppGlobal, VsaItemFlag.None);
                ((IVsaGlobalItem)item).TypeString = (string) globalItems[itemName];
            }
        }

        /// <summary>
        /// This does nothing for a disabled script or an engine that hasn't compiled.
        /// </summary>
        public virtual void Run() {
            if (!enabled || !engine.IsCompiled) { return; }

            engine.Run();
            // Running the engine executes the script's top-level code, so any `print` output from
            // it is logged here.
            OutputTraceLog();
            Assembly asm = engine.Assembly;
            // The name is root namespace, then class. For example, `typeNamespace` `"parser"` with
            // `foo.js` gives `mixibrowse.Scripts.parser.foo.foo`.
            this.classType = asm.GetType("mixibrowse.Scripts." + typeNamespace + "." + className + "." + className);
            // If the file declares no class named after itself, the engine is cleared and the
            // script stays out of the `Running` state.
            if (this.classType == null) {
                Reset();
                return;
            }
            // The script class needs a public parameterless constructor, and this single instance
            // serves every `Invoke`.
            instance = Activator.CreateInstance(this.classType);
            state = ScriptState.Running;
            MixiBrowse.Log.AppendTrace(typeNamespace + "\\" + Path.GetFileName(sourcePath) + "をコンパイルしました", "スクリプト");
        }

        /// <summary>
        /// `engine.Reset` is called only on a running engine. All items are always removed, and the
        /// state drops to `Compiled`, so `IsScriptChanged` then decides only by the file time
        /// against `compiledTime`.
        /// </summary>
        public void Reset() {
            if (engine != null) {
                if (engine.IsRunning) {
                    engine.Reset();
                }
                IVsaItems items = engine.Items;
                while (items.Count > 0) {
                    items.Remove(0);
                }
            }
            instance = null;
            classType = null;
            code = String.Empty;
            state = ScriptState.Compiled;
        }

        public object Invoke(string methodName, object[] args) {
            // Calling this on a disabled script is treated as a caller error rather than returning
            // null.
            if (!enabled) {
                throw new System.InvalidOperationException();
            }

            // 必要に応じて再コンパイル
            Rebuild();
            // Null here means the script couldn't be brought to a running state, for example
            // because it failed to compile.
            if (!IsRunning || classType == null) {
                return null;
            }

            // 実行準備
            MethodInfo method = classType.GetMethod(methodName);
            if (method == null) {
                throw new System.ArgumentException(methodName + "メソッドは存在しません");
            }

            // 実行
            try {
                // Exceptions thrown inside the script arrive wrapped by reflection, so the inner
                // exception is checked to log JScript errors with their own message.
                return method.Invoke(this.instance, args);
            }
            catch (System.Exception ex) {
                if (ex.InnerException is JScriptException) {
                    MixiBrowse.Log.AppendError(ex.InnerException.ToString(), ((JScriptException)ex.InnerException).Message);
                }
                else {
                    MixiBrowse.Log.AppendError(ex.ToString(), ex.Message);
                }
                return null;
            }
            finally {
                // The trace buffer is drained even when the call failed, so `print` output from a
                // failed call is still logged.
                OutputTraceLog();
            }
        }

        /// <summary>
        /// The base class accepts no global names. Subclasses that register entries in
        /// `globalItems` must override this to return those objects.
        /// </summary>
        protected virtual object GlobalInstanceHandler(string name) {
            throw new VsaException(VsaError.GlobalInstanceInvalid);
        }

        public void Rebuild() {
            // This returns early when the source is unchanged. It also returns early when
            // `UpdatePeFiles` reports new util DLLs, because that call has already recompiled and
            // run the scripts from `GetAllEnabledScripts`.
            if (MixiBrowse.Scripts.UtilScriptCollection.UpdatePeFiles() || !IsScriptChanged()) {
                return;
            }
            this.Reset();
            this.Compile();
            this.Run();
        }

        public bool IsScriptChanged() {
            if (state != ScriptState.Compiled && state != ScriptState.Running) {
                return true;
            }
            // For example, a file compiled at 10:00 and saved again at 10:05 counts as changed.
            return File.GetLastWriteTime(sourcePath) > compiledTime;
        }



        ////////////////////////////////////////////////
        // IVsaSite 実装
        void IVsaSite.GetCompiledState(out byte[] pe, out byte[] debugInfo) { pe = debugInfo = null; }

        object IVsaSite.GetEventSourceInstance(string itemName, string eventSourceName) {
            // Scripts cannot hook application events, so every event source request is refused.
            throw new VsaException(VsaError.EventSourceInvalid);
        }

        /// <summary>
        /// The engine calls this while running to get the object for each `AppGlobal` item
        /// registered from `globalItems`.
        /// </summary>
        object IVsaSite.GetGlobalInstance(string name) {
            return GlobalInstanceHandler(name);
        }

        void IVsaSite.Notify(string notify, object info) { }

        bool IVsaSite.OnCompilerError(IVsaError e) {
            MixiBrowse.Log.AppendError(string.Format("レベル{0}：{1} {2}行：{3}",
                e.Severity,
                this.className,
                e.Line,
                e.Description),
                "コンパイルエラー");
            // Returning true tells the engine to keep going and report further errors, so every
            // error in a file gets logged.
            return true;
        }

        /// <summary>
        /// This turns a script's return value into an `ArrayList`. `DBNull` gives null, a JScript
        /// array is copied element by element up to its length, an `ArrayList` is returned as is,
        /// and any other `ICollection` is copied. Anything else throws `InvalidCastException`, and
        /// that includes a null return such as the one `Invoke` gives on failure.
        /// </summary>
        protected ArrayList ConvertObjectToArrayList(object obj) {
            if (obj is DBNull) {
                return null;
            }
            else if (obj is ArrayObject) {
                ArrayObject arr = (ArrayObject)obj;
                ArrayList result = new ArrayList();
                for (int i = 0; i < (int)arr.length; i++) {
                    result.Add(arr[i]);
                }
                return result;
            }
            else if (obj is ArrayList) {
                return (ArrayList)obj;
            }
            else if (obj is ICollection) {
                return new ArrayList((ICollection)obj);
            }
            else {
                throw new InvalidCastException();
            }
        }

        protected void OutputTraceLog() {
            if (traceStream == null) {
                return;
            }

            // Reading the `StringBuilder` directly avoids allocating a new writer, and clearing it
            // afterwards means the next call logs only new output.
            traceStream.Flush();
            System.Text.StringBuilder sb = traceStream.GetStringBuilder();
            if (sb.Length != 0) {
                string str = sb.ToString();
                if (str.EndsWith("\r\n")) {
                    // Only one trailing line break is removed, so a final `print` doesn't leave an
                    // empty line in the log.
                    str = str.Substring(0, str.Length - 2);
                }
                MixiBrowse.Log.AppendTrace(str, "スクリプトの出力");
                sb.Remove(0, sb.Length);
            }
        }
    }
}
