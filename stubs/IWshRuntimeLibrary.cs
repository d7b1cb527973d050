// Stand-in for the Windows Script Host interop types (IWshRuntimeLibrary), which Form1.createShortcut
// uses to write .lnk files. Types only: there is no COM on this host; stubs/ole32.c answers the code's
// own CLSID activation with a bare object, the cast to WshShell fails and createShortcut returns
// false for .lnk files.
namespace IWshRuntimeLibrary
{
	public interface WshShell
	{
		object CreateShortcut(string PathLink);
	}

	public interface IWshShortcut
	{
		string TargetPath { get; set; }
		void Save();
	}
}
