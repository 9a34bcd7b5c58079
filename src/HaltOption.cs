/*
 * Holds one halt request (the method, when it fires, and switches for forced exit, sleep and
 * display suppression, notification, quitting and mail reporting) and converts it to and from
 * command-line switches. CreateFromArgs works in two passes: first the method and timing, which
 * pick one of the three public constructors, then the leftover switches, matched
 * case-insensitively against each property's CommandLineArgument aliases. GetCommandLineArgs walks
 * the same attributes to turn an option back into switches, and WriteUsage prints help from them.
 * DoHaltAt is fixed at construction, so CalculateTimeToHalt shrinks as real time passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.IO;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>停止に関するオプションを保持するためのクラス</summary>
  public class HaltOption : ICloneable {
    [CommandLineArgumentSummary("停止方法")]
    [CommandLineArgumentRequirement(true)]
    [CommandLineArgumentDescription(
      "次のうちいずれかを指定してください。\r\n" +
      "shutdown     シャットダウン\r\n" +
      "logoff       ログオフ\r\n" +
      "reboot       再起動\r\n" +
      "poweroff     電源オフ\r\n" +
      "suspend      サスペンド\r\n" +
      "hibernate    休止状態\r\n" +
      "lock         ロック"
    )]
    [CommandLineArgument("method", ParameterName = "停止方法")]
    public HaltMethod Method { get; private set; }
    /// <summary>
    /// True only for Lock, Suspend and Hibernate, the three methods the DontQuit description names
    /// as the only ones where staying open applies.
    /// </summary>
    public bool IsSuspendLikeMethod {
      get {
        switch (Method) {
          case HaltMethod.Lock:
          case HaltMethod.Suspend:
          case HaltMethod.Hibernate:
            return true;
          default:
            return false;
        }
      }
    }
    public string MethodString { get { return GetHaltMethodString(Method); } }
    /// <summary>
    /// Absolute halt moment, set once by the private constructor: construction time for the now
    /// form, the given time for the at form, construction time plus the span for the after form. It
    /// has no CommandLineArgument, so it is never serialized or listed in help.
    /// </summary>
    public DateTime DoHaltAt { get; private set; }

    /// <summary>
    /// All three timing properties are marked required because one of them is needed; each public
    /// constructor sets exactly one and clears the other two.
    /// </summary>
    [CommandLineArgument("now")]
    [CommandLineArgumentSummary("すぐに停止する")]
    [CommandLineArgumentRequirement(true)]
    public bool HaltNow { get; private set; }
    [CommandLineArgument("at", ParameterName = "日時")]
    [CommandLineArgumentRequirement(true)]
    [CommandLineArgumentSummary("指定した日時に停止する")]
    public DateTime? HaltAt { get; private set; }
    [CommandLineArgumentRequirement(true)]
    [CommandLineArgumentSummary("指定した時間が経過した時点で停止する")]
    [CommandLineArgument("after", ParameterName = "時間")]
    public TimeSpan? HaltAfter { get; private set; }

    /// <summary>
    /// Any of the four aliases enables this; if several are given, CreateFromArgs consumes only the
    /// first it finds and reports the others as ignored.
    /// </summary>
    [CommandLineArgumentDescription("アプリケーションの終了処理を省略するため、\r\n保存されていないデータが失われる場合があります。")]
    [CommandLineArgument("i")]
    [CommandLineArgument("immediate")]
    [CommandLineArgument("f")]
    [CommandLineArgument("force")]
    [CommandLineArgumentSummary("すべてのアプリケーションを即座に終了する")]
    public bool Immediately { get; set; }

    [CommandLineArgument("killifhung")]
    [CommandLineArgumentSummary("応答しないアプリケーションを強制的に終了する")]
    [CommandLineArgument("k")]
    [CommandLineArgument("kill")]
    public bool KillIfHung { get; set; }

    [CommandLineArgumentDescription("システムの電源管理の設定でスリープ機能が有効になっている場合でも、\r\n停止するまではコンピュータをスリープ状態に移行させないようにします。")]
    [CommandLineArgumentSummary("停止するまではスリープ状態にしない")]
    [CommandLineArgument("ns")]
    [CommandLineArgument("nosleep")]
    public bool KeepSystemActive { get; set; }

    [CommandLineArgument("nodisplayoff")]
    [CommandLineArgumentDescription("システムの電源管理の設定でディスプレイの電源オフが有効になっている場合でも、\r\n停止するまではディスプレイの電源をオフにしないようにします。")]
    [CommandLineArgumentSummary("停止するまではディスプレイの電源を切らない")]
    [CommandLineArgument("nd")]
    public bool KeepDisplayActive { get; set; }

    [CommandLineArgument("window")]
    [CommandLineArgumentSummary("コマンドラインからの起動時にウィンドウを表示する")]
    [CommandLineArgument("w")]
    public bool ShowWindow { get; set; }

    [CommandLineArgument("nq")]
    [CommandLineArgumentSummary("停止に成功した場合、SimpleHaltを終了しない")]
    [CommandLineArgumentDescription("停止が成功した場合でもSimpleHaltを起動したままにします。\r\n停止方法がサスペンド、休止状態、ロックの場合のみ有効です。")]
    [CommandLineArgument("noquit")]
    public bool DontQuit { get; set; }

    [CommandLineArgument("fq")]
    [CommandLineArgumentSummary("停止に失敗した場合、SimpleHaltを終了する")]
    [CommandLineArgumentDescription("停止中にエラーが発生した場合でもSimpleHaltを終了します。")]
    [CommandLineArgument("forcequit")]
    public bool ForceQuit { get; set; }

    [CommandLineArgumentDescription("指定された間隔で、停止までの残り時間を通知します。")]
    [CommandLineArgument("n", ParameterName = "時間")]
    [CommandLineArgument("notify", ParameterName = "時間")]
    [CommandLineArgumentSummary("停止までの残り時間を通知する間隔を指定する")]
    public TimeSpan? NotifyInterval { get; set; }

    [CommandLineArgumentSummary("実行結果を指定されたメールに送信する")]
    [CommandLineArgument("r", ParameterName = "メールアドレス")]
    [CommandLineArgument("reportto", ParameterName = "メールアドレス")]
    [CommandLineArgumentDescription("実行結果を指定されたメールに送信します。\r\n送信に使用するSMTPサーバの設定は、SimpleHalt.exe.configに記述してください。")]
    public string ReportMailToAddress { get; set; }

    [CommandLineArgument("reportfrom", ParameterName = "メールアドレス")]
    [CommandLineArgumentSummary("メールの送信者アドレス")]
    [CommandLineArgumentDescription("実行結果をメールで送信する場合、指定されたアドレスを送信者アドレスとして使用します。\r\n送信に使用するSMTPサーバの設定は、SimpleHalt.exe.configに記述してください。")]
    public string ReportMailFromAddress { get; set; }

    [CommandLineArgumentSummary("SSLを使用してSTMPサーバに接続する")]
    [CommandLineArgument("smtpssl")]
    [CommandLineArgumentDescription("実行結果をメールで送信する場合、SSLを使用してSTMPサーバに接続します。\r\n送信に使用するSMTPサーバの設定は、SimpleHalt.exe.configに記述してください。")]
    public bool ReportMailSmtpEnableSsl { get; set; }

    /// <summary>
    /// DoHaltAt is the construction instant, so CalculateTimeToHalt is already zero or slightly
    /// negative.
    /// </summary>
    public HaltOption(HaltMethod method) : this(method, DateTime.Now, false)
    {
      this.HaltNow = true;
      this.HaltAt = null;
      this.HaltAfter = null;
    }

    public HaltOption(HaltMethod method, DateTime haltAt) : this(method, haltAt, false)
    {
      // Up to two seconds in the past is accepted: with the clock at 10:00:00, 09:59:58 passes but
      // 09:59:57 throws. A time-only /at earlier than now today is therefore rejected.
      if (TimeSpan.FromSeconds(2) < DateTime.Now.Subtract(haltAt)) // 2秒以内は認める
        throw new ArgumentOutOfRangeException("haltAt", "must be representation of future date time");

      this.HaltNow = false;
      this.HaltAt = haltAt;
      this.HaltAfter = null;
    }

    /// <summary>
    /// The chained call adds the span to DateTime.Now before this check runs; a negative span still
    /// throws here, so no such object is returned.
    /// </summary>
    public HaltOption(HaltMethod method, TimeSpan haltAfter) : this(method, DateTime.Now.Add(haltAfter), false)
    {
      if (haltAfter < TimeSpan.Zero)
        throw new ArgumentOutOfRangeException("haltAfter", "must be zero or positive number");

      this.HaltNow = false;
      this.HaltAt = null;
      this.HaltAfter = haltAfter;
    }

    /// <summary>
    /// The unused bool only separates this signature from the public (method, DateTime)
    /// constructor. Every optional switch starts false or null, and the public constructors set the
    /// timing properties afterwards.
    /// </summary>
    private HaltOption(HaltMethod method, DateTime doHaltAt, bool notUsed)
    {
      this.Method = method;
      this.DoHaltAt = doHaltAt;
      this.Immediately = false;
      this.KillIfHung = false;
      this.KeepSystemActive = false;
      this.KeepDisplayActive = false;
      this.ShowWindow = false;
      this.DontQuit = false;
      this.ForceQuit = false;
      this.NotifyInterval = null;
      this.ReportMailToAddress = null;
      this.ReportMailFromAddress = null;
      this.ReportMailSmtpEnableSsl = false;
    }

    /// <summary>
    /// MemberwiseClone yields an independent copy because every property holds a value type or an
    /// immutable string.
    /// </summary>
    public HaltOption Clone()
    {
      return (HaltOption)this.MemberwiseClone();
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    /// <summary>
    /// Measured against the clock on each call, so the result turns negative once DoHaltAt has
    /// passed.
    /// </summary>
    public TimeSpan CalculateTimeToHalt()
    {
      return this.DoHaltAt.Subtract(DateTime.Now);
    }

    /// <summary>
    /// Joins with single spaces, the separator CreateFromArgs(string) splits on.
    /// </summary>
    public string GetJoinedCommandLineArgs()
    {
      return String.Join(" ", this.GetCommandLineArgs());
    }

    /// <summary>
    /// Serializes by reflection, one switch per public property with a CommandLineArgument, in the
    /// order GetProperties returns them; unset values produce nothing. A reboot after 3.12:00 with
    /// a two-hour notify interval yields the method switch with Reboot, the after switch with
    /// 3.12:00:00 and the notify switch with 02:00:00, TimeSpan's default text, which
    /// TimeSpan.Parse reads back.
    /// </summary>
    public string[] GetCommandLineArgs()
    {
      var list = new List<string>();

      foreach (var argProperty in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
        var attr = PropertyInfoExtensions.GetSingleCustomAttribute<CommandLineArgumentAttribute>(argProperty);

        if (attr == null)
          continue;

        var arg = attr.Argument;

        // A bool emits a bare switch only when true, since CreateFromArgs sets a bool to true
        // whenever its switch appears. The at time uses yyyy/M/d;H:m:s, the first entry of
        // dateTimeFormats; its / and : are culture separators, and both String.Format and
        // ParseExact use the current culture.
        if ((argProperty.PropertyType == typeof(bool)) &&
            (bool)argProperty.GetValue(this, null))
          list.Add(String.Format("/{0}", arg));
        else if ((argProperty.PropertyType == typeof(string)) &&
                argProperty.GetValue(this, null) != null)
          list.Add(String.Format("/{0}:{1}", arg, argProperty.GetValue(this, null)));
        else if ((argProperty.PropertyType == typeof(TimeSpan)))
          list.Add(String.Format("/{0}:{1}", arg, argProperty.GetValue(this, null)));
        else if ((argProperty.PropertyType == typeof(TimeSpan?)) &&
                (((TimeSpan?)argProperty.GetValue(this, null)).HasValue))
          list.Add(String.Format("/{0}:{1}", arg, argProperty.GetValue(this, null)));
        else if ((argProperty.PropertyType == typeof(DateTime?)) &&
                (((DateTime?)argProperty.GetValue(this, null)).HasValue))
          list.Add(String.Format("/{0}:{1:yyyy/M/d;H:m:s}", arg, argProperty.GetValue(this, null)));
        else if (argProperty.PropertyType == typeof(HaltMethod))
          list.Add(String.Format("/{0}:{1}", arg, argProperty.GetValue(this, null)));
      }

      return list.ToArray();
    }

    /// <summary>
    /// An absolute time shows only the long time ("T") when it falls today, otherwise full date and
    /// time ("F"). A span lists only its nonzero day, hour, minute and second parts, so 1.02:00:30
    /// with Reboot gives 1日2時間30秒後に再起動. The now form is just the method name.
    /// </summary>
    public string GetShortDescriptionString()
    {
      if (this.HaltAt != null) {
        DateTime doHaltAt = this.HaltAt.Value;

        if (doHaltAt.Date == DateTime.Now.Date)
          return String.Format("{0}に{1}",
                               doHaltAt.ToString("T", CultureInfo.CurrentUICulture),
                               GetHaltMethodString(this.Method));
        else
          return String.Format("{0}に{1}",
                               doHaltAt.ToString("F", CultureInfo.CurrentUICulture),
                               GetHaltMethodString(this.Method));
      }
      else if (this.HaltAfter != null) {
        TimeSpan span = this.HaltAfter.Value;
        var sb = new StringBuilder();

        if (0 < span.Days)
          sb.AppendFormat("{0}日",     span.Days);
        if (0 < span.Hours)
          sb.AppendFormat("{0}時間",   span.Hours);
        if (0 < span.Minutes)
          sb.AppendFormat("{0}分",     span.Minutes);
        if (0 < span.Seconds)
          sb.AppendFormat("{0}秒",     span.Seconds);

        sb.Append("後に");
        sb.Append(GetHaltMethodString(this.Method));

        return sb.ToString();
      }
      else {
        return GetHaltMethodString(this.Method);
      }
    }

    #region "Create"
    /// <summary>
    /// Splits on spaces, dropping empty entries left by repeated spaces.
    /// </summary>
    internal static HaltOption CreateFromArgs(string args)
    {
      return CreateFromArgs(args.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// The first loop handles timing and the method and parks every other switch by name in
    /// ignoredArgs. After validation and construction, the second loop assigns parked switches to
    /// matching properties, and whatever remains is only reported on standard error.
    /// </summary>
    internal static HaltOption CreateFromArgs(string[] args)
    {
      HaltMethod? method = null;
      DateTime? doHaltAt = null;
      TimeSpan? haltAfter = null;
      bool haltNow = false;
      // Case-insensitive, so parked names match attribute aliases however the user capitalized
      // them.
      var ignoredArgs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

      foreach (var arg in args) {
        string str;

        // Accepts --name, /name and -name; tokens without one of these prefixes are skipped
        // silently.
        if (arg.StartsWith("--"))
          str = arg.Substring(2);
        else if (arg.StartsWith("/") || arg.StartsWith("-"))
          str = arg.Substring(1);
        else
          continue;

        // Only the first colon splits name from value, so /at:6:30 gives name at and value 6:30; a
        // switch without a colon gets an empty value.
        var index = str.IndexOf(':');
        string val;

        if (index >= 0) {
          val = str.Substring(index + 1);
          str = str.Substring(0, index);
        }
        else
          val = String.Empty;

        switch (str.ToLowerInvariant()) {
          case "at":
            doHaltAt = ConvertOrThrowDateTime(val);
            break;
          case "after":
            haltAfter = ConvertOrThrowTimeSpan(val);
            break;
          case "now":
            haltNow = true;
            break;
          case "method":
            // The /method: form must name a valid method and throws otherwise.
            ConvertOrThrowHaltMethod(ref method, val, false);
            break;
          default:
            // Any other name is tried as a bare method such as /reboot. Names that are not methods
            // are parked, and Add throws ArgumentException if the same name, in any case, appears
            // twice.
            if (!ConvertOrThrowHaltMethod(ref method, str, true))
              ignoredArgs.Add(str, val);
            break;
        }
      }

      // A method and at least one timing form must both be present before any object is built.
      if (method == null)
        throw new ArgumentException("停止方法を指定してください。");

      if ((doHaltAt == null) && (haltAfter == null) && !haltNow)
        throw new ArgumentException("停止時間を指定してください");

      HaltOption option = null;

      try {
        // Repeating /at or /after keeps the last value; among timing forms /at wins over /after,
        // which wins over /now.
        if (doHaltAt != null)
          option = new HaltOption(method.Value, doHaltAt.Value);
        else if (haltAfter != null)
          option = new HaltOption(method.Value, haltAfter.Value);
        else
          option = new HaltOption(method.Value);
      } catch {
        throw new ArgumentException("不正な停止時間が指定されました");
      }

      // Each property takes the first of its aliases that was parked. A bool becomes true whatever
      // followed the colon, a string takes the raw value, and a TimeSpan? is parsed like /after,
      // so /notify:2:0 sets two hours.
      foreach (PropertyInfo info in option.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty)) {
        bool matched = false;
        string arg = null;
        string val = null;

        foreach (CommandLineArgumentAttribute attribute in info.GetCustomAttributes(typeof(CommandLineArgumentAttribute), true)) {
          if (ignoredArgs.ContainsKey(attribute.Argument)) {
            arg = attribute.Argument;
            val = ignoredArgs[arg];
            matched = true;
            break;
          }
        }

        if (matched == false)
          continue;

        if (info.PropertyType == typeof(bool))
          info.SetValue(option, true, null);
        else if (info.PropertyType == typeof(string))
          info.SetValue(option, val, null);
        else if (info.PropertyType == typeof(TimeSpan?))
          info.SetValue(option, ConvertOrThrowTimeSpan(val), null);
        else
          continue;

        // Removing the consumed name keeps it out of the report below; properties of other types
        // reach continue and leave their name parked.
        ignoredArgs.Remove(arg);
      }

      // Leftover switches are only printed, so an unknown option does not stop the halt from being
      // scheduled.
      foreach (var pair in ignoredArgs) {
        Console.Error.WriteLine("ignore: {0}={1}", pair.Key, pair.Value);
      }

      return option;
    }

    /// <summary>
    /// Stores a parsed method into the shared slot and throws if one was already set, even in
    /// lenient mode, so /reboot /shutdown fails. Lenient mode returns whether the text parsed;
    /// strict mode throws when it did not.
    /// </summary>
    private static bool ConvertOrThrowHaltMethod(ref HaltMethod? method, string val, bool ignoreInvalid)
    {
      HaltMethod methodParsed;
      bool parsed = EnumUtils.TryParse(val, true, out methodParsed);

      if (parsed) { // OK
        if (method == null)
          method = methodParsed;
        else
          throw new ArgumentException("設定出来る停止方法は1つだけです。");
      }

      if (ignoreInvalid)
        return parsed;
      else {
        if (!parsed)
          throw new ArgumentException("停止方法が不正です。");

        return true;
      }
    }

    /// <summary>
    /// Tried together by ParseExact, with ; separating date from time. Left-out parts take the
    /// current date or year and zero seconds, so /at:23:30 means 23:30:00 today. WriteUsage turns
    /// these same patterns into help text.
    /// </summary>
    private readonly static string[] dateTimeFormats = new string[] {
      @"yyyy/M/d;H:m:s",
      @"yyyy/M/d;H:m",
      @"yyyy/M/d",
      @"yy/M/d;H:m:s",
      @"yy/M/d;H:m",
      @"yy/M/d",
      @"M/d;H:m:s",
      @"M/d;H:m",
      @"M/d",
      @"H:m:s",
      @"H:m",
    };

    /// <summary>
    /// Only FormatException becomes the Japanese message; the empty value from a bare /at fails
    /// this way.
    /// </summary>
    private static DateTime ConvertOrThrowDateTime(string val)
    {
      try {
        return DateTime.ParseExact(val,
                                   dateTimeFormats,
                                   CultureInfo.CurrentCulture,
                                   DateTimeStyles.AssumeLocal);
      }
      catch (FormatException) {
        throw new ArgumentException("日時の形式が不正です");
      }
    }

    /// <summary>
    /// TimeSpan.Parse accepts d, h:m, h:m:s and d.h:m:s, so 3.12:00 is three days twelve hours. The
    /// negative check's ArgumentException is not caught here; only FormatException is rewrapped.
    /// </summary>
    private static TimeSpan ConvertOrThrowTimeSpan(string val)
    {
      try {
        var time = TimeSpan.Parse(val);

        if (time < TimeSpan.Zero)
          throw new ArgumentException("時刻が負の値を表しています");

        return time;
      }
      catch (FormatException) {
        throw new ArgumentException("時刻の形式が不正です");
      }
    }
    #endregion

    /// <summary>
    /// Gives the Japanese label for each of the seven methods; any other value throws.
    /// </summary>
    internal static string GetHaltMethodString(HaltMethod method)
    {
      switch (method) {
        case HaltMethod.Logoff:
          return "ログオフ";
        case HaltMethod.Poweroff:
          return "電源オフ";
        case HaltMethod.Reboot:
          return "再起動";
        case HaltMethod.Shutdown:
          return "シャットダウン";
        case HaltMethod.Suspend:
          return "サスペンド";
        case HaltMethod.Hibernate:
          return "休止状態";
        case HaltMethod.Lock:
          return "ロック";
        default:
          throw new ArgumentException("invalid method", "method");
      }
    }

    #region "Write Usage"
    /// <summary>
    /// Prints properties marked required first, then all others, including attribute-less ones,
    /// which the inner WriteUsage skips by returning false. The format section is derived from
    /// dateTimeFormats, so adding a pattern there updates the help.
    /// </summary>
    internal static void WriteUsage(TextWriter writer)
    {
      var required = new List<PropertyInfo>();
      var opt = new List<PropertyInfo>();

      foreach (var argument in typeof(HaltOption).GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
        var argReq = PropertyInfoExtensions.GetSingleCustomAttribute<CommandLineArgumentRequirementAttribute>(argument);

        if (argReq != null && argReq.Required)
          required.Add(argument);
        else
          opt.Add(argument);
      }

      writer.WriteLine("必須の引数:");

      foreach (PropertyInfo argProp in required) {
        if (WriteUsage(writer, argProp))
          writer.WriteLine();
      }

      writer.WriteLine();
      writer.WriteLine("省略可能な引数:");

      foreach (PropertyInfo argProp in opt) {
        if (WriteUsage(writer, argProp))
          writer.WriteLine();
      }

      writer.WriteLine("日時と時間の形式:");
      writer.WriteLine("  日時は次の形式で指定可能です");
      writer.WriteLine("  ※時間は0〜23の間の値で指定してください");

      foreach (string format in dateTimeFormats) {
        string desc = format;

        // yyyy is replaced before yy so a four-digit year is not read as two short ones; the
        // inserted Japanese text has no Latin letters for later replacements to hit. yy/M/d;H:m
        // becomes 年(西暦下2桁)/月/日;時:分.
        desc = desc.Replace("yyyy", "年(西暦4桁)");
        desc = desc.Replace("yy", "年(西暦下2桁)");
        desc = desc.Replace("M", "月");
        desc = desc.Replace("d", "日");
        desc = desc.Replace("H", "時");
        desc = desc.Replace("m", "分");
        desc = desc.Replace("s", "秒");

        writer.WriteLine("    ・{0}", desc);
      }

      writer.WriteLine();
      writer.WriteLine("  時間は次の形式で指定可能です。");
      writer.WriteLine("  ※時間は0〜23、分・秒は0〜59の間の値で指定してください");
      writer.WriteLine("    ・日.時間:分:秒");
      writer.WriteLine("    ・日.時間:分");
      writer.WriteLine("    ・日");
      writer.WriteLine("    ・時間:分:秒");
      writer.WriteLine("    ・時間:分");
      writer.WriteLine();
      writer.WriteLine("オプションの例:");
      writer.WriteLine("  /shutdown /now");
      writer.WriteLine("    今すぐシャットダウンする");
      writer.WriteLine();
      writer.WriteLine("  /lock /at:09/12/7;6:0 /noquit /nosleep");
      writer.WriteLine("    2009年12月7日 午前6時にロックする");
      writer.WriteLine("    ロックした後もSimpleHaltを起動したままにする");
      writer.WriteLine("    ロックするまでの間、スリープさせない");
      writer.WriteLine();
      writer.WriteLine("  /reboot /after:3.12:00 /notify:2:0");
      writer.WriteLine("    3日と12時間後に再起動する");
      writer.WriteLine("    再起動するまでの間、2時間おきに通知する");
      writer.WriteLine();
      writer.WriteLine("  /poweroff /at:3:00 /force /reportto:alert@mail.example.com");
      writer.WriteLine("    今日の午前3時に電源をオフにする");
      writer.WriteLine("    応答のないアプリケーションがある場合でも強制的に停止する");
      writer.WriteLine("    停止する際に、結果をalert@mail.example.com宛にメールで送信する");
      writer.WriteLine();
    }

    /// <summary>
    /// Writes one entry: all aliases as /name or /name:[parameter] separated by commas, the summary
    /// in a column, then each description line indented to that column. Returns false, writing
    /// nothing, when the property has no switch.
    /// </summary>
    private static bool WriteUsage(TextWriter writer, PropertyInfo argProperty)
    {
      var summaryAttr = PropertyInfoExtensions.GetSingleCustomAttribute<CommandLineArgumentSummaryAttribute>(argProperty);
      string summary = (summaryAttr == null) ? null : summaryAttr.Summary;

      var descAttr = PropertyInfoExtensions.GetSingleCustomAttribute<CommandLineArgumentDescriptionAttribute>(argProperty);
      string description = (descAttr == null) ? null : descAttr.Description;

      string argOpts = String.Empty;
      bool printComma = true;

      // 停止方法の場合は、後に続く引数とカンマで区切る
      if (argProperty.PropertyType == typeof(HaltMethod)) {
        argOpts += "/[停止方法]";
        printComma = false;
      }

      foreach (CommandLineArgumentAttribute arg in argProperty.GetCustomAttributes(typeof(CommandLineArgumentAttribute), true)) {
        if (printComma)
          printComma = false;
        else
          argOpts += ", ";

        argOpts += String.Format("/{0}", arg.Argument);

        if (arg.ParameterName != null)
          argOpts += String.Format(":[{0}]", arg.ParameterName);
      }

      // コマンドライン引数が無い場合はここまで
      if (argOpts.Length == 0)
        return false;

      writer.Write("  ");

      if (summary == null) {
        writer.WriteLine(argOpts);
      }
      else {
        // Pads to 34 Shift_JIS bytes, where each Japanese character counts two; /now is 4 bytes
        // and gets 30 spaces, and an overlong list still gets one.
        string space = new string(' ', Math.Max(1, 34 - Encoding.GetEncoding("shift_jis").GetByteCount(argOpts))); // 文字数ではなくバイト数でアライメント

        writer.WriteLine("{0}{1}{2}", argOpts, space, summary);
      }

      if (description == null)
        return true;

      using (var reader = new StringReader(description)) {
        string line;

        while ((line = reader.ReadLine()) != null) {
          // Two plus 34 spaces put continuation lines under the summary column, which began after
          // the two-space lead and the padded alias list.
          writer.WriteLine("{0}{1}{2}", "  ", new string(' ', 34), line);
        }
      }

      return true;
    }
    #endregion
  }
}
