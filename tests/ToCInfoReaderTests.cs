/*
 * Drives ToCInfoReader through its events on real files. One test builds a throwaway folder tree,
 * waits for Complete and checks each reported add-on. The other passes a bare file name and
 * expects only Start, an "Invalid path" status and Complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UIMInstaller;
using Xunit;

namespace UIMInstaller.Tests
{
	public class ToCInfoReaderTests
	{
		[Fact]
		public void ScanReportsEveryAddOnInTheTree()
		{
			// A relative folder, walked from the current directory.
			string root = "addons-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(root, "Sub"));
			File.WriteAllText(Path.Combine(root, "Top.toc"),
				"## interface: 11200\n## VERSION: 1.2\n## Title: Top Add-on\n## notes: Does things\n");
			File.WriteAllText(Path.Combine(root, "Top.uimurl"), "http://example.org/top\nsecond line\n");
			File.WriteAllText(Path.Combine(root, "Sub", "Deep.toc"), "## Interface: 20000\n## Version: 3\n");
			// A dangling symlink, and the expected count of two means it must be skipped.
			File.CreateSymbolicLink(Path.Combine(root, "Broken.toc"), "missing-target");

			List<ToCInfo> found = new List<ToCInfo>();
			List<string> statuses = new List<string>();
			bool runningInFound = true;
			ManualResetEventSlim done = new ManualResetEventSlim();
			ToCInfoReader reader = new ToCInfoReader(root + "/");
			reader.TocReaderStatus += delegate(string message) { statuses.Add(message); };
			// The &= keeps any false, so Running must be true during every Found event.
			reader.TocReaderFound += delegate(ToCInfo info) { runningInFound &= reader.Running; found.Add(info); };
			reader.TocReaderComplete += delegate() { done.Set(); };
			try
			{
				reader.StartRead();
				// The scan signals its end through the Complete handler, so the test waits up to
				// ten seconds.
				Assert.True(done.Wait(10000));

				Assert.True(runningInFound);
				Assert.False(reader.Running);
				Assert.Equal("Completed", statuses[statuses.Count - 1]);
				Assert.Equal(2, found.Count);

				ToCInfo deep = found[0];
				Assert.Equal(Path.Combine(root, "Sub", "Deep.toc"), deep.File);
				// Deep.toc has no Title line, so its file name without extension is expected as
				// the title.
				Assert.Equal("Deep", deep.Title);
				Assert.Equal("20000", deep.Interface);
				Assert.Equal("3", deep.Version);
				Assert.Equal("", deep.Description);
				Assert.Equal("", deep.Link);

				ToCInfo top = found[1];
				Assert.Equal(Path.Combine(root, "Top.toc"), top.File);
				Assert.Equal("Top Add-on", top.Title);
				// Top.toc writes its keys in mixed case, so key matching is expected to ignore
				// case, with notes filling Description.
				Assert.Equal("11200", top.Interface);
				Assert.Equal("1.2", top.Version);
				Assert.Equal("Does things", top.Description);
				// Only the first line of Top.uimurl is expected as the link.
				Assert.Equal("http://example.org/top", top.Link);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void PathWithoutFolderIsInvalid()
		{
			List<string> events = new List<string>();
			ToCInfoReader reader = new ToCInfoReader("Interface.toc");
			reader.TocReaderStart += delegate() { events.Add("Start"); };
			reader.TocReaderStatus += delegate(string message) { events.Add(message); };
			reader.TocReaderFound += delegate(ToCInfo info) { events.Add("Found"); };
			reader.TocReaderComplete += delegate() { events.Add("Complete"); };

			reader.StartRead();

			// This is asserted right after StartRead, so these events must fire before it returns.
			Assert.Equal(new string[] { "Start", "Invalid path", "Complete" }, events);
		}
	}
}
