using System;
using TorbeRo.Backup.Exchange.Properties;

namespace TorbeRo.Backup.Exchange.Exceptions
{
	/// <summary>
	/// Exception for Exchange not found issues.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true)]
	public class ExchangeNotFoundException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExchangeNotFoundException"/> class.
		/// </summary>
		public ExchangeNotFoundException() : base(Resources.strExchangeNotFound)
		{ }
	}
}
