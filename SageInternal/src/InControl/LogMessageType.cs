/*
 * Severity tags for log messages, with underlying values 0 for Info through 2 for Error.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
