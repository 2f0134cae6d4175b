namespace UIMInstaller
{
	/// <summary>
	/// The values read for one add-on from its .toc file and its .uimurl link file.
	/// </summary>
	public class ToCInfo
	{
		public string File = "";
		public string Interface = "";
		public string Version = "";
		public string Title = "";
		public string Description = "";
		public string Link = "";
	}
}
