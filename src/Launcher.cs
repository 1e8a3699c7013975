/*
 * Entry point of a Windows Forms application. Main installs an assembly resolver and hands off to
 * Run, which logs the environment, checks that required runtime types load, and may relaunch
 * itself once through the shell. Run then hooks the exception handlers, starts background
 * initialization and runs the main window. Errors from startup, the UI thread or the app domain
 * all go to HandleException, which logs them and can send a report built from application state.
 * The static fields frameworkDescription and hardwareId are filled during startup and read later
 * by that report.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

public static class Launcher
{
	public const bool EnableDebug = false;

	public const string ProductTag = "fx";

	/// <summary>
	/// Both flags come from pointer size, so a 32-bit process reports Is32Bit even on a 64-bit OS.
	/// </summary>
	public static readonly bool Is32Bit = IntPtr.Size == 4;

	public static readonly bool Is64Bit = IntPtr.Size == 8;

	private static string frameworkDescription = string.Empty;

	private static string hardwareId = string.Empty;

	private const string RelaunchMarker = "DuplicateSearcherRelaunched";

	public static Version AssemblyVersion
	{
		get
		{
			return Assembly.GetExecutingAssembly().GetName().Version;
		}
	}

	/// <summary>
	/// Drops any '+' suffix, so 2.1.0+abc becomes 2.1.0. If reflection fails, a table string is
	/// returned instead of throwing.
	/// </summary>
	public static string InformationalVersion
	{
		get
		{
			try
			{
				object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
				if (customAttributes.Length == 0)
				{
					return string.Empty;
				}
				string version = ((AssemblyInformationalVersionAttribute)customAttributes[0]).InformationalVersion;
				if (version.Contains('+'))
				{
					version = version.Split('+').FirstOrDefault<string>();
				}
				return version ?? string.Empty;
			}
			catch
			{
				return StringTable.Get(38);
			}
		}
	}

	[STAThread]
	public static int Main(string[] args)
	{
		// Registered before Run is called, so assemblies needed when Run and its callees first
		// compile and execute can be found by ResolveAssembly.
		AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
		try
		{
			return Run(args);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
			HandleException(ex, StringTable.Get(0), true);
		}
		return -1;
	}

	/// <summary>
	/// Exit codes: 2 when the runtime check fails, the prerequisite code when it is non-zero, the
	/// relaunched child's code, 0 after the main window closes, and -1 after a reported error.
	/// </summary>
	private static int Run(string[] args)
	{
		AssemblyName name = Assembly.GetExecutingAssembly().GetName();
		ErrorReporter.LogInfo(string.Format(StringTable.Get(1), name, InformationalVersion, IntPtr.Size * 8));
		if (Path.DirectorySeparatorChar != '\\' || Path.AltDirectorySeparatorChar != '/')
		{
			ErrorReporter.LogDebug(string.Format(StringTable.Get(2), Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}
		ErrorReporter.LogDebug(string.Format(StringTable.Get(3), AppDirectories.DataFolder));
		ErrorReporter.LogDebug(string.Format(StringTable.Get(4), AppDirectories.ApplicationFolder));
		ErrorReporter.LogDebug(StringTable.Get(5) + Environment.CurrentDirectory + "'");
		try
		{
			// Set before CheckRuntime because its failure message, and later error reports,
			// include this value.
			frameworkDescription = RuntimeInformation.FrameworkDescription;
			if (!CheckRuntime())
			{
				return 2;
			}
			int exitCode = CheckPrerequisites();
			if (exitCode != 0)
			{
				return exitCode;
			}
			// A relaunch is tried only for a non-administrator with the portable marker set. When
			// it succeeds, this process exits with the child's code.
			if (!KeyFileReader.IsAdministrator && SearchSettings.PortableMarker && TryRelaunch(args))
			{
				return Environment.ExitCode;
			}
			PrepareEnvironment();
			// Hooked before background work starts and the window opens, so from this point
			// UI-thread exceptions and unhandled domain exceptions reach HandleException.
			Application.ThreadException += OnThreadException;
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			StartBackgroundInitialization();
			ProcessCommandLine(args);
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainWindow());
			ErrorReporter.CurrentLogger.Trace(StringTable.Get(6));
			return 0;
		}
		catch (FileNotFoundException ex)
		{
			MessageBox.Show(ex.Message);
		}
		catch (Exception ex)
		{
			MessageBox.Show(string.Format(StringTable.Get(7), ex));
			HandleException(ex, StringTable.Get(8), true);
		}
		return -1;
	}

	private static bool TryRelaunch(string[] args)
	{
		// The marker is set before the child starts, and the child inherits this environment, so
		// the child sees it and does not relaunch again.
		if (Environment.GetEnvironmentVariable(RelaunchMarker) != null)
		{
			return false;
		}
		Environment.SetEnvironmentVariable(RelaunchMarker, "1");
		string fileName = Application.ExecutablePath;
		string arguments = string.Join(" ", args.Select(QuoteArgument));
		ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments)
		{
			Verb = StringTable.Get(9),
			UseShellExecute = true
		};
		try
		{
			Process process = Process.Start(startInfo);
			if (process != null)
			{
				// Waits at most five seconds. If the child is still running by then, the exit code
				// is left at 0 and true is still returned.
				process.WaitForExit(5000);
				Environment.ExitCode = process.HasExited ? process.ExitCode : 0;
				return true;
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.CurrentLogger.Error(StringTable.Get(10) + ex.Message);
		}
		return false;
	}

	private static int CheckPrerequisites()
	{
		return 0;
	}

	private static bool CheckRuntime()
	{
		try
		{
			// The probe touches ValueTuple and ZipArchiveMode, so a runtime that lacks them throws
			// here and reaches the catch.
			Func<int> probe = delegate()
			{
				ValueTuple<int, int> pair = default(ValueTuple<int, int>);
				ZipArchiveMode mode = ZipArchiveMode.Read;
				((object)mode).GetType();
				return pair.Item1 + pair.Item2;
			};
			if (probe() != 0)
			{
				return false;
			}
		}
		catch
		{
			// For a right-to-left language, alternate message strings are used. Afterwards a
			// target supplied by the string table is opened through the shell, and any failure
			// there is ignored.
			string message = string.Format(StringTable.Get(11), frameworkDescription, AssemblyVersion) + string.Format(StringTable.Get(12), AssemblyVersion);
			if (LanguageManager.IsRightToLeftLanguage())
			{
				message = string.Format(StringTable.Get(13), frameworkDescription, AssemblyVersion) + string.Format(StringTable.Get(14), AssemblyVersion);
			}
			MessageBox.Show(message, StringTable.Get(15), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			try
			{
				Process.Start(new ProcessStartInfo(StringTable.Get(16))
				{
					UseShellExecute = true
				});
			}
			catch
			{
			}
			return false;
		}
		return true;
	}

	private static void PrepareEnvironment()
	{
		new LicenseInfo();
		FileListModel.AppSettings = new FeatureFlags();
	}

	/// <summary>
	/// Runs on the thread pool so that COM setup, the drive and hardware queries, and cleanup of
	/// update files do not delay the window. Cleanup errors are logged rather than thrown.
	/// </summary>
	private static void StartBackgroundInitialization()
	{
		Task.Run(() =>
		{
			BackgroundTaskRunner.RunWithFaultLogging(() =>
			{
				KeyFileReader.InitializeCom(0, null);
			});
			KeyFileReader.SuppressCriticalErrorBoxes();
			_ = KeyFileReader.IsNtfsVolume;
			LoadDriveInfo();
			// This call also fills the static hardwareId that HandleException later puts into
			// error reports.
			string hardware = QueryHardwareId();
			string message = string.Format(StringTable.Get(2223), new object[]
			{
				frameworkDescription,
				hardware,
				Environment.OSVersion,
				IntPtr.Size * 8,
				Vector<byte>.Count,
				Vector.IsHardwareAccelerated
			});
			ErrorReporter.CurrentLogger.Info(message);
			try
			{
				UpdateManager.CleanupUpdateFiles();
				UpdateManager.CleanupStaleDirectories();
			}
			catch (Exception ex)
			{
				ErrorReporter.CurrentLogger.Error(ex, ex.Message);
			}
		});
	}

	private static void ProcessCommandLine(string[] args)
	{
		// If any argument matches the option, compared case-insensitively, settings and key
		// bindings are reset before the main window is created.
		if (args.Any((string a) => a.Equals(StringTable.Get(2224), StringComparison.OrdinalIgnoreCase)))
		{
			SettingsReset.DeleteSettings();
			SettingsReset.DeleteKeyBindings();
		}
	}

	private static void LoadDriveInfo()
	{
		WmiDriveInfo.WmiDriveInfoLoader.Singleton.LoadHddInfoAsync();
	}

	/// <summary>
	/// Arguments already wrapped in quotes pass through unchanged. Otherwise a leading quote is
	/// added and a table string closes the argument.
	/// </summary>
	private static string QuoteArgument(string argument)
	{
		if (argument.StartsWith("\"", StringComparison.Ordinal) && argument.EndsWith("\"", StringComparison.Ordinal))
		{
			return argument;
		}
		return "\"" + argument + StringTable.Get(17);
	}

	/// <summary>
	/// Looks in the application folder for the requested simple name plus an extension, and returns
	/// the assembly only when its full name matches exactly. Excluded names, mismatches and load
	/// errors all return null, so the normal resolution failure goes ahead.
	/// </summary>
	private static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
	{
		if (e.Name.StartsWith(StringTable.Get(18), StringComparison.OrdinalIgnoreCase) || e.Name.Contains(StringTable.Get(19)))
		{
			return null;
		}
		try
		{
			string fileName = e.Name.Split(',').First();
			if (!fileName.EndsWith(StringTable.Get(20)))
			{
				fileName += StringTable.Get(20);
			}
			Assembly assembly = Assembly.LoadFile(AppDirectories.GetFilePath(fileName, false));
			if (assembly.FullName == e.Name)
			{
				return assembly;
			}
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Calls HandleException with askToSend false, so UI-thread exceptions are logged and, when
	/// offline, shown as a restart message, but no report is sent.
	/// </summary>
	private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
	{
		ErrorReporter.LogFatal(e.Exception, StringTable.Get(22));
		HandleException(e.Exception, StringTable.Get(23), false);
	}

	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		HandleException(e.ExceptionObject as Exception, StringTable.Get(21), true);
	}

	/// <summary>
	/// Null exceptions are ignored. When offline, only a restart message appears. Otherwise, if
	/// askToSend is true the user gets a Yes/No/Cancel prompt and only Yes continues; if it is
	/// false the report is skipped entirely.
	/// </summary>
	private static void HandleException(Exception exception, string context, bool askToSend = true)
	{
		if (exception == null)
		{
			return;
		}
		ErrorReporter.LogFatal(exception, context + StringTable.Get(24));
		string handleInfo = string.Empty;
		// In this ExternalException case, the main window's GDI handle count (0 when there is no
		// window) is added to the report and a garbage collection is forced.
		if (exception is ExternalException && (exception.HResult == -2147467259 || exception.Message.Contains(StringTable.Get(25))))
		{
			int handleCount = (MainWindow.Instance?.GetGdiHandleCount()).GetValueOrDefault();
			handleInfo = string.Format(StringTable.Get(26), handleCount);
			GC.Collect();
		}
		AssemblyName name = Assembly.GetExecutingAssembly().GetName();
		if (NetworkStatus.IsOffline)
		{
			MessageBox.Show(Messages.UnexpectedErrorRestart);
			return;
		}
		string message = StringUtil.Format(Messages.UnexpectedErrorFormat, exception);
		message = message + StringTable.Get(27) + Messages.SendErrorReportPrompt;
		if (askToSend)
		{
			askToSend = (MessageBox.Show(message, Messages.UnexpectedErrorTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) == DialogResult.Yes);
		}
		if (!askToSend)
		{
			return;
		}
		try
		{
			Version version = Environment.Version;
			OperatingSystem osVersion = Environment.OSVersion;
			StringBuilder stringBuilder = new StringBuilder(1024);
			stringBuilder.AppendLine(string.Format(StringTable.Get(28), name, InformationalVersion));
			stringBuilder.AppendLine(string.Format(StringTable.Get(29), exception));
			stringBuilder.AppendLine(StringTable.Get(30) + SearchSettings.Current.FilterText + "]");
			stringBuilder.AppendLine(string.Format(StringTable.Get(31), version, frameworkDescription));
			stringBuilder.AppendLine(string.Format(StringTable.Get(32), osVersion, hardwareId));
			stringBuilder.AppendLine(StringTable.Get(33) + context);
			if (handleInfo.Length > 0)
			{
				stringBuilder.AppendLine("\n" + handleInfo);
			}
			// For a missing file, the report lists every file in the application folder with its
			// file version. A file whose version cannot be read is listed by name only.
			if (exception is FileNotFoundException)
			{
				stringBuilder.AppendLine(StringTable.Get(34));
				string[] files = Directory.GetFiles(PathHelper.GetPath(AppDirectories.ApplicationFolder), "*");
				for (int i = 0; i < files.Length; i++)
				{
					stringBuilder.Append("'" + files[i] + "'");
					try
					{
						FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(files[i]);
						stringBuilder.AppendLine(" " + versionInfo?.FileVersion);
					}
					catch
					{
					}
				}
			}
			// UI-state details are gathered in their own try block, so a failure there still lets
			// the report be sent.
			try
			{
				NewSearchDialog view = MainWindow.Instance?.CurrentSearchDialog;
				if (view != null && !view.IsHidden)
				{
					stringBuilder.AppendLine(StringTable.Get(35) + view.Text + StringTable.Get(36) + view.GetStateText() + "'");
				}
				ILoadProgress progress = MainWindow.Instance?.Store.LoadProgress;
				if (progress != null)
				{
					string state = progress.DescribeState();
					stringBuilder.AppendLine(StringTable.Get(37) + state);
				}
			}
			catch
			{
			}
			string response = UpdateManager.SendErrorReport(stringBuilder.ToString());
			if (StringUtil.HasText(response))
			{
				MessageBox.Show(response);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Returns the property of the first object the WMI query returns. Only a non-empty result is
	/// cached, so an empty or failed query is tried again on the next call.
	/// </summary>
	public static string QueryHardwareId()
	{
		if (StringUtil.HasText(hardwareId))
		{
			return hardwareId;
		}
		try
		{
			using ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringTable.Get(39));
			using ManagementObjectCollection results = searcher.Get();
			hardwareId = StringUtil.AsString((from processor in results.Cast<ManagementObject>()
			select processor.GetPropertyValue(StringTable.Get(387))).FirstOrDefault<object>());
			return hardwareId;
		}
		catch
		{
		}
		return string.Empty;
	}
}
