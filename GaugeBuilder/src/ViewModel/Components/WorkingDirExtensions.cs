/*
 * Finds a view model's working directory by climbing the Parent chain of components until one
 * implements IHaveWorkingDir. It returns null for a null source or when the chain ends at a
 * non-component.
 */
using Core.Utils;

namespace GaugeBuilder.ViewModel.Components
{
    public static class WorkingDirExtensions
    {
        public static WorkingDir GetWorkingDir(this object source)
        {
            while (source != null)
            {
                if (source is IHaveWorkingDir)
                {
                    return (source as IHaveWorkingDir).WorkingDir;
                }

                ComponentViewModelBase component = source as ComponentViewModelBase;
                if (component == null)
                {
                    break;
                }

                source = component.Parent;
            }

            return null;
        }
    }
}
