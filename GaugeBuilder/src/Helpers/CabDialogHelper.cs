/*
 * Shows the shared open and save dialogs for CAB files through the UI service, with an all-files
 * filter and a CAB filter.
 */
using Core.Service;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    public static class CabDialogHelper
    {
        public static bool OpenDialog(string InitialDirectory, out string Filename)
        {
            // The out parameter is given an empty value before it is passed by ref to the service,
            // which fills in the chosen path.
            Filename = "";
            // Returns the service's result unchanged and passes 1 as the filter index.
            return ServiceLocator.UIService.OpenDialog("Open file",
            InitialDirectory,
            ref Filename,
            ".cab",
            true,
            new[] { new Filter("All files", "*.*"), new Filter("CAB files", "*.cab") },
            1);
        }

        public static bool SaveDialog(string InitialDirectory, out string Filename)
        {
            Filename = "";
            return ServiceLocator.UIService.SaveDialog("Save files as...",
            InitialDirectory,
            ref Filename,
            ".cab",
            true,
            new[] { new Filter("All files", "*.*"), new Filter("CAB files", "*.cab") },
            1);
        }
    }
}
