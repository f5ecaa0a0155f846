/*
 * A WPF dialog that edits one FontSetting and writes it to an IniFile. The constructor stores the
 * setting and the ini file, sets the icon and logo from SettingsStore, and hides OptionsPanel for
 * the lyric variant. When the window loads, BindSettings copies each setting into its control as a
 * one-way snapshot. The colour pickers write into fontSetting at once and keep the colour from
 * before the first pick, so Cancel can put it back. onSaveAndClose reads every control back into
 * fontSetting and saves, and the text-input handlers keep the numeric boxes to digits only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GalriVia;
using CalabashFont;
using CalabashIni;

/// <summary>
/// dialogfont.xaml 的交互逻辑
/// </summary>
public partial class FontSettingsDialog : Window
{
    /// <summary>
    /// The settings object the dialog edits in place. The colour pickers and the font dialog change
    /// it before Save or Cancel is pressed.
    /// </summary>
    private FontSetting fontSetting;
    private IniFile iniFile;
    /// <summary>
    /// Null until the first font colour pick, when it takes the colour the setting had before.
    /// Later picks leave it unchanged, so onCancel restores the colour from when the dialog opened.
    /// </summary>
    private WpfColor tempFontColor;
    /// <summary>
    /// The background colour held from before the first pick, kept the same way as tempFontColor.
    /// </summary>
    private WpfColor tempBackgroundColor;
    /// <summary>
    /// The outline colour held from before the first pick, kept the same way as tempFontColor.
    /// </summary>
    private WpfColor tempOutlineColor;
    public FontSettingsDialog(
        string owner,FontSetting fontSetting,
        IniFile iniFile,bool IsLyric=false
        )
    {
        InitializeComponent();
        this.fontSetting = fontSetting;
        this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        this.iniFile = iniFile;
        SettingsStore info = SettingsStore.GetInstance();
        if (!string.IsNullOrEmpty(info.IconUri))
        {
            // UriKind.Absolute makes the Uri constructor throw for a relative path, so IconUri
            // must be a full URI.
            this.Icon = new BitmapImage(new Uri(info.IconUri,UriKind.Absolute));
        }
        if (!string.IsNullOrEmpty(info.ImageUri))
        {
            this.LogoImage.Source = new BitmapImage(new Uri(info.ImageUri, UriKind.Absolute));
        }
        if (IsLyric)
        {
            
            // The lyric variant hides the whole options panel. The controls inside it are still
            // bound and are still read back on save.
            this.OptionsPanel.Visibility = Visibility.Collapsed;
        }
        else
        {
            this.OptionsPanel.Visibility = Visibility.Visible;
        }
    }
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        
        // Binding waits until Loaded, so every named control from the XAML exists before a binding
        // is set on it.
        BindSettings();
    }

    /// <summary>
    /// Each binding uses a plain value as its Source and has no Path, so it shows a copy taken now
    /// and never writes back. Later changes to fontSetting appear only if this method runs again.
    /// An exception logs and stops the bindings that remain.
    /// </summary>
    public void BindSettings()
    {
        try
        {
            
            WpfFont.setTextBlockFont(this.PreviewTextBlock, fontSetting.wpfFont);
            this.FontColorSwatch.SetBinding(Shape.FillProperty, new Binding() { Source = WpfColor.Convert2SolidColorBrush(fontSetting.fontColor.color) });
            this.BackgroundColorSwatch.SetBinding(Shape.FillProperty, new Binding() { Source = WpfColor.Convert2SolidColorBrush(fontSetting.backgroundColor.color) });
            this.OutlineColorSwatch.SetBinding(Shape.FillProperty, new Binding() { Source = WpfColor.Convert2SolidColorBrush(fontSetting.outlineColor.color) });
            // A size of zero or less shows 40 instead. For example, fontSize 0 shows "40" and
            // fontSize 18 shows "18".
            this.textBox_size.SetBinding(TextBox.TextProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.wpfFont.fontSize > 0 ? fontSetting.wpfFont.fontSize : 40 });
            this.TextOpacitySlider.SetBinding(Slider.ValueProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.textOpacity });
            this.TextOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = fontSetting.textOpacity.ToString() });
            this.VerticalCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.vertical });
            this.UnderlineCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.underline });
            this.ScrollSpeedComboBox.SetBinding(Selector.SelectedIndexProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.scrollSpeed });
            this.UserScrollSpeedTextBox.SetBinding(TextBox.TextProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.userScrollSpeed });
            // This runs by hand so that UserScrollSpeedPanel's visibility matches the scroll speed
            // index bound just above. No SelectionChanged event is needed.
            onComboBox_scrollspeedSelectionChanged(null, null);
            this.RandomColorCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.isRandomColor });
            this.RandomColorStyleComboBox.SetBinding(Selector.SelectedIndexProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.randomColorStyle });
            this.RandomColorFrequencyComboBox.SetBinding(Selector.SelectedIndexProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.randomColorFrequence });
            this.BackgroundColorCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.isBackgroundColor });
            this.BackgroundOpacitySlider.SetBinding(Slider.ValueProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.backgroundOpacity });
            this.BackgroundOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = fontSetting.backgroundOpacity.ToString() });
            this.OutlineCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.useOutline });
            this.OutlineSizeSlider.SetBinding(Slider.ValueProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.outlineSize });
            this.OutlineSizeValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = fontSetting.outlineSize.ToString() });
            this.OutlineOpacitySlider.SetBinding(Slider.ValueProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.outlineOpacity });
            this.OutlineOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = fontSetting.outlineOpacity.ToString() });
            this.TextExtentsCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.useTextExtents });
            this.ExtendWidthTextBox.SetBinding(TextBox.TextProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.extendWidth.ToString() });
            this.ExtendHeightTextBox.SetBinding(TextBox.TextProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.extendHeight.ToString() });
            this.WrapCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.wrap });
            this.ScrollModeCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.scrollMode });
            this.AlignComboBox.SetBinding(Selector.SelectedIndexProperty, new Binding() { Mode = BindingMode.OneWay, Source = fontSetting.align });
            // These three controls are shown only while wrap is checked, the same rule
            // onAlignChecked applies when the box is toggled.
            ScrollModeCheckBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            AlignComboBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            AlignLabel.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }

    }

    /// <summary>
    /// Clicking anywhere on the window drags it.
    /// </summary>
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // DragMove throws when the left button is not down. The empty catch keeps that from
            // leaving the handler.
            this.DragMove();
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Only the colour fields are restored here, because the colour pickers write into fontSetting
    /// as soon as a colour is picked. A temp field that is still null means that colour was never
    /// changed.
    /// </summary>
    private void onCancel(object sender, RoutedEventArgs e) {
        if (this.tempFontColor != null)
        {
            this.fontSetting.fontColor = this.tempFontColor;
        }
        if (this.tempBackgroundColor != null)
        {
            this.fontSetting.backgroundColor = this.tempBackgroundColor;
        }
        if (this.tempOutlineColor != null)
        {
            this.fontSetting.outlineColor = this.tempOutlineColor;
        }
        this.Close();
    }

    private void onBtnFontClick(object sender, RoutedEventArgs e)
    {

        try
        {
            System.Windows.Forms.FontDialog dlg = new System.Windows.Forms.FontDialog();
            dlg.ShowEffects = false;
            if (this.fontSetting.wpfFont != null)
            {
                
                int size = 0;
                // A positive size typed in the box is applied first, so the font dialog opens at
                // that size. For example, "36" sets 36, while "" parses to 0 and leaves the
                // current size.
                Int32.TryParse(this.textBox_size.Text, out size);
                if (size > 0)
                {
                    this.fontSetting.wpfFont.fontSize = size;
                }
                WpfFont.Win32FontStyle win32font = WpfFont.Convert2Win32Font(this.fontSetting.wpfFont);

                // Building a System.Drawing.Font from the converted family, size and style can
                // throw. Swallowing the error lets the dialog open with its default font.
                try
                {
                    if (win32font.Family != null)
                    {
                        dlg.Font = new System.Drawing.Font(win32font.Family, win32font.Size, win32font.Style);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                // The choice is turned back into the WPF font form, stored on the setting and
                // shown in PreviewTextBlock.
                WpfFont.Win32FontStyle win32Font = WpfFont.GetWin32Font(dlg);
                this.fontSetting.wpfFont = WpfFont.Convert2WpfFont(win32Font);
                WpfFont.setTextBlockFont(this.PreviewTextBlock, this.fontSetting.wpfFont);
                if (this.fontSetting.wpfFont.fontSize > 0)
                {
                    // Math.Round uses banker's rounding, so 12.6 shows "13" and 12.5 shows "12".
                    this.textBox_size.Text = Math.Round(this.fontSetting.wpfFont.fontSize).ToString();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }
    }


    private void onBtnPlaceSampleFontColor(object sender, RoutedEventArgs e)
    {
        try
        {

            // Opens a colour picker seeded with the current font colour and FontColorSwatch. Only
            // a non-null result changes the setting.
            WpfColor tempColor = WpfColor.generateColorDialog(this.fontSetting.fontColor, this.FontColorSwatch);
            if(tempColor != null)
            {
                // The colour from before the first pick is saved only once, so picking twice and
                // then cancelling returns to the colour from when the dialog opened.
                if (this.tempFontColor == null) this.tempFontColor = this.fontSetting.fontColor;
                this.fontSetting.fontColor = tempColor;
            }
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }
    }

    /// <summary>
    /// Clicking the colour swatch does the same as the font colour button.
    /// </summary>
    private void onRectFontColorMouseDown(object sender, MouseButtonEventArgs e)
    {
        onBtnPlaceSampleFontColor(sender, e);
    }

    /// <summary>
    /// Works like the font colour picker, using the background colour and tempBackgroundColor.
    /// </summary>
    private void onBtnPlaceSampleBackgroundColor(object sender, RoutedEventArgs e)
    {
        try
        {
            WpfColor tempColor = WpfColor.generateColorDialog(this.fontSetting.backgroundColor, this.BackgroundColorSwatch);
            if (tempColor != null)
            {
                if (this.tempBackgroundColor == null) this.tempBackgroundColor = this.fontSetting.backgroundColor;
                this.fontSetting.backgroundColor = tempColor;
            }
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);

        }
    }

    private void onRectBackgroundColorMouseDown(object sender, MouseButtonEventArgs e)
    {
        // The handler reads neither argument, so passing nulls is enough.
        onBtnPlaceSampleBackgroundColor(null, null);
    }

    /// <summary>
    /// Works like the font colour picker, using the outline colour and tempOutlineColor.
    /// </summary>
    private void onBtnPlaceSampleRectOutlineColor(object sender, RoutedEventArgs e)
    {
        try
        {
            WpfColor tempColor = WpfColor.generateColorDialog(this.fontSetting.outlineColor, this.OutlineColorSwatch);
            if (tempColor != null)
            {
                if (this.tempOutlineColor == null) this.tempOutlineColor = this.fontSetting.outlineColor;
                this.fontSetting.outlineColor = tempColor;
            }
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);

        }
    }

    private void onRectOutlineColorMouseDown(object sender, MouseButtonEventArgs e)
    {
        onBtnPlaceSampleRectOutlineColor(sender, e);
    }

    private void onBtnSecondaryClick(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// Reads every control back into fontSetting, saves to iniFile and closes. Text that is empty
    /// or not a number leaves those fields as they were.
    /// </summary>
    private void onSaveAndClose(object sender, RoutedEventArgs e)
    {
        int tempFontSize = -1;
        // Empty or non-numeric text in textBox_size parses to 0, which keeps the existing size.
        int.TryParse(this.textBox_size.Text.Trim(), out tempFontSize);
        if (tempFontSize > 0) this.fontSetting.wpfFont.fontSize = tempFontSize;
        // The (int) cast drops any fraction of a slider value, so 55.7 is stored as 55.
        this.fontSetting.textOpacity = (int)this.TextOpacitySlider.Value;
        this.fontSetting.vertical = this.VerticalCheckBox.IsChecked.Value;
        this.fontSetting.underline = this.UnderlineCheckBox.IsChecked.Value;
        this.fontSetting.scrollSpeed = this.ScrollSpeedComboBox.SelectedIndex;
        string userScrollSpeed = this.UserScrollSpeedTextBox.Text.Trim();
        int tempUserScrollSpeed = -1;
        // A failed parse yields 0, which would pass the check below, so it is put back to -1 and an
        // empty custom speed box keeps the old value.
        if (!int.TryParse(userScrollSpeed, out tempUserScrollSpeed)) tempUserScrollSpeed = -1;
        // Zero is a valid custom speed here, while the extend sizes below need a value above zero.
        if (tempUserScrollSpeed >= 0) this.fontSetting.userScrollSpeed = tempUserScrollSpeed;
        // The (bool) cast and .Value throw if a checkbox is in the indeterminate (null) state.
        this.fontSetting.isRandomColor =(bool) this.RandomColorCheckBox.IsChecked;
        this.fontSetting.randomColorStyle = this.RandomColorStyleComboBox.SelectedIndex;
        this.fontSetting.randomColorFrequence = this.RandomColorFrequencyComboBox.SelectedIndex;
        this.fontSetting.isBackgroundColor = (bool)this.BackgroundColorCheckBox.IsChecked;
        this.fontSetting.backgroundOpacity = (int)this.BackgroundOpacitySlider.Value;
        this.fontSetting.useOutline = (bool)this.OutlineCheckBox.IsChecked;
        this.fontSetting.outlineSize = (int)this.OutlineSizeSlider.Value;
        this.fontSetting.outlineOpacity = (int)this.OutlineOpacitySlider.Value;
        this.fontSetting.useTextExtents = (bool)this.TextExtentsCheckBox.IsChecked;
        int tempWidthExtend = -1;
        int tempHeightExtend = -1;
        int.TryParse(this.ExtendWidthTextBox.Text.Trim(), out tempWidthExtend);
        int.TryParse(this.ExtendHeightTextBox.Text.Trim(), out tempHeightExtend);
        // A width or height of 0, or one that fails to parse, keeps the old value. For example,
        // "0" leaves extendWidth as it is and "15" sets it to 15.
        if (tempWidthExtend > 0) this.fontSetting.extendWidth = tempWidthExtend;
        if (tempHeightExtend > 0) this.fontSetting.extendHeight = tempHeightExtend;
        this.fontSetting.wrap = this.WrapCheckBox.IsChecked.Value;
        this.fontSetting.scrollMode = this.ScrollModeCheckBox.IsChecked.Value;
        this.fontSetting.align = this.AlignComboBox.SelectedIndex;
        // Save takes the colours already written by the pickers as well as the values read above.
        this.fontSetting.Save(this.iniFile);
        this.Close();
    }

    private void onSliderOpacityChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        try
        {
            // The label is bound again to the slider's new value on every change, so it shows the
            // raw double value, such as "55.7".
            this.TextOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = this.TextOpacitySlider.Value });
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }
    }

    private void onSliderBackgroundOpacityChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        try
        {
            // Keeps the background opacity label in step with its slider in the same way.
            this.BackgroundOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = BackgroundOpacitySlider.Value });
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }
    }

    private void onSliderOutlineOpacityChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        try
        {
            // Keeps the outline opacity label in step with its slider.
            this.OutlineOpacityValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = this.OutlineOpacitySlider.Value });
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }

    }

    private void onSliderOutlineSizeChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        try
        {
            // Keeps the outline size label in step with its slider.
            this.OutlineSizeValueText.SetBinding(TextBlock.TextProperty, new Binding() { Source = this.OutlineSizeSlider.Value });
        }
        catch (Exception ex)
        {
            Log.Write(ex, Log.LogType.Error);
        }
    }

    private void onComboBox_scrollspeedSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only index 4 shows the custom speed panel, and any other index collapses it. While
        // UserScrollSpeedTextBox is still null, no update is made.
        if (this.UserScrollSpeedTextBox != null) this.UserScrollSpeedPanel.SetBinding(Grid.VisibilityProperty,new Binding() {Source = this.ScrollSpeedComboBox.SelectedIndex ==4? Visibility.Visible : Visibility.Collapsed});
    }

    private void textBox_size_LostFocus(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// Runs when wrap is toggled, showing or hiding the scroll mode and align controls to match the
    /// box.
    /// </summary>
    private void onAlignChecked(object sender, RoutedEventArgs e)
    {
        this.ScrollModeCheckBox.Visibility = this.WrapCheckBox.IsChecked.Value? Visibility.Visible : Visibility.Hidden;
        this.AlignComboBox.Visibility = this.WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        this.AlignLabel.Visibility = this.WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
    }

    private void textbox_pasting(object sender, DataObjectPastingEventArgs e)
    {
        // A paste is allowed only if its text is all digits. For example, "120" is allowed, while
        // "12a", an empty string and non-text data are cancelled.
        if (e.DataObject.GetDataPresent(typeof(String)))
        {
            String text = (String)e.DataObject.GetData(typeof(String));
            if (!IsDigitsOnly(text))
            {
                e.CancelCommand();
            }
        }
        else
        {
            e.CancelCommand();
        }
    }

    private void textbox_previewkeydown(object sender, KeyEventArgs e)
    {
        // WPF does not pass a space through PreviewTextInput, so the digit filter there would not
        // catch it. It is blocked on key down instead.
        if (e.Key == Key.Space) e.Handled = true;//忽略Space键
    }

    private void textbox_previewtextinput(object sender, TextCompositionEventArgs e)
    {
        // Setting Handled blocks any typed character that is not a digit before it reaches the
        // text box.
        if (!IsDigitsOnly(e.Text))
        {
            e.Handled = true;
        }
        else {
            e.Handled = false;
        }
        
    }

    /// <summary>
    /// 判断输入是否是整数
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool IsDigitsOnly(String str)
    {
        // Null or empty input counts as not digits, which makes the paste handler cancel an empty
        // paste.
        if (String.IsNullOrEmpty(str)) return false;
        foreach (Char c in str)
        {
            // Char.IsDigit accepts any Unicode decimal digit, not just 0-9. Such digits fail
            // int.TryParse on save, so that field keeps its old value.
            if (!Char.IsDigit(c))
            {
                return false;
            }
        }
        return true;

    }
}
