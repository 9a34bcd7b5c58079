/*
 * Marker attribute for a property or field that carries a single Required flag, set through its
 * constructor and changeable afterwards.
 */
using System;

namespace Smdn.Applications.SimpleHalt {
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  public class CommandLineArgumentRequirementAttribute : Attribute {
    private bool required;

    public bool Required
    {
      get { return required; }
      set { required = value; }
    }

    public CommandLineArgumentRequirementAttribute(bool required)
      : base()
    {
      Required = required;
    }
  }
}
