/*
 * Runs the DelayedLauncher assembly under mono with three arguments and checks that it exits with
 * 0 after at least three seconds and has started the third argument, a shell script that creates a
 * marker file.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class DelayedLauncherTests
{
	[Fact]
	public void StartsTheThirdArgumentAfterTheDelay()
	{
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		string script = Path.Combine(folder, "leave.sh");
		string left = Path.Combine(folder, "left");
		File.WriteAllText(script, "#!/bin/sh\ntouch '" + left + "'\n");
		Process.Start("chmod", "+x '" + script + "'").WaitForExit();
		string launch = typeof(DelayedLauncher).Assembly.Location;
		Stopwatch watch = Stopwatch.StartNew();
		Process launcher = Process.Start(new ProcessStartInfo("mono", "'" + launch + "' A B '" + script + "'") { UseShellExecute = false });
		launcher.WaitForExit();
		Assert.Equal(0, launcher.ExitCode);
		Assert.True(watch.ElapsedMilliseconds >= 3000);
		// The script may still be running when the launcher exits, so this polls up to 50 times at
		// 100 ms, five seconds in all.
		for (int wait = 0; wait < 50 && !File.Exists(left); wait++)
		{
			System.Threading.Thread.Sleep(100);
		}
		Assert.True(File.Exists(left));
		Directory.Delete(folder, true);
	}
}
