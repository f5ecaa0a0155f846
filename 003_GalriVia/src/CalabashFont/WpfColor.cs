/*
 * Pairs a WPF colour with the custom-colour slots of a WinForms ColorDialog, so a user's custom
 * palette can be saved and restored with the colour. It serializes to and from JSON for
 * FontSetting's INI storage, with a white fallback when the text is empty or fails to parse. It
 * converts between WPF and System.Drawing colours by copying A, R, G and B, builds brushes, and
 * runs the colour picker that updates a preview rectangle.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CalabashFont
{
    public class WpfColor
    {
        /// <summary>
        /// Passed as-is to ColorDialog.CustomColors; the parameterless and single-colour
        /// constructors give an empty array.
        /// </summary>
        public int[] customColors;
		public Color color;
		
		public WpfColor()
		{
			customColors = new int[0];
			// Opaque white; LoadJsonString returns this form for empty or unparseable input.
			color = System.Windows.Media.Color.FromRgb(255, 255, 255);
		}

        public WpfColor(Color color)
        {
            customColors = new int[0];
			this.color = color;
        }

        public WpfColor(Color color, int[] customColors)
        {
            this.customColors = customColors;
            this.color = color;
        }

        /// <summary>
        /// One custom-colour slot: the colour in the dialog's 0x00BBGGRR form.
        /// </summary>
        public WpfColor(Color color, int customColor)
        {
            this.customColors = new int[] { customColor };
            this.color = color;
        }

        public static String ToSaveJsonString(WpfColor wpfColor)
		{
			return JsonConvert.SerializeObject(wpfColor);
		}
		
		/// <summary>
		/// Returns a new white WpfColor for empty text or when deserialization throws.
		/// </summary>
		public static WpfColor LoadJsonString(String json)
		{
			if(String.IsNullOrEmpty(json) == true) return new WpfColor();
			try
			{
				JsonSerializer serializer = new JsonSerializer();
                StringReader sr = new StringReader(json);
				Object o = serializer.Deserialize(new JsonTextReader(sr), typeof(WpfColor));
				return o as WpfColor;
			}
			catch
			{
				return new WpfColor();
			}
		}
		
		public static SolidColorBrush Convert2SolidColorBrush(Color color)
        {
            SolidColorBrush solidColor = new SolidColorBrush();
            solidColor.Color = color;
            return solidColor;
        }

        /// <summary>
        /// The opacity is set on the brush, separate from the colour's own alpha byte.
        /// </summary>
        public static SolidColorBrush GetOpacitySolidColorBrush(Color color, double opacity)
        {
            SolidColorBrush solidColor = new SolidColorBrush();
            solidColor.Color = color;
            solidColor.Opacity = opacity;
            return solidColor;
        }

        public static System.Drawing.Color Convert2DrawingColor(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color Convert2WpfColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color generateWpfColor(byte alpha, byte r, byte g, byte b)
        {
            return System.Windows.Media.Color.FromArgb(alpha, r, g, b);
        }

        /// <summary>
        /// Opens a fully expanded picker seeded with settingColor's colour and custom slots, and
        /// returns a new WpfColor. On OK it also fills preview with the chosen colour. On cancel it
        /// returns null and leaves preview and settingColor untouched.
        /// </summary>
        public static WpfColor generateColorDialog(WpfColor settingColor, Rectangle preview)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            cd.FullOpen = true;
			WpfColor colorBox = new WpfColor();
			// The custom-colour array is shared by reference with settingColor until a confirmed
			// choice replaces it.
			colorBox.customColors = settingColor.customColors;
            colorBox.color = settingColor.color;
			if(colorBox.customColors != null)
			{
				cd.CustomColors = colorBox.customColors;
			}
            cd.Color = WpfColor.Convert2DrawingColor(colorBox.color);

            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = WpfColor.Convert2WpfColor(cd.Color);
                preview.Fill = brush;
				colorBox.color = WpfColor.Convert2WpfColor(cd.Color);
				// Keeps any custom colours the user defined in the dialog so the next call can
				// offer them again.
				colorBox.customColors = cd.CustomColors;
				return colorBox;
			}
			return null;
        }

    }
}
