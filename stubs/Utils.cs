// Replacement for the helpers of the Smdn library that src/ calls, which can't be had here.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Smdn {
  public static class EnumUtils {
    /// <summary>True for a member's name only; numbers are not taken.</summary>
    public static bool TryParse<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
    {
      foreach (var name in Enum.GetNames(typeof(TEnum))) {
        if (string.Compare(name, value, ignoreCase) == 0) {
          result = (TEnum)Enum.Parse(typeof(TEnum), name);
          return true;
        }
      }

      result = default(TEnum);

      return false;
    }
  }

  public static class PropertyInfoExtensions {
    public static T GetSingleCustomAttribute<T>(this PropertyInfo property) where T : Attribute
    {
      var attributes = property.GetCustomAttributes(typeof(T), true);

      return (attributes.Length == 0) ? null : (T)attributes[0];
    }
  }
}

namespace Smdn.IO {
  public static class FileDialogFilter {
    /// <summary>Each filter is {description, pattern}; gives "description|pattern|description|pattern".</summary>
    public static string CreateFilterString(params string[][] filters)
    {
      var sb = new StringBuilder();

      foreach (var filter in filters) {
        if (0 < sb.Length)
          sb.Append('|');

        sb.Append(string.Join("|", filter));
      }

      return sb.ToString();
    }
  }

  public static class PathUtils {
    public static string ReplaceInvalidFileNameChars(string path, Func<char, string, int, string> evaluator)
    {
      var invalidChars = Path.GetInvalidFileNameChars();
      var sb = new StringBuilder();

      for (var index = 0; index < path.Length; index++) {
        if (0 <= Array.IndexOf(invalidChars, path[index]))
          sb.Append(evaluator(path[index], path, index));
        else
          sb.Append(path[index]);
      }

      return sb.ToString();
    }
  }
}
