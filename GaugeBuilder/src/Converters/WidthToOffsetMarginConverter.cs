using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GaugeBuilder.Helpers.Constants;
using GaugeBuilder.Model.Components;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Converters
{
    /// <summary>
    /// Re-anchors tick and tick-value bounds when their measured size changes, then returns the
    /// parent's offset as a top-left margin.
    /// </summary>
    public class WidthToOffsetMarginConverter : IMultiValueConverter
    {
        private const double TOLERANCE = 0.00001;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Converter expects exactly 5 parameters itemVM, Parent, Text Bindig, Width, Height
            if (values.Length == 5)
            {
                // Only items with an offset get a margin; everything else, or a wrong number of
                // values, yields null.
                var componentVm = values[0] as IHaveOffset;
                if (componentVm != null)
                {
                    double width, height;
                    // Width and height go through ToString, so any bound type with a parseable
                    // text form is accepted; an unparsable value gives null.
                    if (!double.TryParse(values[3].ToString(), out width) || !double.TryParse(values[4].ToString(), out height))
                    {
                        return null;
                    }

                    var tick = values[0] as TickComponentViewModel;
                    var tickValue = values[0] as TickValueComponentViewModel;

                    if (tick != null)
                    {
                        // A zero size (not yet measured) is skipped, so the bounds are left as
                        // they are instead of collapsing.
                        if (Math.Abs(width) > TOLERANCE)
                        {
                            // The growth anchor decides how much of the size change shifts the
                            // left edge: all of it for Left, none for Right, and half for anything
                            // else.
                            var multiplierX = GetMultiplierX(tick.Model.Horizontal);
                            var currentHalfWidth = tick.ElementWidth*multiplierX;
                            var newHalfWidth = width*multiplierX;
                            // The anchor point is kept fixed: add back the old share and subtract
                            // the new one. For example, centred with width 40 growing to 60 moves
                            // BoundsLeft by 20 - 30 = -10.
                            tick.Model.BoundsLeft += (int) currentHalfWidth;
                            // Each share is truncated to int on its own, so centred odd sizes can
                            // drift by a pixel over repeated changes.
                            tick.Model.BoundsLeft -= (int) newHalfWidth;
                            tick.Model.BoundsWidth = (int) width;
                            // The new size is stored so the next change is measured from it; the
                            // converter therefore changes state on every call.
                            tick.ElementWidth = width;
                        }
                        if (Math.Abs(height) > TOLERANCE)
                        {
                            // Vertically, Up shifts the top edge by the full change, Down not at
                            // all, and anything else by half.
                            var multiplierY = GetMultiplierY(tick.Model.Vertical);
                            var currentHalfHeight = tick.ElementHeight*multiplierY;
                            var newHalfHeight = height*multiplierY;
                            tick.Model.BoundsTop += (int) currentHalfHeight;
                            tick.Model.BoundsTop -= (int) newHalfHeight;
                            tick.Model.BoundsHeight = (int) height;
                            tick.ElementHeight = height;
                        }
                    }
                    else if (tickValue != null)
                    {
                        if (Math.Abs(width) > TOLERANCE)
                        {
                            var multiplierX = GetMultiplierX(tickValue.Model.Horizontal);
                            var currentHalfWidth = tickValue.ElementWidth * multiplierX;
                            var newHalfWidth = width * multiplierX;
                            tickValue.Model.BoundsLeft += (int) currentHalfWidth;
                            tickValue.Model.BoundsLeft -= (int) newHalfWidth;
                            tickValue.Model.BoundsWidth = (int) width;
                            tickValue.ElementWidth = width;
                        }
                        if (Math.Abs(height) > TOLERANCE)
                        {
                            var multiplierY = GetMultiplierY(tickValue.Model.Vertical);
                            var currentHalfHeight = tickValue.ElementHeight * multiplierY;
                            var newHalfHeight = height * multiplierY;
                            tickValue.Model.BoundsTop += (int) currentHalfHeight;
                            tickValue.Model.BoundsTop -= (int) newHalfHeight;
                            tickValue.Model.BoundsHeight = (int) height;
                            tickValue.ElementHeight = height;
                        }
                    }
                    
                    // final offset
                    var finalOffset = new Vector();

                    var viewModel = values[0] as ComponentViewModelBase;
                    if (viewModel != null)
                    {
                        var parent = viewModel.Parent as IHaveOffset;
                        if (parent != null)
                        {
                            finalOffset = parent.GetOffset();
                        }
                    }

                    // Only the left and top margins are used; the right and bottom stay zero.
                    return new Thickness(finalOffset.X, finalOffset.Y, 0, 0);
                }
            }
            return null;
        }

        private static double GetMultiplierX(string horizontal)
        {
            // Strings other than Left and Right, including Center and null, fall back to half.
            switch (horizontal)
            {
                case TextGrowthHorizontalAlignment.Left:
                    return 1;
                case TextGrowthHorizontalAlignment.Right:
                    return 0;
                default:
                    return 0.5;
            }
        }

        private static double GetMultiplierY(string vertical)
        {
            switch (vertical)
            {
                case TextGrowthVerticalAlignment.Up:
                    return 1;
                case TextGrowthVerticalAlignment.Down:
                    return 0;
                default:
                    return 0.5;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
