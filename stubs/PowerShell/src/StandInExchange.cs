// Stand-in Exchange server behind the stand-in PowerShell of this assembly (Exchange cannot run
// here). Its servers, databases, mailboxes and public folders come from an XML data file: the
// path in the environment variable TORBERO_EXCHANGE_DATA, else ExchangeData.xml beside this
// assembly. No file means no Exchange on this machine: snap-ins do not load and remote connections
// fail.
//
// File: <exchange names="Type, Assembly"> with <snapIn name="..."/> and
// <command name="..."><object><property name="..." [type="int"]>value</property>...</object></command>.
// A property with <property> children is a nested object (its text: the attribute text, else its
// first property's value). A command is found by the exact text the program sends. A name that
// starts with '@' is the text that the public static method of that name on the "names" type
// returns, so the file can name texts that the calling program holds only in encoded form without
// spelling them out; the stand-in reads them from the program, never decodes anything itself.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Linq;

internal class StandInExchange
{
	public const string DataVariable = "TORBERO_EXCHANGE_DATA";

	private readonly XElement _root;
	private readonly Type _names;

	private StandInExchange(XElement root)
	{
		_root = root;
		var names = (string)root.Attribute("names");
		_names = names == null ? null : Type.GetType(names, true);
	}

	/// <summary>
	/// Reads the data file, or returns null when there is none (no Exchange installed).
	/// </summary>
	public static StandInExchange Load()
	{
		var path = Environment.GetEnvironmentVariable(DataVariable);
		if (string.IsNullOrEmpty(path))
		{
			path = Path.Combine(Path.GetDirectoryName(typeof(StandInExchange).Assembly.Location), "ExchangeData.xml");
		}

		return File.Exists(path) ? new StandInExchange(XDocument.Load(path).Root) : null;
	}

	public bool HasSnapIn(string name)
	{
		return _root.Elements("snapIn").Any(e => string.Equals(Resolve((string)e.Attribute("name")), name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Returns the objects that the data file holds for a command. Remote results carry nested
	/// objects as their text, as PowerShell remoting delivers them.
	/// </summary>
	public Collection<PSObject> Run(string command, bool remote)
	{
		var entry = _root.Elements("command").FirstOrDefault(e => string.Equals(Resolve((string)e.Attribute("name")), command.Trim(), StringComparison.OrdinalIgnoreCase));
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format("The term '{0}' is not recognized as the name of a cmdlet.", command));
		}

		var output = new Collection<PSObject>();
		foreach (var element in entry.Elements("object"))
		{
			var psObject = new PSObject();
			foreach (var property in element.Elements("property"))
			{
				psObject.AddMember(Resolve((string)property.Attribute("name")), ReadValue(property, remote));
			}

			output.Add(psObject);
		}

		return output;
	}

	private string Resolve(string name)
	{
		if (name == null || !name.StartsWith("@", StringComparison.Ordinal))
		{
			return name;
		}

		var method = _names.GetMethod(name.Substring(1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null);
		return (string)method.Invoke(null, null);
	}

	private object ReadValue(XElement property, bool remote)
	{
		var children = property.Elements("property").ToList();
		if (children.Count == 0)
		{
			return (string)property.Attribute("type") == "int"
				? (object)int.Parse(property.Value, CultureInfo.InvariantCulture)
				: property.Value;
		}

		var text = (string)property.Attribute("text") ?? children[0].Value;
		if (remote)
		{
			return text;
		}

		var names = children.Select(c => Resolve((string)c.Attribute("name"))).ToList();
		var values = children.Select(c => ReadValue(c, false)).ToList();
		return NestedObjects.Create(names, values, text);
	}

	/// <summary>
	/// Builds nested objects as instances of generated classes, so that their properties can be
	/// read through reflection, as those of Exchange's own classes are.
	/// </summary>
	private static class NestedObjects
	{
		private static readonly ModuleBuilder Module = AssemblyBuilder
			.DefineDynamicAssembly(new AssemblyName("StandInExchange.Objects"), AssemblyBuilderAccess.Run)
			.DefineDynamicModule("StandInExchange.Objects");
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

		public static object Create(IList<string> names, IList<object> values, string text)
		{
			var type = GetType(names, values.Select(v => v.GetType()).ToList());
			var instance = Activator.CreateInstance(type);
			for (int i = 0; i < names.Count; i++)
			{
				type.GetField("_" + i).SetValue(instance, values[i]);
			}

			type.GetField("_text").SetValue(instance, text);
			return instance;
		}

		private static Type GetType(IList<string> names, IList<Type> types)
		{
			var key = string.Join("|", names.Select((n, i) => n + ":" + types[i].FullName));
			lock (Types)
			{
				Type type;
				if (Types.TryGetValue(key, out type))
				{
					return type;
				}

				var builder = Module.DefineType("StandInObject" + Types.Count, TypeAttributes.Public | TypeAttributes.Class);
				for (int i = 0; i < names.Count; i++)
				{
					var field = builder.DefineField("_" + i, types[i], FieldAttributes.Public);
					var property = builder.DefineProperty(names[i], PropertyAttributes.None, types[i], null);
					var getter = builder.DefineMethod("get_" + names[i], MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, types[i], Type.EmptyTypes);
					EmitFieldReturn(getter, field);
					property.SetGetMethod(getter);
				}

				var textField = builder.DefineField("_text", typeof(string), FieldAttributes.Public);
				var toString = builder.DefineMethod("ToString", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(string), Type.EmptyTypes);
				EmitFieldReturn(toString, textField);

				type = builder.CreateType();
				Types.Add(key, type);
				return type;
			}
		}

		private static void EmitFieldReturn(MethodBuilder method, FieldInfo field)
		{
			var il = method.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, field);
			il.Emit(OpCodes.Ret);
		}
	}
}
