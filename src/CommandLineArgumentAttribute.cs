using System;

namespace Smdn.Applications.SimpleHalt {
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public class CommandLineArgumentAttribute : Attribute {
    /// <summary>
    /// The switch name without its prefix, such as "force" for /force; a member may carry several.
    /// </summary>
    private string argument;

    public string Argument
    {
      get { return argument; }
    }

    /// <summary>
    /// Shown in the usage as ":[ParameterName]" after the switch; null for a switch without value.
    /// </summary>
    public string ParameterName { get; set; }

    public CommandLineArgumentAttribute(string argument)
      : base()
    {
      this.argument = argument;
    }
  }
}
