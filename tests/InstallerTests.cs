/*
 * Drives Form1 end to end on the real file system and registry. Each test builds the form under a
 * chosen culture, clicks its buttons with PerformClick and pumps messages with
 * Application.DoEvents so the handlers run, then checks labels, files, registry values and Start
 * Menu entries. The constructor and Dispose both run CleanUp, so each test starts and ends without
 * the product folders, the preferences folder or the two Uninstall subkeys. Dispose also puts
 * appHeader and the thread culture back. Install and Uninstall are helpers that tests chain:
 * install, maybe switch appHeader.app, then uninstall and check what remains.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using Installer;
using Microsoft.Win32;
using Xunit;

// The tests share the installer's folders, the registry and appHeader: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
	/// <summary>
	/// Runs the installer's jobs through Form1, as a user does, clicking its buttons. Needs
	/// MONO_IOMAP=all and an X display under Mono.
	/// </summary>
	public class InstallerTests : IDisposable
	{
		const string uninstallPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
		/// <summary>
		/// Uninstall subkey checked for the app 1 build; xtremeKey below is checked for the app 2
		/// build.
		/// </summary>
		const string xolitaireKey = "{ff78bf89-9c1f-4a48-9cef-975a37730e20}";
		const string xtremeKey = "{08571f57-3502-4b6d-9861-e51569b5ddc8}";
		/// <summary>
		/// Paths are joined with backslashes as the installer joins them, so the label and registry
		/// assertions compare identical strings.
		/// </summary>
		static readonly string companyPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Cobalt Harbor Games";
		static readonly string programsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
		static readonly string prefsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Cobalt_Harbor_Games";
		/// <summary>
		/// Captured at construction so that Dispose can restore it after Open replaces it.
		/// </summary>
		readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

		public InstallerTests()
		{
			// Every Windows has the Uninstall key; Mono's registry starts without it.
			Registry.LocalMachine.CreateSubKey(uninstallPath).Close();
			// Runs before the test too, so leftovers from an aborted earlier run can neither
			// satisfy nor break its assertions.
			CleanUp();
		}

		public void Dispose()
		{
			// appHeader's fields are static and outlive a test; Uninstall and the Xtreme test
			// change them.
			appHeader.app = 1;
			appHeader.isUninstaller = false;
			Thread.CurrentThread.CurrentCulture = culture;
			CleanUp();
		}

		static void CleanUp()
		{
			foreach (string folder in new[] { companyPath, programsPath + "\\Xolitaire", programsPath + "\\Xolitaire Xtreme", prefsPath }) {
				// Directory.Delete throws on a missing folder, hence the check; the true flag
				// removes contents as well.
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallPath, true)) {
				// The false argument makes a missing subkey a no-op instead of an exception.
				key.DeleteSubKeyTree(xolitaireKey, false);
				key.DeleteSubKeyTree(xtremeKey, false);
			}
		}

		static Form1 Open(string cultureName)
		{
			// Set before the form is built and shown, which is when the tests expect the form to
			// pick its language.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
			Form1 form = new Form1();
			form.Show();
			// Lets the Load and Shown handlers run before the caller asserts anything.
			Application.DoEvents();
			return form;
		}

		static T Get<T>(Form1 form, string name) where T : Control
		{
			// Looks the control up by Name among the form's direct children; a control of another
			// type makes the cast throw.
			return (T)form.Controls[name];
		}

		static void Click(Form1 form, string name)
		{
			Get<Button>(form, name).PerformClick();
			// Processes whatever the click queued, so its effects are visible to the next
			// assertion.
			Application.DoEvents();
		}

		static Form1 Install()
		{
			Form1 form = Open("en-US");
			Click(form, "button_install");
			return form;
		}

		static void Uninstall()
		{
			Form1 form = new Form1();
			// Set between construction and Show; the assertion below shows that the Install button
			// then uninstalls.
			appHeader.isUninstaller = true;
			form.Show();
			Click(form, "button_install");
			Assert.Equal("Uninstall complete.", Get<Label>(form, "label_feedback").Text);
			form.Close();
		}

		[Fact]
		public void StartShowsTheInstallerInEnglish()
		{
			using (Form1 form = Open("en-US")) {
				Assert.Equal("Install Xolitaire", form.Text);
				Assert.Equal("Install Xolitaire and place a shortcut on the desktop", Get<Label>(form, "label_heading").Text);
				Assert.Equal("Install location:\r\n" + companyPath + "\\Xolitaire", Get<Label>(form, "label_feedback").Text);
				// One entry per language code in tools.common.language.
				Assert.Equal(24, Get<ComboBox>(form, "combo_languages").Items.Count);
				Assert.Equal("Install", Get<Button>(form, "button_install").Text);
			}
		}

		[Theory]
		[InlineData("de-DE", "Installieren Xolitaire", "Installieren")]	// two letters match
		[InlineData("zh-TW", "安裝 Xolitaire", "安裝")]	// full name matches
		[InlineData("sv-SE", "Install Xolitaire", "Install")]	// neither: English
		public void StartPresetsTheSystemLanguage(string cultureName, string title, string install)
		{
			using (Form1 form = Open(cultureName)) {
				Assert.Equal(title, form.Text);
				Assert.Equal(install, Get<Button>(form, "button_install").Text);
			}
		}

		[Fact]
		public void ChoosingALanguageRetitlesAndSetsDirection()
		{
			using (Form1 form = Open("de-DE")) {
				ComboBox languages = Get<ComboBox>(form, "combo_languages");
				// Index 0 is the "ar" code, one of the three indexes getRightToLeft accepts.
				languages.SelectedIndex = 0;
				Assert.Equal("تثبيت Xolitaire", form.Text);
				Assert.Equal("تثبيت: Xolitaire", Get<Label>(form, "label_heading").Text);
				foreach (string name in new[] { "button_install", "button_play", "label_heading", "label_feedback" })
					Assert.Equal(RightToLeft.Yes, form.Controls[name].RightToLeft);

				// A cleared selection keeps the last language.
				languages.SelectedIndex = -1;
				Assert.Equal("تثبيت Xolitaire", form.Text);

				// Index 2 is "de", which lays out left to right again.
				languages.SelectedIndex = 2;
				Assert.Equal("Installieren Xolitaire", form.Text);
				Assert.Equal(RightToLeft.No, Get<Label>(form, "label_heading").RightToLeft);
			}
		}

		[Fact]
		public void InstallUnpacksRegistersAndMakesShortcuts()
		{
			using (Form1 form = Install()) {
				string folder = companyPath + "\\Xolitaire";
				Assert.True(File.Exists(folder + "\\Xolitaire.exe"));
				Assert.True(File.Exists(folder + "\\Xolitaire Uninstaller.exe"));
				Assert.True(File.Exists(folder + "\\Source_Data\\cards.txt"));

				ProgressBar progress = Get<ProgressBar>(form, "progress_install");
				// Every unpacked file, including those in subfolders, accounts for one step, so
				// Value reaching Maximum means all of them were reported.
				Assert.Equal(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length, progress.Maximum);
				Assert.Equal(progress.Maximum, progress.Value);

				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallPath + "\\" + xolitaireKey)) {
					Assert.Equal("Xolitaire", key.GetValue("DisplayName"));
					Assert.Equal("Cobalt Harbor Games", key.GetValue("Publisher"));
					// EstimatedSize is read back as a 32-bit value, hence the int cast.
					Assert.True((int)key.GetValue("EstimatedSize") > 0);
					Assert.Equal("\"" + folder + "\\Xolitaire Uninstaller.exe\"", key.GetValue("UninstallString"));
				}
				Assert.Equal("[InternetShortcut]\nURL=http://www.cobaltharbor.example/xolitaire/en/\n",
					File.ReadAllText(programsPath + "\\Xolitaire\\Xolitaire (Website).url").Replace("\r\n", "\n"));

				Assert.Equal("Installation complete.\r\nEnjoy the games!", Get<Label>(form, "label_feedback").Text);
				Assert.True(Get<Button>(form, "button_play").Visible);
				Assert.Equal("Close", Get<Button>(form, "button_install").Text);
			}
		}

		[Fact]
		public void InstallThatThrowsMidwayIsNotShownAsComplete()
		{
			// A file where the Start Menu folder goes: making that folder throws after the unpack.
			File.WriteAllText(programsPath + "\\Xolitaire", "");
			try {
				// The exception must be caught by the form and reported on the label, not escape
				// the click.
				using (Form1 form = Install())
					Assert.Equal("Install may not have completed.\r\nAn unknown error occurred.", Get<Label>(form, "label_feedback").Text);
			}
			finally {
				// CleanUp only removes directories, so this file would otherwise survive and break
				// later installs.
				File.Delete(programsPath + "\\Xolitaire");
			}
		}

		[Fact]
		public void PlayStartsTheInstalledGameAndCloses()
		{
			Form1 form = Install();
			// Waits past the short window after the end in which a click is ignored, as the close
			// test below shows.
			Thread.Sleep(800);
			Click(form, "button_play");
			Assert.True(form.IsDisposed);

			Process game = null;
			// Polls up to 50 times at 100 ms, about five seconds, for the game's process to
			// appear.
			for (int i = 0; (i < 50) && (game == null); i++) {
				Thread.Sleep(100);
				// Under Mono the game runs as mono-sgen: its command line names it.
				foreach (Process process in Process.GetProcesses()) {
					// The /proc file exists only on Linux; elsewhere the process name check alone
					// applies.
					string commandLine = "/proc/" + process.Id + "/cmdline";
					if ((process.ProcessName == "Xolitaire") || (File.Exists(commandLine) && File.ReadAllText(commandLine).Contains("Xolitaire.exe")))
						game = process;
				}
			}
			Assert.NotNull(game);
			// Killed so the game does not outlive the test run.
			game.Kill();
		}

		[Fact]
		public void CloseIgnoresAClickRightAfterTheEnd()
		{
			Form1 form = Install();
			// A click straight after the install finishes is ignored and the form stays open;
			// after the wait the same click closes it.
			Click(form, "button_install");
			Assert.False(form.IsDisposed);
			Thread.Sleep(800);
			Click(form, "button_install");
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void UninstallRemovesAllThatTheInstallMade()
		{
			Install().Close();
			// The preferences folder the game would write, made here so its removal by the
			// uninstaller can be checked.
			Directory.CreateDirectory(prefsPath + "\\Xolitaire.exe_Url_1\\1.0");

			Uninstall();
			Assert.False(Directory.Exists(companyPath));
			Assert.Null(Registry.LocalMachine.OpenSubKey(uninstallPath + "\\" + xolitaireKey));
			Assert.False(Directory.Exists(programsPath + "\\Xolitaire"));
			Assert.False(Directory.Exists(prefsPath));
		}

		[Fact]
		public void XtremeInstallsAndUninstallsBesideXolitaire()
		{
			Install().Close();
			// Preferences for both products, so the test can check that the app 2 uninstaller
			// deletes only its own.
			Directory.CreateDirectory(prefsPath + "\\Xolitaire.exe_Url_1");
			Directory.CreateDirectory(prefsPath + "\\Xolitaire_Xtreme.exe_Url_2");
			appHeader.app = 2;

			using (Form1 form = Install())
				Assert.Equal("Install Xolitaire Xtreme", form.Text);
			Assert.True(File.Exists(companyPath + "\\Xolitaire Xtreme\\Source_Data\\cards.txt"));
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallPath + "\\" + xtremeKey))
				Assert.Equal("Xolitaire Xtreme", key.GetValue("DisplayName"));

			Uninstall();
			Assert.False(Directory.Exists(companyPath + "\\Xolitaire Xtreme"));
			Assert.Null(Registry.LocalMachine.OpenSubKey(uninstallPath + "\\" + xtremeKey));
			Assert.False(Directory.Exists(prefsPath + "\\Xolitaire_Xtreme.exe_Url_2"));
			// App 1's folder, key, shortcuts and preferences must all survive the app 2 uninstall.
			Assert.True(File.Exists(companyPath + "\\Xolitaire\\Xolitaire.exe"));
			Assert.NotNull(Registry.LocalMachine.OpenSubKey(uninstallPath + "\\" + xolitaireKey));
			Assert.True(Directory.Exists(programsPath + "\\Xolitaire"));
			Assert.True(Directory.Exists(prefsPath + "\\Xolitaire.exe_Url_1"));
		}

		[Fact]
		public void PackerCountsAndUnpacksFilesNotFolders()
		{
			MemoryStream data = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(data, ZipArchiveMode.Create, true)) {
				// A folder entry with an empty Name, which both packer methods skip.
				archive.CreateEntry("Source_Data/");
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Source_Data/deck/cards.txt").Open()))
					writer.Write("0123456789");
			}
			data.Seek(0, SeekOrigin.Begin);

			using (Form1 form = Open("en-US")) {
				// 5 passed in plus the single file entry gives 6.
				Assert.Equal(6, packer.countFilesInCompressData(5, data));
				// Packer opens the archive with leaveOpen set, so the stream is still usable for
				// the second read once rewound.
				data.Seek(0, SeekOrigin.Begin);
				// The returned size is the ten bytes written to cards.txt.
				Assert.Equal(10, packer.unpackDirectory(data, companyPath));
				Assert.Equal("0123456789", File.ReadAllText(companyPath + "\\Source_Data\\deck\\cards.txt"));
				// The form must be open because unpackDirectory reports each path to it; the label
				// then holds the last path reported.
				Assert.Equal(companyPath + "\\Source_Data\\deck\\cards.txt", Get<Label>(form, "label_feedback").Text);
			}
		}
	}
}
