/*
 * Carries a deleted part view model as content and captures its Parent at construction, so
 * receivers still know where the part was.
 */
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Model.Message
{
    public class PartDeletedMessage : GenericMessage<ComponentViewModelBase>
    {
        /// <summary>
        /// Create a message with the deleted part and remember its parent
        /// </summary>
        public PartDeletedMessage(ComponentViewModelBase param)
            : base(param)
        {
            this.Content = param;
            // Reads param.Parent, so param must not be null.
            Parent = param.Parent;
        }
        public ComponentViewModelBase Parent { get; set; }
    }
}
