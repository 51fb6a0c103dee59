/*
 * Places a tick label by its growth direction and size, relative to any parent that has an offset
 * of its own, and renames the label whenever the model's Position changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using GaugeBuilder.Model.Components;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.ViewModel.Components
{
    public class TickComponentViewModel : ComponentViewModelBase, IHaveOffset
    {
        public TickComponentViewModel(TickComponentModel model)
        {
            Model = model;
            Model.PropertyChanged += _PropertyChanged;
        }

        public TickComponentModel Model { get; private set; }

        public double ElementWidth { get; set; }

        public double ElementHeight { get; set; }

        /// <summary>
        /// Returns the shift in whole pixels and also writes the element size, truncated, into the
        /// model's bounds. Left or Up growth shifts by the full size, Right or Down by none,
        /// anything else by half; e.g. a centred width of 41 gives 20.5, which Math.Round's
        /// round-half-to-even makes 20.
        /// </summary>
        public Vector GetOffset()
        {
            var horizontalOffsetFix = Model.Horizontal == TextGrowthHorizontalAlignment.Left
                                    ? 1
                                    : Model.Horizontal == TextGrowthHorizontalAlignment.Right
                                    ? 0
                                    : 0.5;

            var x = ElementWidth * horizontalOffsetFix;

            var verticalOffsetFix = Model.Vertical == TextGrowthVerticalAlignment.Up
                                  ? 1
                                  : Model.Vertical == TextGrowthVerticalAlignment.Down
                                  ? 0
                                  : 0.5;

            var y = ElementHeight * verticalOffsetFix;

            var left = (int)Math.Round(x);
            var top = (int)Math.Round(y);

            // The parent's offset is subtracted with each component truncated first, e.g. a parent
            // X of 10.7 lowers left by 10.
            var parentWithOffset = Parent as IHaveOffset;
            if (parentWithOffset != null)
            {
                var offset = parentWithOffset.GetOffset();
                left += (int) offset.X * -1;
                top += (int) offset.Y * -1;
            }

            Model.BoundsWidth = (int) ElementWidth;
            Model.BoundsHeight = (int) ElementHeight;

            return new Vector(left, top);
        }

        /// <summary>
        /// Top-left of the gauge's margin bounds, truncated to ints, or (0, 0) when no gauge view
        /// model is found.
        /// </summary>
        public Vector GetInitialOffset()
        {
            var left = 0;
            var top = 0;
            var gvm = GaugeComponentViewModel.GetGaugeViewModel();
            if (gvm != null)
            {
                var position = gvm.MarginBounds;
                left = (int)position.Left;
                top = (int)gvm.MarginBounds.Top;
            }

            return new Vector(left, top);
        }

        ~TickComponentViewModel()
        {
            Model.PropertyChanged -= _PropertyChanged;
        }
        #region Event Handlers

        /// <summary>
        /// Only a Position change on the model renames the label.
        /// </summary>
        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = sender as TickComponentModel;
            if (model != null)
            {
                switch (e.PropertyName)
                {
                    case "Position":
                        DeriveAndSetPrettyName();
                        break;
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "Label (" + Model.Position + ")";
        }

        #endregion
    }
}
