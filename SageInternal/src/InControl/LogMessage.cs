/*
 * Pairs a log text with its LogMessageType severity in one value.
 */
namespace InControl
{
	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
}
