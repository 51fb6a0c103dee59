/*
 * Backs the main window of a gauge editor: it owns the gauge view model being edited, the file it
 * came from and an unsaved-changes flag, and it builds the window title from the file name and
 * that flag. Opening goes through OpenFileHelper with a completion callback that swaps in the
 * loaded gauge and re-enables editing. Saving goes through SaveFileAsHelper, whose callback
 * records the file name, clears the flag and signals MainWindow.SavingEvent. Messenger messages
 * about added, deleted and changed parts steer the selection and the flag, and IsOpening holds the
 * flag down while a file loads. A background update check can download and start an installer, and
 * wizard callbacks build new icon or speedometer gauges from image paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Core.DragDrop;
using Core.Selection;
using Core.Service;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Helpers;
using GaugeBuilder.Managers;
using GaugeBuilder.Model.Components;
using GaugeBuilder.Model.Message;
using GaugeBuilder.View;
using GaugeBuilder.ViewModel.Command;
using GaugeBuilder.ViewModel.Components;
using GaugeBuilder.ViewModel.DragDrop;
using GaugeBuilder.ViewModel.NewItem;
using GaugeBuilder.ViewModel.Wizard;
using Core.Serialization;
using Core.Utils;
using GaugeBuilder.Properties;
using Application = System.Windows.Application;
namespace GaugeBuilder
{
    /// <summary>
    /// ViewModel of the main window
    /// </summary>
    public sealed class MainWindowViewModel
        : RecentGaugesManager,
        IGaugeWizardCommands,
        IDisposable
    {
        /// <summary>
        /// Name of new gauge file
        /// </summary>
        private const string NewGaugeFilename = "NewGauge";

        #region Fields

        /// <summary>
        /// Collection of selected elements
        /// </summary>
        private static SelectedElementsCollection<FrameworkElement> _selectedElements;

        /// <summary>
        /// Whether a gauge is ready for editing
        /// </summary>
        private bool _isGaugeReadyForEditing;

        /// <summary>
        /// The name of the .cab file currently being edited
        /// </summary>
        private string _cabFilename;

        /// <summary>
        /// Whether changes have been done to the model
        /// </summary>
        private bool _changesMade;

        /// <summary>
        /// The VM model of the UILayer
        /// </summary>
        private ViewModelWithParts _gaugeViewModel;

        /// <summary>
        /// The open recent gauge command
        /// </summary>
        private RelayCommand<string> _openRecentGaugeCommand;

        /// <summary>
        /// The component currently shown as selected; its setter keeps the Select and Deselect
        /// state of the old and new components in step with this field.
        /// </summary>
        private ComponentViewModelBase _selectedViewModel;

        /// <summary>
        /// Title of window
        /// </summary>
        private string _windowTitle;

        /// <summary>
        /// Zooming value
        /// </summary>
        private double _zoomValue;

        /// <summary>
        /// Whether a gauge is currently being opened
        /// </summary>
        private bool isOpening;
        #endregion

        #region Constractors/Destractors


        /// <summary>
        /// timer to run update check
        /// </summary>
        private Timer _checkUpdateTimer;

        /// <summary>
        /// Flag to stop check update from being executed
        /// </summary>
        private bool _updating;


        /// <summary>
        /// Schedules an update check at most once per week
        /// </summary>
        private void StartupCheckUpdateAvailable()
        {
            // Only check once per week for updates
            if (DateTime.Today - Settings.Default.LastUpdateCheck.Date < TimeSpan.FromDays(7)) return;

            // Delay check for updates with 5 seconds to avoid beeing poor software
            _checkUpdateTimer = new Timer(o =>
                                              {
                                                  // The timer was created with a 5000 ms due time and
                                                  // an infinite period, so it fires once; disposing it
                                                  // here and clearing the field releases it. The check
                                                  // time is stored before the request runs, so the
                                                  // weekly gate in StartupCheckUpdateAvailable counts
                                                  // from this moment even if the request later fails.
                                                  _checkUpdateTimer.Dispose();
                                                  _checkUpdateTimer = null;
                                                  Settings.Default.LastUpdateCheck = DateTime.Now;
                                                  CheckUpdateAvailable(true);
                                              }, null, 5000, Timeout.Infinite);
        }

        /// <summary>
        /// Attaches a continuation that runs only if the task faults. With swallow set, the
        /// continuation just reads task.Exception, which marks the fault as observed, so it is not
        /// raised later as an unobserved task exception and the user sees nothing. Otherwise
        /// ShowException reports it. The startup check passes swallow as true, so network failures
        /// stay silent; the manual check passes false.
        /// </summary>
        private void HandleExceptions(Task task, bool swallow = false)
        {
            if (swallow)
            {
                task.ContinueWith(t => task.Exception, TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                task.ContinueWith(ShowException, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// Flatten merges the nested AggregateExceptions produced by chained continuations into one
        /// list. The null check matters because the final continuation in CheckUpdateAvailable
        /// calls this for every outcome, including runs that completed normally.
        /// </summary>
        private void ShowException(Task t)
        {
            if (t.Exception != null)
            {
                ServiceLocator.UIService.ShowException(t.Exception.Flatten());
            }
        }

        /// <summary>
        /// Builds a chain: a GET that completes once the headers arrive, then the body stream, then
        /// a write to a temp file, then the installer starts and the application shuts down. Each
        /// stage runs only if the one before it ran to completion. For example, a URL ending in
        /// "/setup.exe" is written to setup.exe in the user's temp folder. The returned task
        /// completes after the client is disposed, so callers that wait on it see the whole chain
        /// finish.
        /// </summary>
        private Task DownloadAndInstall(string url, string parameters)
        {
            // The installer is run, so it is taken only over HTTPS, as the update check is.
            if (!url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                // This method is called inside a continuation in CheckUpdateAvailable, so the
                // exception faults that continuation. ShowException in the final cleanup
                // continuation then reports it.
                throw new InvalidOperationException("The update is not offered over HTTPS: " + url);
            }
            var downloadClient = new HttpClient();
            // With ResponseHeadersRead, the task completes as soon as the headers are in, and the
            // body is streamed into the file instead of being buffered in memory first.
            var httpResponseTask = downloadClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
            HandleExceptions(httpResponseTask);
            // Unwrap flattens the nested task. If the GET faulted, this OnlyOnRanToCompletion
            // continuation is canceled rather than faulted, so the error is reported once, by the
            // handler on httpResponseTask.
            var streamTask =
                httpResponseTask.ContinueWith(t => t.Result.Content.ReadAsStreamAsync(),
                                              TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
            HandleExceptions(streamTask);
            var write = streamTask.ContinueWith(t =>
                {
                    // The file name is whatever follows the last '/' in the URL.
                    var filepath = Path.Combine(Path.GetTempPath(), url.Substring(url.LastIndexOf('/') + 1));
                    // The using block closes the file before Process.Start, so the installer is
                    // not launched while this process still holds it open.
                    using (var fileStream = File.Create(filepath))
                    {
                        t.Result.CopyTo(fileStream);
                    }

                    // A null parameter string from the service becomes an empty argument list.
                    Process.Start(filepath, parameters ?? string.Empty);

                    // The continuation runs on a pool thread, and Shutdown has to run on the
                    // dispatcher's thread; Invoke marshals the call there and blocks until it is
                    // done.
                    Application.Current.Dispatcher.Invoke(new Action(() => Application.Current.Shutdown()));
                },
                                      TaskContinuationOptions.OnlyOnRanToCompletion);
            // This continuation has no options, so it runs whether the write ran, faulted or was
            // canceled, and the client is disposed in every case.
            return write.ContinueWith(t => downloadClient.Dispose());
        }

        /// <summary>
        /// Runs one update check. _updating disables CheckUpdateCommand until the last continuation
        /// clears it. autoUpdate is true for the startup check: faults in the request stages are
        /// swallowed and no "no new version" message is shown. A manual check reports both.
        /// </summary>
        private void CheckUpdateAvailable(bool autoUpdate)
        {
            _updating = true;
            // Each check gets its own client, which the final continuation disposes.
            var client = new HttpClient
                             {
                                 BaseAddress = new Uri("https://update-service.example/api/")
                             };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // Request body: the file version of the running assembly, the installed suite version
            // or "NONE" when InstalledBISuite is not available, and the OS name and version.
            // Framework451 is sent as true on every request.
            var canupdate = new CheckUpdateRequest
                                {
                                    AppVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion,
                                    SuiteVersion = InstalledBISuite.Available ? InstalledBISuite.Version.ToString() : "NONE",
                                    OS = Environment.OSVersion.VersionString,
                                    OSVersion = Environment.OSVersion.Version.ToString(),
                                    Framework451 = true
                                };

            // Requests that take longer than ten seconds are canceled, which cancels the rest of
            // the chain; only the cleanup continuation still runs.
            client.Timeout = TimeSpan.FromSeconds(10);
            var httpResponse = client.PostAsJsonAsync("gaugebuilder/canupdate", canupdate);
            HandleExceptions(httpResponse, autoUpdate);
            // A non-success status becomes a canceled task instead of a fault. The dialog
            // continuation below is then skipped, and the check ends silently, even for a manual
            // check.
            var updateresponse =
                httpResponse.ContinueWith(
                    t =>
                    t.Result.IsSuccessStatusCode
                        ? t.Result.Content.ReadAsAsync<CheckUpdateResult>()
                        : TaskHelpers.Canceled<CheckUpdateResult>(),
                    TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();

            HandleExceptions(updateresponse, autoUpdate);
            // When an update is available, the user is asked with the service's message, or with
            // the default text if the message is empty. Returning the DownloadAndInstall task
            // makes the unwrapped continuation wait for the download, so cleanup happens after it.
            // Every other path returns a canceled task.
            var continuation = updateresponse.ContinueWith(t =>
            {
                if (t.Result.Available)
                {
                    var updateAnswer = ServiceLocator.UIService.ShowDialog("Update found",
                                                                           string.IsNullOrEmpty(t.Result.Message) ? "A new version of MELMETIX Gauge Builder is available. Do you want to download and install it ?" : t.Result.Message,
                                                                           DialogButton.YesNo,
                                                                           DialogIcon.Question);
                    if (updateAnswer == DialogResult.Yes)
                    {
                        return DownloadAndInstall(t.Result.Url, t.Result.Parameters);

                    }
                }
                else if (!autoUpdate)
                {
                    ServiceLocator.UIService.ShowMessage("Check for update", "There is no new version available");
                }

                return TaskHelpers.Canceled();
            },
                                                           TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();

            // No options are set, so this runs for every outcome of the chain. It reports faults
            // from the dialog or download stages, disposes the client and re-enables the command.
            continuation.ContinueWith(t =>
                                          {
                                              ShowException(t);
                                              client.Dispose();
                                              _updating = false;
                                              // Tells bound controls to read CanExecute again,
                                              // which is now true because _updating was cleared.
                                              CheckUpdateCommand.RaiseCanExecuteChanged();
                                          });
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public MainWindowViewModel()
        {
            // Editing stays off until a gauge is created or opened, and EnableEditing turns it on.
            IsGaugeReadyForEditing = false;
            ChangesMade = false;

            // The selection collection is static and outlives this instance, so Dispose has to
            // remove this handler again.
            SelectedElements.Elements.CollectionChanged += _OnSelected_SetComponentSelectedProperties ;
            // The InitialCabDirectory setter ignores folders that do not exist, so a stale saved
            // setting leaves the value at "".
            InitialCabDirectory = Settings.Default.GaugeDir;

            // Each of these registrations is paired with an Unregister in Dispose.
            Messenger.Default.Register<PartAddedMessage>(this, _PartAddedMessageReceived);
            Messenger.Default.Register<PartDeletedMessage>(this, _PartDeletedMessageReceived);
            Messenger.Default.Register<ModelChangedMessage>(this, _ModelChangedMessageReceived);

            // Initialize zoom scale 
            ZoomValue = 1;
            // Runs before CheckUpdateCommand is assigned below. The timer callback fires five
            // seconds later and uses the command at the end of the check, by which time it has
            // been set.
            StartupCheckUpdateAvailable();
            // CanExecute returns false while a check is running, so a second check cannot start on
            // top of it.
            CheckUpdateCommand = new RelayCommand(() =>
                                                      {
                                                          CheckUpdateAvailable(false);
                                                      }, () => !_updating);
        }

        /// <summary>
        /// Gets SelectedElements
        /// </summary>
        /// <value>SelectedElements.</value>
        internal static SelectedElementsCollection<FrameworkElement> SelectedElements
        {
            // The collection is created on first use and shared by every instance through the
            // static field.
            get
            {
                if (_selectedElements == null)
                {
                    _selectedElements = new SelectedElementsCollection<FrameworkElement>();
                }

                return _selectedElements;
            }
        }


        /// <summary>
        /// Open One Of Recent Gauge Command.
        /// </summary>
        /// <value>The open recent gauge command.</value>
        public RelayCommand<string> OpenRecentGaugeCommand
        {
            // Created on first read. A null path is ignored. The isOpening field is set directly,
            // which skips the property's side effect on ChangesMade, before the path is passed on
            // to OpenGaugeCommand.
            get
            {
                if (_openRecentGaugeCommand == null)
                {
                    _openRecentGaugeCommand = new RelayCommand<string>(
                        gaugePath =>
                        {
                            if (gaugePath == null)
                            {
                                return;
                            }

                            isOpening = true;
                            this.OpenGaugeCommand.Execute(gaugePath);
                        }
                    );
                }

                return _openRecentGaugeCommand;
            }
        }

        /// <summary>
        /// Forwards to the gauge when it is a GaugeComponentViewModel. For other gauge types the
        /// getter returns false and the setter does nothing. Reading GaugeViewModel here may build
        /// a fresh gauge if none exists yet.
        /// </summary>
        public bool IsOnRestoration
        {
            get
            {
                var gaugeComponentViewModel = GaugeViewModel as GaugeComponentViewModel;
                return gaugeComponentViewModel != null && gaugeComponentViewModel.IsOnRestoration;
            }
            set
            {
                var gaugeComponentViewModel = GaugeViewModel as GaugeComponentViewModel;
                if (gaugeComponentViewModel == null) return;
                gaugeComponentViewModel.IsOnRestoration = value;
            }
        }

        /// <summary>
        /// Gets or sets the VM model of the UILayer
        /// </summary>
        /// <value>The UILayer view model.</value>
        public ViewModelWithParts GaugeViewModel
        {
            // On first read _RenewGaugeViewModel builds an empty gauge, which it assigns through
            // the setter below.
            get
            {
                if (_gaugeViewModel == null)
                {
                    _RenewGaugeViewModel();
                }

                return _gaugeViewModel;
            }
            // Replacing the gauge disposes the old one and resets the file name to the NewGauge
            // placeholder. It selects the new gauge, enables editing, marks changes (ignored while
            // IsOpening is set) and clears the shared undo history, which refers to the old gauge.
            // Callers that load or create a gauge set ChangesMade and CabFilename again
            // afterwards, so the order of those lines matters.
            set
            {
                if (_gaugeViewModel != null)
                {
                    _gaugeViewModel.Dispose();
                }

                _gaugeViewModel = value;
                CabFilename = NewGaugeFilename;
                SelectedViewModel = value;
                EnableEditing();
                ChangesMade = true;
                CommandAdvisor.Default.Clear();
                // Raised last, so bindings see the file name and selection that are already
                // updated.
                RaisePropertyChanged("GaugeViewModel");
            }
        }

        /// <summary>
        /// Gets or sets Title of form
        /// </summary>
        /// <value>The window title.</value>
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }

            set
            {
                _windowTitle = value;
                RaisePropertyChanged("WindowTitle");
            }
        }


        /// <summary>
        /// Gets or sets ZoomValue
        /// </summary>
        /// <value>The zoom value.</value>
        public double ZoomValue
        {
            get
            {
                return _zoomValue;
            }

            // Also copies the value into the static zoom used by GaugeBuilderDragDropManager, so
            // drag and drop works at the current scale.
            set
            {
                _zoomValue = value;
                GaugeBuilderDragDropManager.ZoomValue = value;
                RaisePropertyChanged("ZoomValue");
            }
        }

        /// <summary>
        /// Holds the gauge file path, the "NewGauge" placeholder for an unsaved gauge, or "" for a
        /// moment during NewGaugeCommand. SaveGaugeCommand and CheckFileSaveNeeded compare it with
        /// the placeholder to decide between Save and Save As.
        /// </summary>
        public string CabFilename
        {
            get
            {
                return _cabFilename;
            }

            set
            {
                if (_cabFilename == value) return;
                _cabFilename = value;
                _UpdateWindowTitle();
                RaisePropertyChanged("CabFilename");
            }
        }

        public ComponentViewModelBase SelectedViewModel
        {
            get
            {
                return _selectedViewModel;
            }

            // Turns off icon preview on the outgoing component and deselects it, then selects the
            // new one. The IsSelected checks keep Select and Deselect from being called on
            // components that are already in that state. Setting null leaves nothing selected.
            set
            {
                if (_selectedViewModel == value) return;

                // set state for older SelectedViewModel
                if (_selectedViewModel is IconComponentViewModel)
                    (_selectedViewModel as IconComponentViewModel).IsPreviewing = false;

                if (_selectedViewModel != null && _selectedViewModel.IsSelected)
                    _selectedViewModel.Deselect();

                _selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");

                if (value == null || value.IsSelected) return;
                value.Select();
            }
        }

        /// <summary>
        /// Starts as true. The open command sets it to false while a file loads, and EnableEditing
        /// sets it back.
        /// </summary>
        private bool _isApplicationEnabled = true;

        public bool IsEnabled
        {
            get
            {
                return _isApplicationEnabled;
            }

            set
            {
                if (_isApplicationEnabled == value) return;
                _isApplicationEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsGaugeReadyForEditing
        {
            get
            {
                return _isGaugeReadyForEditing;
            }

            set
            {
                if (_isGaugeReadyForEditing == value)
                    return;

                _isGaugeReadyForEditing = value;
                RaisePropertyChanged("IsGaugeReadyForEditing");
            }
        }

        /// <summary>
        /// Clearing IsOpening also clears ChangesMade. This works because the ChangesMade setter
        /// ignores only true while opening. For example, part messages sent during a load cannot
        /// set the flag, and the flag reads false once IsOpening is reset.
        /// </summary>
        public bool IsOpening
        {
            get { return isOpening; }
            set { if (!value) ChangesMade = value; isOpening = value; }
        }

        public bool ChangesMade
        {
            get
            {
                return _changesMade;
            }

            // While opening, true is ignored, so a loading gauge is not marked as changed; false
            // is accepted at any time.
            set
            {
                if (value && IsOpening)
                    return;

                if (_changesMade == value)
                    return;
                _changesMade = value;
                _UpdateWindowTitle();
                RaisePropertyChanged("ChangesMade");
            }
        }

        private RelayCommand<object> _aboutCommand;

        /// <summary>
        /// Created on first read; each execution opens a new modal About window.
        /// </summary>
        public RelayCommand<object> AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    _aboutCommand = new RelayCommand<object>(e =>
                        {
                            var aboutWindow = new GaugeAboutWindow();
                            aboutWindow.ShowDialog();
                        });
                }

                return _aboutCommand;
            }
        }

        /// <summary>
        /// Standard dispose pattern: the shared cleanup runs, and the finalizer is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Enables editing of the gauge
        /// </summary>
        private void EnableEditing()
        {
            IsGaugeReadyForEditing = true;
            IsEnabled = true;
        }

        /// <summary>
        /// Updates WindowTitle based on model and changes
        /// </summary>
        private void _UpdateWindowTitle()
        {
            // Base title plus " - ", the file name without its folder, and "*" when there are
            // unsaved changes. For example, "C:\Gauges\Fuel.cab" with changes gives the title
            // suffix " - Fuel.cab*". An empty CabFilename leaves only the base title.
            var title = "MELMETIX Gauge Builder";

            if (!string.IsNullOrEmpty(CabFilename))
            {
                title += " - " + System.IO.Path.GetFileName(CabFilename) + (ChangesMade ? "*" : "");
            }
            WindowTitle = title;
        }

        /// <summary>
        /// Returns whether the caller may go on and replace the current gauge. Without changes the
        /// result is OK, which returns true. After the prompt, No returns true without saving and
        /// Cancel returns false. Yes saves to the current path, or asks for one for a new gauge,
        /// and returns false if that dialog is dismissed. Saving runs asynchronously, so callers
        /// run their next step through MainWindow.AfterSave.
        /// </summary>
        public bool CheckFileSaveNeeded()
        {
            var result = DialogResult.OK;
            if (ChangesMade)
            {
                result = ServiceLocator.UIService.ShowDialog("Gauge Builder",
                                                             "Save changes ?",
                                                             DialogButton.YesNoCancel,
                                                             DialogIcon.Exclamation);
                if (result == DialogResult.Yes)
                {
                    // A gauge that already has a real path is saved in place; the placeholder name
                    // needs a path from the save dialog.
                    if (CabFilename != NewGaugeFilename)
                    {
                        SaveGaugeCommand.Execute(CabFilename);
                    }
                    else
                    {                        
                        string selectedCabFilename;
                        if (CabDialogHelper.SaveDialog(InitialCabDirectory, out selectedCabFilename))
                        {
                            SaveGaugeCommand.Execute(selectedCabFilename);
                        }
                        else
                        {
                            result = DialogResult.None;
                        }
                    }
                    // SaveGaugeCommand refuses a gauge without a speedometer or icon: the caller stops.
                    if (!HasSpeedometerOrIcon)
                    {
                        result = DialogResult.None;
                    }
                }
            }

            // Both None, which means the save was abandoned or refused, and Cancel stop the
            // caller. OK, Yes and No let it proceed.
            return result != DialogResult.None && result != DialogResult.Cancel;
        }

        // C# destructor	calls	Finalize 
        ~MainWindowViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer path returns at once, because it does not touch the messenger or the
        /// static collection. The disposing path unregisters the messages and unhooks the static
        /// selection handler, which would otherwise keep this instance reachable and keep calling
        /// it. It also disposes the gauge and deletes temporary working files.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            Messenger.Default.Unregister<PartDeletedMessage>(this, _PartDeletedMessageReceived);
            Messenger.Default.Unregister<PartAddedMessage>(this, _PartAddedMessageReceived);
            Messenger.Default.Unregister<ModelChangedMessage>(this, _ModelChangedMessageReceived);

            SelectedElements.Elements.CollectionChanged -= _OnSelected_SetComponentSelectedProperties;
            if (GaugeViewModel != null)
                GaugeViewModel.Dispose();

            FileHelper.DeleteTemporaryFiles();
        }

        /// <summary>
        /// If a element is selected make sure the correct properties are visible.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void _OnSelected_SetComponentSelectedProperties(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Acts only when items are added and the collection is not empty, so removals and
            // clears leave the selected view model as it is. The element at index 0 is the one
            // used.
            bool hasSelection = e.NewItems != null && e.NewItems.Count > 0 && SelectedElements.Elements.Count > 0;
            if (hasSelection)
            {
                var lastSelected = SelectedElements.Elements[0];

                if (lastSelected.DataContext is ComponentViewModelBase)
                {
                    // Elements whose DataContext is not a component view model are skipped.
                    SelectedViewModel = lastSelected.DataContext as ComponentViewModelBase;
                    // Gives the element keyboard focus and routes the arrow keys to the new
                    // selection's RepositionCommand.
                    _SetFocusAndKeyBindings(lastSelected, this.SelectedViewModel.RepositionCommand);
                }
            }
        }

        /// <summary>
        /// Binds the four arrow keys, plain and with Ctrl, to the command, which makes eight
        /// bindings, but only if the element actually takes keyboard focus. Clearing the
        /// InputBindings first keeps repeated selections from piling up duplicate bindings.
        /// </summary>
        private void _SetFocusAndKeyBindings(FrameworkElement element, RelayCommand<KeyBinding> command)
        {
            element.Focusable = true;
            if (element.Focus() && element.IsKeyboardFocused)
            {
                element.InputBindings.Clear();

                var directionKeys = new System.Collections.Generic.List<Key>();
                directionKeys.Add(Key.Left);
                directionKeys.Add(Key.Up);
                directionKeys.Add(Key.Down);
                directionKeys.Add(Key.Right);

                foreach (var k in directionKeys)
                {
                    var keyBinding = new KeyBinding(command, new KeyGesture(k));
                    // The command parameter is a copy of the binding, which carries its key and
                    // modifier, so the command can tell which gesture fired.
                    keyBinding.CommandParameter = keyBinding.Clone();
                    element.InputBindings.Add(keyBinding);

                    keyBinding = new KeyBinding(command, new KeyGesture(k, ModifierKeys.Control));
                    keyBinding.CommandParameter = keyBinding.Clone();
                    element.InputBindings.Add(keyBinding);
                }
            }

            // Brings the element into view whether or not the focus succeeded.
            LogicalTreeHelper.BringIntoView(element);
        }

        /// <summary>
        /// Select added component, which is not tick-related
        /// </summary>
        /// <param name="message">Message received</param>
        private void _PartAddedMessageReceived(PartAddedMessage message)
        {
            // The check compares exact types, so adding a tick or tick value leaves the selection
            // where it was; every other added part becomes selected.
            if (message.Content.GetType() != typeof(TickValueComponentViewModel) &&
                message.Content.GetType() != typeof(TickComponentViewModel))
            {
                SelectedViewModel = message.Content;
            }
        }

        /// <summary>
        /// Select selected ViewModel's Parent
        /// </summary>
        /// <param name="message">The message fired by the deleted part</param>
        private void _PartDeletedMessageReceived(PartDeletedMessage message)
        {
            // After a delete, the deleted part's parent becomes the selection.
            SelectedViewModel = message.Parent;
        }

        /// <summary>
        /// Set ChangesMade
        /// </summary>
        /// <param name="message">Message received</param>
        private void _ModelChangedMessageReceived(ModelChangedMessage message)
        {
            // Model changes mark the gauge as changed only while editing is enabled. Opening turns
            // editing off until the open completes.
            if (IsGaugeReadyForEditing && !ChangesMade)
            {
                ChangesMade = true;
            }
        }

        private RelayCommand<string> _newGaugeCommand;

        /// <summary>
        /// The parameter is not used. If the user lets the current gauge go, an empty gauge
        /// replaces it once any save started by the prompt has run.
        /// </summary>
        public RelayCommand<string> NewGaugeCommand
        {
            get
            {
                if (_newGaugeCommand == null)
                {
                    _newGaugeCommand = new RelayCommand<string>(
                        parameter =>
                        {
                            if (CheckFileSaveNeeded())
                            {
                                MainWindow.AfterSave(() =>
                                {
                                    // The file name is cleared first; _RenewGaugeViewModel then
                                    // sets it to the NewGauge placeholder through the
                                    // GaugeViewModel setter. InitialCabFile accepts "" in every
                                    // case.
                                    CabFilename = "";
                                    InitialCabFile = "";
                                    _RenewGaugeViewModel();
                                });
                            }
                        }
                        );
                }
                return _newGaugeCommand;
            }
        }

        private RelayCommand<string> _openGaugeCommand;

        /// <summary>
        /// A null path shows the open dialog; otherwise the given path is opened. Both paths
        /// disable the window until the asynchronous open calls EnableEditing. Only the dialog path
        /// sets IsOpening and schedules its reset.
        /// </summary>
        public RelayCommand<string> OpenGaugeCommand
        {
            get
            {
                if (_openGaugeCommand == null)
                {
                    _openGaugeCommand = new RelayCommand<string>(
                        filePath =>
                        {
                            if (CheckFileSaveNeeded())
                            {
                                MainWindow.AfterSave(() =>
                                {
                                    if (filePath == null)
                                    {
                                        string cabFilename;
                                        if (CabDialogHelper.OpenDialog(InitialCabDirectory, out cabFilename))
                                        {
                                            IsOpening = true;
                                            IsGaugeReadyForEditing = false;
                                            IsEnabled = false;
                                            DoOpenCabFile(cabFilename);
                                            AddGaugeToRecentList(cabFilename);
                                            InitialCabDirectory = Path.GetDirectoryName(cabFilename);
                                            // After one second on a pool thread, clearing
                                            // IsOpening also resets ChangesMade to false.
                                            Task.Factory.StartNew(() => { Thread.Sleep(1000); IsOpening = false; });
                                        }
                                    }
                                    else
                                    {
                                        IsGaugeReadyForEditing = false;
                                        IsEnabled = false;
                                        // DoOpenCabFile returns before loading finishes, so the
                                        // recent list and the initial directory are updated even
                                        // if the load later fails.
                                        DoOpenCabFile(filePath);
                                        AddGaugeToRecentList(filePath);
                                        InitialCabDirectory = Path.GetDirectoryName(filePath);
                                    }
                                });
                            }
                        });
                }
                return _openGaugeCommand;
            }
        }

        /// <summary>
        /// Looks only at the gauge's direct parts and compares exact types. Reading GaugeViewModel
        /// may build an empty gauge if none exists.
        /// </summary>
        private bool HasSpeedometerOrIcon
        {
            get { return GaugeViewModel.Parts.Any(x => x.GetType() == typeof(SpeedometerComponentViewModel) || x.GetType() == typeof(IconComponentViewModel)); }
        }

        private RelayCommand<string> _saveGaugeCommand;

        /// <summary>
        /// A null argument means the current file name. Gauges without a speedometer or icon are
        /// refused. The placeholder name goes to Save As instead. Otherwise the save starts
        /// asynchronously: SavingEvent is reset first, and the completion handler sets it again.
        /// </summary>
        public RelayCommand<string> SaveGaugeCommand
        {
            get
            {
                if (_saveGaugeCommand == null)
                {
                    _saveGaugeCommand = new RelayCommand<string>(
                        save =>
                        {
                            var filename = save ?? CabFilename;

                            if (!HasSpeedometerOrIcon)
                            {
                                MessageBox.Show("The gauge must contain a speedometer or icon type to be able to save a gauge", "MELMETIX Gauge Builder");
                                return;
                            }

                            if (filename != NewGaugeFilename)
                            {
                                EventHandler saveFileCompleted = (sender, args) =>
                                    {
                                        // WaitOne(0) tests the event without blocking. If it is
                                        // already set, this save has been handled, and later calls
                                        // of the handler return at once.
                                        if (MainWindow.SavingEvent.WaitOne(0)) return;
                                        
                                        // A failed save keeps the old file name and the changes mark.
                                        var completed = args as System.ComponentModel.RunWorkerCompletedEventArgs;
                                        // Completion arguments of any other type count as success.
                                        // A completed save with an error leaves the old name and
                                        // the changes mark in place.
                                        if (completed == null || completed.Error == null)
                                        {
                                            CabFilename = filename;
                                            ChangesMade = false;
                                        }

                                        MainWindow.SavingEvent.Set();
                                    };
                                MainWindow.SavingEvent.Reset();
                                SaveFileAsHelper.SaveFileAs(filename,
                                                            GaugeViewModel,
                                                            saveFileCompleted);

                                // Added to the recent list as soon as the save starts, before it
                                // is known whether it succeeds.
                                AddGaugeToRecentList(filename);
                            }
                            else
                            {
                                SaveAsGaugeCommand.Execute(null);
                            }
                        });
                }
                return _saveGaugeCommand;
            }
        }

        private RelayCommand<string> _saveAsGaugeCommand;

        /// <summary>
        /// Asks for a path, then compares the file name without extension with the gauge title,
        /// ignoring case. For example, title "Fuel" and "fuel.cab" match and save directly, while
        /// "Fuel2.cab" asks for confirmation first. Confirming passes the chosen path to
        /// SaveGaugeCommand.
        /// </summary>
        public RelayCommand<string> SaveAsGaugeCommand
        {
            get
            {
                if (_saveAsGaugeCommand == null)
                {
                    _saveAsGaugeCommand = new RelayCommand<string>(
                        saveas =>
                        {
                            string selectedCabFilename;

                            if (CabDialogHelper.SaveDialog(InitialCabDirectory, out selectedCabFilename))
                            {
                                var gaugeModelTitle = (GaugeViewModel as GaugeComponentViewModel).Model.Title;
                                var filenameWithoutExtension = Path.GetFileNameWithoutExtension(selectedCabFilename);
                                var messageResult = MessageBoxResult.Yes;

                                if (!string.Equals(gaugeModelTitle, filenameWithoutExtension, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    messageResult = MessageBox.Show(string.Format("The result filename \"{0}\" and gauge title \"{1}\" are not the same. Would you like to proceed?", filenameWithoutExtension, gaugeModelTitle), "Warning", MessageBoxButton.YesNo);
                                }

                                if (messageResult == MessageBoxResult.Yes)
                                {
                                    SaveGaugeCommand.Execute(selectedCabFilename);   
                                }
                            }
                        });
                }
                return _saveAsGaugeCommand;
            }
        }

        /// <summary>
        /// Builds an empty gauge with the factory chosen by FactorySelector, in a fresh working
        /// directory, and assigns it through the GaugeViewModel setter. That setter marks changes,
        /// so the flag is cleared again afterwards: a new empty gauge does not count as changed.
        /// </summary>
        private void _RenewGaugeViewModel(string gaugeTitle = "")
        {
            IViewModelFactory factory = FactorySelector.SelectFactory();
            ViewModelWithParts gauge = factory.BuildGauge(FileHelper.CreateWorkingDir(), gaugeTitle);
            GaugeViewModel = gauge;
            ChangesMade = false;
        }

        /// <summary>
        /// Creates a working directory and starts an asynchronous open. The completion callback
        /// receives the open strategy as its sender. On success the loaded gauge replaces the
        /// current one; on failure an error is shown. The finally block re-enables editing in every
        /// case and disposes the working directory unless the gauge took it over. The outer catch
        /// handles a synchronous failure of OpenFile: it disposes the directory and rethrows the
        /// exception.
        /// </summary>
        private void DoOpenCabFile(string filename)
        {
            var workingDir = FileHelper.CreateWorkingDir();
            try
            {
                EventHandler gaugeOpenCompleted = (s, e) =>
                    {
                        ComponentViewModelBase gauge = null;
                        try
                        {
                            GC.Collect(); // Release file (requires a 'pause'), else it is locked

                            gauge = ((OpenFileHelper.IOpenGaugeStrategy) s).GetOpenedGauge();
                            if (gauge is ViewModelWithParts)
                            {
                                // The GaugeViewModel setter sets the placeholder name and marks
                                // changes; the next two lines then restore a clean state with the
                                // real file name.
                                GaugeViewModel = gauge as ViewModelWithParts;
                                ChangesMade = false;
                                CabFilename = filename;
                            }
                        }
                        catch (FileNotFoundException fnfe)
                        {
                            // The missing file's folder decides the message. For example, a
                            // missing file inside the working directory is reported as missing
                            // from the .CAB file, and any other path is reported as a referenced
                            // file that does not exist.
                            var fullPath = Path.GetDirectoryName(fnfe.FileName);
                            if (fullPath != null && fullPath.Equals(workingDir.Path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                ServiceLocator.UIService.ShowErrorMessage("File missing in .CAB-file", string.Format("The file {0} referenced in Configurator.xml in {1} is missing from the .CAB-file", Path.GetFileName(fnfe.FileName), filename));
                            }
                            else
                            {
                                ServiceLocator.UIService.ShowErrorMessage("File not found", string.Format("The file {0} referenced in Configurator.xml in {1} does not exist", fnfe.FileName, filename));
                            }
                        }
                        catch (Exception ex)
                        {
                            ServiceLocator.UIService.ShowException("Error when loading gauge file", ex);
                        }
                        finally
                        {
                            GC.Collect(); // Release file (requires a 'pause'), else it is locked
                            EnableEditing();
                            // When loading failed, gauge is null and the directory is not handed
                            // over, so it is disposed here.
                            if (!workingDir.IsHandedOverTo(gauge))
                            {
                                workingDir.Dispose();
                                workingDir = null;
                            }
                        }
                    };

                OpenFileHelper.OpenFile(workingDir,
                                        filename,
                                        gaugeOpenCompleted);
            }
            catch
            {
                if (workingDir != null)
                {
                    workingDir.Dispose();
                }
                throw;
            }
        }

        private RelayCommand<object> _undoCommand;

        /// <summary>
        /// Undo and Redo work on the shared CommandAdvisor history, which the GaugeViewModel setter
        /// clears whenever the gauge is replaced.
        /// </summary>
        public RelayCommand<object> UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand<object>(
                        e => { CommandAdvisor.Default.Undo(); });
                }

                return _undoCommand;
            }
        }

        private RelayCommand<object> _redoCommand;

        public RelayCommand<object> RedoCommand
        {
            get
            {
                if (_redoCommand == null)
                {
                    _redoCommand = new RelayCommand<object>(
                        e => { CommandAdvisor.Default.Redo(); });
                }

                return _redoCommand;
            }
        }

        /// <summary>
        /// Last used cab directory
        /// </summary>
        private string _initialCabDirectory = "";

        /// <summary>
        /// Gets or sets last used cab directory
        /// </summary>
        public string InitialCabDirectory
        {
            get
            {
                return _initialCabDirectory;
            }

            set
            {
                // Only folders that exist are accepted; any other value, null included, is ignored
                // without an error and the previous folder is kept.
                if (value != _initialCabDirectory && Directory.Exists(value))
                {
                    _initialCabDirectory = value;
                    RaisePropertyChanged("InitialCabDirectory");
                }
            }
        }


        /// <summary>
        /// Last used cab file
        /// </summary>
        private string _initialCabFile = "";

        /// <summary>
        /// Gets or sets last used cab file
        /// </summary>
        public string InitialCabFile
        {
            get
            {
                return _initialCabFile;
            }

            set
            {
                // "" is accepted in every case; any other name must exist inside
                // InitialCabDirectory, so the directory has to be set first.
                if (value != _initialCabFile && (value == "" || File.Exists(Path.Combine(InitialCabDirectory, value))))
                {
                    _initialCabFile = value;
                    RaisePropertyChanged("InitialCabFile");
                }
            }
        }

        /// <summary>
        /// Filters to apply to file open dialog when selection cab-file
        /// </summary>
        private string _cabFileFilters;

        /// <summary>
        /// Gets filters to apply to file open dialog when selection cab-file
        /// </summary>
        public string CabFileFilters
        {
            get
            {
                if (_cabFileFilters == null)
                {
                    // Pairs of description and pattern separated by '|'. CabFilterIndex returns 2,
                    // which, with the 1-based filter index of the file dialogs, preselects the CAB
                    // pair.
                    _cabFileFilters = "All files|*.*|CAB files|*.cab";
                }

                return _cabFileFilters;
            }
        }

        /// <summary>
        /// Index of Filters to apply to file open dialog when selection cab-file
        /// </summary>
        public int CabFilterIndex { get { return 2; } }

        /// <summary>
        /// Drag enter does nothing.
        /// </summary>
        internal void OnFileDragEnter(string[] filePaths)
        {
        }

        /// <summary>
        /// Needs a selected component. Each dropped image file is wrapped as a new image item and
        /// dropped onto the selection at (0, 0); other files are skipped. A null strategy means the
        /// selection does not accept the item.
        /// </summary>
        internal void OnFileDrop(string[] filePaths)
        {
            if (SelectedViewModel != null)
            {
                foreach (var filePath in filePaths)
                {
                    if (ImageFileHelper.IsImage(filePath))
                    {
                        IHaveFilePath filePathModel = new NewItemImageViewModel();
                        filePathModel.FilePath = filePath;

                        if (SelectedViewModel != null)
                        {
                            IDropStrategy dropStrategy = UnknownDropTargetHelper.NewItemDroppedOnto(filePathModel, SelectedViewModel);
                            if (dropStrategy != null)
                            {
                                dropStrategy.Apply(new System.Windows.Point(0, 0));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a path directly, with no save prompt and without disabling the window. IsOpening
        /// is set through its field and cleared after one second, which also resets ChangesMade.
        /// </summary>
        public void OpenExisting(string path)
        {
            isOpening = true;

            DoOpenCabFile(path);
            AddGaugeToRecentList(path);
            Task.Factory.StartNew(() => { Thread.Sleep(1000); IsOpening = false; });
        }

        /// <summary>
        /// Create a new Icon gauge
        /// </summary>
        /// <param name="name">Title of the gauge</param>
        /// <param name="iconImagePaths">Paths of the icon images</param>
        public void CreateIconGauge(string name, string[] iconImagePaths)
        {
            // New Gauge
            this._RenewGaugeViewModel(name);

            // Builds an empty gauge with the given title and then an icon with one range per
            // image. Each range's threshold is the image's index times 100 divided by the image
            // count, rounded to one decimal, and the ranges are inclusive. The gauge bounds grow
            // to contain every range part.
            IViewModelFactory factory = FactorySelector.SelectFactory();

            // Create a new icon, no value is set
            ViewModelWithParts icon = factory.BuildIcon();

            // A null array adds the icon without ranges. An empty array leaves the percentage at
            // zero and the loop adds nothing.
            if (iconImagePaths != null)
            {
                double percentage = 0d;
                int index = 0;
                if (iconImagePaths != null && iconImagePaths.Length > 0)
                {
                    percentage = 100d / iconImagePaths.Length;
                }

                foreach (string imagePath in iconImagePaths)
                {
                    var rangeViewModel = factory.BuildRange(imagePath) as RangeComponentViewModel;
                    // With three images the thresholds are 0, 33.3 and 66.7. With sixteen, index 1
                    // gives 6.25, which AwayFromZero rounds to 6.3.
                    var percentageValue = Math.Round(percentage * index++, 1, MidpointRounding.AwayFromZero);
                    rangeViewModel.Model.Threshold = percentageValue;
                    rangeViewModel.Model.Inclusive = true;
                    icon.AddPart(rangeViewModel);

                    foreach (ComponentViewModelBase comp in rangeViewModel.Parts)
                    {
                        var rect = ViewModelWithBounds.GetBoundsFrom(comp);
                        ViewModelWithBounds.ExpandBoundsOnToContain(this.GaugeViewModel, rect);
                    }
                }
            }

            // The icon goes into the gauge after its ranges are built and the bounds have grown to
            // contain them.
            this.GaugeViewModel.AddPart(icon);
        }

        /// <summary>
        /// Create a new Speedometer gauge
        /// </summary>
        /// <param name="name">Title of the gauge</param>
        /// <param name="backgroundImagePath">Path of the background image</param>
        /// <param name="needleImagePath">Path of the needle image</param>
        public void CreateSpeedometerGauge(string name, string backgroundImagePath, string needleImagePath)
        {
            // New Gauge
            this._RenewGaugeViewModel(name);

            // Builds an empty gauge, then a speedometer with ID 1. A background image is added to
            // the gauge itself, and a needle image with ID 1 and a rotation is added to the
            // speedometer. A path that is empty or missing on disk skips its image without a
            // message.
            IViewModelFactory factory = FactorySelector.SelectFactory();

            // Create a new speedometer
            ViewModelWithParts speedometer = factory.BuildSpeedometer();
            (speedometer as SpeedometerComponentViewModel).Model.ID = 1;

            // Check for background-image
            if (!string.IsNullOrEmpty(backgroundImagePath) && File.Exists(backgroundImagePath))
            {
                ComponentViewModelBase image = factory.BuildImage(backgroundImagePath);
                this.GaugeViewModel.AddPart(image);
                // The gauge bounds grow to the background's size before the needle is placed, so
                // the needle is centered on the background.
                ViewModelWithBounds.ExpandBoundsOnToContain(this.GaugeViewModel, ViewModelWithBounds.GetBoundsFrom(image));
            }

            // Check for needle-image
            if (!string.IsNullOrEmpty(needleImagePath) && File.Exists(needleImagePath))
            {
                ComponentViewModelBase image = factory.BuildImage(needleImagePath);
                ImageComponentViewModel imageComponent = image as ImageComponentViewModel;
                imageComponent.Model.ID = 1;
                imageComponent.Model.AddRotation();

                // For example, a 400 by 300 canvas and a 20 by 100 needle put the needle at left
                // 190 and top 100.
                PlaceImageToCenterOfCanvas(imageComponent);

                speedometer.AddPart(image);

                var rect = ViewModelWithBounds.GetBoundsFrom(image);
                ViewModelWithBounds.ExpandBoundsOnToContain(this.GaugeViewModel, rect);
            }

            this.GaugeViewModel.AddPart(speedometer);
        }

        /// <summary>
        /// Uses the same save prompt as the file commands; answering Yes may start a save.
        /// </summary>
        public bool CanOpenWizard()
        {
            return CheckFileSaveNeeded();
        }

        /// <summary>
        /// Centers each axis only when the image is smaller than the canvas on that axis; otherwise
        /// its position stays as it was. The difference is truncated to int before the integer
        /// halving, so 301 minus 100 gives a top of 100.
        /// </summary>
        private void PlaceImageToCenterOfCanvas(ImageComponentViewModel imageComponentViewModel)
        {
            var canvasRect = ViewModelWithBounds.GetBoundsFrom(this.GaugeViewModel);
            if (imageComponentViewModel.Model.BoundsHeight < canvasRect.Height)
            {
                imageComponentViewModel.Model.BoundsTop = (int)(canvasRect.Height - imageComponentViewModel.Model.BoundsHeight) / 2;
            }

            if (imageComponentViewModel.Model.BoundsWidth < canvasRect.Width)
            {
                imageComponentViewModel.Model.BoundsLeft = (int)(canvasRect.Width - imageComponentViewModel.Model.BoundsWidth) / 2;
            }
        }

        /// <summary>
        /// Aligns a component horizontally within the gauge
        /// </summary>
        public static void MoveToHorizontal(ComponentModelWithBounds componentModelWithBounds, string horizontalPosition)
        {
            // Uses the gauge of the main window's view model as the frame. "thLeft" puts the
            // component at the left edge, "thRight" at the right edge, and any other value centers
            // it. A negative result is clamped to 0. Ticks and tick values are then shifted by the
            // gauge's left margin. For example, width 400, component 100 and margin 20 give 150 +
            // 20 = 170 when centered.
            var rect = ViewModelWithBounds.GetBoundsFrom(MainWindow.MainWindowViewModel.GaugeViewModel);
            var marginLeft = 0;
            if (componentModelWithBounds is TickValueComponentModel || componentModelWithBounds is TickComponentModel)
            {
                GaugeComponentViewModel gaugeComponentViewModel = MainWindow.MainWindowViewModel.GaugeViewModel as GaugeComponentViewModel;
                if (gaugeComponentViewModel != null)
                {
                    Thickness thickness = gaugeComponentViewModel.MarginBounds;
                    marginLeft = (int)thickness.Left;
                }
            }

            componentModelWithBounds.GetBounds();
            switch (horizontalPosition)
            {
                case "thLeft":
                    componentModelWithBounds.BoundsLeft = 0;
                    break;
                case "thRight":
                    // A component wider than the gauge yields a negative left edge here, which the
                    // clamp below resets to 0.
                    componentModelWithBounds.BoundsLeft = (int)rect.Width - componentModelWithBounds.BoundsWidth;
                    break;
                default:
                    componentModelWithBounds.BoundsLeft =
                        ((int)rect.Width - componentModelWithBounds.BoundsWidth) / 2;
                    break;
            }

            if (componentModelWithBounds.BoundsLeft < 0)
            {
                componentModelWithBounds.BoundsLeft = 0;
            }

            componentModelWithBounds.BoundsLeft += marginLeft;
        }

        /// <summary>
        /// Aligns a component vertically within the gauge
        /// </summary>
        public static void MoveToVertical(ComponentModelWithBounds componentModelWithBounds, string verticalPosition)
        {
            // Same scheme as MoveToHorizontal for the vertical axis: "tvUp" puts the component at
            // the top, "tvDown" at the bottom, and any other value centers it. Negative results
            // are clamped to 0, and ticks and tick values get the gauge's top margin added. For
            // example, height 300 and a component of 50 give 125 when centered.
            var rect = ViewModelWithBounds.GetBoundsFrom(MainWindow.MainWindowViewModel.GaugeViewModel);
            var marginTop = 0;
            if (componentModelWithBounds is TickValueComponentModel || componentModelWithBounds is TickComponentModel)
            {
                GaugeComponentViewModel gaugeComponentViewModel = MainWindow.MainWindowViewModel.GaugeViewModel as GaugeComponentViewModel;
                if (gaugeComponentViewModel != null)
                {
                    Thickness thickness = gaugeComponentViewModel.MarginBounds;
                    marginTop = (int)thickness.Top;
                }
            }

            switch (verticalPosition)
            {
                case "tvUp":
                    componentModelWithBounds.BoundsTop = 0;
                    break;
                case "tvDown":
                    componentModelWithBounds.BoundsTop = (int)rect.Height - componentModelWithBounds.BoundsHeight;
                    break;
                default:
                    componentModelWithBounds.BoundsTop =
                        (int)(rect.Height - componentModelWithBounds.BoundsHeight) / 2;
                    break;
            }

            if (componentModelWithBounds.BoundsTop < 0)
            {
                componentModelWithBounds.BoundsTop = 0;
            }

            componentModelWithBounds.BoundsTop += marginTop;
        }
        #endregion

        /// <summary>
        /// Assigned in the constructor; CanExecute is false while an update check is running.
        /// </summary>
        public RelayCommand CheckUpdateCommand { get; private set; }
    }
}
