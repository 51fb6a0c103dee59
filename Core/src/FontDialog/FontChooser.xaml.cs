using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Core.FontDialog {
	/// <summary>
	/// Font dialog: family, size, bold, italic and underline, read from a control and written back
	/// to it.
	/// </summary>
	public partial class FontChooser : Window {
		public FontChooser() {
			InitializeComponent();
			FamilyList.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
			BoldBox.Checked += (s, e) => UpdatePreview();
			BoldBox.Unchecked += (s, e) => UpdatePreview();
			ItalicBox.Checked += (s, e) => UpdatePreview();
			ItalicBox.Unchecked += (s, e) => UpdatePreview();
			UnderlineBox.Checked += (s, e) => UpdatePreview();
			UnderlineBox.Unchecked += (s, e) => UpdatePreview();
		}

		public string PreviewSampleText {
			get { return Preview.Text; }
			set { Preview.Text = value; }
		}

		public void SetPropertiesFromObject(DependencyObject source) {
			var family = (FontFamily)source.GetValue(TextElement.FontFamilyProperty);
			FamilyList.SelectedItem = FamilyList.Items.Cast<FontFamily>().FirstOrDefault(f => f.Source == family.Source);
			if(FamilyList.SelectedItem == null) {
				FamilyList.ItemsSource = FamilyList.Items.Cast<FontFamily>().Concat(new[] { family }).ToList();
				FamilyList.SelectedItem = family;
			}
			FamilyList.ScrollIntoView(FamilyList.SelectedItem);
			SizeBox.Text = ((double)source.GetValue(TextElement.FontSizeProperty)).ToString(CultureInfo.CurrentCulture);
			BoldBox.IsChecked = (FontWeight)source.GetValue(TextElement.FontWeightProperty) == FontWeights.Bold;
			ItalicBox.IsChecked = (FontStyle)source.GetValue(TextElement.FontStyleProperty) == FontStyles.Italic;
			var decorations = source.GetValue(TextBox.TextDecorationsProperty) as TextDecorationCollection;
			UnderlineBox.IsChecked = decorations != null && decorations.Any(d => d.Location == TextDecorationLocation.Underline);
			UpdatePreview();
		}

		public void ApplyPropertiesToObject(DependencyObject target) {
			if(FamilyList.SelectedItem != null)
				target.SetValue(TextElement.FontFamilyProperty, FamilyList.SelectedItem);
			double size;
			if(double.TryParse(SizeBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out size) && size > 0)
				target.SetValue(TextElement.FontSizeProperty, size);
			target.SetValue(TextElement.FontWeightProperty, BoldBox.IsChecked == true ? FontWeights.Bold : FontWeights.Normal);
			target.SetValue(TextElement.FontStyleProperty, ItalicBox.IsChecked == true ? FontStyles.Italic : FontStyles.Normal);
			var decorations = new TextDecorationCollection();
			if(UnderlineBox.IsChecked == true)
				decorations.Add(TextDecorations.Underline[0]);
			target.SetValue(TextBox.TextDecorationsProperty, decorations);
		}

		private void UpdatePreview() {
			Preview.FontWeight = BoldBox.IsChecked == true ? FontWeights.Bold : FontWeights.Normal;
			Preview.FontStyle = ItalicBox.IsChecked == true ? FontStyles.Italic : FontStyles.Normal;
			Preview.TextDecorations = UnderlineBox.IsChecked == true ? TextDecorations.Underline : null;
		}

		private void OnOkClick(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
	}
}
