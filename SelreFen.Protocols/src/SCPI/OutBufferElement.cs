/*
 * Holds one entry of the SCPI listener's output buffer: the reply text, and a flag telling whether
 * that text is Base64 of raw bytes rather than plain text.
 */
namespace SelreFen.Protocols.SCPI
{
    public class OutBufferElement
    {
        private bool isBytes;
        private string data;

        public OutBufferElement()
        { }
        public OutBufferElement(string dat, bool isbyte)
        {
            data = dat;
            isBytes = isbyte;
        }

        public bool IsBytes
        {
            get { return isBytes; }
            set { isBytes = value; }
        }

        public string Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
