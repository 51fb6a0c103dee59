/*
 * Backs a tick value label whose anchor depends on its text alignment and on the offset of its
 * parent. GetOffset turns the label's measured width and height into a pixel offset inside the
 * label and adds the parent's negated offset. It also copies that size into the model's bounds.
 * GetInitialOffset starts from the gauge's left and top margins.
 */
using GaugeBuilder.Model.Components;
using System;
using System.Windows;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.ViewModel.Components
{
    public class TickValueComponentViewModel : ComponentViewModelBase, IHaveOffset
    {
        public TickValueComponentViewModel(TickValueComponentModel model)
        {
            Model = model;
        }

        public TickValueComponentModel Model { get; private set; }

        /// <summary>
        /// Measured size of the label, read by GetOffset; both stay 0 until set.
        /// </summary>
        public double ElementWidth { get; set; }
        public double ElementHeight { get; set; }

        #region Implementation of IHaveOffset

        public Vector GetOffset()
        {
            // Left growth anchors at the full width, Right at zero and any other value at half, so
            // a 40-wide centered label gives 20; the vertical anchor works the same way with Up
            // and Down.
            var horAdjust = this.Model.Horizontal == TextGrowthHorizontalAlignment.Left ? 1 : this.Model.Horizontal == TextGrowthHorizontalAlignment.Right ? 0 : 0.5;
            var horOffset = this.ElementWidth * horAdjust;
            var verAdjust = this.Model.Vertical == TextGrowthVerticalAlignment.Up ? 1 : this.Model.Vertical == TextGrowthVerticalAlignment.Down ? 0 : 0.5;
            var verOffset = this.ElementHeight * verAdjust;
            // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            var convertedHorOffset = (int)Math.Round(horOffset);
            var convertedVerOffset = (int)Math.Round(verOffset);

            var parentOffsetInterface = this.Parent as IHaveOffset;
            if (parentOffsetInterface != null)
            {
                var offset = parentOffsetInterface.GetOffset();
                // The parent offset is truncated to int before it is negated. With a tick scale
                // parent at offset (-10, -5) and own offsets (20, 20), the result is (30, 25).
                convertedHorOffset += ((int)offset.X * -1);
                convertedVerOffset += ((int)offset.Y * -1);
            }

            // Reading the offset also writes the truncated measured size into the model bounds.
            Model.BoundsWidth = (int)ElementWidth;
            Model.BoundsHeight = (int)ElementHeight;

            return new Vector(convertedHorOffset, convertedVerOffset);
        }

        public Vector GetInitialOffset()
        {
            int convertedVerOffset = 0;
            int convertedHorOffset = 0;

            // Without a gauge view model the initial offset is (0, 0).
            var gaugeVm = GaugeComponentViewModel.GetGaugeViewModel();
            if (gaugeVm != null)
            {
                var marginBound = gaugeVm.MarginBounds;
                convertedHorOffset = (int)marginBound.Left;
                convertedVerOffset = (int)gaugeVm.MarginBounds.Top;
            }
            return new Vector(convertedHorOffset, convertedVerOffset);
        }

        #endregion

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "Value";
        }
    }
}
