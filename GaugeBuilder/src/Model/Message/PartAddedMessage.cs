/*
 * Carries a newly added part view model as message content, stored by the constructor for
 * receivers that track parts.
 */
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Model.Message
{
    public class PartAddedMessage : GenericMessage<ComponentViewModelBase>
    {
        /// <summary>
        /// Create a message with the added part
        /// </summary>
        public PartAddedMessage(ComponentViewModelBase param)
            : base(param)
        {
            this.Content = param;
        }
    }
}
