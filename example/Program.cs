/*
 * Prints every event a ToCInfoReader raises while scanning the path given as the first
 * command-line argument, putting each found add-on's fields on one line separated by " | ".
 */
using System;
using UIMInstaller;

namespace Example
{
	public class Program
	{
		public static void Main(string[] args)
		{
			ToCInfoReader reader = new ToCInfoReader(args[0]);
			reader.TocReaderStart += delegate() { Console.WriteLine("Start"); };
			reader.TocReaderStatus += delegate(string message) { Console.WriteLine("Status: " + message); };
			reader.TocReaderFound += delegate(ToCInfo info)
			{
				Console.WriteLine("Found: " + info.Title + " | Interface " + info.Interface + " | Version " + info.Version
					+ " | " + info.Description + " | " + info.Link + " | " + info.File);
			};
			reader.TocReaderComplete += delegate() { Console.WriteLine("Complete"); };
			// Handlers are attached first because events can fire before StartRead returns.
			reader.StartRead();
		}
	}
}
