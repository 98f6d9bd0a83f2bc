/*
 * Runs the static AppHelper class through xUnit facts that share one temporary folder, set as
 * APPDATA so the work folder lands there. The constructor runs before every fact and calls
 * SelectEntry, so every fact can rely on the app title, mutex name and work folder it sets up.
 * Several facts find the files AppHelper writes by comparing the work folder's listing before and
 * after the call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class AppHelperTests
{
	/// <summary>
	/// Static, so one random folder serves every test instance in the run.
	/// </summary>
	private static readonly string appData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	/// <summary>
	/// Letters A to Z then digits 0 to 9, 26 plus 10 giving 36 keys for the round-trip fact.
	/// </summary>
	private static readonly Keys[] hotkeys = Enumerable.Range((int)Keys.A, 26).Concat(Enumerable.Range((int)Keys.D0, 10)).Select(code => (Keys)code).ToArray();

	public AppHelperTests()
	{
		Directory.CreateDirectory(appData);
		Environment.SetEnvironmentVariable("APPDATA", appData);
		// The facts below depend only on this call having run, so each starts from the same
		// selected entry.
		AppHelper.SelectEntry((Product)3, 0);
	}

	private static string WorkFolder()
	{
		// The work folder is named after the app title under the APPDATA folder set above.
		return Path.Combine(appData, AppHelper.GetAppTitle());
	}

	[Fact]
	public void SelectEntryTakesTheProductsRowAndMakesItsWorkFolder()
	{
		Assert.NotEqual(string.Empty, AppHelper.GetAppTitle());
		Assert.NotEqual(string.Empty, AppHelper.GetMutexName());
		Assert.DoesNotContain(string.Empty, AppHelper.primaryPaths);
		Assert.False(AppHelper.IsRunningFromRemovable());
		Assert.True(Directory.Exists(WorkFolder()));
		// workPaths[1] can end in a slash, so it is trimmed before the full paths are compared.
		Assert.Equal(Path.GetFullPath(WorkFolder()), Path.GetFullPath(AppHelper.workPaths[1]).TrimEnd('/'));
	}

	[Fact]
	public void SecondInstanceIsRefusedTheMutexAndTheWindowHandleFileComesAndGoes()
	{
		Assert.True(AppHelper.AcquireMutex());
		bool second = true;
		// Runs on another thread because a mutex already owned by the current thread would not be
		// refused to it.
		Thread other = new Thread(() => second = AppHelper.AcquireNamedMutex(AppHelper.GetMutexName()));
		other.Start();
		other.Join();
		Assert.False(second);

		string[] before = Directory.GetFiles(WorkFolder());
		AppHelper.WriteWindowHandle(new IntPtr(4242));
		// Single() fails the fact unless exactly one new file appeared.
		string handleFile = Directory.GetFiles(WorkFolder()).Except(before).Single();
		Assert.Equal("4242", File.ReadAllText(handleFile).Trim());
		AppHelper.DeleteWindowHandleFile();
		Assert.False(File.Exists(handleFile));
	}

	[Fact]
	public void HotkeyNamesAndCodesGoBothWays()
	{
		foreach (Keys key in hotkeys)
		{
			Assert.Equal((int)key, AppHelper.GetKeyCode(AppHelper.GetKeyName(key)));
		}
		// A distinct count equal to the length shows no two keys share a name.
		Assert.Equal(hotkeys.Length, hotkeys.Select(AppHelper.GetKeyName).Distinct().Count());
		// F1 lies outside the named set, so it maps to an empty name.
		Assert.Equal(string.Empty, AppHelper.GetKeyName(Keys.F1));
		Assert.Equal(-1, AppHelper.GetKeyCode("no such key"));
		Assert.Equal(-1, AppHelper.GetKeyCode(null));
	}

	[Fact]
	public void MessagesCarryTheTitleInTextAndCaption()
	{
		string title = AppHelper.GetAppTitle();
		string caption = null;
		string text = null;
		// A WinForms timer ticks on the UI thread while the modal box pumps messages, so the
		// handler can read and close the box.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
		timer.Tick += delegate
		{
			Form box = Application.OpenForms.Cast<Form>().LastOrDefault();
			if (box == null)
			{
				return;
			}
			timer.Stop();
			caption = box.Text;
			// Reads the message text by reflection from private string fields, taking the first
			// value that starts with "Hello ".
			text = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(field => field.FieldType == typeof(string)).Select(field => (string)field.GetValue(box)).FirstOrDefault(value => value != null && value.StartsWith("Hello "));
			// Clicking the first button closes the box so the call under test returns.
			box.Controls.OfType<Button>().First().PerformClick();
		};
		timer.Start();
		// [PRODUCT_NAME] in the text is replaced by the title, and the title is also the caption.
		Assert.Equal(DialogResult.OK, AppHelper.ShowMessage("Hello [PRODUCT_NAME]!", MessageBoxButtons.OK, MessageBoxIcon.Information));
		Assert.Equal(title, caption);
		Assert.Equal("Hello " + title + "!", text);

		caption = text = null;
		// Restarted because the tick handler stopped it after the first box.
		timer.Start();
		Assert.Equal(DialogResult.OK, AppHelper.ShowMessageOwned(new Form(), "Hello [PRODUCT_NAME]?", MessageBoxButtons.OK, MessageBoxIcon.Question));
		Assert.Equal(title, caption);
		Assert.Equal("Hello " + title + "?", text);
	}

	[Fact]
	public void TracingWritesATimedLogInTheWorkFolder()
	{
		string[] before = Directory.GetFiles(WorkFolder());
		AppHelper.AddFileTraceListener();
		AppHelper.TraceTimestamp();
		AppHelper.TraceMessage("the marker");
		AppHelper.TraceElapsed();
		AppHelper.FlushTrace();
		string[] lines = File.ReadAllLines(Directory.GetFiles(WorkFolder()).Except(before).Single());
		// Three lines: the timestamp, the message, then the elapsed time.
		Assert.Equal(3, lines.Length);
		Assert.EndsWith("the marker", lines[1]);
		// A run this short shows zero hours, minutes and seconds elapsed.
		Assert.Contains("00:00:00", lines[2]);
	}

	[Fact]
	public void ValidateKeyRefusesMalformedAndForgedKeys()
	{
		Assert.False(AppHelper.ValidateKey("0123456789ABCDEF"));
		Assert.False(AppHelper.ValidateKey("0123456789ABCDEF01234567"));
		Assert.False(AppHelper.ValidateKey(null));
	}

	[Fact]
	public void IsNotBeingDebugged()
	{
		Assert.False(AppHelper.IsBeingDebugged());
	}

	[Fact]
	public void ProtectedAndEncodedTextComeBack()
	{
		string protectedText = AppHelper.ProtectString("a secret");
		Assert.NotEqual("a secret", protectedText);
		Assert.Equal("a secret", AppHelper.UnprotectString(protectedText));
		Assert.Equal("plain text", AppHelper.DecodeBase64Ascii(AppHelper.EncodeBase64Ascii("plain text")));
	}

	[Fact]
	public void FileAndProcessHelpers()
	{
		string folder = Path.Combine(appData, "to empty");
		Directory.CreateDirectory(Path.Combine(folder, "inner", "deeper"));
		File.WriteAllText(Path.Combine(folder, "top.txt"), "x");
		File.WriteAllText(Path.Combine(folder, "inner", "deeper", "low.txt"), "x");
		// Removes nested files and folders but keeps the folder itself.
		AppHelper.DeleteDirectoryContents(folder);
		Assert.True(Directory.Exists(folder));
		Assert.Empty(Directory.GetFileSystemEntries(folder));

		Assert.Equal("abc", AppHelper.TruncateString("abcdef", 3));
		Assert.Equal("ab", AppHelper.TruncateString("ab", 3));

		// Passes as long as starting a missing file throws nothing out of the call.
		AppHelper.StartProcessSafe(Path.Combine(appData, "missing.exe"));
	}

	[Fact]
	public void ReadsTheCallersResources()
	{
		// Looks the string up in the calling test assembly by resource base name and key.
		Assert.Equal("Hello from the caller", AppHelper.GetLocalizedResource("Launch.Tests.Strings", "Greeting"));
	}
}
