/*
 * Lists Exchange server versions, each valued by its release year; Unknown takes zero, the default
 * value.
 */
using System.Reflection;
using TorbeRo.Base;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TorbeRo.Backup.Exchange
{
	[Obfuscation(Exclude = true)]
	public enum ExchangeServers
	{
		Unknown,
		Exchange2007 = 2007,
		Exchange2010 = 2010,
		Exchange2013 = 2013
	}
}
