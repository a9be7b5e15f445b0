/*
 * Pairs a command header string with its handler delegate, which ScpiListener registers at the
 * same index in its parser and its handler list.
 */
namespace SelreFen.Protocols.SCPI
{
	public class SCommand
    {
		private string command = string.Empty;
		private OnCommandEventHandler handler = null;

		public SCommand(string cmd, OnCommandEventHandler eventHandler) {
			this.command = cmd;
			this.handler = eventHandler;
		}

		public string Command {
			get { return this.command;}
		}

		public OnCommandEventHandler Handler {
			get { return this.handler;}
		}
	}
}
