/*
 * Moves font settings between three forms: a serializable WPF style record, live WPF controls, and
 * the System.Drawing font plus color that a Windows Forms FontDialog works with. A style can be
 * read from a TextBox or loaded from JSON, and then applied to controls. It can also be converted
 * to a Win32FontStyle to seed a FontDialog, and the dialog's choice is read back and converted to
 * a WPF style again. The two nested classes only hold properties. Every method is static, and none
 * of them share state.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalabashFont
{
    public class WpfFont
    {

        /// <summary>
        /// Writes every public property, including Family and the decoration collection, using
        /// Json.NET's default settings; LoadJsonString reads this text back.
        /// </summary>
        public static string ToSaveJsonString(WpfFontStyle wpfFontStyle)
        {
            return JsonConvert.SerializeObject(wpfFontStyle);
        }

        /// <summary>
        /// Never throws. Null input, empty input, or input that fails to parse all give a fresh
        /// style whose Family and TDC are null and whose fontSize is 0. A JSON null literal parses
        /// without error and comes back as null, so the result can still be null.
        /// </summary>
        public static WpfFontStyle LoadJsonString(string json)
        {

            if (string.IsNullOrEmpty(json))
            {
                return new WpfFontStyle();
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                StringReader reader = new StringReader(json);
                object parsed = serializer.Deserialize(new JsonTextReader(reader), typeof(WpfFontStyle));
                return parsed as WpfFontStyle;
            }
            catch
            {
                return new WpfFontStyle();
            }
        }

        /// <summary>
        /// A null font leaves the control untouched. A null Family falls back to a fixed default
        /// family rather than keeping the control's own, unlike setTextBlockFont. A fontSize of 0
        /// or less, as in a default style, keeps the control's current size. Color and decorations
        /// are not applied here.
        /// </summary>
        public static void setContentControlFont(ContentControl contentControl, WpfFontStyle font)
        {
            if (font != null)
            {
                if (font.Family == null)
                {
                    contentControl.FontFamily = new FontFamily("Microsoft YaHei");
                }
                else
                {
                    contentControl.FontFamily = font.Family;
                }
                if (font.fontSize > 0.0)
                {
                    contentControl.FontSize = font.fontSize;
                }
                contentControl.FontStyle = font.Style;
                contentControl.FontWeight = font.Weight;
            }
        }

        /// <summary>
        /// Works like setContentControlFont, except that a null Family keeps the TextBlock's
        /// current family and a non-null TDC is applied. A null TextBlock is ignored rather than
        /// causing an exception.
        /// </summary>
        public static void setTextBlockFont(TextBlock textBlock, CalabashFont.WpfFont.WpfFontStyle font)
        {
            if ((font != null) && (textBlock != null))
            {
                if (font.Family != null)
                {
                    textBlock.FontFamily = font.Family;
                }
                if (font.fontSize > 0.0)
                {
                    textBlock.FontSize = font.fontSize;
                }
                textBlock.FontStyle = font.Style;
                textBlock.FontWeight = font.Weight;
                if (font.TDC != null)
                {
                    textBlock.TextDecorations = font.TDC;
                }
            }
        }

        /// <summary>
        /// Always returns an object; for a null input its Family is null, its Size is 0 and its
        /// Style is Regular. A missing Family or Family.Source is written back into the caller's
        /// style as the default family, so the input object is changed.
        /// </summary>
        public static Win32FontStyle Convert2Win32Font(CalabashFont.WpfFont.WpfFontStyle _wpfFont)
        {
            CalabashFont.WpfFont.Win32FontStyle result = new Win32FontStyle();
            if (_wpfFont != null)
            {
                if ((_wpfFont.Family == null) || (_wpfFont.Family.Source == null))
                {
                    _wpfFont.Family = new FontFamily("Microsoft YaHei");
                }
                result.Family = new System.Drawing.FontFamily(_wpfFont.Family.Source);
                result.Size = (float)_wpfFont.fontSize;
                result.FontColor = System.Drawing.Color.FromArgb(_wpfFont.FontColor.A, _wpfFont.FontColor.R, _wpfFont.FontColor.G, _wpfFont.FontColor.B);
                // The comparison is by weight value, so only exactly Bold maps to Bold; SemiBold
                // or Black end up regular. Style starts as Regular, so this plain assignment loses
                // no earlier flag.
                if (_wpfFont.Weight == FontWeights.Bold)
                {
                    result.Style = System.Drawing.FontStyle.Bold;
                }
                // Oblique is not matched. Example: a Bold, Italic style with a strikethrough
                // decoration ends as Bold | Italic | Strikeout.
                if (_wpfFont.Style == FontStyles.Italic)
                {
                    result.Style |= System.Drawing.FontStyle.Italic;
                }
                if ((_wpfFont.TDC != null) && (_wpfFont.TDC.Count > 0))
                {
                    foreach (TextDecoration decoration in _wpfFont.TDC)
                    {
                        // Matching is by reference against the shared static decoration objects,
                        // so an equal decoration built separately is not recognized.
                        if (ReferenceEquals(decoration, TextDecorations.Strikethrough[0]))
                        {
                            result.Style |= System.Drawing.FontStyle.Strikeout;
                        }
                        // Underline is stored as the Baseline decoration; Convert2WpfFont uses the
                        // same pairing, so a round trip keeps it. TextDecorations.Underline counts too.
                        if (ReferenceEquals(decoration, TextDecorations.Baseline[0]) || ReferenceEquals(decoration, TextDecorations.Underline[0]))
                        {
                            result.Style |= System.Drawing.FontStyle.Underline;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A null input gives an empty style with a null Family and size 0. Otherwise Family is
        /// rebuilt from the drawing family's name, and Size is copied unchanged into fontSize.
        /// Regular leaves Style and Weight at their default values.
        /// </summary>
        public static WpfFontStyle Convert2WpfFont(Win32FontStyle _win32Font)
        {
            CalabashFont.WpfFont.WpfFontStyle result = new WpfFontStyle();
            if (_win32Font != null)
            {
                result.Family = new FontFamily(_win32Font.Family.Name);
                result.FontColor = System.Windows.Media.Color.FromArgb(_win32Font.FontColor.A, _win32Font.FontColor.R, _win32Font.FontColor.G, _win32Font.FontColor.B);
                result.fontSize = _win32Font.Size;
                if ((_win32Font.Style & System.Drawing.FontStyle.Italic) != 0)
                {
                    result.Style = FontStyles.Italic;
                }
                if ((_win32Font.Style & System.Drawing.FontStyle.Bold) != 0)
                {
                    result.Weight = FontWeights.Bold;
                }
                // TDC is always set to this new collection, which is empty when neither flag is
                // present. Example: Underline | Strikeout yields the strikethrough decoration
                // followed by the baseline decoration.
                TextDecorationCollection tdc = new TextDecorationCollection();
                if ((_win32Font.Style & System.Drawing.FontStyle.Strikeout) != 0)
                {
                    tdc.Add(TextDecorations.Strikethrough);
                }
                if ((_win32Font.Style & System.Drawing.FontStyle.Underline) != 0)
                {
                    tdc.Add(TextDecorations.Baseline);
                }
                result.TDC = tdc;
            }
            return result;
        }

        /// <summary>
        /// Copies the dialog's current Font and Color. A null dialog throws, with the method label
        /// passed as the exception's parameter name.
        /// </summary>
        public static Win32FontStyle GetWin32Font(System.Windows.Forms.FontDialog _dialog)
        {
            if (_dialog == null)
            {
                throw new ArgumentNullException("Win32AndWpfFontStyle.GetWin32Font(FontDialog)");
            }
            Win32FontStyle result = new Win32FontStyle();
            result.FontColor = _dialog.Color;
            result.Family = _dialog.Font.FontFamily;
            result.Size = _dialog.Font.Size;
            result.Style = _dialog.Font.Style;
            return result;
        }

        /// <summary>
        /// This is the reverse of GetWin32Font: the dialog gets a new Font built from the stored
        /// family, size and style, plus the stored color. Both arguments must be non-null.
        /// </summary>
        public static void SetWin32Font(System.Windows.Forms.FontDialog _dialog, Win32FontStyle _win32Font)
        {
            _dialog.Font = new System.Drawing.Font(_win32Font.Family, _win32Font.Size, _win32Font.Style);
            _dialog.Color = _win32Font.FontColor;
        }

        /// <summary>
        /// The Foreground must be a SolidColorBrush, or the cast throws. TDC keeps the same
        /// collection object that the box returns.
        /// </summary>
        public static WpfFontStyle GetWpfFont(TextBox _textBox)
        {
            if (_textBox == null)
            {
                throw new ArgumentNullException("Win32AndWpfFontStyle.GetWpfFont(TextBox)");
            }
            WpfFontStyle result = new WpfFontStyle();
            result.Family = _textBox.FontFamily;
            result.FontColor = ((SolidColorBrush)_textBox.Foreground).Color;
            result.fontSize = _textBox.FontSize;
            result.Style = _textBox.FontStyle;
            result.Weight = _textBox.FontWeight;
            result.TDC = _textBox.TextDecorations;
            return result;
        }

        /// <summary>
        /// Writes every property with no checks, unlike setContentControlFont, so a default style's
        /// null Family and TDC go straight to the box. The foreground always gets a new solid brush
        /// of FontColor.
        /// </summary>
        public static void SetWpfFont(TextBox _textBox, WpfFontStyle _wpfFont)
        {
            _textBox.FontSize = _wpfFont.fontSize;
            _textBox.FontFamily = _wpfFont.Family;
            _textBox.FontStyle = _wpfFont.Style;
            _textBox.FontWeight = _wpfFont.Weight;
            _textBox.TextDecorations = _wpfFont.TDC;
            _textBox.Foreground = new SolidColorBrush(_wpfFont.FontColor);
        }

        /// <summary>
        /// Holds what a FontDialog works with, keeping the color separate from the Font.
        /// </summary>
        public class Win32FontStyle
        {
            public System.Drawing.FontFamily Family { get; set; }

            public float Size { get; set; }

            public System.Drawing.FontStyle Style { get; set; }

            public System.Drawing.Color FontColor { get; set; }
        }

        /// <summary>
        /// Used both for the JSON save format and for applying fonts to WPF controls.
        /// </summary>
        public class WpfFontStyle
        {
            public FontFamily Family { get; set; }

            public double fontSize { get; set; }

            public System.Windows.Media.Color FontColor { get; set; }

            public FontStyle Style { get; set; }

            public System.Windows.FontWeight Weight { get; set; }

            public TextDecorationCollection TDC { get; set; }

            public bool Underline { get; set; }

            public bool Strikethrough { get; set; }
        }

    }
}
