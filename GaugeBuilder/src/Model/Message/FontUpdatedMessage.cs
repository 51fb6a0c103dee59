/*
 * Carries a shared font group ID as the message content plus font name, size and style flags.
 * These are filled after construction and otherwise keep their type defaults.
 */
using GalaSoft.MvvmLight.Messaging;

namespace GaugeBuilder.Model.Message
{
    public class FontUpdatedMessage : GenericMessage<int>
    {
        /// <summary>
        /// Create a message with all font properties.
        /// </summary>
        public FontUpdatedMessage(int sharedFontGroupID)
            : base(sharedFontGroupID)
        {
            this.Content = sharedFontGroupID;
        }
        /// <summary>
        /// Reads the same value the constructor stored in Content.
        /// </summary>
        public int SharedFontGroupID
        {
            get { return Content; }
        }
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public bool FontBold { get; set; }
        public bool FontItalic { get; set; }
        public bool FontUnderline { get; set; }
    }
}
