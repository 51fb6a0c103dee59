// Stand-in for the Extended WPF Toolkit's IntegerUpDown (not served here): a text box for a whole
// number with up and down buttons, keeping Value between Minimum and Maximum and stepping it by
// Increment. The toolkit's xmlns is mapped so XAML written for the toolkit finds it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue, LimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue, LimitChanged));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(1));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Increment
        {
            get { return (int)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public IntegerUpDown()
        {
            var text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // Value follows the text as it is typed; text that is no whole number leaves Value as it was.
            text.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true });
            var up = new RepeatButton { Content = "\u25B4", Padding = new Thickness(2, 0, 2, 0) };
            var down = new RepeatButton { Content = "\u25BE", Padding = new Thickness(2, 0, 2, 0) };
            up.Click += (s, e) => Value = Step(1);
            down.Click += (s, e) => Value = Step(-1);

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(text);
            Content = panel;
        }

        /// <summary>
        /// Steps with long arithmetic so stepping past int.MaxValue clamps instead of wrapping.
        /// </summary>
        private int Step(int direction)
        {
            long next = (long)(Value ?? 0) + (long)direction * Increment;
            return (int)Math.Max(Minimum, Math.Min(Maximum, next));
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (IntegerUpDown)d;
            var value = (int?)baseValue;
            if (!value.HasValue) return null;
            return Math.Max(control.Minimum, Math.Min(control.Maximum, value.Value));
        }

        private static void LimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
