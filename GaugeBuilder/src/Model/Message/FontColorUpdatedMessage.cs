/*
 * Carries a shared font group ID as the message content, with the new font color set alongside it
 * after construction.
 */
using GalaSoft.MvvmLight.Messaging;

namespace GaugeBuilder.Model.Message
{
    public class FontColorUpdatedMessage : GenericMessage<int>
    {
        /// <summary>
        /// Create a message with color
        /// </summary>
        public FontColorUpdatedMessage(int sharedFontGroupID)
            : base(sharedFontGroupID)
        {
            this.Content = sharedFontGroupID;
        }
        public int SharedFontGroupID
        {
            get { return Content; }
        }
        /// <summary>
        /// Left null by the constructor; the sender fills it before sending.
        /// </summary>
        public string FontColor { get; set; }
    }
}
