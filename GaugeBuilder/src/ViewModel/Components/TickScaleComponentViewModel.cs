/*
 * Backs a tick scale on a gauge. It keeps its child tick and tick value view models in one font
 * group, keeps new children inside the gauge margin, spreads tick positions evenly, and numbers
 * sibling scales. The scale's hash code becomes the font group ID. Each added tick or tick value
 * gets that ID, and font and color changes go out as Messenger messages keyed by it rather than
 * being written to children directly. When Parent becomes a GaugeComponentViewModel, the scale
 * listens to that gauge's margin changes, which set the offset used to clamp new children, and to
 * its parts changes, which renumber the scales.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using GaugeBuilder.Model.Components;
using GaugeBuilder.Model.Message;
using Core.FontDialog;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NumberFormatEditor.Model;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GaugeBuilder.ViewModel.Components
{
    /// <summary>
    /// Implements IHaveOffset with an offset equal to the gauge's negated left and top margins;
    /// tick value children read it through their parent to place themselves.
    /// </summary>
    public class TickScaleComponentViewModel : ViewModelWithParts, IHaveOffset
    {
        /// <summary>
        /// Holds the negated left and top margin of the parent gauge, e.g. margins 12 and 8 give
        /// (-12, -8); it stays (0, 0) until a gauge parent is attached.
        /// </summary>
        private Vector _offset;
        private ICommand _openFontDialogCommand;
        /// <summary>
        /// Transparent marks the color as not yet read from Model.FontColor; the getter loads it
        /// lazily while it is still Transparent.
        /// </summary>
        private Color _colorPickerColor = Colors.Transparent;

        public TickScaleComponentViewModel(TickScaleComponentModel model)
        {
            Model = model;
            // The group ID is this instance's hash code. Parts_CollectionChanged copies it to each
            // added tick and tick value, and every font message this class sends carries it.
            Model.SharedFontGroupID = GetHashCode();
            // Takes the first format target from the format editor; an empty list leaves the
            // model's format unchanged.
            NumberFormatCompletedCommand = new RelayCommand<IList<FormatTarget>>(t =>
            {
                if (t.Count > 0)
                    Model.NumberFormatDefinition = t[0].Format;
            });

            // Changes to this object's own ColorPickerColor broadcast the font color, and model ID
            // changes refresh the pretty name.
            PropertyChanged += _PropertyChanged;
            Model.PropertyChanged += _ModelPropertyChanged;
            Parts.CollectionChanged += Parts_CollectionChanged;
        }

        public TickScaleComponentModel Model { get; private set; }

        /// <summary>
        /// Detaches the same three handlers the constructor attached.
        /// </summary>
        ~TickScaleComponentViewModel()
        {
            Parts.CollectionChanged -= Parts_CollectionChanged;
            Model.PropertyChanged -= _ModelPropertyChanged;
            PropertyChanged -= _PropertyChanged;
        }

        public override ComponentViewModelBase Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                // Setting the same parent again returns early, so gauge handlers are never
                // attached twice.
                if (ReferenceEquals(value, Parent))
                    return;

                // Handlers on the old gauge are removed before the base parent changes, while
                // Parent still refers to it.
                if (Parent != null)
                {
                    var oldGauge = Parent as GaugeComponentViewModel;
                    if (oldGauge != null)
                    {
                        oldGauge.Model.PropertyChanged -= _GaugeMarginChanged;
                        oldGauge.Parts.CollectionChanged -= _GaugeParts_CollectionChanged;
                    }
                }

                base.Parent = value;

                if (Parent != null)
                {
                    var newGauge = Parent as GaugeComponentViewModel;
                    if (newGauge != null)
                    {
                        newGauge.Model.PropertyChanged += _GaugeMarginChanged;
                        newGauge.Parts.CollectionChanged += _GaugeParts_CollectionChanged;
                        // The offset starts from the margin the gauge already has.
                        _setOffset(newGauge.Model);
                    }
                }
            }
        }

        private void _PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ColorPickerColor":
                    // Every change of the picked color is pushed to the font group as an HTML
                    // color string.
                    _SendFontColorUpdatedMessage();
                    break;
            }
        }

        private void _ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Renumbering by _UpdateParentsTickScaleIDs changes ID and so lands here, which
                // keeps the number in the name in step.
                case "ID":
                    DeriveAndSetPrettyName();
                    break;
            }
        }

        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only added items are adjusted; removals go straight to the restoration check and
            // tick redistribution.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // The group ID is set before the messages below go out, so the new child
                    // already carries the ID those messages are keyed by.
                    _moveChildToOffsetCorrection(item);
                    _SetSharedFontGroupID(item, Model.SharedFontGroupID);
                }
                _SendFontColorUpdatedMessage();

                // Re-sends the model's full font so that added children take the scale's current
                // font.
                Messenger.Default.Send(new FontUpdatedMessage(Model.SharedFontGroupID)
                {
                    FontName = Model.FontName,
                    FontSize = Model.FontSize,
                    FontBold = Model.FontBold,
                    FontItalic = Model.FontItalic,
                    FontUnderline = Model.FontUnderline
                });
            }

            // While the main window is restoring, tick positions are left as loaded instead of
            // being spread again.
            if (MainWindow.MainWindowViewModel.IsOnRestoration)
                return;

            UpdateTickComponentViewModels(e);
        }

        private void UpdateTickComponentViewModels(NotifyCollectionChangedEventArgs e)
        {
            // Only changes that add or remove at least one TickComponentViewModel trigger a
            // respread.
            if ((e.NewItems == null || !e.NewItems.OfType<TickComponentViewModel>().Any())
                && (e.OldItems == null || !e.OldItems.OfType<TickComponentViewModel>().Any()))
                return;

            var tickComponentViewModels = Parts.OfType<TickComponentViewModel>().ToArray();
            var count = tickComponentViewModels.Count();
            if (count <= 0)
                return;

            // Ticks are spread evenly from 0 to 100 in Parts order, truncated to int. With 3 ticks
            // each step is 50, giving positions 0, 50 and 100. With 4 ticks the positions are 0,
            // 33, 66 and 100. A single tick sits at 0.
            var calc = count > 1 ? 100.0/(count - 1) : 100.0;
            for (var i = 0; i < count; ++i)
                tickComponentViewModels[i].Model.Position = (int) (i*calc);
        }

        private void _GaugeParts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the gauge's parts renumbers all tick scales on it.
            _UpdateParentsTickScaleIDs(this);
        }

        /// <summary>
        /// Numbers the tick scales among the parent's parts 1, 2, 3 in collection order and skips
        /// other part types; without a ViewModelWithParts parent nothing changes.
        /// </summary>
        private static void _UpdateParentsTickScaleIDs(TickScaleComponentViewModel viewModel)
        {
            var idCount = 1;
            if (viewModel.Parent is ViewModelWithParts)
            {
                foreach (var item in (viewModel.Parent as ViewModelWithParts).Parts)
                {
                    if (item is TickScaleComponentViewModel)
                        (item as TickScaleComponentViewModel).Model.ID = idCount++;
                }
            }
        }

        /// <summary>
        /// Moves a new child so that its top-left corner is not above or left of the gauge's margin
        /// corner, which is the negated offset. Margins 10 and 5 give (10, 5), so a child at (3,
        /// 20) moves to (10, 20). The size is kept, and bounds are written back only if the point
        /// moved.
        /// </summary>
        private void _moveChildToOffsetCorrection(object item)
        {
            var vm = item as ComponentViewModelBase;
            if (vm != null)
            {
                var bounds = ViewModelWithBounds.GetBoundsFrom(vm);
                var originalPoint = bounds.Location;
                var newPoint = new Point(_offset.X*-1, _offset.Y*-1);

                if (originalPoint.X < newPoint.X) originalPoint.X = newPoint.X;
                if (originalPoint.Y < newPoint.Y) originalPoint.Y = newPoint.Y;

                if (originalPoint != bounds.Location)
                {
                    bounds.Location = originalPoint;
                    ViewModelWithBounds.SetBoundsOn(vm, bounds);
                }
            }
        }

        /// <summary>
        /// An ID of -1, the converters' default, gives plain "Scale"; ID 2 gives "Scale (2)".
        /// </summary>
        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "Scale";
            if (Model.ID != -1)
                PrettyName = PrettyName + " (" + Model.ID + ")";
        }

        public Color ColorPickerColor
        {
            get
            {
                // Model.FontColor must be text ColorConverter accepts, such as "#FF0000"; other
                // text makes ConvertFromString throw.
                if (_colorPickerColor == Colors.Transparent && Model != null)
                {
                    _colorPickerColor = (Color)ColorConverter.ConvertFromString(Model.FontColor);
                }
                return _colorPickerColor;
            }

            set
            {
                // Equal colors raise no change, so no duplicate color message is sent.
                if (value == _colorPickerColor)
                    return;

                _colorPickerColor = value;
                RaisePropertyChanged("ColorPickerColor");
            }
        }

        private void _SendFontColorUpdatedMessage()
        {
            // Each channel becomes two uppercase hex digits and alpha is dropped: R=255, G=10, B=0
            // gives "#FF0A00".
            var red = ColorPickerColor.R.ToString("X").PadLeft(2, '0');
            var green = ColorPickerColor.G.ToString("X").PadLeft(2, '0');
            var blue = ColorPickerColor.B.ToString("X").PadLeft(2, '0');
            var message = new FontColorUpdatedMessage(Model.SharedFontGroupID) { FontColor = "#" + red + green + blue };
            Messenger.Default.Send(message);
        }

        public ICommand NumberFormatCompletedCommand { get; private set; }

        /// <summary>
        /// Every read returns a fresh single-item collection built from the model's current format.
        /// </summary>
        public ObservableCollection<FormatTarget> NumberFormats
        {
            get
            {
                return new ObservableCollection<FormatTarget>()
                {
                    new FormatTarget(Model.NumberFormatDefinition)
                };
            }
        }

        #region Implementation of IHaveOffset

        public Vector GetOffset()
        {
            return _offset;
        }

        /// <summary>
        /// Unlike tick values, the scale itself starts with no offset.
        /// </summary>
        public Vector GetInitialOffset()
        {
            return new Vector(0, 0);
        }

        private void _GaugeMarginChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the left and top margins move the offset; right and bottom changes are
                // ignored.
                case "MarginBoundsLeft":
                case "MarginBoundsTop":
                    _setOffset(sender as GaugeComponentModel);
                    break;
            }
        }

        private void _setOffset(GaugeComponentModel source)
        {
            // A sender that is not a GaugeComponentModel leaves the offset as it was.
            if (source == null)
                return;

            _offset = new Vector(-1 * source.MarginBoundsLeft, -1 * source.MarginBoundsTop);
        }

        #endregion

        #region FontDialog

        public ICommand OpenFontDialogCommand
        {
            // Created on first access and reused afterwards.
            get { return _openFontDialogCommand ?? (_openFontDialogCommand = new RelayCommand<string>(_OnOpenFontDialog)); }
        }

        private TextDecorationCollection getDecorations(bool underline)
        {
            // Returns an empty collection when underline is off, so the text box shows no
            // decoration.
            TextDecorationCollection textDecorationCollection = new TextDecorationCollection();
            if (underline)
                textDecorationCollection.Add(TextDecorations.Underline[0]);
            return textDecorationCollection;
        }

        private void _OnOpenFontDialog(string obj)
        {
            // A temporary TextBox carries the model's font into FontChooser and receives the
            // user's choice back.
            var textBox = new TextBox
            {
                FontFamily = new FontFamily(this.Model.FontName),
                FontSize = this.Model.FontSize,
                FontWeight = this.Model.FontBold ? FontWeights.Bold : FontWeights.Normal,
                FontStyle = this.Model.FontItalic ? FontStyles.Italic : FontStyles.Normal,
                TextDecorations = this.getDecorations(this.Model.FontUnderline)
            };
            FontChooser fontChooser = new FontChooser();
            fontChooser.Owner = Application.Current.MainWindow;
            fontChooser.Icon = Application.Current.MainWindow.Icon;
            fontChooser.SetPropertiesFromObject(textBox);
            fontChooser.PreviewSampleText = this.Model.Name;
            // Cancelling the dialog ends here with no change.
            if (fontChooser.ShowDialog().Value)
            {
                fontChooser.ApplyPropertiesToObject(textBox);
                textBox.TextDecorations.Freeze();
                // The model is not written here; the chosen font goes out only as a message keyed
                // by the font group ID. Bold and italic count only when they are exactly Bold and
                // Italic, so other weights report false.
                var fontUpdatedMessage = new FontUpdatedMessage(Model.SharedFontGroupID)
                {
                    FontName = textBox.FontFamily.Source,
                    FontSize = textBox.FontSize,
                    FontBold = textBox.FontWeight == FontWeights.Bold,
                    FontItalic = textBox.FontStyle == FontStyles.Italic,
                    FontUnderline = textBox.TextDecorations.Contains(TextDecorations.Underline[0])
                };
                Messenger.Default.Send(fontUpdatedMessage);
            }
        }

        #endregion

        /// <summary>
        /// Only tick and tick value view models join the font group; other targets are left alone.
        /// </summary>
        private static void _SetSharedFontGroupID(object target, int sharedFontGroupID)
        {
            ComponentModelWithFont model = null;
            if (target is TickComponentViewModel)
                model = (target as TickComponentViewModel).Model;
            else if (target is TickValueComponentViewModel)
                model = (target as TickValueComponentViewModel).Model;

            if (model != null)
                model.SharedFontGroupID = sharedFontGroupID;
        }
    }
}
