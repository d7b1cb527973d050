/*
 * Runs a one-window installer, or an uninstaller when appHeader.isUninstaller is set, for the
 * product named in installProductName. The constructor picks the product variant, moves an
 * uninstaller to the temp folder when needed, and fills the language list. setLanguage redraws
 * every visible string from parallel per-language tables, using the installStarted, installEnded
 * and installSucceeded flags to choose what to show. The install button runs doInstaller or
 * doUninstaller on the UI thread; these unpack or remove files, shortcuts, the uninstall registry
 * entry and preferences, while updateProgress moves the bar. Afterwards the same button exits and
 * the play button launches the installed executable.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IWshRuntimeLibrary;
using Microsoft.Win32;

namespace Installer
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Display names for the language combo box. Every appString table below uses the same
		/// index order, so one index picks one language across all of them; index 4 is English, and
		/// the English branches in setLanguage test for it. The constructor reads only the first 24
		/// entries, so the trailing null is never added to the list.
		/// </summary>
		private static string[] languageNames = {
			"العربية",		// Arabic
			"বাংলা",			// Bangla
			"Deutsch",		// Deutsch
			"Ελληνικά",		// Greek
			"English",
			"Español",		// Spanish
			"فارسی",			// Farsi
			"Français",		// French
			"עברית",			// Hebrew
			"हिन्दी",			// Hindi
			"Bahasa Indonesia",	// Indonesian
			"Italiano",
			"日本語",			// Japanese
			"한국의",			// Korean
			"Nederlands",	// Dutch
			"ਪੰਜਾਬੀ",			// Punjabi
			"Język Polski",	// Polish
			"Português",
			"Русский",		// Russian
			"ไทย",			// Thai
			"Türkçe",		// Turkish
			"Tiếng Việt",	// Vietnamese
			"简体中文",		// Chinese simplified
			"繁體中文",		// Chinese traditional
			null
		};

			/// <summary>
			/// Localized verb for the window title, the install button and the location label. It
			/// is indexed by installLanguage, like every other table here.
			/// </summary>
			private static string[] appStringInstall = {
				"تثبيت",	// Arabic
				"ইনস্টল করা",	// Bangla
				"Installieren",	// Deutsch
				"Εγκαταστήσετε",	// Greek
				"Install",
				"Instalar",	// Spanish
				"نصب کردن",	// Farsi
				"Installer",
				"להתקין",	// Hebrew
				"स्थापित करें",	// Hindi
				"Memasang",	// Indonesian
				"Installare",
				"インストール",	// Japanese
				"설치",	// Korean
				"Installeren",
				"ਸਥਾਪਤ ਕਰੀਏ",	// Punjabi
				"Zainstalować",	// Polish
				"Instalar",
				"Устанавливать",	// Russian
				"ติดตั้ง",	// Thai
				"Kurmak",	// Turkish
				"Cài đặt",	// Vietnamese
				"安装",	// Chinese simplified
				"安裝",	// Chinese traditional
				null
			};

			/// <summary>
			/// Localized uninstall verb, used in the uninstaller's title, button and labels and in
			/// the name of the uninstall shortcut in the Start menu folder.
			/// </summary>
			private static string[] appStringUninstall = {
				"إلغاء تثبيت",	// Arabic
				"আনইনস্টল করুন",	// Bangla
				"Deinstallieren",	// Deutsch
				"Απεγκατάσταση",	// Greek
				"Uninstall",
				"Desinstalar",	// Spanish
				"حذف",	// Farsi
				"Désinstaller",
				"להסיר",	// Hebrew
				"स्थापना रद्द करें",	// Hindi
				"Menghapus",	// Indonesian
				"Disinstallare",
				"アンインストールする",	// Japanese
				"제거",	// Korean
				"Verwijderen",
				"ਸਥਾਪਨਾ ਰੱਦ ਕਰੀਏ",	// Punjabi
				"Odinstalować",	// Polish
				"Desinstalar",
				"Удалить",	// Russian
				"ถอนการติดตั้ง",	// Thai
				"Kaldırmak",	// Turkish
				"Gỡ bỏ cài đặt",	// Vietnamese
				"卸载",	// Chinese simplified
				"卸載",	// Chinese traditional
				null
			};

			/// <summary>
			/// Text for the install button once installEnded is set, when clicking it closes the
			/// form.
			/// </summary>
			private static string[] appStringExit = {
				"خروج",	// Arabic
				"প্রস্থান",	// Bangla
				"Verlassen",	// Deutsch
				"Έξοδος",	// Greek
				"Close",
				"Salga",	// Spanish
				"خروج",	// Farsi
				"Sortir",
				"יציאה",	// Hebrew
				"छोड़",	// Hindi
				"Keluar",	// Indonesian
				"Uscita",
				"終了する",	// Japanese
				"출구",	// Korean
				"Uitgang",
				"ਛੱਡ",	// Punjabi
				"Wyjście",	// Polish
				"Sair",
				"Выйти",	// Russian
				"ทางออก",	// Thai
				"Çıkış",	// Turkish
				"Thoát",	// Vietnamese
				"退出",	// Chinese simplified
				"退出",	// Chinese traditional
				null
			};
			/// <summary>
			/// Caption for the play button, which is set on every language change even while the
			/// button is hidden.
			/// </summary>
			private static string[] appStringPlay = {
				"لعب",	// Arabic
				"খেলা",	// Bangla
				"Spielen",	// Deutsch
				"Παιχνίδι",	// Greek
				"Play",
				"Jugar",	// Spanish
				"بازی",	// Farsi
				"Jouer",
				"לשחק",	// Hebrew
				"खेल",	// Hindi
				"Bermain",	// Indonesian
				"Giocare",
				"遊ぶ",	// Japanese
				"놀이",	// Korean
				"Spelen",
				"ਖੇਲ",	// Punjabi
				"Grać",	// Polish
				"Jogar",
				"Играть",	// Russian
				"เล่น",	// Thai
				"Oyun",	// Turkish
				"Chơi",	// Vietnamese
				"玩",	// Chinese simplified
				"玩",	// Chinese traditional
				null
			};
			/// <summary>
			/// Second line of the success message shown after an install, but not after an
			/// uninstall.
			/// </summary>
			private static string[] appStringEnjoy = {
				"تتمتع الألعاب!",	// Arabic
				"গেম উপভোগ করুন!",	// Bangla
				"Genießen Sie die Spiele!",	// Deutsch
				"Απολαύστε τα παιχνίδια!",	// Greek
				"Enjoy the games!",
				"Disfrutar de los juegos!",	// Spanish
				"لذت بردن از بازی!",	// Farsi
				"Profitez des jeux!",
				"ליהנות ממשחקים!",	// Hebrew
				"खेल का आनंद लें!",	// Hindi
				"Nikmati permainan!",	// Indonesian
				"Godetevi i giochi!",
				"ゲームをお楽しみください！",	// Japanese
				"게임을 즐기십시오!",	// Korean
				"Genieten van de Spelen!",
				"ਖੇਲ ਦਾ ਆਨੰਦ ਲਵੇਂ!",	// Punjabi
				"Zapraszamy do gry!",	// Polish
				"Aproveite os jogos!",
				"Наслаждайтесь играми!",	// Russian
				"สนุกกับเกม!",	// Thai
				"Oyunların keyfini!",	// Turkish
				"Thưởng thức các trò chơi!",	// Vietnamese
				"享受游戏！",	// Chinese simplified
				"享受遊戲！",	// Chinese traditional
				null
			};
			/// <summary>
			/// First line of the success message when the language is not English.
			/// </summary>
			private static string[] appStringCompleted = {
				"الانتهاء",	// Arabic
				"সম্পন্ন",	// Bangla
				"Fertiggestellt",	// Deutsch
				"Ολοκληρώθηκε",	// Greek
				"Completed",
				"Terminado",	// Spanish
				"تکمیل شده",	// Farsi
				"Terminé",
				"נשלם",	// Hebrew
				"पूरा",	// Hindi
				"Selesai",	// Indonesian
				"Completato",
				"完成した",	// Japanese
				"완료",	// Korean
				"Voltooid",
				"ਪੂਰਾ",	// Punjabi
				"Zakończony",	// Polish
				"Concluído",
				"Завершенный",	// Russian
				"เสร็จ",	// Thai
				"Tamamlandı",	// Turkish
				"Hoàn thành",	// Vietnamese
				"完成",	// Chinese simplified
				"完成",	// Chinese traditional
				null
			};

			/// <summary>
			/// Localized word placed in parentheses in the name of the website .url shortcut.
			/// </summary>
			private static string[] appStringWebsite = {
				"الموقع",	// Arabic
				"ওয়েবসাইট",	// Bangla
				"Webseite",	// Deutsch
				"Ιστότοπος",	// Greek
				"Website",
				"Sitio web",	// Spanish
				"سایت اینترنتی",	// Farsi
				"Site web",
				"אתר אינטרנט",	// Hebrew
				"वेबसाइट",	// Hindi
				"Situs web",	// Indonesian
				"Sito web",
				"ウェブサイト",	// Japanese
				"웹 사이트",	// Korean
				"Website",
				"ਵੇਬਸਾਈਟ",	// Punjabi
				"Witryna internetowa",	// Polish
				"Site",
				"Сайт",	// Russian
				"เว็บไซต์",	// Thai
				"Web sitesi",	// Turkish
				"Trang web",	// Vietnamese
				"网站",	// Chinese simplified
				"網站",	// Chinese traditional
				null
			};
			/// <summary>
			/// First line of the failure message, followed on the next line by appStringError.
			/// </summary>
			private static string[] appStringNotCompleted = {
				"العمل ربما لم تكتمل.",	// Arabic
				"কর্ম সম্পন্ন করতে পারে.",	// Bangla
				"Die Aktion möglicherweise nicht abgeschlossen haben.",	// Deutsch
				"Η δράση μπορεί να μην ολοκληρωθεί.",	// Greek
				"The action might not have completed.",
				"La acción podría no haber terminado.",	// Spanish
				"این اقدام ممکن است به پایان رسانده اند نیست.",	// Farsi
				"L'action peut-être pas terminé.",
				"הפעולה אולי לא הושלמה.",	// Hebrew
				"कार्य पूरा नहीं हो सकता है.",	// Hindi
				"Tindakan mungkin tidak selesai.",	// Indonesian
				"L'azione non potrebbe essere completato.",
				"アクションは完了していない可能性があります。",	// Japanese
				"작업을 완료하지 않았을 수 있습니다.",	// Korean
				"De actie zou niet hebben afgerond.",
				"ਕਾਰਜ ਪੂਰਾ ਨਹੀਂ ਹੋ ਸਕਦਾ ਹੈ.",	// Punjabi
				"Działanie może nie ukończyć.",	// Polish
				"A ação pode não ter terminado.",
				"Действия, возможно, не завершены.",	// Russian
				"การกระทำที่อาจจะไม่ได้เสร็จ",	// Thai
				"Eylem tamamlamış olmayabilir.",	// Turkish
				"Các hành động có thể không hoàn thành.",	// Vietnamese
				"可能未完成的动作。",	// Chinese simplified
				"可能未完成的動作。",	// Chinese traditional
				null
			};
			/// <summary>
			/// Also shown on its own in label_feedback when the play button cannot find Program
			/// Files or start the game.
			/// </summary>
			private static string[] appStringError = {
				"حدث خطأ غير معروف.",	// Arabic
				"একটি অজানা ত্রুটি ঘটেছে.",	// Bangla
				"Ein unbekannter Fehler ist aufgetreten.",	// Deutsch
				"Προέκυψε ένα άγνωστο σφάλμα.",	// Greek
				"An unknown error occurred.",
				"Se ha producido un error desconocido.",	// Spanish
				"خطای ناشناخته رخ داده است.",	// Farsi
				"Une erreur inconnue s'est produite.",
				"אירעה שגיאה לא ידועה.",	// Hebrew
				"एक अज्ञात त्रुटि हुई.",	// Hindi
				"Sebuah kesalahan yang tidak diketahui terjadi.",	// Indonesian
				"Si è verificato un errore sconosciuto.",
				"不明なエラーが発生しました。",	// Japanese
				"알 수없는 오류가 발생했습니다.",	// Korean
				"Er is een onbekende fout opgetreden.",
				"ਇੱਕ ਅਗਿਆਤ ਖਾਮੀਂ ਹੋਈ.",	// Punjabi
				"Wystąpił nieznany błąd.",	// Polish
				"Ocorreu um erro desconhecido.",
				"Произошла неизвестная ошибка.",	// Russian
				"ข้อผิดพลาดที่ไม่ทราบสาเหตุ",	// Thai
				"Bilinmeyen bir hata oluştu.",	// Turkish
				"Đã xảy ra lỗi không rõ.",	// Vietnamese
				"发生未知错误。",	// Chinese simplified
				"發生未知錯誤。",	// Chinese traditional
				null
			};

			/// <summary>
			/// First tooltip line on the language combo box, shown only by the installer.
			/// </summary>
			private static string[] appStringTooltip1 = {
				"اختيار لغة المثبت.",	// Arabic
				"ইনস্টলারের জন্য একটি ভাষা নির্বাচন করুন.",	// Bangla
				"Wählen Sie eine Sprache für das Installationsprogramm.",	// Deutsch
				"Επιλέξτε μια γλώσσα για τον εγκαταστάτη.",	// Greek
				"Choose a language for the installer.",
				"Elija un idioma para la instalación.",	// Spanish
				"یک زبان را برای نصب انتخاب کنید.",	// Farsi
				"Choisissez une langue pour le programme d'installation.",
				"בחר שפה עבור ההתקנה.",	// Hebrew
				"इंस्टॉलर के लिए एक भाषा चुनें.",	// Hindi
				"Pilih bahasa untuk installer.",	// Indonesian
				"Scegli una lingua per il programma di installazione.",
				"インストーラの言語を選択してください。",	// Japanese
				"설치 언어를 선택합니다.",	// Korean
				"Kies een taal voor het installatieprogramma.",
				"ਇੰਸਟਾਲਰ ਲਈ ਇੱਕ ਭਾਸ਼ਾ ਚੁਨੇਂ.",	// Punjabi
				"Wybierz język instalatora.",	// Polish
				"Escolha um idioma para o instalador.",
				"Выберите язык для установщика.",	// Russian
				"เลือกภาษาสำหรับการติดตั้ง",	// Thai
				"Yükleyici için bir dil seçin.",	// Turkish
				"Chọn một ngôn ngữ cho trình cài đặt.",	// Vietnamese
				"选择安装程序的语言。",	// Chinese simplified
				"選擇安裝程序的語言。",	// Chinese traditional
				null
			};
			/// <summary>
			/// Second tooltip line; setLanguage replaces the base product name in it with
			/// installProductName so the variant's own name appears.
			/// </summary>
			private static string[] appStringTooltip2 = {
				"Xolitaire يدعم جميع اللغات.",	// Arabic
				"Xolitaire সমস্ত ভাষা সমর্থন করবে.",	// Bangla
				"Xolitaire unterstützt alle Sprachen.",	// Deutsch
				"Xolitaire υποστηρίζει όλες τις γλώσσες.",	// Greek
				"Xolitaire will support all languages.",
				"Xolitaire admite todos los idiomas.",	// Spanish
				"Xolitaire همه زبان ها پشتیبانی می کند.",	// Farsi
				"Xolitaire supporte toutes les langues.",
				"Xolitaire תומך בכל השפות.",	// Hebrew
				"Xolitaire सभी भाषाओं का समर्थन करेंगे.",	// Hindi
				"Xolitaire akan mendukung semua bahasa.",	// Indonesian
				"Xolitaire supporta tutte le lingue.",
				"Xolitaireは、すべての言語をサポートします。",	// Japanese
				"Xolitaire는 모든 언어를 지원합니다.",	// Korean
				"Xolitaire ondersteunt alle talen.",
				"Xolitaire ਸਾਰੇਭਾਸ਼ਾਵਾਂਦਾ ਸਮਰਥਨ ਕਰਣਗੇ.",	// Punjabi
				"Xolitaire obsługuje wszystkie języki.",	// Polish
				"Xolitaire suporta todos os idiomas.",
				"Xolitaire будет поддерживать все языки.",	// Russian
				"Xolitaire สนับสนุนทุกภาษา",	// Thai
				"Xolitaire tüm dilleri desteklemektedir.",	// Turkish
				"Xolitaire hỗ trợ tất cả ngôn ngữ.",	// Vietnamese
				"Xolitaire将支持所有语言。",	// Chinese simplified
				"Xolitaire將支持所有語言。",	// Chinese traditional
				null
			};

			/// <summary>
			/// These four values build every install path, shortcut name, preference folder and
			/// registry key. The constructor overwrites the name and GUID for each product variant.
			/// </summary>
			string installProductName = "Xolitaire";
			string installCompanyName = "Cobalt Harbor Games";
			string installProductUrl = "http://www.cobaltharbor.example/xolitaire/";
			/// <summary>
			/// Turned into the braces form of a GUID to name the registry subkey under the Windows
			/// Uninstall key.
			/// </summary>
			string installUninstallGUID = "ff78bf89-9c1f-4a48-9cef-975a37730e20";
			/// <summary>
			/// Created on the first non-uninstaller call to setLanguage, then reused so each
			/// language change replaces the tooltip text rather than adding a new tooltip.
			/// </summary>
			private ToolTip installTooltip;
			private string installAppPath;
			private string installAppName;
			/// <summary>
			/// installStarted and installEnded together give three states: before, during and after
			/// the install. setLanguage picks its labels from them, and button_install_Click uses
			/// them to block a second run.
			/// </summary>
			private bool installStarted;
			private bool installEnded;
			private bool installSucceeded;
			/// <summary>
			/// DateTime ticks at completion; ticks are 100 ns, so the 7000000 threshold used by
			/// both buttons is 0.7 seconds.
			/// </summary>
			private long installEndTime;
			/// <summary>
			/// Index 4 is English in the language tables. The constructor sets this to -1 before
			/// its first setLanguage call so that call is never skipped.
			/// </summary>
			private int installLanguage = 4;
			/// <summary>
			/// Length of the install folder path, nonzero only while files are unpacked, so
			/// updateProgress can show paths relative to that folder.
			/// </summary>
			private int installPathTrimSize;

		/// <summary>
		/// The step order matters: the variant must be set before any path is built, the working
		/// directory before anything relative is touched, and the uninstaller relaunch before the
		/// language setup it skips.
		/// </summary>
		public Form1()
		{
			InitializeComponent();

			// Uses the executable's own icon for the window, so the form matches the file the user
			// started.
			Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
			// The variant with app value 2 gets its own product name and uninstall GUID, so its
			// folder, shortcuts and registry entry differ from the other variant's.
			if ((appHeader.app == 2)) {
				installProductName = "Xolitaire Xtreme";
				installUninstallGUID = "08571f57-3502-4b6d-9861-e51569b5ddc8";
			}
			else {
				installProductName = "Xolitaire";
				installUninstallGUID = "ff78bf89-9c1f-4a48-9cef-975a37730e20";
			}

            // Preload application location before it is lost.
            //
			installAppPath = Assembly.GetExecutingAssembly().Location;
			// The path is split into file name and folder; Path.GetDirectoryName returns the
			// folder with no trailing separator, which the temp-path comparison below depends on.
			installAppName = Path.GetFileName(installAppPath);
			installAppPath = Path.GetDirectoryName(installAppPath);
			// Makes relative file paths resolve beside the running executable.
			Directory.SetCurrentDirectory(installAppPath);

            // If uninstaller is in its normal location, move to temp directory and re-start.
            // Gets around Windows lockdown of application while running.
            //
			if ((appHeader.isUninstaller)) {
				// Path.GetTempPath normally ends in a separator, so the last character is trimmed
				// to match the form of installAppPath.
				string temp_path = Path.GetTempPath();
				if ((temp_path.EndsWith("\\")) || (temp_path.EndsWith("/")))
					temp_path = temp_path.Substring(0, (temp_path.Length - 1));
				// GetDirectoryName returns no trailing separator, which is why the temp path was
				// trimmed above, whether it ends with "\\" or, under Mono, "/". Without the trim, a
				// copy already running from temp would not match and would copy and restart itself
				// again.
				if (!(installAppPath.Equals(temp_path))) {
					// Overwrites any earlier copy in temp, then starts the copy; the new process
					// passes this test because it already runs from temp, and goes on to the
					// normal setup.
					File.Copy((installAppPath + "\\" + installAppName), (temp_path + "\\" + installAppName), true);
					System.Diagnostics.Process.Start((temp_path + "\\" + installAppName));
					// Closing is put off until the form is shown because the form is still being
					// built here. The return skips the language setup, which this instance never
					// displays.
					Shown += Form1_CloseOnStart;
					return;
				}
			}

            // Initialize the language to the system's language and UI.
            //
			int i, lang;
			string a;
			// Registers each of the 24 names with the shared language module and the combo box in
			// the same order, so a combo index equals a language index.
			for (i = 0; (i < 24); i++) {
				tools.common.language.setLanguageName(i, languageNames[i]);
				combo_languages.Items.Add(languageNames[i]);
			}
			// Tries the full culture name first and then the two-letter code; a result of -1 means
			// no match, and English is the final fallback. For example, if the full name has no
			// match, its two-letter code is tried next.
			a = CultureInfo.CurrentCulture.Name;
			lang = tools.common.language.getLanguageFromCode(a);
			if ((lang == -1)) {
				a = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				lang = tools.common.language.getLanguageFromCode(a);
			}
			if ((lang == -1))
				lang = 4;
			installLanguage = -1;
			setLanguage(lang);

            // Preserve controls that are not set as Visible = false at design time.
            //
            button_play.Visible = false;
            // Both controls stay hidden until needed: the bar while unpacking, the play button
            // after a successful install.
            progress_install.Visible = false;

            // Set up the embedded data unpacker to report progress to the installer form.
            //
            packer.setParent(this);
		}

		/// <summary>
		/// Hooked to Shown only when this instance has started a copy of itself from the temp
		/// folder.
		/// </summary>
		private void Form1_CloseOnStart(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Rebuilds every piece of localized text for the current state. It returns at once if the
		/// index equals installLanguage, so callers set installLanguage to -1 to force a full
		/// refresh after a state change.
		/// </summary>
		private void setLanguage(int langIndex)
		{
			string a, b;

            // Set the language and compensate for whether the application or the installer
            // were upgraded to support new languages.
            //
			if ((langIndex == installLanguage))
				return;
			// The module's active language is read back rather than taking langIndex as given, so
			// all tables are indexed by the language the module actually chose.
			tools.common.language.setActiveLanguage(langIndex);
			installLanguage = tools.common.language.getActiveLanguage();
			// Setting SelectedIndex fires combo_languages_SelectedIndexChanged, which calls back
			// here; because installLanguage was already updated, that nested call returns at once.
			combo_languages.SelectedIndex = installLanguage;

			if ((appHeader.isUninstaller))
				Text = (appStringUninstall[installLanguage] + " " + installProductName);
			else
				Text = (appStringInstall[installLanguage] + " " + installProductName);

            // The button shows three states in turn: the verb before the install, an in-progress
            // word while running, and exit once installEnded is set. Only English has an
            // in-progress word; other languages keep the verb.
            if (installEnded) {
                button_install.Text = appStringExit[installLanguage];
			}
			else if ((appHeader.isUninstaller)) {
				if (installStarted && (installLanguage == 4))
					button_install.Text = "Uninstalling...";
				else
					button_install.Text = appStringUninstall[installLanguage];
			}
			else {
				if (installStarted && (installLanguage == 4))
					button_install.Text = "Installing...";
				else
					button_install.Text = appStringInstall[installLanguage];
			}

			button_play.Text = appStringPlay[installLanguage];

			// The English heading is a longer sentence; other languages show the verb, a colon and
			// the product name.
			if ((installLanguage == 4)) {
				if ((appHeader.isUninstaller))
					label_heading.Text = "Uninstall Xolitaire".Replace("Xolitaire", installProductName);
				else
					label_heading.Text = "Install Xolitaire and place a shortcut on the desktop".Replace("Xolitaire", installProductName);
			}
			else if ((appHeader.isUninstaller))
				label_heading.Text = (appStringUninstall[installLanguage] + ": " + installProductName);
			else
				label_heading.Text = (appStringInstall[installLanguage] + ": " + installProductName);

            // Set the installation location footer in the installer window.
            //
			if (!(installStarted)) {
				// Before the install the footer shows the target folder; while the install runs it
				// is left alone, because updateProgress writes file names there.
				if ((installLanguage == 4)) {
					if ((appHeader.isUninstaller))
						label_feedback.Text = "Uninstall from:\r\n";
					else
						label_feedback.Text = "Install location:\r\n";
				}
				else if ((appHeader.isUninstaller))
					label_feedback.Text = (appStringUninstall[installLanguage] + ":\r\n");
				else
					label_feedback.Text = (appStringInstall[installLanguage] + ":\r\n");
                
				// If Program Files cannot be read, the footer still shows the company and product
				// subfolders after the label.
				try {
					label_feedback.Text += Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
				}
				catch {
				}
				label_feedback.Text += ("\\" + installCompanyName + "\\" + installProductName);
			}
			else if (installEnded) {
				// After the install the footer shows the result: success or failure, and for the
				// installer a second line of encouragement or the error text.
				if ((installLanguage == 4)) {
					if ((appHeader.isUninstaller)) {
						if ((installSucceeded))
							label_feedback.Text = "Uninstall complete.";
						else
							label_feedback.Text = ("Uninstall may not have completed.\r\nMake sure that none of the files or folders are in use.");
					}
					else {
						if ((installSucceeded))
							label_feedback.Text = "Installation complete.\r\nEnjoy the games!";
						else
							label_feedback.Text = ("Install may not have completed.\r\nAn unknown error occurred.");
					}
				}
				else if ((appHeader.isUninstaller)) {
					if ((installSucceeded))
						label_feedback.Text = appStringCompleted[installLanguage];
					else
						label_feedback.Text = (appStringNotCompleted[installLanguage] + "\r\n" + appStringError[installLanguage]);
				}
				else {
					if ((installSucceeded))
						label_feedback.Text = (appStringCompleted[installLanguage] + "\r\n" + appStringEnjoy[installLanguage]);
					else
						label_feedback.Text = (appStringNotCompleted[installLanguage] + "\r\n" + appStringError[installLanguage]);
				}
			}

            // For right-to-left languages, adjust the controls to start from the right.
            //
			if ((tools.common.language.getRightToLeft(installLanguage))) {
				// Only the buttons and labels are switched; the combo box and progress bar keep
				// their direction.
				button_install.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				button_play.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				label_heading.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				label_feedback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
			else {
				button_install.RightToLeft = System.Windows.Forms.RightToLeft.No;
				button_play.RightToLeft = System.Windows.Forms.RightToLeft.No;
				label_heading.RightToLeft = System.Windows.Forms.RightToLeft.No;
				label_feedback.RightToLeft = System.Windows.Forms.RightToLeft.No;
			}

            // Set the language selection tooltip.
            //
			if (!(appHeader.isUninstaller)) {
				// The tooltip exists only for the installer; the uninstaller has no language
				// tooltip.
				if ((installTooltip == null))
					installTooltip = new System.Windows.Forms.ToolTip();
				if (!(installTooltip == null)) {
					// Each line is wrapped in Unicode directional embedding marks, left-to-right
					// or right-to-left as the language requires, ended by a pop mark, so
					// mixed-script text such as the product name lays out in the right order.
					b = "\u202C";

					if ((tools.common.language.getRightToLeft(installLanguage)))
						a = "\u202B";
					else
						a = "\u202A";
					installTooltip.SetToolTip(combo_languages, a + appStringTooltip1[installLanguage] + b
                        + "\r\n" + a + appStringTooltip2[installLanguage].Replace("Xolitaire", installProductName) + b);
				}
			}
		}

		/// <summary>
		/// Returns false if either argument is null, the target executable is missing, or writing
		/// fails; it never throws. Callers ignore the result.
		/// </summary>
		private bool createShortcut(string target, string shortcutFile)
		{
			if ((target == null) || (shortcutFile == null))
				return false;

			// A .url file is written as plain text in the Internet shortcut format, with the
			// target as the URL; the target need not exist as a file.
			if ((shortcutFile.ToLower().EndsWith(".url"))) {
				try {
					using (TextWriter tw = new StreamWriter(shortcutFile)) {
						tw.WriteLine("[InternetShortcut]");
						tw.WriteLine("URL=" + target);
						tw.Flush();
						tw.Close();
					}
				}
				catch {
					return false;
				}
				return true;
			}

			// Other shortcut types must point at an existing file, so .lnk shortcuts are only made
			// after files are in place.
			if (!(File.Exists(target)))
				return false;

			WshShell shell;
			IWshShortcut shortcut;

			try {
				// Creates the COM object for that class ID, casts it to WshShell, and saves a .lnk
				// pointing at the target; any COM or I/O failure gives false.
				shell = (WshShell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
				shortcut = (IWshShortcut)shell.CreateShortcut(shortcutFile);
				shortcut.TargetPath = target;
				shortcut.Save();
				}
			catch {
				return false;
				}
			return true;
		}

		/// <summary>
		/// appSolo handles a product shortcut directly in the all-users Programs menu; appFolder
		/// handles a product subfolder of shortcuts. doRemove chooses between deleting and creating
		/// them.
		/// </summary>
		private void addOrRemoveStartMenu(bool appSolo, bool appFolder, bool doRemove)
		{
			string folderPath, programPath;

			try {
				programPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms);
			}
			catch {
				return;
			}
			// Removal deletes the single shortcut and the whole product folder in one step; the
			// Program Files path is not needed for it.
			if ((doRemove)) {
				if ((appSolo))
					File.Delete(programPath + "\\" + installProductName + ".lnk");
				if ((appFolder) && (Directory.Exists(programPath + "\\" + installProductName)))
					Directory.Delete(programPath + "\\" + installProductName, true);
				return;
			}

			try {
				folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}
			catch {
				return;
			}
			folderPath += ("\\" + installCompanyName + "\\" + installProductName);

			if ((appSolo))
				createShortcut(folderPath + "\\" + installProductName + ".exe", programPath + "\\" + installProductName + ".lnk");
			// The folder gets shortcuts to the game, to the uninstaller (named with the localized
			// uninstall word), and to the product website in the current language.
			if ((appFolder)) {
				programPath += ("\\" + installProductName);
				Directory.CreateDirectory(programPath);

				createShortcut(folderPath + "\\" + installProductName + ".exe", programPath + "\\" + installProductName + ".lnk");

				createShortcut(folderPath + "\\" + installProductName + " Uninstaller.exe",
					programPath + "\\" + installProductName + " (" + appStringUninstall[installLanguage] + ").lnk");

				// The product URL ends in a slash, so appending the language code and another
				// slash gives a per-language page path.
				string url = installProductUrl + tools.common.language.getLanguageCode(-1) + "/";
				createShortcut(url, programPath + "\\" + installProductName + " (" + appStringWebsite[installLanguage] + ").url");
			}
		}

		/// <summary>
		/// Deletes per-product preference folders under the local application data folder. The
		/// company folder is removed only when every subfolder in it was deleted, so other
		/// products' folders and any .vshost folders keep it in place.
		/// </summary>
		private void trashPreferences()
		{
			int i;
			DirectoryInfo[] subDirectories;
			DirectoryInfo dirInfo;
			string prefPath, dirPrefix;
			bool delPrefPath;

			try {
				prefPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			}
			catch {
				prefPath = null;
			}
			if ((prefPath == null))
				return;

			prefPath += ("\\" + installCompanyName.Replace(' ', '_'));
			if (!(Directory.Exists(prefPath)))
				return;
			try {
				dirInfo = new DirectoryInfo(prefPath);
			}
			catch {
				dirInfo = null;
			}
			if ((dirInfo == null))
				return;

			// Spaces become underscores; for a product named "My Game" the prefix is "My_Game.",
			// and any subfolder whose name contains it is deleted, since the test is Contains.
			dirPrefix = installProductName.Replace(' ', '_') + ".";

			delPrefPath = true;

			subDirectories = dirInfo.GetDirectories();
			for (i = 0; (i < subDirectories.Length); i++) {
				if ((subDirectories[i].Name.Contains(dirPrefix))) {
					if (!(subDirectories[i].Name.Contains(".vshost")))
						Directory.Delete(subDirectories[i].FullName, true);
					else
						delPrefPath = false;
				}
				else {
					delPrefPath = false;
				}
			}
			if ((delPrefPath))
				Directory.Delete(prefPath, true);
		}

		/// <summary>
		/// Writes the entry Windows uses to list the product as installed, under HKLM, which needs
		/// write access to the machine hive. Any failure returns quietly or throws to the caller,
		/// which ignores it.
		/// </summary>
		private void registerUninstaller(long installSize)
		{
			string uninstallPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
			string programPath;

			try {
				programPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}
			catch {
				programPath = null;
			}
			if ((programPath == null))
				return;
			programPath += ("\\" + installCompanyName + "\\" + installProductName);

			RegistryKey key, subkey;
			Guid uninstallGuid;
			string uninstallGuidKey;

			key = Registry.LocalMachine.OpenSubKey(uninstallPath, true);
			if ((key == null))
				return;

			uninstallGuid = new Guid(installUninstallGUID);
			// Format "B" puts the GUID in braces, the usual subkey name form under the Uninstall
			// key.
			uninstallGuidKey = uninstallGuid.ToString("B");

			// An existing entry is opened and overwritten, so reinstalling updates rather than
			// duplicates it.
			subkey = key.OpenSubKey(uninstallGuidKey, true);
			if ((subkey == null))
				subkey = key.CreateSubKey(uninstallGuidKey);
			key.Close();
			if ((subkey == null))
				return;

			subkey.SetValue("DisplayName", installProductName);

			subkey.SetValue("DisplayVersion", appHeader.version);
			subkey.SetValue("VersionMajor", appHeader.versMajor, Microsoft.Win32.RegistryValueKind.DWord);
			subkey.SetValue("VersionMinor", appHeader.versMinor, Microsoft.Win32.RegistryValueKind.DWord);

			subkey.SetValue("Publisher", installCompanyName);

			subkey.SetValue("InstallLocation", programPath + "\\");

			subkey.SetValue("DisplayIcon", programPath + "\\" + installProductName + ".exe");

			subkey.SetValue("URLInfoAbout", installProductUrl);
			subkey.SetValue("Contact", installProductUrl + tools.common.language.getLanguageCode(-1) + "/support/");

			// The install date is written as eight digits, year then month then day.
			subkey.SetValue("InstallDate", System.DateTime.Now.ToString("yyyyMMdd"));

			// EstimatedSize is in kilobytes; for example 5,242,880 bytes gives 5120. A size of
			// zero, as when unpacking failed before returning, leaves the value out.
			if ((installSize != 0))
				subkey.SetValue("EstimatedSize", (int)(installSize / 1024), Microsoft.Win32.RegistryValueKind.DWord);

			// Quoted because the Program Files path usually contains spaces.
			subkey.SetValue("UninstallString", "\"" + programPath + "\\" + installProductName + " Uninstaller.exe\"");
			subkey.Close();
		}

		/// <summary>
		/// Removes the same braces-form GUID subkey that registerUninstaller writes. Passing false
		/// to DeleteSubKeyTree means a missing key is not an error.
		/// </summary>
		private void unregisterUninstaller()
		{
			string uninstallPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
			string programPath;
	
			try {
				programPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}
			catch {
				programPath = null;
			}
			if ((programPath == null))
				return;
			programPath += ("\\" + installCompanyName + "\\" + installProductName);
	
			RegistryKey key;
			Guid uninstallGuid;
			string uninstallGuidKey;
	
			key = Registry.LocalMachine.OpenSubKey(uninstallPath, true);
			if ((key == null))
				return;
	
			uninstallGuid = new Guid(installUninstallGUID);
			uninstallGuidKey = uninstallGuid.ToString("B");
	
			key.DeleteSubKeyTree(uninstallGuidKey, false);
			key.Close();
		}

		/// <summary>
		/// Returns false at once only when Program Files is unavailable. Otherwise any unpack error
		/// sets result to false, but the registry entry, the Start menu folder and the desktop
		/// shortcut are still attempted.
		/// </summary>
		private bool doInstaller()
		{
			long installSize = 0;
			string folderPath = null, desktopPath = null;
			
			bool result = true;

			try {
				try {
					folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
				}
				catch {
					folderPath = null;
				}
				if ((folderPath == null))
					return false;
				try {
					desktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
				}
				catch {
					desktopPath = null;
				}

				System.IO.MemoryStream ms;
				ms = new MemoryStream(Installer.Properties.Resources.install_data);

				int installFileCount;

				try {
					// Counting reads through the embedded data, so the stream is rewound before
					// unpacking reads it again. The count becomes the progress bar's maximum.
					installFileCount = packer.countFilesInCompressData(0, ms);
					ms.Seek(0, System.IO.SeekOrigin.Begin); // rewind file pointer

					progress_install.Visible = true;
					progress_install.Maximum = installFileCount;
					// The company and product folders are created one level at a time under
					// Program Files.
					folderPath += ("\\" + installCompanyName);
					if (!Directory.Exists(folderPath))
						Directory.CreateDirectory(folderPath);

					folderPath += ("\\" + installProductName);
					if (!Directory.Exists(folderPath))
						Directory.CreateDirectory(folderPath);

					// Set only around the unpack call so that progress paths are trimmed just
					// while files land in folderPath.
					installPathTrimSize = folderPath.Length;
					installSize = packer.unpackDirectory(ms, folderPath);
					installPathTrimSize = 0;
				}

				finally {
					// The finally disposes the stream whether or not unpacking throws, then the
					// outer catch turns any error into a false result.
					if (!(ms == null))
						ms.Dispose();
				}
			}
			catch {
				result = false;
			}

			try {
				// Registry errors are swallowed so they cannot change the install result.
				registerUninstaller(installSize);
			}
			catch {
			}

			addOrRemoveStartMenu(false, true, false);

			// By now folderPath holds the product folder, so the desktop shortcut points at the
			// installed executable; it is skipped if the desktop path could not be read.
			if (!((folderPath == null) || (desktopPath == null)))
				createShortcut(folderPath + "\\" + installProductName + ".exe", desktopPath + "\\" + installProductName + ".lnk");

			return result;
		}

		/// <summary>
		/// Deletes the product folder, then the company folder only when it holds no files. The
		/// registry entry is removed only if the file deletion did not throw. Start menu entries,
		/// preferences and the desktop shortcut are removed in every case after Program Files was
		/// found.
		/// </summary>
		private bool doUninstaller()
		{
			string folderPath, desktopPath;
	      	bool result = true;

			try {
				folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}
			catch {
				folderPath = null;
			}
			if ((folderPath == null))
				return false;

			try {
				if ((Directory.Exists(folderPath + "\\" + installCompanyName + "\\" + installProductName)))
					packer.trashFilesInDirectory(folderPath + "\\" + installCompanyName + "\\" + installProductName, true, true);

				if ((Directory.Exists(folderPath + "\\" + installCompanyName)) &&
						(packer.countFilesInDirectory(0, folderPath + "\\" + installCompanyName, true) == 0))
					packer.trashFilesInDirectory(folderPath + "\\" + installCompanyName, true, true);
			}
			catch {
				result = false;
			}

			// Only after a pass without errors, the empty-company-folder check runs once more,
			// with any failure ignored.
			if ((result)) {
				try {
					if ((Directory.Exists(folderPath + "\\" + installCompanyName)) &&
							(packer.countFilesInDirectory(0, folderPath + "\\" + installCompanyName, true) == 0))
						packer.trashFilesInDirectory(folderPath + "\\" + installCompanyName, true, true);
				}
				catch {
				}
			}
			if ((result)) {
				try {
					unregisterUninstaller();
				}
				catch {
				}
			}

			addOrRemoveStartMenu(true, true, true);
			trashPreferences();

			try {
				desktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
			}
			catch {
				desktopPath = null;
			}
			if (desktopPath != null)
				File.Delete(desktopPath + "\\" + installProductName + ".lnk");

			return result;
		}

		/// <summary>
		/// Public so code outside the form can report each file; the constructor passes the form to
		/// packer.setParent. The bar stops at its maximum rather than throwing if more files are
		/// reported than were counted.
		/// </summary>
		public void updateProgress(string fileName)
		{
			if ((progress_install.Value < progress_install.Maximum))
				progress_install.Value++;

			if (!(fileName == null)) {
				// Cuts off the install folder; for example "\Source_Data\a.txt" then becomes
				// "\a.txt", since Substring(12) keeps the second backslash.
				if (installPathTrimSize > 0 && fileName.Length >= installPathTrimSize) {
					fileName = fileName.Substring(installPathTrimSize);
					if (fileName.StartsWith("\\Source_Data\\"))
						fileName = fileName.Substring(12);
				}
				label_feedback.Text = fileName;
				// Refresh forces a repaint, because the unpack runs on the UI thread and the
				// message loop cannot paint until it ends.
				label_feedback.Refresh();
			}
		}

		/// <summary>
		/// A single handler serves as install and as exit. installStarted blocks a second run, and
		/// after completion the click closes the form only once 0.7 seconds have passed.
		/// </summary>
		private void button_install_Click(object sender, EventArgs e)
		{
            // This is needed to avoid having an inadvertant double-click to install silently
            // immediately exit the installer.
            //
			if (installEnded) {
				if (((System.DateTime.Now.Ticks - installEndTime) > 7000000))
					Close();
				return;
			}

			if ((installStarted))
				return;
			installStarted = true;

			// Update the UI to "Installing"...
			installLanguage = -1;
			// Resetting installLanguage forces setLanguage to redraw for the new started state.
			setLanguage(tools.common.language.getActiveLanguage());

			button_install.Enabled = false;
			// Disables and repaints the button before the long synchronous work, so it shows as
			// disabled while the UI thread is busy.
			button_install.Refresh();

			installSucceeded = true;

			try {
				if ((appHeader.isUninstaller))
					installSucceeded = doUninstaller();
				else {
					// The play button appears only after a successful install, never after an
					// uninstall.
					installSucceeded = doInstaller();
					if ((installSucceeded))
						button_play.Visible = true;
					}
				}
			catch {
				installSucceeded = false;
				}

            progress_install.Visible = false;

			button_install.Enabled = true;
			// Recorded before installEnded is set, so both buttons measure their 0.7-second delay
			// from this moment.
			installEndTime = System.DateTime.Now.Ticks;
			installEnded = true;

			// Update the UI to "Completed..."
			installLanguage = -1;
			// Redraw for the ended state: exit text on the button and the result in the footer.
			setLanguage(tools.common.language.getActiveLanguage());
		}

		private void button_play_Click(object sender, EventArgs e)
		{
			string folderPath;
			long elapsed;

            // This is needed to avoid having an inadvertant double-click to install silently
            // immediately exit the installer.
            //
			elapsed = (System.DateTime.Now.Ticks - installEndTime);
			// Clicks within 0.7 seconds of completion are ignored, the same guard the install
			// button uses.
			if ((elapsed < 7000000))
				return;

			try {
				folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			}
			catch {
				folderPath = null;
			}
			if ((folderPath == null)) {
				label_feedback.Text = appStringError[installLanguage];
				return;
			}
			folderPath += ("\\" + installCompanyName + "\\" + installProductName);

			// Appends dots and disables the button to show a launch is under way, before the
			// process starts.
			button_play.Text = (button_play.Text + ". . .");
			button_play.Enabled = false;
			button_install.Refresh();

			System.Diagnostics.ProcessStartInfo gameStartInfo;
			try {
				// Starts the executable at the same Program Files path the installer wrote to; on
				// failure the error text is shown and the installer stays open.
				gameStartInfo = new System.Diagnostics.ProcessStartInfo(folderPath + "\\" + installProductName + ".exe");
				System.Diagnostics.Process.Start(gameStartInfo);
			}
			catch {
				label_feedback.Text = appStringError[installLanguage];
				return;
			}

            // Because of vista permissions issues, and problems with it being hard
            // to find a safe place for logging, and the general desirability of
            // not having multiple copies of the "game" running, the installer now
            // just quits once the game is fully installed & launched.
            //
			Close();
		}

		/// <summary>
		/// Also fires when setLanguage sets SelectedIndex itself; setLanguage's early return ends
		/// that nested call.
		/// </summary>
		private void combo_languages_SelectedIndexChanged(object sender, EventArgs e)
		{
			setLanguage(combo_languages.SelectedIndex);
		}
	}
}
