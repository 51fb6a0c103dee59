using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Utils;
using GaugeBuilder.Helpers;
using GaugeBuilder.Managers;
using GaugeBuilder.Properties;
using GaugeBuilder.ViewModel.DragDrop;

namespace GaugeBuilder
{
    /// <summary>
    /// The main window; its one view model is shared through MainWindowViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Unset while a save runs: SaveGaugeCommand resets it when a save starts and the save's
        /// completion sets it again.
        /// </summary>
        public static readonly ManualResetEvent SavingEvent = new ManualResetEvent(true);

        /// <summary>
        /// Runs the action at once when no save runs, else on the UI thread once the save has
        /// finished: a gauge is replaced or the window closed only after its save, and not at all
        /// when the save failed (the changes are still unsaved).
        /// </summary>
        public static void AfterSave(Action action)
        {
            if (SavingEvent.WaitOne(0))
                action();
            else
                ThreadPool.RegisterWaitForSingleObject(SavingEvent, (state, timedOut) => Application.Current.Dispatcher.BeginInvoke(new Action(() => { if (!MainWindowViewModel.ChangesMade) action(); })), null, Timeout.Infinite, true);
        }

        public static MainWindowViewModel MainWindowViewModel { get; private set; }

        public MainWindow()
        {
            MainWindowViewModel = new MainWindowViewModel();
            DataContext = MainWindowViewModel;
            InitializeComponent();
            StoredWindowPosition.ApplyPosition(Settings.Default.WindowPosition, this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!MainWindowViewModel.CheckFileSaveNeeded())
            {
                e.Cancel = true;
                return;
            }

            // A save started by CheckFileSaveNeeded finishes in the background; the window closes
            // once it has. Close is posted, as it may not be called while the window is closing
            // (the save may end between the two checks).
            if (!SavingEvent.WaitOne(0))
            {
                e.Cancel = true;
                AfterSave(() => Dispatcher.BeginInvoke(new Action(Close)));
                return;
            }

            Settings.Default.WindowPosition = new StoredWindowPosition(this);
            Settings.Default.GaugeDir = MainWindowViewModel.InitialCabDirectory;
            Settings.Default.Save();
            MainWindowViewModel.Dispose();
        }

        private void _OnExitClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void _OnWizardClick(object sender, RoutedEventArgs e)
        {
            View.GaugeWizardWindow.ShowWizard(this, MainWindowViewModel, MainWindowViewModel.InitialCabDirectory);
        }

        /// <summary>
        /// Files dragged in from the desktop are taken here, before the canvas's drop target sees
        /// them: entering reports them to the view model, and dropping hands them to it, which adds
        /// each image to the selected part. Other drags pass on to the drop targets.
        /// </summary>
        private void _OnPreviewFileDrag(object sender, DragEventArgs e)
        {
            var filePaths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filePaths == null)
                return;

            if (e.RoutedEvent == PreviewDragEnterEvent)
                MainWindowViewModel.OnFileDragEnter(filePaths);
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        private void _OnPreviewFileDrop(object sender, DragEventArgs e)
        {
            var filePaths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filePaths == null)
                return;

            MainWindowViewModel.OnFileDrop(filePaths);
            e.Handled = true;
        }

        /// <summary>
        /// DropTargetAdvisorBase works out drop points in the gauge from these.
        /// </summary>
        private void _OnCanvasScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            GaugeBuilderDragDropManager.ScrollViewHorizontalOffset = canvasScrollViewer.HorizontalOffset;
            GaugeBuilderDragDropManager.ScrollViewVerticalOffset = canvasScrollViewer.VerticalOffset;
            GaugeBuilderDragDropManager.ScrollViewMaxWidth = canvasScrollViewer.ScrollableWidth;
            GaugeBuilderDragDropManager.ScrollViewMaxHeight = canvasScrollViewer.ScrollableHeight;
        }

        /// <summary>
        /// A part clicked on the canvas is selected on mouse down (SelectionManager); its select
        /// command then scrolls the layers list to its row.
        /// </summary>
        private void _OnWorkspaceMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindowViewModel.SelectedViewModel != null)
                MainWindowViewModel.SelectedViewModel.SelectCommand.Execute(e);
        }

        /// <summary>
        /// A double-click on a toolbox entry adds it to the selected part without dragging. The
        /// strategy is the one a drop of the entry on the selected part's drop target would choose
        /// (its layers row, or the canvas for the gauge), applied to the centre.
        /// </summary>
        private void _OnToolboxEntryMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selected = MainWindowViewModel.SelectedViewModel;
            if (e.ClickCount != 2 || selected == null)
                return;

            var target = this.FindChild<FrameworkElement>(element => element.DataContext == selected && GaugeBuilderDragDropManager.GetDropTargetAdvisor(element) != null);
            var advisor = target == null ? null : GaugeBuilderDragDropManager.GetDropTargetAdvisor(target) as DropTargetAdvisorBase;
            if (advisor == null)
                return;

            var strategy = advisor.SelectDropStrategy(sender, target);
            if (strategy != null)
                strategy.ApplyToCenter(new Point());
        }
    }
}
