using System.IO;
using System.IO.Compression;

namespace Installer
{
	/// <summary>
	/// Unpacks the embedded game, a zip archive, with progress on the installer form, and counts
	/// and deletes installed files for the uninstaller.
	/// </summary>
	public static class packer
	{
		private static Form1 parent;

		public static void setParent(Form1 parent)
		{
			packer.parent = parent;
		}

		/// <summary>
		/// Returns count plus the files, not folders, in the archive. The stream stays open.
		/// </summary>
		public static int countFilesInCompressData(int count, Stream data)
		{
			using (ZipArchive archive = new ZipArchive(data, ZipArchiveMode.Read, true)) {
				foreach (ZipArchiveEntry entry in archive.Entries) {
					if ((entry.Name.Length > 0))
						count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Writes every file of the archive under folderPath, joining names with "\" as Form1
		/// does, reports each to the parent, and returns the bytes written.
		/// </summary>
		public static long unpackDirectory(Stream data, string folderPath)
		{
			long size = 0;
			string name, path;
			int i;

			using (ZipArchive archive = new ZipArchive(data, ZipArchiveMode.Read, true)) {
				foreach (ZipArchiveEntry entry in archive.Entries) {
					if ((entry.Name.Length == 0))
						continue;
					name = entry.FullName.Replace('/', '\\');
					path = folderPath + "\\" + name;
					i = name.LastIndexOf('\\');
					if ((i > 0))
						Directory.CreateDirectory(folderPath + "\\" + name.Substring(0, i));
					using (Stream input = entry.Open())
					using (FileStream output = new FileStream(path, FileMode.Create)) {
						input.CopyTo(output);
						size += output.Length;
					}
					parent.updateProgress(path);
				}
			}
			return size;
		}

		/// <summary>
		/// Deletes the folder's files, its subfolders when trashSubfolders is set, and the folder
		/// itself when trashFolder is set.
		/// </summary>
		public static void trashFilesInDirectory(string folderPath, bool trashSubfolders, bool trashFolder)
		{
			foreach (string file in Directory.GetFiles(folderPath))
				File.Delete(file);
			if ((trashSubfolders)) {
				foreach (string folder in Directory.GetDirectories(folderPath))
					trashFilesInDirectory(folder, true, true);
			}
			if ((trashFolder))
				Directory.Delete(folderPath);
		}

		/// <summary>
		/// Returns count plus the files in the folder, its subfolders' included when
		/// countSubfolders is set.
		/// </summary>
		public static int countFilesInDirectory(int count, string folderPath, bool countSubfolders)
		{
			count += Directory.GetFiles(folderPath).Length;
			if ((countSubfolders)) {
				foreach (string folder in Directory.GetDirectories(folderPath))
					count = countFilesInDirectory(count, folder, true);
			}
			return count;
		}
	}
}
