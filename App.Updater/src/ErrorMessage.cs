/*
 * Pairs a numeric error code with a message, formatted as "code,message".
 */
namespace App.Updater
{
    public struct ErrorMessage
    {
        public int ErrorCode;
        public string Message;

        public override string ToString()
        {
            return string.Format("{0},{1}", ErrorCode, Message);
        }
    }
}
