/*
 * Attaches one description string to a property or field; the constructor stores it and the
 * read-only Description property returns it unchanged.
 */
using System;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>
  /// AllowMultiple is false, so a second one on the same member fails to compile.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  public class CommandLineArgumentDescriptionAttribute : Attribute {
    /// <summary>
    /// Lines shown in the usage below the summary.
    /// </summary>
    private string description;

    public string Description
    {
      get { return description; }
    }

    public CommandLineArgumentDescriptionAttribute(string description)
      : base()
    {
      this.description = description;
    }
  }
}
