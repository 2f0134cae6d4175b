/*
 * Scans a folder tree for .toc files and reads header lines from each one on a background thread,
 * reporting progress through events. StartRead lists the files on the caller's thread. A
 * low-priority thread then parses each file into a ToCInfo, adds a link from a matching .uimurl
 * file, and raises Found for it, followed by Status and Complete at the end. A running flag, set
 * by Start and cleared by Complete, blocks overlapping runs.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;


namespace UIMInstaller
{
	public class ToCInfoReader
	{
		/// <summary>
		/// Parent directory of the constructor's path; when it is empty, StartRead reports "Invalid
		/// path" instead of scanning.
		/// </summary>
		private string loadfrom = "";
		private bool mRunning = false;
		private Thread mRunThread = null;

		public ToCInfoReader(string path)
		{
			loadfrom = Path.GetDirectoryName(path);
		}

		/// <summary>
		/// Returns every .toc path below path, recursing depth first through subfolders.
		/// </summary>
		private string[] ReadDir(string path)
		{
			string[] dirs = Directory.GetDirectories(path);
			ArrayList r = new ArrayList();

			foreach(string dir in dirs)
			{
				// Subfolders are listed before the files of this folder.
				r.AddRange(ReadDir(dir) );
			}

			string[] files = Directory.GetFiles(path, "*.toc");

			foreach(string file in files)
			{
				r.Add(file);
			}

			return (string[])r.ToArray(typeof(string));
		}

		/// <summary>
		/// Filled by StartRead before the worker thread starts; the worker only reads it.
		/// </summary>
		private string[] readfiles;
		
		private void StartReading()
		{
			foreach(string fn in readfiles)
			{
				// An exception anywhere in this block skips the current file without a Found
				// event, and the loop moves on to the next file.
				try
				{
					ToCInfo Info = new ToCInfo();
					Info.File = fn;

					Status("Reading :: " + Path.GetFileName(fn));
					Thread.Sleep(10);

					StreamReader rd = new StreamReader(fn);
					string line = "";
					while( (line = rd.ReadLine()) != null)
					{
						// Both sides are lowercased, so the prefix match ignores case. Substring
						// then drops the 14-character prefix, so "## Interface: 100" gives "100".
						// A later matching line overwrites an earlier value.
						if(line.ToLower().StartsWith("## Interface: ".ToLower()))
						{
							Info.Interface = line.Substring(14);
						}
						if(line.ToLower().StartsWith("## Version: ".ToLower()))
						{
							Info.Version = line.Substring(12);
						}
						if(line.ToLower().StartsWith("## Title: ".ToLower()))
						{
							Info.Title = line.Substring(10);
						}
						if(line.ToLower().StartsWith("## Notes: ".ToLower()))
						{
							Info.Description = line.Substring(10);
						}
					}
					rd.Close();
					// Falls back to the file's base name, so "Foo.toc" gives "Foo".
					if(Info.Title == "") Info.Title = Path.GetFileNameWithoutExtension(fn);

					string dir = Path.GetDirectoryName(fn);
					string fnwe = Path.GetFileNameWithoutExtension(fn);

					// Takes only the first line of a sibling file that shares the base name, such
					// as Foo.uimurl next to Foo.toc.
					if(File.Exists(Path.Combine(dir, fnwe + ".uimurl")))
					{
						StreamReader r = new StreamReader(Path.Combine(dir, fnwe + ".uimurl"));
						Info.Link = r.ReadLine();
						r.Close();
					}
					Found(Info);
					Thread.Sleep(20);
				}
				catch{}
			}
			// This runs on the worker thread, so Status and Complete handlers, like Found
			// handlers, are invoked there.
			Status("Completed");
			Complete();
		}

		#region ImportantFns
		internal void Start()
		{
			mRunning = true;
			if(TocReaderStart != null) TocReaderStart();
		}

		internal void Found(ToCInfo info)
		{
			if(TocReaderFound != null) TocReaderFound(info);
		}

		internal void Complete()	
		{
			mRunning = false;
			if(TocReaderComplete != null) TocReaderComplete();
		}

		internal void Status(string message)	
		{
			if(TocReaderStatus != null) TocReaderStatus(message);
		}
		#endregion

		public bool Running
		{
			get{return mRunning;}
		}

		#region Events

		public event TocReaderStartEventHandler TocReaderStart;
		public event TocReaderFoundEventHandler TocReaderFound;
		public event TocReaderStatusEventHandler TocReaderStatus;
		public event TocReaderCompleteEventHandler TocReaderComplete;

		#endregion

		#region Run Fns

		public void StartRead()
		{		
			// A second call while a run is active does nothing, because mRunning stays true until
			// Complete.
			if(mRunning) return;
			if(loadfrom.Trim() != "")
			{
				Start();
				Status("Reading directories");
				// The directory walk runs synchronously on the caller's thread before the worker
				// starts.
				readfiles = ReadDir(loadfrom);
				mRunThread = new Thread(new ThreadStart(StartReading));
				mRunThread.Priority =  ThreadPriority.Lowest;
				mRunThread.Name = "ReadThread";
				Status("Reading ToC Files");
				mRunThread.Start();
			}
			else
			{
				Start();
				Status("Invalid path");
				Complete();
			}
		}
		#endregion
	}
}
