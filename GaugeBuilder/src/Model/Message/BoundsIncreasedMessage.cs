/*
 * Wraps a WPF Rect as message content to announce new, larger bounds; the constructor stores the
 * rectangle as Content.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace GaugeBuilder.Model.Message
{
    public class BoundsIncreasedMessage : GenericMessage<Rect>
    {
        /// <summary>
        /// Create a message with the new bounds
        /// </summary>
        public BoundsIncreasedMessage(Rect param)
            : base(param)
        {
            this.Content = param;
        }
    }
}
