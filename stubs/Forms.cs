// Replacement for the controls of the Smdn library that src/ uses, which can't be had here.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Smdn.Windows.Forms {
  /// <summary>An up-down control for a TimeSpan.</summary>
  public class TimeSpanUpDown : UpDownBase, ISupportInitialize {
    private TimeSpan value = TimeSpan.Zero;
    private TimeSpan minimum = TimeSpan.MinValue;
    private TimeSpan maximum = TimeSpan.MaxValue;
    private Converter<TimeSpan, string> timeSpanToStringConverter;

    public event EventHandler ValueChanged;

    public TimeSpan Value {
      get {
        // a pending edit is taken first, as the framework's up-downs do
        if (UserEdit)
          ValidateEditText();
        return value;
      }
      set {
        if (value < minimum)
          value = minimum;
        else if (maximum < value)
          value = maximum;

        var changed = (this.value != value);

        this.value = value;

        UpdateEditText();

        if (changed && ValueChanged != null)
          ValueChanged(this, EventArgs.Empty);
      }
    }

    public TimeSpan Minimum {
      get { return minimum; }
      set { minimum = value; if (Value < minimum) Value = minimum; }
    }

    public TimeSpan Maximum {
      get { return maximum; }
      set { maximum = value; if (maximum < Value) Value = maximum; }
    }

    public TimeSpan Increment { get; set; }

    public Converter<TimeSpan, string> TimeSpanToStringConverter {
      get { return timeSpanToStringConverter; }
      set { timeSpanToStringConverter = value; UpdateEditText(); }
    }

    public Converter<string, TimeSpan> StringToTimeSpanConverter { get; set; }

    public override void UpButton()
    {
      ValidateEditText();

      Value = (maximum - Increment < Value) ? maximum : Value + Increment;
    }

    public override void DownButton()
    {
      ValidateEditText();

      Value = (Value < minimum + Increment) ? minimum : Value - Increment;
    }

    protected override void ValidateEditText()
    {
      var edited = UserEdit;

      // cleared first: setting Value sets Text, which validates again while UserEdit is set
      UserEdit = false;

      if (edited && StringToTimeSpanConverter != null) {
        try {
          Value = StringToTimeSpanConverter(Text);
        }
        catch (FormatException) {
          // the old value is kept
        }
      }

      UpdateEditText();
    }

    protected override void UpdateEditText()
    {
      // text set here is not the user's edit
      ChangingText = true;
      Text = (timeSpanToStringConverter == null) ? value.ToString() : timeSpanToStringConverter(value);
      ChangingText = false;
    }

    protected override void OnLostFocus(EventArgs e)
    {
      if (UserEdit)
        ValidateEditText();

      base.OnLostFocus(e);
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
      UpdateEditText();
    }
  }

  /// <summary>A drop-down list that shows its items of type T through StringFormatter.</summary>
  public class FormattingDropDownList<T> : ComboBox {
    public Converter<T, string> StringFormatter { get; set; }

    public new T SelectedItem {
      get { return (T)base.SelectedItem; }
      set { base.SelectedItem = value; }
    }

    public FormattingDropDownList()
    {
      DropDownStyle = ComboBoxStyle.DropDownList;
      FormattingEnabled = true;
    }

    protected override void OnFormat(ListControlConvertEventArgs e)
    {
      if (StringFormatter != null && e.ListItem is T)
        e.Value = StringFormatter((T)e.ListItem);
      else
        base.OnFormat(e);
    }
  }
}
