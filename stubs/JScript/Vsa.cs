// Stand-in for the script engine API of .NET Framework (Microsoft.Vsa, Microsoft.JScript), which
// Mono does not have. Only the members that the program calls are declared; the engine itself is
// VsaEngine.cs, which hands the work to the Jint interpreter.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Vsa
{
	public enum VsaItemType
	{
		Reference,
		AppGlobal,
		Code,
	}

	public enum VsaItemFlag
	{
		None,
		Module,
		Class,
	}

	public enum VsaError
	{
		GlobalInstanceInvalid = unchecked((int)0x80133022),
		EventSourceInvalid = unchecked((int)0x8013301A),
	}

	public class VsaException : Exception
	{
		public VsaException(VsaError error) : base(error.ToString())
		{
		}
	}

	public interface IVsaError
	{
		int Line { get; }
		int Severity { get; }
		string Description { get; }
	}

	public interface IVsaSite
	{
		void GetCompiledState(out byte[] pe, out byte[] debugInfo);
		object GetEventSourceInstance(string itemName, string eventSourceName);
		object GetGlobalInstance(string name);
		void Notify(string notify, object info);
		bool OnCompilerError(IVsaError error);
	}

	public interface IVsaItem
	{
		string Name { get; }
		VsaItemType ItemType { get; }
	}

	public interface IVsaReferenceItem : IVsaItem
	{
		string AssemblyName { get; set; }
	}

	public interface IVsaCodeItem : IVsaItem
	{
		string SourceText { get; set; }
	}

	public interface IVsaGlobalItem : IVsaItem
	{
		string TypeString { get; set; }
	}

	public interface IVsaItems
	{
		int Count { get; }
		IVsaItem CreateItem(string name, VsaItemType itemType, VsaItemFlag itemFlag);
		void Remove(int index);
	}

	public interface IVsaEngine
	{
		string RootMoniker { get; set; }
		IVsaSite Site { get; set; }
		string RootNamespace { get; set; }
		IVsaItems Items { get; }
		bool IsCompiled { get; }
		bool IsRunning { get; }
		Assembly Assembly { get; }
		void InitNew();
		void SetOption(string name, object value);
		bool Compile();
		void Run();
		void Reset();
		void SaveCompiledState(out byte[] pe, out byte[] debugInfo);
	}
}

namespace Microsoft.JScript
{
	/// <summary>
	/// A script's array as the program receives it.
	/// </summary>
	public class ArrayObject
	{
		readonly object[] items;

		public ArrayObject(object[] items)
		{
			this.items = items;
		}

		public int length { get { return items.Length; } }

		public object this[int index] { get { return items[index]; } }
	}

	/// <summary>
	/// An error raised by a script while it runs.
	/// </summary>
	public class JScriptException : Exception
	{
		public JScriptException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>
	/// Where the scripts' print writes.
	/// </summary>
	public static class ScriptStream
	{
		public static TextWriter Out = Console.Out;
	}
}
