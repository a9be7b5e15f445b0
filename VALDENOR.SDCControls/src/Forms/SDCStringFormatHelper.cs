/*
 * Holds a message ID paired with a DD ID, and a helper that prepares text for display by widening
 * tabs and using CR LF line breaks.
 */
using VALDENOR.Resources.Strings;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms
{
    public struct MessageInfo
    {
        public uint MessageID;
        public uint DDID;
    }
    public class SDCStringFormatHelper
    {
        public static string ConvertEscapeCharacter(string input)
        {
            string output = input;

            // For example, "a\tb\nc" becomes "a    b\r\nc": each tab turns into four spaces, then
            // each newline is preceded by a carriage return.
            output = output.Replace("\t", "    ");
            output = output.Replace("\n", "\r\n");

            return output;
        }
    }
}
