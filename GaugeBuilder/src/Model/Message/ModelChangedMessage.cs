/*
 * Carries a changed object as content together with the name of its changed property, so receivers
 * inside the assembly can react to that one property.
 */
using GalaSoft.MvvmLight.Messaging;

namespace GaugeBuilder.Model.Message
{
    internal class ModelChangedMessage : GenericMessage<object>
    {
        public string PropertyName;

        /// <summary>
        /// Create a message with the changed model and the name of the changed property
        /// </summary>
        public ModelChangedMessage(object o, string propertyName)
            : base(o)
        {
            this.Content = o;
            PropertyName = propertyName;
        }
    }
}
