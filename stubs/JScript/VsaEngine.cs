// Stand-in for the JScript engine of .NET Framework (Microsoft.JScript.Vsa.VsaEngine), which Mono
// does not have. Scripts are JavaScript run by the Jint interpreter: Compile parses them, Run
// executes them and emits a real type for the script's class whose methods hand each call to Jint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Acornima;
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Object;
using Jint.Runtime.Interop;
using Microsoft.Vsa;

namespace Microsoft.JScript.Vsa
{
	public class VsaEngine : IVsaEngine
	{
		/// <summary>
		/// First line of this engine's compiled state, which is the checked source itself.
		/// </summary>
		const string CompiledStateHeader = "// compiled script\n";

		static readonly Dictionary<int, VsaEngine> engines = new Dictionary<int, VsaEngine>();
		static int nextKey;

		readonly int key;
		readonly ItemList items = new ItemList();
		readonly Dictionary<string, object> options = new Dictionary<string, object>();
		Engine jint;
		JsValue scriptClass;
		Assembly assembly;
		bool compiled;
		bool running;

		public VsaEngine()
		{
			lock (engines) {
				key = nextKey++;
				engines[key] = this;
			}
		}

		public string RootMoniker { get; set; }
		public IVsaSite Site { get; set; }
		public string RootNamespace { get; set; }
		public IVsaItems Items { get { return items; } }
		public bool IsCompiled { get { return compiled; } }
		public bool IsRunning { get { return running; } }
		public Assembly Assembly { get { return assembly; } }

		public void InitNew()
		{
			compiled = running = false;
		}

		public void SetOption(string name, object value)
		{
			options[name] = value;
		}

		public bool Compile()
		{
			try {
				new Parser().ParseScript(items.Code());
				compiled = true;
			}
			catch (ParseErrorException e) {
				compiled = false;
				Site.OnCompilerError(new CompilerError(e.LineNumber, e.Description));
			}
			return compiled;
		}

		public void Run()
		{
			List<Assembly> assemblies = new List<Assembly>();
			List<string> utilCodes = new List<string>();
			foreach (Item item in items.OfType(VsaItemType.Reference)) {
				string utilCode = ReadCompiledState(item.AssemblyName);
				if (utilCode != null) {
					utilCodes.Add(utilCode);
				} else {
					assemblies.Add(LoadAssembly(item.AssemblyName));
				}
			}
			lock (this) {
				// JScript reaches every CLR member, GetType and reflection included.
				jint = new Engine(o => {
					o.AllowClr(assemblies.ToArray());
					o.Interop.AllowGetType = true;
					o.Interop.AllowSystemReflection = true;
					// A declared property is read by its name, as in JScript; Jint would ask a string
					// indexer first.
					o.Interop.TypeResolver = new TypeResolver {
						MemberFilter = member => !(member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length > 0)
					};
				});
				foreach (Item item in items.OfType(VsaItemType.AppGlobal)) {
					jint.SetValue(item.Name, Site.GetGlobalInstance(item.Name));
				}
				object print;
				if (options.TryGetValue("print", out print) && true.Equals(print)) {
					jint.SetValue("print", new Action<object>(text => ScriptStream.Out.WriteLine(Convert.ToString(text))));
				}
				try {
					foreach (string code in utilCodes) {
						jint.Execute(code);
					}
					jint.Execute(items.Code());
				}
				catch (Exception e) {
					throw new JScriptException(e.Message, e);
				}
				string className = RootNamespace.Substring(RootNamespace.LastIndexOf('.') + 1);
				scriptClass = jint.Evaluate("typeof " + className + " === 'function' ? " + className + " : undefined");
				assembly = EmitClass(className);
			}
			running = true;
		}

		public void Reset()
		{
			running = false;
		}

		public void SaveCompiledState(out byte[] pe, out byte[] debugInfo)
		{
			pe = Encoding.UTF8.GetBytes(CompiledStateHeader + items.Code());
			debugInfo = null;
		}

		static string ReadCompiledState(string path)
		{
			if (!File.Exists(path)) {
				return null;
			}
			string text = File.ReadAllText(path, Encoding.UTF8);
			return text.StartsWith(CompiledStateHeader) ? text.Substring(CompiledStateHeader.Length) : null;
		}

		static Assembly LoadAssembly(string name)
		{
			switch (name.ToLowerInvariant()) {
				case "mscorlib.dll": return typeof(object).Assembly;
				case "system.dll": return typeof(Uri).Assembly;
			}
			return File.Exists(name) ? Assembly.LoadFrom(name) : Assembly.Load(Path.GetFileNameWithoutExtension(name));
		}

		/// <summary>
		/// A type named RootNamespace.className with a public constructor that builds the script's
		/// class and one public method per method of that class, each taking as many objects as the
		/// script's method declares. No type is made when the script has no such class.
		/// </summary>
		Assembly EmitClass(string className)
		{
			AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(
				new AssemblyName(RootNamespace + "." + key), AssemblyBuilderAccess.Run);
			if (scriptClass.IsUndefined()) {
				return builder;
			}
			TypeBuilder type = builder.DefineDynamicModule(RootNamespace).DefineType(
				RootNamespace + "." + className, TypeAttributes.Public | TypeAttributes.Class, typeof(ScriptObject));

			ConstructorInfo baseConstructor = typeof(ScriptObject).GetConstructor(
				BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(int) }, null);
			ILGenerator il = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldc_I4, key);
			il.Emit(OpCodes.Call, baseConstructor);
			il.Emit(OpCodes.Ret);

			MethodInfo callMethod = typeof(ScriptObject).GetMethod("CallMethod", BindingFlags.NonPublic | BindingFlags.Instance);
			ObjectInstance prototype = scriptClass.AsObject().Get("prototype").AsObject();
			foreach (JsValue property in prototype.GetOwnPropertyKeys()) {
				string name = property.ToString();
				JsValue method = prototype.GetOwnProperty(property).Value;
				if (name == "constructor" || !(method is Function)) {
					continue;
				}
				int count = (int)method.AsObject().Get("length").AsNumber();
				Type[] parameters = new Type[count];
				for (int i = 0; i < count; i++) {
					parameters[i] = typeof(object);
				}
				il = type.DefineMethod(name, MethodAttributes.Public, typeof(object), parameters).GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldstr, name);
				il.Emit(OpCodes.Ldc_I4, count);
				il.Emit(OpCodes.Newarr, typeof(object));
				for (int i = 0; i < count; i++) {
					il.Emit(OpCodes.Dup);
					il.Emit(OpCodes.Ldc_I4, i);
					il.Emit(OpCodes.Ldarg, i + 1);
					il.Emit(OpCodes.Stelem_Ref);
				}
				il.Emit(OpCodes.Call, callMethod);
				il.Emit(OpCodes.Ret);
			}
			type.CreateType();
			return builder;
		}

		internal static VsaEngine FromKey(int key)
		{
			lock (engines) {
				return engines[key];
			}
		}

		internal JsValue Construct()
		{
			lock (this) {
				try {
					return jint.Construct(scriptClass);
				}
				catch (Exception e) {
					throw new JScriptException(e.Message, e);
				}
			}
		}

		internal object Call(JsValue instance, string name, object[] args)
		{
			lock (this) {
				try {
					return ToClr(jint.Invoke(instance.AsObject().Get(name), instance, args));
				}
				catch (Exception e) {
					throw new JScriptException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// null comes back as DBNull, undefined as null, an array as ArrayObject, a wrapped CLR
		/// object as itself.
		/// </summary>
		static object ToClr(JsValue value)
		{
			if (value.IsNull()) {
				return DBNull.Value;
			}
			if (value.IsUndefined()) {
				return null;
			}
			if (value.IsArray()) {
				ObjectInstance array = value.AsObject();
				object[] result = new object[(int)array.Get("length").AsNumber()];
				for (int i = 0; i < result.Length; i++) {
					result[i] = ToClr(array.Get(i));
				}
				return new ArrayObject(result);
			}
			return value.ToObject();
		}

		class CompilerError : IVsaError
		{
			readonly int line;
			readonly string description;

			public CompilerError(int line, string description)
			{
				this.line = line;
				this.description = description;
			}

			public int Line { get { return line; } }
			public int Severity { get { return 0; } }
			public string Description { get { return description; } }
		}

		class Item : IVsaReferenceItem, IVsaCodeItem, IVsaGlobalItem
		{
			readonly string name;
			readonly VsaItemType itemType;

			public Item(string name, VsaItemType itemType)
			{
				this.name = name;
				this.itemType = itemType;
			}

			public string Name { get { return name; } }
			public VsaItemType ItemType { get { return itemType; } }
			public string AssemblyName { get; set; }
			public string SourceText { get; set; }
			public string TypeString { get; set; }
		}

		class ItemList : IVsaItems
		{
			readonly List<Item> list = new List<Item>();

			public int Count { get { return list.Count; } }

			public IVsaItem CreateItem(string name, VsaItemType itemType, VsaItemFlag itemFlag)
			{
				Item item = new Item(name, itemType);
				list.Add(item);
				return item;
			}

			public void Remove(int index)
			{
				list.RemoveAt(index);
			}

			public List<Item> OfType(VsaItemType itemType)
			{
				return list.FindAll(item => item.ItemType == itemType);
			}

			/// <summary>
			/// The source of the last code item.
			/// </summary>
			public string Code()
			{
				List<Item> code = OfType(VsaItemType.Code);
				return code.Count == 0 ? "" : code[code.Count - 1].SourceText;
			}
		}
	}

	/// <summary>
	/// Base of the type that Run emits for a script's class: it holds the script's instance and
	/// hands each method call to the engine.
	/// </summary>
	public abstract class ScriptObject
	{
		readonly VsaEngine engine;
		readonly JsValue instance;

		protected ScriptObject(int engineKey)
		{
			engine = VsaEngine.FromKey(engineKey);
			instance = engine.Construct();
		}

		protected object CallMethod(string name, object[] args)
		{
			return engine.Call(instance, name, args);
		}
	}
}
