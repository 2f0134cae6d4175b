/*
 * Event signatures for the .toc reader: start, each found entry, status text, and completion.
 */
namespace UIMInstaller
{
	public delegate void TocReaderStartEventHandler();
	public delegate void TocReaderFoundEventHandler(ToCInfo info);
	public delegate void TocReaderStatusEventHandler(string message);
	public delegate void TocReaderCompleteEventHandler();
}
