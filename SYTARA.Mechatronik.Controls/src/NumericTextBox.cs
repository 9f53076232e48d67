/*
 * Provides a text box whose text is kept as a decimal in the current culture and mirrored into
 * Value. Every text change runs CheckText, which parses the text, limits decimal places and checks
 * Minimum and Maximum. It then rewrites the text and puts the caret back at the same distance from
 * the end. Text that does not parse is either flagged or replaced by the last accepted text.
 * Errors show as swapped colors and the IsError flags, while ValueByConvertError,
 * ValueByRangeError and DefaultValue decide what Value returns. Most property setters rerun
 * CheckText, so the current text is checked again at once.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace SYTARA.Mechatronik.Controls
{
  /// <summary>
  /// This class provides a textbox that only allows numeric entries
  /// and to some extend checks the entries against the current locale
  /// </summary>
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComVisible(true)]
  [Designer("System.Windows.Forms.Design.TextBoxDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  public class NumericTextBox : TextBox
  {
    #region Variablen
    /// <summary>
    /// Holds the last text that parsed, formatted again; it is restored when new input does not
    /// parse and AllowWrongChars is off.
    /// </summary>
    private string oldText = "";
    /// <summary>
    /// Set while CheckText runs, so the Text assignments it makes, which raise OnTextChanged again,
    /// return at once instead of starting a nested check.
    /// </summary>
    private bool intern = false;
    /// <summary>
    /// Set only by the Value setter, so its own Text assignment neither triggers a check nor raises
    /// TextChanged.
    /// </summary>
    private bool noTextChangedEvent = false;
    /// <summary>
    /// Caret position counted from the end of the text, so the caret stays after the same digits
    /// when the text is rewritten at its end.
    /// </summary>
    private int textCursorPos = 0;
    private int selectionWidth = 0;
    /// <summary>
    /// All error flags are cleared at the start of each CheckText and set again only by the checks
    /// that fail.
    /// </summary>
    private bool isError = false;
    private bool isRangeError = false;
    private bool isRangeMinError = false;
    private bool isRangeMaxError = false;
    private int decimalPlaces = 4;
    /// <summary>
    /// The default bounds span the whole decimal range, so no range error can occur until Minimum
    /// or Maximum is set.
    /// </summary>
    private decimal maximum = decimal.MaxValue;
    private decimal minimum = decimal.MinValue;
    private bool allowEmptyText = true;
    private bool allowNegativeTextValue = true;
    private bool allowTextValueGreaterMaximum = true;
    private bool allowTextValueLessMinimum = true;
    private Color errorBackColor = Color.LightSalmon;
    private Color errorForeColor = System.Drawing.SystemColors.WindowText;
    private Color errorRangeBackColor = Color.Yellow;
    private Color errorRangeForeColor = System.Drawing.SystemColors.WindowText;
    private ReturnValueByConvertError valueByConvertError = ReturnValueByConvertError.DefaultValue;
    private ReturnValueByRangeError valueByRangeError = ReturnValueByRangeError.DefaultValue;
    /// <summary>
    /// Value returned by the Value property; CheckText updates it, or keeps the previous one when a
    /// LastValue mode applies.
    /// </summary>
    private decimal valueDec = 0;
    private bool decimalPlacesShow = false;
    private bool allowWrongDigits = false;
    private bool allowWrongChars = false;
    /// <summary>
    /// Normal colors kept apart from the control's own, so CheckText can put them back once an
    /// error clears.
    /// </summary>
    private Color backColor = System.Drawing.SystemColors.Window;
    private Color foreColor = System.Drawing.SystemColors.WindowText;
    private decimal defaultValue = 0;
    #endregion

    /// <summary>
    /// Provides a numeric Textbox with specific functionalities
    /// </summary>
    public NumericTextBox()
    {
      // Shows the initial value 0 formatted for the current culture.
      base.Text = SetText(valueDec, 0);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      // Skips both the check and the TextChanged event while Value is being set.
      if (noTextChangedEvent == true) return;
      CheckText();
      base.OnTextChanged(e);
    }

    /// <summary>
    /// Flags a conversion error with the error colors; Value becomes DefaultValue only in
    /// DefaultValue mode, and only if no range error has already decided it.
    /// </summary>
    private void  SetError()
    {
      base.BackColor = errorBackColor;
      base.ForeColor = errorForeColor;
      if ((isRangeError == false) && (valueByConvertError == ReturnValueByConvertError.DefaultValue))
      {
        valueDec = defaultValue;
      }
      isError = true;
    }

    /// <summary>
    /// Flags a range error; Value becomes DefaultValue in DefaultValue mode, and the caller then
    /// overrides it for the MinMaxValue and DisplayedValue modes.
    /// </summary>
    private void  SetErrorRange()
    {
      base.BackColor = errorRangeBackColor;
      base.ForeColor = errorRangeForeColor;
      if (valueByRangeError == ReturnValueByRangeError.DefaultValue)
      {
        valueDec = defaultValue;
      }
      isError = true;
      isRangeError = true;
    }

    /// <summary>
    /// Restores the caret from textCursorPos. Example: "1.234" with the caret after "1." gives
    /// textCursorPos 3, which CheckText lowers to 2 when trimming to two places. In "1.23" the
    /// caret lands at 4 - 2 = 2, again after "1.". If the text is shorter than the stored distance,
    /// the caret goes to the end with nothing selected.
    /// </summary>
    private void  SetCursor()
    {
      if (this.Text.Length >= this.textCursorPos)
      {
        this.SelectionStart = this.Text.Length - this.textCursorPos;
        this.SelectionLength = this.selectionWidth;
      }
      else
      {
        this.SelectionStart = this.Text.Length;
        this.textCursorPos = this.Text.Length;
        this.SelectionLength = 0;
      }
    }

    /// <summary>
    /// Formats a value in the current culture without group separators, so the text parses again.
    /// With DecimalPlacesShow, the "N" format pads to DecimalPlaces: 1.5 with four places gives
    /// "1.5000" in a culture that uses a point. Otherwise the general "G" format is used.
    /// </summary>
    private string SetText(decimal value, int digits)
		{
      System.Globalization.NumberFormatInfo sNumberFormatInfo
        = System.Windows.Forms.Application.CurrentCulture.NumberFormat.Clone() as System.Globalization.NumberFormatInfo;
      sNumberFormatInfo.NumberGroupSeparator = "";
      
      if (this.decimalPlacesShow == true)
      {
        sNumberFormatInfo.NumberDecimalDigits = this.decimalPlaces;
        return value.ToString("N", sNumberFormatInfo);
      }
      if ((allowWrongDigits == false) && (digits > decimalPlaces))
      {
        sNumberFormatInfo.NumberDecimalDigits = this.decimalPlaces;
      }
      else
      {
        sNumberFormatInfo.NumberDecimalDigits = digits;
      }
      return value.ToString("G", sNumberFormatInfo);
		}

    /// <summary>
    /// Validates and rewrites the current text and updates Value and the error state; it is called
    /// on every text change and by most property setters.
    /// </summary>
    private void CheckText()
    {
      // Returns at once when reached from one of its own Text assignments.
      if (this.intern == true) return;
      this.intern = true;
      this.isError = false;
      this.isRangeError = false;
      this.isRangeMinError = false;
      this.isRangeMaxError = false;
      // Empty text that is not allowed becomes "0"; intern is cleared first, so the check raised
      // by that assignment validates the "0".
      if ((this.Text == "") && (this.allowEmptyText == false))
      {
        this.intern = false;
        this.Text = "0";
        this.SelectionStart = 1;
      }
      else if ((this.Text != "") && (this.Text != NumberFormatInfo.CurrentInfo.NegativeSign))
      {
        // Only text that is neither empty nor a lone negative sign is parsed. An allowed empty
        // text and a lone minus sign are flagged as errors in the last branch, which lets a user
        // start typing a negative number.
        try
        {
          {
            // Convert.ToDecimal uses the current culture and throws on text that is not a number
            // or is too large, which leads to the catch block below.
            decimal tempOut = System.Convert.ToDecimal(this.Text);
            if ((tempOut < System.Decimal.Zero) && (this.allowNegativeTextValue == false))
            {
              // negative Zahlen sind nicht zugelässig
              tempOut = -tempOut;
            }
            decimal boundOut = tempOut;
            int nachkomma;
            // Kommastelle suchen und verfügbare Stellen zählen
            int pos = this.Text.LastIndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            if (pos < 0)
            {
              // es wurde keine Kommastelle gefunden
              nachkomma = 0;
            }
            else
            {
              // Counts the characters after the last decimal separator: "3.14159" gives pos 1 and
              // 7 - 1 - 1 = 5.
              nachkomma = this.Text.Length - pos - 1;
            }
            // Caret and selection are saved before any rewrite, so SetCursor can restore them.
            this.textCursorPos = this.Text.Length - this.SelectionStart;
            this.selectionWidth = this.SelectionLength;
            if (this.decimalPlaces < nachkomma)
            {
              // zu viele Nachkommastellen
              boundOut = System.Convert.ToDecimal(this.Text.Substring(0, this.Text.Length - nachkomma + this.decimalPlaces));
              // boundOut drops the extra digits without rounding. With four places, "3.14159"
              // keeps its first 7 - 5 + 4 = 6 characters, "3.1415". A negative result is flipped
              // in the same way as tempOut.
              if ((boundOut < System.Decimal.Zero) && (this.allowNegativeTextValue == false))
              {
                boundOut = -boundOut;
              }
              // With AllowWrongDigits the longer text stays and is flagged. Otherwise the caret
              // moves back one place and the shortened boundOut is written out further below.
              if (allowWrongDigits == true)
              {
                SetError();
              }
              else
              {
                this.textCursorPos = this.textCursorPos - 1;
                this.Text = SetText(tempOut, this.decimalPlaces);
                SetCursor();
              }
            }
            // den aktuellen Wert zwischenspeichern
            this.oldText = SetText(tempOut, nachkomma);
            // Bereichsüberschreitung
            if (boundOut > this.maximum)
            {
              // Above Maximum, the value is either flagged, with Value set by the range mode
              // (LastValue keeps the previous Value), or clamped. When clamped, the text is
              // rewritten to Maximum, so "150" with Maximum 100 becomes "100".
              if (this.allowTextValueGreaterMaximum == true)
              {
                SetErrorRange();
                this.isRangeMaxError = true;
                if (this.valueByRangeError == ReturnValueByRangeError.DisplayedValue)
                {
                  this.valueDec = boundOut;
                }
                if (this.valueByRangeError == ReturnValueByRangeError.MinMaxValue)
                {
                  this.valueDec = this.maximum;
                }
              }
              else
              {
                boundOut = this.maximum;
                tempOut = this.maximum;
              }
            }
            else if (boundOut < this.minimum)
            {
              // Below Minimum, the same choice is made with Minimum as the bound.
              if (this.allowTextValueLessMinimum == true)
              {
                SetErrorRange();
                this.isRangeMinError = true;
                if (this.valueByRangeError == ReturnValueByRangeError.DisplayedValue)
                {
                  this.valueDec = boundOut;
                }
                if (this.valueByRangeError == ReturnValueByRangeError.MinMaxValue)
                {
                  this.valueDec = this.minimum;
                }
              }
              else
              {
                boundOut = this.minimum;
                tempOut = this.minimum;
              }
            }
            // Without an error, the trimmed or clamped value becomes Value. After SetError for too
            // many digits, DefaultValue mode gives DefaultValue and LastValue keeps the previous
            // Value.
            if (this.isError == false)
            {
              this.valueDec = boundOut;
            }
            else if ((this.isRangeError == false) && (this.valueByConvertError == ReturnValueByConvertError.DefaultValue))
            {
              this.valueDec = this.defaultValue;
            }
            // den (letzen) eingegebenen String wieder zuweisen
            // soll das letze Zeichen vor einem Kommentar erhalten bleiben?
            bool lastkomma = false;
            // Notes whether the text ends in a decimal separator, as in "12.", which formatting
            // would drop.
            if (this.decimalPlaces > 0)
            {
              lastkomma = (pos == (this.Text.Length - 1));
            }
            // A text of "-0" or "-0." is left as it is, since formatting would turn it into "0"
            // and the user could not go on typing a negative fraction.
            if ((this.Text != NumberFormatInfo.CurrentInfo.NegativeSign + "0") && (this.Text != NumberFormatInfo.CurrentInfo.NegativeSign + "0" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
            {
              // With AllowWrongDigits the full typed value is written back; otherwise the trimmed
              // or clamped one is.
              if (allowWrongDigits == true)
              {
                this.Text = SetText(tempOut, nachkomma);
              }
              else
              {
                this.Text = SetText(boundOut, nachkomma);
              }
            }
            // Puts the trailing separator back, so typing can continue after it.
            if (lastkomma == true)
            {
              if (this.Text.LastIndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) == -1)
              {
                this.Text = this.Text + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
              }
            }
            SetCursor();
            // Keine Fehler o.ä. angezeigt
            if (this.isError == false)
            {
              // Only an error-free check restores the normal colors; error colors otherwise stay
              // until a later check passes.
              base.BackColor = this.backColor;
              base.ForeColor = this.foreColor;
            }
          }
        }
        catch (System.Exception)
        {
          // For text that does not parse, AllowWrongChars keeps the text and flags it; otherwise
          // the last accepted text comes back, so "12a" reverts to "12". That restored text is not
          // checked again, because intern is still set.
          if (allowWrongChars == true)
          {
            // falsche Zeichen zulässig
            SetError();
          }
          else
          {
            // ursprünglichen zulässigen Wert wieder einsetzen
            this.Text = this.oldText;
            SetCursor();
          }
          this.intern = false;
        }
      }
      else
      {
        // An empty text or lone minus sign is flagged as an error, and oldText is cleared, so a
        // later failed parse restores an empty text.
        SetError();
        this.oldText = "";
      }
      this.intern = false;
    }

    #region Properties
    /// <summary>
    /// Chooses what Value returns after a conversion error or too many digits with
    /// AllowWrongDigits: DefaultValue, or the previous Value (LastValue).
    /// </summary>
    public enum ReturnValueByConvertError
    {
      DefaultValue,
      LastValue
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob ein Fehler bei der Eingabe vorliegt.")]
    public bool IsError
    {
      get
      {
        return this.isError;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob eine Bereichsüber- oder Bereichsunterschreitung vorliegt.")]
    public bool IsRangeError
    {
      get
      {
        return this.isRangeError;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob eine Bereichsunterschreitung vorliegt.")]
    public bool IsRangeMinError
    {
      get
      {
        return this.isRangeMinError;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob eine Bereichsüberschreitung vorliegt.")]
    public bool IsRangeMaxError
    {
      get
      {
        return this.isRangeMaxError;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob der Standardwert bei einem Bereichsfehler zurückgegeben werden soll.")]
    public ReturnValueByConvertError ValueByConvertError
    {
      get
      {
        return this.valueByConvertError;
      }
      set
      {
        this.valueByConvertError = value;
        CheckText();
      }
    }

    /// <summary>
    /// Chooses what Value returns while the text is out of range: DefaultValue, the previous Value,
    /// the nearest bound (MinMaxValue), or the out-of-range number as shown (DisplayedValue).
    /// </summary>
    public enum ReturnValueByRangeError
    {
      DefaultValue,
      LastValue,
      MinMaxValue,
      DisplayedValue
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob der Standardwert bei einem Bereichsfehler zurückgegeben werden soll.")]
    public ReturnValueByRangeError ValueByRangeError
    {
      get
      {
        return this.valueByRangeError;
      }
      set
      {
        this.valueByRangeError = value;
        CheckText();
      }
    }

    [CategoryLocalized("Darstellung")]
    [Description("Der Wert als Dezimalzahl.")]
    public decimal Value
    {
      get
      {
        return this.valueDec;
      }
      set
      {
        this.valueDec = value;
        // The value is formatted with DecimalPlaces, and CheckText may then change it again: with
        // Maximum 10 and AllowTextValueGreaterMaximum off, Value = 20 turns into 10. No
        // TextChanged event is raised.
        this.noTextChangedEvent = true;
        this.Text = SetText(value, decimalPlaces);
        SetCursor();
        CheckText();
        this.noTextChangedEvent = false;

      }
    }

    [CategoryLocalized("Darstellung")]
    [Description("Anzahl der maximal verwendeten Nachkommastellen")]
    public uint DecimalPlaces
    {
      get
      {
        return (uint)this.decimalPlaces;
      }
      set
      {
        // The uint is stored as an int, and the current text is checked again against the new
        // limit.
        this.decimalPlaces = (int)value;
        CheckText();
      }
    }

    [CategoryLocalized("Darstellung")]
    [Description("Gibt an ob immer alle Nachkommastellen angezeigt werden (gegebenenfalls durch Nullen).")]
    public bool DecimalPlacesShow
    {
      get
      {
        return this.decimalPlacesShow;
      }
      set
      {
        this.decimalPlacesShow = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Maximal zulässiger Wert.")]
    public decimal Maximum
    {
      get
      {
        return this.maximum;
      }
      set
      {
        this.maximum = value;
        CheckText();
      }
    }
    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Minimal zulässiger Wert.")]
    public decimal Minimum
    {
      get
      {
        return this.minimum;
      }
      set
      {
        this.minimum = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Gibt an ob mehr als die unter 'DecimalPlaces' angegebene Anzahl von Nachkommastellen eingegeben werden können.")]
    public bool AllowWrongDigits
    {
      get
      {
        return this.allowWrongDigits;
      }
      set
      {
        this.allowWrongDigits = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("falsche Zeichen bei der Eingabe zulassen")]
    public bool AllowWrongChars
    {
      get
      {
        return this.allowWrongChars;
      }
      set
      {
        this.allowWrongChars = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("leeres Textfeld bei der Eingabe zulassen")]
    public bool AllowEmptyText
    {
      get
      {
        return this.allowEmptyText;
      }
      set
      {
        this.allowEmptyText = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Zahlenwerte kleiner Null bei der Eingabe zulassen")]
    public bool AllowNegativeTextValue
    {
      get
      {
        return this.allowNegativeTextValue;
      }
      set
      {
        this.allowNegativeTextValue = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Zahlenwerte größer als das Maximum bei der Eingabe zulassen")]
    public bool AllowTextValueGreaterMaximum
    {
      get
      {
        return this.allowTextValueGreaterMaximum;
      }
      set
      {
        this.allowTextValueGreaterMaximum = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Zahlenwerte kleiner als das Minimum bei der Eingabe zulassen")]
    public bool AllowTextValueLessMinimum
    {
      get
      {
        return this.allowTextValueLessMinimum;
      }
      set
      {
        this.allowTextValueLessMinimum = value;
        CheckText();
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Fehlerfarbe Hintergrund")]
    public Color ErrorBackColor
    {
      get
      {
        return this.errorBackColor;
      }
      set
      {
        this.errorBackColor = value;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Fehlerfarbe Schrift")]
    public Color ErrorForeColor
    {
      get
      {
        return this.errorForeColor;
      }
      set
      {
        this.errorForeColor = value;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Fehlerfarbe Bereichsüberschreitung Hintergrund")]
    public Color ErrorRangeBackColor
    {
      get
      {
        return this.errorRangeBackColor;
      }
      set
      {
        this.errorRangeBackColor = value;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Fehlerfarbe Bereichsüberschreitung Schrift")]
    public Color ErrorRangeForeColor
    {
      get
      {
        return this.errorRangeForeColor;
      }
      set
      {
        this.errorRangeForeColor = value;
      }
    }

    [CategoryLocalized("Fehlerbehandlung")]
    [Description("Standardwert welcher im Fehlerfall bei der Abfrage von 'Value' zurückgegeben wird")]
    public decimal DefaultValue
    {
      get
      {
        return this.defaultValue;
      }
      set
      {
        this.defaultValue = value;
        CheckText();
      }
    }

    [
    DefaultValue(typeof(Color), "Window"),
    Description("Overridden property")
    ]
    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        // Stored as well, so CheckText can restore this color after an error.
        this.backColor = value;
        base.BackColor = value;
      }
    }

    public override Color ForeColor
    {
      get
      {
        return this.foreColor;
      }
      set
      {
        // Only stored; it reaches the control when a later CheckText ends without error, and the
        // getter returns the stored color.
        this.foreColor = value;
      }
    }
    #endregion
  }
}
