// Stand-in for System.Management.Automation.PSObject (PowerShell is not available under Mono):
// an object returned by a command, whose members are read by name (case-insensitive, as in PowerShell).
using System;
using System.Collections.Generic;

namespace System.Management.Automation
{
	public class PSObject
	{
		private readonly PSMemberInfoCollection<PSMemberInfo> _members = new PSMemberInfoCollection<PSMemberInfo>();

		public PSMemberInfoCollection<PSMemberInfo> Members
		{
			get { return _members; }
		}

		internal void AddMember(string name, object value)
		{
			_members.Add(new PSMemberInfo(name, value));
		}
	}

	public class PSMemberInfo
	{
		internal PSMemberInfo(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; set; }
	}

	public class PSMemberInfoCollection<T> where T : PSMemberInfo
	{
		private readonly Dictionary<string, T> _byName = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Gets the member of that name, or null when there is none.
		/// </summary>
		public T this[string name]
		{
			get
			{
				T member;
				return _byName.TryGetValue(name, out member) ? member : null;
			}
		}

		internal void Add(T member)
		{
			_byName[member.Name] = member;
		}
	}
}
