/*
 * Picks the view-model factory and maps a requested new-item view-model type to the matching
 * factory build call. Speedometer, image, image-with-ID and range items need an image path, taken
 * from additionalData or prompted from the user. Icon and tick kinds are built without arguments.
 * An unmatched type gives null.
 */
using System;
using GaugeBuilder.ViewModel.Components.Pre2014;
using GaugeBuilder.ViewModel.NewItem;

namespace GaugeBuilder.ViewModel.Components
{
    public static class FactorySelector
    {
        /// <summary>
        /// Always returns a new ViewModelFactory instance.
        /// </summary>
        public static IViewModelFactory SelectFactory()
        {
            return new ViewModelFactory();
        }

        public static ComponentViewModelBase BuildNewItemOfType(IViewModelFactory factory, Type type, object additionalData)
        {
            ComponentViewModelBase retVal = null;

            if (type == typeof (NewItemSpeedometerViewModel)
                || type == typeof (NewItemImageViewModel)
                || type == typeof (NewItemImageWithIDViewModel)
                || type == typeof (NewItemRangeViewModel))
            {
                var imagePath = "";
                // additionalData is used only when it implements IHaveFilePath. Any other object,
                // or null, leaves the path empty, so the user is prompted.
                if (additionalData is Helpers.IHaveFilePath)
                    imagePath = (additionalData as Helpers.IHaveFilePath).FilePath;

                if (imagePath == null || imagePath == "")
                {
                    // Speedometer and image-with-ID items prompt with "Select Needle Image". Plain
                    // image and range items prompt with an empty title.
                    var title = "";
                    if (type == typeof (NewItemSpeedometerViewModel)
                        || type == typeof (NewItemImageWithIDViewModel))
                        title = "Select Needle Image";
                    imagePath = Helpers.ImageFileHelper.PromptForImagePath(title);
                }

                if (type == typeof (NewItemSpeedometerViewModel))
                {
                    // If the path is still empty after prompting, null is returned instead of
                    // calling the factory. The image and range branches below follow the same
                    // rule.
                    retVal = imagePath == "" ? null : factory.BuildSpeedometer(imagePath);
                }
                else if (type == typeof (NewItemImageViewModel)
                         || type == typeof (NewItemImageWithIDViewModel))
                {
                    // Image and image-with-ID requests share BuildImage, so both kinds come from
                    // the same factory call.
                    retVal = imagePath == "" ? null : factory.BuildImage(imagePath);
                }
                else if (type == typeof (NewItemRangeViewModel))
                {
                    retVal = imagePath == "" ? null : factory.BuildRange(imagePath);
                }
            }
            else if (type == typeof (NewItemIconViewModel))
            {
                retVal = factory.BuildIcon();
            }
            else if (type == typeof (NewItemTickScaleViewModel))
            {
                retVal = factory.BuildTickScale();
            }
            else if (type == typeof (NewItemTickViewModel))
            {
                retVal = factory.BuildTick();
            }
            else if (type == typeof (NewItemTickValueViewModel))
            {
                retVal = factory.BuildTickValue();
            }

            // Stays null for any type not matched above.
            return retVal;
        }
    }
}
