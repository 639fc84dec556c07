using System;
using System.Management.Automation;
using StringData;

/// <summary>
/// Helper which invokes methods and fields with reflection from PSObject instance.
/// </summary>
internal static class PropertyReader
{
	/// <summary>
	/// Gets an object value.
	/// </summary>
	/// <param name="psObject">Base powershell object.</param>
	/// <param name="memberName">A member name.</param>
	/// <param name="propertyName">A property name.</param>
	/// <returns>An object value.</returns>
	public static object GetMemberProperty(PSObject psObject, string memberName, string propertyName)
	{
		// A missing member yields null from the collection, which is turned into a named error
		// instead of a null dereference.
		var member = psObject.Members[memberName];
		if (member == null)
		{
			throw new InvalidOperationException(StringTable.LoadText28() + memberName);
		}

		// Uses the runtime type of the value, so properties of the actual returned class are
		// found; a null value throws here.
		var type = member.Value.GetType();
		var propertyInfo = type.GetProperty(propertyName);
		if (propertyInfo == null)
		{
			throw new InvalidOperationException(StringTable.LoadText29() + propertyName);
		}

		// Null as the index argument means a plain, non-indexed property.
		return propertyInfo.GetValue(member.Value, null);
	}
}
