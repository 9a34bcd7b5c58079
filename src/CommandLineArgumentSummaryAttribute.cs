using System;

namespace Smdn.Applications.SimpleHalt {
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  public class CommandLineArgumentSummaryAttribute : Attribute {
    /// <summary>
    /// One line shown in the usage beside the switches.
    /// </summary>
    private string summary;

    public string Summary
    {
      get { return summary; }
    }

    public CommandLineArgumentSummaryAttribute(string summary)
      : base()
    {
      this.summary = summary;
    }
  }
}
