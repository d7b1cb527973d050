namespace Installer
{
	/// <summary>
	/// Which product this build installs, and whether it is the uninstaller. The build's App and
	/// Uninstaller properties choose the values; they are fields, not constants, so a test can set
	/// them.
	/// </summary>
	public static class appHeader
	{
#if APP2
		public static int app = 2;
#else
		public static int app = 1;
#endif
#if UNINSTALLER
		public static bool isUninstaller = true;
#else
		public static bool isUninstaller = false;
#endif
		public static string version = "1.0";
		public static int versMajor = 1;
		public static int versMinor = 0;
	}
}
