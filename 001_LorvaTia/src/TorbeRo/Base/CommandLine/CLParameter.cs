using System;
using System.Collections.Generic;

namespace TorbeRo.Base.CommandLine
{
	/// <summary>
	/// One command-line option: a name with aliases, a help text, and after Parse whether it was given
	/// and the value that followed it.
	/// </summary>
	public class CLParameter
	{
		public CLParameter(string name, string description, bool isSwitch = false)
		{
			Name = name;
			Description = description;
			IsSwitch = isSwitch;
		}

		public string Name { get; private set; }
		public string Description { get; private set; }
		/// <summary>A switch takes no value.</summary>
		public bool IsSwitch { get; private set; }
		public List<string> Aliases { get; } = new List<string>();
		public bool IsShowForHelp { get; set; } = true;
		public bool IsSet { get; internal set; }
		public string Value { get; internal set; } = string.Empty;

		internal bool Matches(string arg)
		{
			return string.Equals(arg, Name, StringComparison.OrdinalIgnoreCase)
				|| Aliases.Exists(a => string.Equals(arg, a, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>
	/// The options one command accepts. Parse marks the given options as set; an option that takes a
	/// value takes the next argument unless that argument is itself an option.
	/// </summary>
	public class CLParameterCollection : List<CLParameter>
	{
		public string CollectionName { get; set; }

		public void Parse(string[] args)
		{
			for (var i = 0; i < args.Length; i++)
			{
				var parameter = Find(p => p.Matches(args[i]));
				if (parameter == null) continue;
				parameter.IsSet = true;
				if (!parameter.IsSwitch && i + 1 < args.Length && !Exists(p => p.Matches(args[i + 1])))
					parameter.Value = args[++i];
			}
		}
	}
}
