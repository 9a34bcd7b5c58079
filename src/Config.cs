/*
 * Loads and saves halt options and report mail addresses in an INI file named SimpleHalt.ini
 * inside a given directory. Load remembers the path that Save later writes to, so Load must run
 * first. The nested classes keep their state in static fields shared across the program. Load
 * fills halt options first, then mail addresses, and then merges each option's report address into
 * the address list. The merge has to follow ReportMail.LoadFrom because that call clears the list.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Encoding = System.Text.Encoding;

using Smdn.Formats.Ini;

namespace Smdn.Applications.SimpleHalt {
  public static class Config {
    public static readonly string DefaultConfigFileName = @"SimpleHalt.ini";

    private static string configFilePath;

    public static void Load(string searchDirectory)
    {
      // The path is kept even when the file is missing, so a later Save writes to this location.
      configFilePath = Path.Combine(searchDirectory, DefaultConfigFileName);

      if (!File.Exists(configFilePath)) {
        Console.Error.WriteLine("configuration file '{0}' not found", configFilePath);
        return;
      }

      // Any exception from parsing or loading is swallowed, leaving whatever state was filled
      // before the failure.
      try {
        var document = IniDocument.Load(configFilePath);

        HaltOptions.LoadFrom(document);
        ReportMail.LoadFrom(document);

        ReportMail.MergeAddressesWithOptions(HaltOptions.EnumerateAllOptions());
      }
      catch {
        /* ignore */
      }
    }

    public static void Save()
    {
      try {
        // The document is built fresh from in-memory state, so only sections and keys written by
        // the two SaveTo methods end up in it.
        var document = new IniDocument();

        HaltOptions.SaveTo(document);
        ReportMail.SaveTo(document);

        document.Save(configFilePath);
      }
      catch (Exception ex) {
        Console.Error.WriteLine("configuration file '{0}' not saved: {1}", configFilePath, ex.Message);
      }
    }

    public static class HaltOptions {
      private static HaltOption @default;
      private static Dictionary<string, HaltOption> saved = new Dictionary<string, HaltOption>();

      public static HaltOption Default {
        // Created on first read as a one-hour shutdown when nothing has been assigned.
        get { if (@default == null) @default = new HaltOption(Smdn.Windows.BaseServices.Halt.HaltMethod.Shutdown, TimeSpan.FromHours(1)); return @default; }
        set { @default = value; }
      }

      public static Dictionary<string, HaltOption> Saved {
        get { return saved; }
      }

      internal static IEnumerable<HaltOption> EnumerateAllOptions()
      {
        yield return Default;
        foreach (var kvp in saved)
          yield return kvp.Value;
      }

      /// <summary>
      /// Section names choose the slot. 'HaltOption', or any name starting with it that has no
      /// colon, sets Default. 'HaltOption:night' is stored under 'night', the text after the first
      /// colon. If args fails to parse, the converter yields null and that section is skipped. A
      /// later default section replaces an earlier one, while a repeated saved name keeps the first
      /// entry. Entries already in Saved stay.
      /// </summary>
      internal static void LoadFrom(IniDocument document)
      {
        foreach (var section in document) {
          if (!section.Name.StartsWith("HaltOption"))
            continue;

          var delimIndex = section.Name.IndexOf(':');
          var optionName = (0 <= delimIndex) ? (section.Name.Substring(delimIndex + 1)) : null;
          var option = section.GetValue("args",
            delegate(string val) {
              try {
                return HaltOption.CreateFromArgs(val);
              }
              catch {
                return null;
              }
            }
          );

          if (option != null) {
            if (optionName == null)
              Default = option;
            else if (!saved.ContainsKey(optionName))
              saved.Add(optionName, option);
          }
        }
      }

      internal static void SaveTo(IniDocument document)
      {
        IniSection section;

        if (Default != null) {
          section = document["HaltOption"];

          section["args"] = Default.GetJoinedCommandLineArgs();
        }

        foreach (var kvp in saved) {
          section = document[string.Format("HaltOption:{0}", kvp.Key)];

          section["args"] = kvp.Value.GetJoinedCommandLineArgs();
        }
      }
    }

    public static class ReportMail {
      private static readonly string SectionName = "ReportMail";

      private static List<string> addresses = new List<string>();

      public static List<string> Addresses {
        get { return addresses; }
      }

      internal static void LoadFrom(IniDocument document)
      {
        var section = document[SectionName];

        addresses.Clear();

        // Only keys starting with MailAddress that hold a non-empty value count, and each address
        // is kept once, in first-seen order.
        foreach (var kvp in section) {
          if (kvp.Key.StartsWith("MailAddress") && !string.IsNullOrEmpty(kvp.Value) && !Addresses.Contains(kvp.Value))
            addresses.Add(kvp.Value);
        }
      }

      internal static void SaveTo(IniDocument document)
      {
        var section = document[SectionName];

        // Keys are renumbered from zero on every save, so three addresses become MailAddress0 to
        // MailAddress2.
        for (int i = 0;i < addresses.Count;i++) {
          section[string.Format("MailAddress{0}", i)] = addresses[i];
        }
      }

      internal static void MergeAddressesWithOptions(IEnumerable<HaltOption> options)
      {
        foreach (var option in options) {
          if (!string.IsNullOrEmpty(option.ReportMailToAddress) && !Addresses.Contains(option.ReportMailToAddress))
            addresses.Add(option.ReportMailToAddress);
        }
      }
    }
  }
}
