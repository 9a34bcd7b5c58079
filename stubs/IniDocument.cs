// Replacement for Smdn.Formats.Ini, which can't be had here: it hands on to the ini-parser package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using IniParser;
using IniParser.Model;

namespace Smdn.Formats.Ini {
  public class IniDocument : IEnumerable<IniSection> {
    private readonly IniData data;

    public IniDocument()
      : this(new IniData())
    {
    }

    private IniDocument(IniData data)
    {
      this.data = data;
    }

    public static IniDocument Load(string path)
    {
      return new IniDocument(CreateParser().ReadFile(path, Encoding.UTF8));
    }

    public void Save(string path)
    {
      CreateParser().WriteFile(path, data, Encoding.UTF8);
    }

    /// <summary>A missing section is created empty.</summary>
    public IniSection this[string name] {
      get {
        if (!data.Sections.ContainsSection(name))
          data.Sections.AddSection(name);

        return new IniSection(data.Sections.GetSectionData(name));
      }
    }

    public IEnumerator<IniSection> GetEnumerator()
    {
      foreach (var section in data.Sections)
        yield return new IniSection(section);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private static FileIniDataParser CreateParser()
    {
      var parser = new FileIniDataParser();

      // ';' stands in saved values such as "/at:2026/12/14;3:0:0", so it can't start a comment.
      parser.Parser.Configuration.CommentString = "#";

      return parser;
    }
  }

  public class IniSection : IEnumerable<KeyValuePair<string, string>> {
    private readonly SectionData section;

    internal IniSection(SectionData section)
    {
      this.section = section;
    }

    public string Name {
      get { return section.SectionName; }
    }

    public string this[string key] {
      set { section.Keys[key] = value; }
    }

    public T GetValue<T>(string key, Converter<string, T> converter)
    {
      return converter(section.Keys[key]);
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
      foreach (var key in section.Keys)
        yield return new KeyValuePair<string, string>(key.KeyName, key.Value);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
