/*
 * Text for the rest of the program is decoded from an embedded resource on demand.
 * ResourceStrings.GetString seeks to an offset derived from the id, decrypts that record with
 * ByteCipher.XorDecode, optionally masks it with the assembly's public key token, and caches the
 * result. AppHelper's static constructor fills a product table from those strings. SelectEntry
 * must run before the title, mutex name and work paths hold anything, because the window-handle
 * file, trace log and key check read the fields it sets. KeyValidator checks a 24-character hex
 * key against SHA-1 and MD5 check bytes and returns a product and variant number, which
 * ValidateKey compares with the selected entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal static class ByteCipher
{
	/// <summary>
	/// Decodes data in place and returns the same array; key is indexed at 0, 1 and 2, so it needs
	/// at least three bytes. Each output byte is the input XOR key[1] XOR (previous input byte + 3)
	/// XOR a pseudo-random byte. Empty data returns at once.
	/// </summary>
	public static byte[] XorDecode(byte[] key, byte[] data)
	{
		byte keyByte = key[1];
		int length = data.Length;
		// Addition binds tighter than ^, so this is (length + 11) ^ (key[1] + 7); for length 5 and
		// key[1] 0x10 that is 0x10 ^ 0x17 = 0x07.
		byte previous = (byte)(length + 11 ^ keyByte + 7);
		// Seed is key[0] plus key[2] as the high byte, plus previous * 8; key[0]=1, key[2]=2,
		// previous=7 gives 513 + 56 = 569.
		uint seed = (uint)(key[0] | (uint)key[2] << 8) + (uint)previous * 8U;
		ushort random = 0;
		for (int index = 0; index < length; index++)
		{
			// One linear congruential step yields 16 bits, and they are used low byte then high
			// byte, so the generator advances only on even indexes.
			if ((index & 1) == 0)
			{
				seed = seed * 214013U + 2531011U;
				random = (ushort)(seed >> 16);
			}
			byte randomByte = (byte)random;
			random = (ushort)(random >> 8);
			byte current = data[index];
			data[index] = (byte)(current ^ keyByte ^ previous + 3 ^ randomByte);
			// Keeps the still-encoded byte, so each output depends on the encoded byte before it,
			// not the decoded one.
			previous = current;
		}
		return data;
	}
}
internal sealed class DelayedLauncher
{
	public DelayedLauncher()
	{
	}

	/// <summary>
	/// Waits three seconds, then starts the file named by the third argument through the shell; the
	/// first two arguments are not read.
	/// </summary>
	private static void Main(string[] args)
	{
		Thread.Sleep(3000);
		Process.Start(args[2]);
	}
}
internal static class ResourceStrings
{
	/// <summary>
	/// When true, GetString returns a hex number built from id and length instead of text, and it
	/// inverts the token-mask test; the shown code only assigns false.
	/// </summary>
	private static bool returnIds;
	/// <summary>
	/// Capacity matches the 68 strings after which the reader is released.
	/// </summary>
	private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(68);

	private static BinaryReader reader;

	/// <summary>
	/// Set when the header gives a nonzero length; every record then uses this one key.
	/// </summary>
	private static byte[] sharedKey;

	/// <summary>
	/// Fixed per-record key length, or -1 when each record stores its own length.
	/// </summary>
	private static short keyLength;

	/// <summary>
	/// Bytes of the assembly's public key token used as a mask; null when the assembly has no
	/// token.
	/// </summary>
	private static byte[] publicKeyToken;

	/// <summary>
	/// Set once all 68 strings are cached; afterwards lookups take no lock, and an id never cached
	/// returns null.
	/// </summary>
	private static bool complete;

	/// <summary>
	/// Returns the decoded string for an id, reading and decrypting it on the first request and
	/// serving it from the cache after that.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		if (complete)
		{
			cache.TryGetValue(id, out string result);
			return result;
		}
		// The lock serializes use of the one shared reader, whose stream position each lookup
		// moves.
		lock (cache)
		{
			if (cache.TryGetValue(id, out string text))
			{
				return text;
			}
			if (reader == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				returnIds = false;
				reader = new BinaryReader(executingAssembly.GetManifestResourceStream("\u2006\u2009\u2001\u2007\u2000\u2001\u200A\u2005\u200B\u2000\u2005\u200A\u2005"));
				// The header length is stored XORed with a constant; zero means no shared key, and
				// the next Int16 gives the per-record key length instead.
				short headerLength = (short)(reader.ReadInt16() ^ 3550);
				if (headerLength == 0)
				{
					keyLength = (short)(reader.ReadInt16() ^ -9638);
				}
				else
				{
					sharedKey = reader.ReadBytes(headerLength);
				}
				AssemblyName name = executingAssembly.GetName();
				publicKeyToken = name.GetPublicKeyToken();
				// An empty token is treated like no token, so unsigned assemblies skip the mask
				// step.
				if (publicKeyToken != null && publicKeyToken.Length == 0)
				{
					publicKeyToken = null;
				}
			}
			// The id XOR this constant is the record's byte offset; for example -2041103370 maps
			// to offset 541.
			int offset = id ^ -2041103893;
			reader.BaseStream.Position = offset;
			byte[] key;
			if (sharedKey != null)
			{
				key = sharedKey;
			}
			else
			{
				// With keyLength -1, the record begins with its own key length, masked with two
				// constants and the offset; length 0 gives no key.
				short length = (keyLength != -1) ? keyLength : (short)(reader.ReadInt16() ^ -2283 ^ offset);
				key = (length == 0) ? null : reader.ReadBytes(length);
			}
			// The top bit of the decoded count flags one-byte characters; for example 0x80000005
			// means five bytes read as five chars.
			int count = reader.ReadInt32() ^ offset ^ -168506082;
			bool isAscii = (count & int.MinValue) != 0;
			if (isAscii)
			{
				count &= int.MaxValue;
			}
			byte[] decoded = ByteCipher.XorDecode(key, reader.ReadBytes(count));
			// Compares (token != null) with returnIds; while returnIds is false, the mask applies
			// exactly when a token exists.
			if (publicKeyToken != null != returnIds)
			{
				for (int i = 0; i < count; i++)
				{
					byte tokenByte = publicKeyToken[i & 7];
					// Rotates the token byte left by three bits, for example 0x81 becomes 0x0C; i
					// & 7 cycles through eight token bytes.
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					decoded[i] ^= tokenByte;
				}
			}
			// In single-byte mode each byte becomes one char; otherwise the bytes are read as
			// UTF-16 little-endian, two per char.
			if (isAscii && !returnIds)
			{
				char[] chars = new char[count];
				for (int j = 0; j < count; j++)
				{
					chars[j] = (char)decoded[j];
				}
				text = new string(chars);
			}
			else
			{
				text = Encoding.Unicode.GetString(decoded, 0, decoded.Length);
			}
			if (returnIds)
			{
				// + binds before ^, so this is the hex form of (id + count) ^ 936568.
				text = (id + count ^ 936568).ToString("X");
			}
			// Interning makes every lookup of equal text share one string instance.
			text = string.Intern(text);
			cache.Add(id, text);
			// Once 68 distinct ids are cached, the stream and key material are released, and
			// complete is set last so the lock-free path only opens with a full cache.
			if (cache.Count == 68)
			{
				reader.Close();
				reader = null;
				publicKeyToken = null;
				sharedKey = null;
				complete = true;
			}
			return text;
		}
	}
}
/// <summary>
/// Holds the selected product's settings and the helpers that use them: single-instance mutex,
/// window handle file, tracing, message boxes and key checks.
/// </summary>
internal static class AppHelper
{
	[DllImport("user32.dll")]
	private static extern bool SetForegroundWindow(IntPtr hWnd);

	[DllImport("user32.dll")]
	private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
	private static extern int IsDebuggerPresent();

	/// <summary>
	/// One-based row of productTable chosen by SelectEntry; ValidateKey compares it with a key's
	/// product number.
	/// </summary>
	private static int productId;

	private static int variant;

	/// <summary>
	/// Rows are products; column 0 is the title, 1 the mutex name, 2 to 5 the primary paths, as
	/// SelectEntry reads them.
	/// </summary>
	private static string[,] productTable;

	/// <summary>
	/// Kept in a static field so the mutex stays referenced for the life of the process.
	/// </summary>
	private static Mutex mutex;

	private static string appTitle;

	private static string mutexName;

	/// <summary>
	/// Set by GetWorkDirectory for removable and network drives; left as is for other drive types.
	/// </summary>
	private static bool runningFromRemovable;

	/// <summary>
	/// Start of the current trace interval; TraceTimestamp and TraceElapsed reset it.
	/// </summary>
	private static DateTime traceStart;

	public static string[] primaryPaths;

	/// <summary>
	/// Index 1 is the work directory used for the window handle file and the trace log.
	/// </summary>
	public static string[] workPaths;

	/// <summary>
	/// Rows 0 and 1 stay empty, so a Product value of 1 or 2 selects blank settings; rows 2 to 4
	/// share one decoded string in column 2.
	/// </summary>
	static AppHelper()
	{
		string[,] array = new string[5, 6];
		array[0, 0] = string.Empty;
		array[0, 1] = string.Empty;
		array[0, 2] = string.Empty;
		array[0, 3] = string.Empty;
		array[0, 4] = string.Empty;
		array[0, 5] = string.Empty;
		array[1, 0] = string.Empty;
		array[1, 1] = string.Empty;
		array[1, 2] = string.Empty;
		array[1, 3] = string.Empty;
		array[1, 4] = string.Empty;
		array[1, 5] = string.Empty;
		array[2, 0] = ResourceStrings.GetString(-2041103370);
		array[2, 1] = ResourceStrings.GetString(-2041103445);
		array[2, 2] = ResourceStrings.GetString(-2041103482);
		array[2, 3] = ResourceStrings.GetString(-2041103516);
		array[2, 4] = ResourceStrings.GetString(-2041103612);
		array[2, 5] = ResourceStrings.GetString(-2041103672);
		array[3, 0] = ResourceStrings.GetString(-2041103724);
		array[3, 1] = ResourceStrings.GetString(-2041103793);
		array[3, 2] = ResourceStrings.GetString(-2041103482);
		array[3, 3] = ResourceStrings.GetString(-2041103814);
		array[3, 4] = ResourceStrings.GetString(-2041102882);
		array[3, 5] = ResourceStrings.GetString(-2041102974);
		array[4, 0] = ResourceStrings.GetString(-2041103070);
		array[4, 1] = ResourceStrings.GetString(-2041103092);
		array[4, 2] = ResourceStrings.GetString(-2041103482);
		array[4, 3] = ResourceStrings.GetString(-2041103105);
		array[4, 4] = ResourceStrings.GetString(-2041103231);
		array[4, 5] = ResourceStrings.GetString(-2041103243);
		AppHelper.productTable = array;
		AppHelper.appTitle = string.Empty;
		AppHelper.mutexName = string.Empty;
		AppHelper.runningFromRemovable = false;
		AppHelper.traceStart = DateTime.Now;
		AppHelper.primaryPaths = new string[0];
		AppHelper.workPaths = new string[0];
	}

	public static string GetAppTitle()
	{
		return AppHelper.appTitle;
	}

	/// <summary>
	/// True if either a managed debugger or a native one is attached.
	/// </summary>
	public static bool IsBeingDebugged()
	{
		return Debugger.IsAttached || IsNativeDebuggerPresent();
	}

	public static bool IsRunningFromRemovable()
	{
		return AppHelper.runningFromRemovable;
	}

	public static string GetMutexName()
	{
		return AppHelper.mutexName;
	}

	/// <summary>
	/// Maps letters A to Z and digits 0 to 9 to decoded names; any other key gives an empty string.
	/// GetKeyCode performs the reverse lookup with the same ids.
	/// </summary>
	public static string GetKeyName(Keys key)
	{
		switch (key)
		{
		case Keys.A:
			return ResourceStrings.GetString(-2041103889);
		case Keys.B:
			return ResourceStrings.GetString(-2041103897);
		case Keys.C:
			return ResourceStrings.GetString(-2041103873);
		case Keys.D:
			return ResourceStrings.GetString(-2041103881);
		case Keys.E:
			return ResourceStrings.GetString(-2041103921);
		case Keys.F:
			return ResourceStrings.GetString(-2041103929);
		case Keys.G:
			return ResourceStrings.GetString(-2041103905);
		case Keys.H:
			return ResourceStrings.GetString(-2041103913);
		case Keys.I:
			return ResourceStrings.GetString(-2041103953);
		case Keys.J:
			return ResourceStrings.GetString(-2041103961);
		case Keys.K:
			return ResourceStrings.GetString(-2041103937);
		case Keys.L:
			return ResourceStrings.GetString(-2041103945);
		case Keys.M:
			return ResourceStrings.GetString(-2041103985);
		case Keys.N:
			return ResourceStrings.GetString(-2041103993);
		case Keys.O:
			return ResourceStrings.GetString(-2041103969);
		case Keys.P:
			return ResourceStrings.GetString(-2041103977);
		case Keys.Q:
			return ResourceStrings.GetString(-2041104017);
		case Keys.R:
			return ResourceStrings.GetString(-2041104025);
		case Keys.S:
			return ResourceStrings.GetString(-2041104001);
		case Keys.T:
			return ResourceStrings.GetString(-2041104009);
		case Keys.U:
			return ResourceStrings.GetString(-2041104049);
		case Keys.V:
			return ResourceStrings.GetString(-2041104057);
		case Keys.W:
			return ResourceStrings.GetString(-2041104033);
		case Keys.X:
			return ResourceStrings.GetString(-2041104041);
		case Keys.Y:
			return ResourceStrings.GetString(-2041104081);
		case Keys.Z:
			return ResourceStrings.GetString(-2041104089);
		case Keys.D0:
			return ResourceStrings.GetString(-2041104065);
		case Keys.D1:
			return ResourceStrings.GetString(-2041104073);
		case Keys.D2:
			return ResourceStrings.GetString(-2041104113);
		case Keys.D3:
			return ResourceStrings.GetString(-2041104121);
		case Keys.D4:
			return ResourceStrings.GetString(-2041104097);
		case Keys.D5:
			return ResourceStrings.GetString(-2041104105);
		case Keys.D6:
			return ResourceStrings.GetString(-2041104145);
		case Keys.D7:
			return ResourceStrings.GetString(-2041104153);
		case Keys.D8:
			return ResourceStrings.GetString(-2041104129);
		case Keys.D9:
			return ResourceStrings.GetString(-2041104137);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the Keys value whose decoded name equals keyName, or -1 for null or an unknown name.
	/// </summary>
	public static int GetKeyCode(string keyName)
	{
		if (keyName != null)
		{
			// The name map is built once and stored in KeyCodeTable; the 36 decoded names must
			// differ, since Add throws on a duplicate.
			if (KeyCodeTable.keyCodeMap == null)
			{
				var dictionary = new Dictionary<string, int>(36);
				dictionary.Add(ResourceStrings.GetString(-2041103889), 0);
				dictionary.Add(ResourceStrings.GetString(-2041103897), 1);
				dictionary.Add(ResourceStrings.GetString(-2041103873), 2);
				dictionary.Add(ResourceStrings.GetString(-2041103881), 3);
				dictionary.Add(ResourceStrings.GetString(-2041103921), 4);
				dictionary.Add(ResourceStrings.GetString(-2041103929), 5);
				dictionary.Add(ResourceStrings.GetString(-2041103905), 6);
				dictionary.Add(ResourceStrings.GetString(-2041103913), 7);
				dictionary.Add(ResourceStrings.GetString(-2041103953), 8);
				dictionary.Add(ResourceStrings.GetString(-2041103961), 9);
				dictionary.Add(ResourceStrings.GetString(-2041103937), 10);
				dictionary.Add(ResourceStrings.GetString(-2041103945), 11);
				dictionary.Add(ResourceStrings.GetString(-2041103985), 12);
				dictionary.Add(ResourceStrings.GetString(-2041103993), 13);
				dictionary.Add(ResourceStrings.GetString(-2041103969), 14);
				dictionary.Add(ResourceStrings.GetString(-2041103977), 15);
				dictionary.Add(ResourceStrings.GetString(-2041104017), 16);
				dictionary.Add(ResourceStrings.GetString(-2041104025), 17);
				dictionary.Add(ResourceStrings.GetString(-2041104001), 18);
				dictionary.Add(ResourceStrings.GetString(-2041104009), 19);
				dictionary.Add(ResourceStrings.GetString(-2041104049), 20);
				dictionary.Add(ResourceStrings.GetString(-2041104057), 21);
				dictionary.Add(ResourceStrings.GetString(-2041104033), 22);
				dictionary.Add(ResourceStrings.GetString(-2041104041), 23);
				dictionary.Add(ResourceStrings.GetString(-2041104081), 24);
				dictionary.Add(ResourceStrings.GetString(-2041104089), 25);
				dictionary.Add(ResourceStrings.GetString(-2041104065), 26);
				dictionary.Add(ResourceStrings.GetString(-2041104073), 27);
				dictionary.Add(ResourceStrings.GetString(-2041104113), 28);
				dictionary.Add(ResourceStrings.GetString(-2041104121), 29);
				dictionary.Add(ResourceStrings.GetString(-2041104097), 30);
				dictionary.Add(ResourceStrings.GetString(-2041104105), 31);
				dictionary.Add(ResourceStrings.GetString(-2041104145), 32);
				dictionary.Add(ResourceStrings.GetString(-2041104153), 33);
				dictionary.Add(ResourceStrings.GetString(-2041104129), 34);
				dictionary.Add(ResourceStrings.GetString(-2041104137), 35);
				KeyCodeTable.keyCodeMap = dictionary;
			}
			if (KeyCodeTable.keyCodeMap.TryGetValue(keyName, out int value))
			{
				// The stored index runs in the same order as GetKeyName's cases; for example the
				// name for C has index 2 and returns (int)Keys.C, 67.
				switch (value)
				{
				case 0:
					return (int)Keys.A;
				case 1:
					return (int)Keys.B;
				case 2:
					return (int)Keys.C;
				case 3:
					return (int)Keys.D;
				case 4:
					return (int)Keys.E;
				case 5:
					return (int)Keys.F;
				case 6:
					return (int)Keys.G;
				case 7:
					return (int)Keys.H;
				case 8:
					return (int)Keys.I;
				case 9:
					return (int)Keys.J;
				case 10:
					return (int)Keys.K;
				case 11:
					return (int)Keys.L;
				case 12:
					return (int)Keys.M;
				case 13:
					return (int)Keys.N;
				case 14:
					return (int)Keys.O;
				case 15:
					return (int)Keys.P;
				case 16:
					return (int)Keys.Q;
				case 17:
					return (int)Keys.R;
				case 18:
					return (int)Keys.S;
				case 19:
					return (int)Keys.T;
				case 20:
					return (int)Keys.U;
				case 21:
					return (int)Keys.V;
				case 22:
					return (int)Keys.W;
				case 23:
					return (int)Keys.X;
				case 24:
					return (int)Keys.Y;
				case 25:
					return (int)Keys.Z;
				case 26:
					return (int)Keys.D0;
				case 27:
					return (int)Keys.D1;
				case 28:
					return (int)Keys.D2;
				case 29:
					return (int)Keys.D3;
				case 30:
					return (int)Keys.D4;
				case 31:
					return (int)Keys.D5;
				case 32:
					return (int)Keys.D6;
				case 33:
					return (int)Keys.D7;
				case 34:
					return (int)Keys.D8;
				case 35:
					return (int)Keys.D9;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// entry must be 1 to 5, or the table index throws; appTitle is set first because
	/// GetWorkDirectory builds fixed-drive paths from it.
	/// </summary>
	public static void SelectEntry(Product entry, int entryVariant)
	{
		productId = (int)entry;
		variant = entryVariant;
		AppHelper.appTitle = AppHelper.productTable[productId - 1, 0];
		AppHelper.mutexName = AppHelper.productTable[productId - 1, 1];
		AppHelper.primaryPaths = new string[4]
		{
			AppHelper.productTable[productId - 1, 2],
			AppHelper.productTable[productId - 1, 3],
			AppHelper.productTable[productId - 1, 4],
			AppHelper.productTable[productId - 1, 5]
		};
		// GetWorkDirectory runs twice here, and each call also sets runningFromRemovable and may
		// create the directory; for other drive types it returns empty, so later files resolve
		// relative to the current directory.
		AppHelper.workPaths = new string[4]
		{
			Application.StartupPath + ResourceStrings.GetString(-2041104177),
			GetWorkDirectory(),
			GetWorkDirectory() + ResourceStrings.GetString(-2041104185),
			Application.StartupPath + ResourceStrings.GetString(-2041104175)
		};
	}

	/// <summary>
	/// Creates or opens the mutex named by SelectEntry, asking for ownership; false means the name
	/// already existed, so another holder has it.
	/// </summary>
	public static bool AcquireMutex()
	{
		bool createdNew;
		AppHelper.mutex = new Mutex(true, AppHelper.mutexName, out createdNew);
		return createdNew;
	}

	public static bool AcquireNamedMutex(string name)
	{
		AppHelper.mutex = null;
		bool createdNew;
		AppHelper.mutex = new Mutex(true, name, out createdNew);
		return createdNew;
	}

	/// <summary>
	/// Stores the handle as decimal text in the work directory; BringWindowToFront reads it back
	/// when a process reports no main window.
	/// </summary>
	public static void WriteWindowHandle(IntPtr handle)
	{
		string value = handle.ToString();
		StreamWriter streamWriter = new StreamWriter(AppHelper.workPaths[1] + ResourceStrings.GetString(-2041104217));
		streamWriter.WriteLine(value);
		streamWriter.Close();
	}

	public static void DeleteWindowHandleFile()
	{
		File.Delete(AppHelper.workPaths[1] + ResourceStrings.GetString(-2041104217));
	}

	/// <summary>
	/// Finds processes with this process's name and takes a main window handle, falling back to the
	/// handle file; any failure is swallowed, so nothing happens when no handle is found.
	/// </summary>
	public static void BringWindowToFront()
	{
		try
		{
			Process[] processesByName = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
			int index = 0;
			if (processesByName[index].MainWindowHandle == IntPtr.Zero)
			{
				index = 1;
			}
			IntPtr handle = processesByName[index].MainWindowHandle;
			TraceMessage(handle.ToString());
			if (handle == IntPtr.Zero)
			{
				StreamReader streamReader = new StreamReader(AppHelper.workPaths[1] + ResourceStrings.GetString(-2041104217));
				string text = streamReader.ReadLine();
				streamReader.Close();
				handle = (IntPtr)int.Parse(text);
			}
			TraceMessage(handle.ToString());
			SetForegroundWindow(handle);
			// Win32 show commands 8 (show without activating) and then 9 (restore), after the
			// window is brought to the foreground.
			ShowWindow(handle, 8);
			ShowWindow(handle, 9);
		}
		catch (Exception)
		{
		}
	}

	public static DialogResult ShowMessage(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
	{
		// Replaces a decoded placeholder in the text with the product title, which also becomes
		// the caption.
		text = text.Replace(ResourceStrings.GetString(-2041104207), AppHelper.appTitle);
		return MessageBox.Show(text, AppHelper.appTitle, buttons, icon);
	}

	public static DialogResult ShowMessageOwned(Form owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
	{
		text = text.Replace(ResourceStrings.GetString(-2041104207), AppHelper.appTitle);
		return MessageBox.Show(owner, text, AppHelper.appTitle, buttons, icon);
	}

	private static bool IsNativeDebuggerPresent()
	{
		return IsDebuggerPresent() == 1;
	}

	/// <summary>
	/// Looks the resource up in the assembly that called this method, using a new ResourceManager
	/// each time.
	/// </summary>
	public static object GetLocalizedResource(string baseName, string name)
	{
		return new ResourceManager(baseName, Assembly.GetCallingAssembly()).GetObject(name);
	}

	/// <summary>
	/// Starts a new interval and logs the current time, milliseconds and managed thread id.
	/// </summary>
	public static void TraceTimestamp()
	{
		AppHelper.traceStart = DateTime.Now;
		Trace.WriteLine(AppHelper.traceStart.ToString(ResourceStrings.GetString(-2041104252), DateTimeFormatInfo.InvariantInfo) + ResourceStrings.GetString(-2041104228) + AppHelper.traceStart.Millisecond.ToString(ResourceStrings.GetString(-2041104236)) + ResourceStrings.GetString(-2041104285) + Thread.CurrentThread.ManagedThreadId.ToString() + ResourceStrings.GetString(-2041104263));
	}

	/// <summary>
	/// Logs the time since the previous stamp, then resets the start so successive calls measure
	/// consecutive intervals.
	/// </summary>
	public static void TraceElapsed()
	{
		DateTime now = DateTime.Now;
		TimeSpan timeSpan = now - AppHelper.traceStart;
		AppHelper.traceStart = now;
		Trace.WriteLine(now.ToString(ResourceStrings.GetString(-2041104252), DateTimeFormatInfo.InvariantInfo) + ResourceStrings.GetString(-2041104228) + now.Millisecond.ToString(ResourceStrings.GetString(-2041104236)) + ResourceStrings.GetString(-2041104285) + Thread.CurrentThread.ManagedThreadId.ToString() + ResourceStrings.GetString(-2041104291) + timeSpan.ToString() + ResourceStrings.GetString(-2041104342));
	}

	/// <summary>
	/// Logs with the same time and thread prefix but leaves the interval start unchanged.
	/// </summary>
	public static void TraceMessage(string message)
	{
		DateTime now = DateTime.Now;
		Trace.WriteLine(now.ToString(ResourceStrings.GetString(-2041104252), DateTimeFormatInfo.InvariantInfo) + ResourceStrings.GetString(-2041104228) + now.Millisecond.ToString(ResourceStrings.GetString(-2041104236)) + ResourceStrings.GetString(-2041104285) + Thread.CurrentThread.ManagedThreadId.ToString() + ResourceStrings.GetString(-2041104285) + message);
	}

	public static void AddFileTraceListener()
	{
		// File.CreateText overwrites any earlier log; workPaths must already be set by
		// SelectEntry.
		Trace.Listeners.Add(new TextWriterTraceListener(File.CreateText(AppHelper.workPaths[1] + ResourceStrings.GetString(-2041104350))));
	}

	public static void FlushTrace()
	{
		Trace.Flush();
		// Close also closes the listeners, including the file added above.
		Trace.Close();
	}

	public static void StartProcessSafe(string fileName)
	{
		try
		{
			Process.Start(fileName);
		}
		catch (Exception ex)
		{
			TraceMessage(ex.ToString());
		}
	}

	/// <summary>
	/// True only if the key parses and verifies and its product and variant equal those chosen by
	/// SelectEntry; any exception, such as a null key, yields false.
	/// </summary>
	public static bool ValidateKey(string key)
	{
		int keyProduct = 0;
		int keyVariant = 0;
		try
		{
			if (KeyValidator.ParseAndVerify(key, ref keyProduct, ref keyVariant) && AppHelper.productId == keyProduct && AppHelper.variant == keyVariant)
			{
				TraceMessage(ResourceStrings.GetString(-2041104335));
				return true;
			}
		}
		catch (Exception ex)
		{
			TraceMessage(ex.ToString());
		}
		return false;
	}

	public static string EncodeBase64Ascii(string text)
	{
		// Encoding.ASCII turns characters outside ASCII into '?', so they don't survive a round
		// trip.
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		return Convert.ToBase64String(bytes);
	}

	public static string DecodeBase64Ascii(string text)
	{
		byte[] bytes = Convert.FromBase64String(text);
		return Encoding.ASCII.GetString(bytes);
	}

	public static string ProtectString(string text)
	{
		// Uses Windows data protection for the current user with a decoded string as extra
		// entropy; only the same user with the same entropy can call UnprotectString, which
		// otherwise throws.
		return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(ResourceStrings.GetString(-2041104360)), DataProtectionScope.CurrentUser));
	}

	public static string UnprotectString(string text)
	{
		return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(ResourceStrings.GetString(-2041104360)), DataProtectionScope.CurrentUser));
	}

	/// <summary>
	/// Deletes files, then recurses into each subdirectory before removing it; the directory at
	/// path itself remains.
	/// </summary>
	public static void DeleteDirectoryContents(string path)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		FileInfo[] files = directoryInfo.GetFiles();
		foreach (FileInfo fileInfo in files)
		{
			fileInfo.Delete();
		}
		DirectoryInfo[] directories = directoryInfo.GetDirectories();
		foreach (DirectoryInfo subDirectory in directories)
		{
			DeleteDirectoryContents(subDirectory.FullName);
			subDirectory.Delete();
		}
	}

	public static string TruncateString(string text, int maxLength)
	{
		// text must not be null; a negative maxLength below the length makes Substring throw.
		if (text.Length > maxLength)
		{
			return text.Substring(0, maxLength);
		}
		return text;
	}

	private static string GetWorkDirectory()
	{
		string result = string.Empty;
		FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
		DriveInfo driveInfo = new DriveInfo(fileInfo.Directory.Root.ToString());
		// Removable and network drives keep data beside the executable; fixed drives use a folder
		// under an environment variable path named after the title, created if missing.
		switch (driveInfo.DriveType)
		{
		case DriveType.Removable:
		case DriveType.Network:
			AppHelper.runningFromRemovable = true;
			result = Application.StartupPath + ResourceStrings.GetString(-2041104177);
			break;
		case DriveType.Fixed:
			AppHelper.runningFromRemovable = false;
			result = Environment.GetEnvironmentVariable(ResourceStrings.GetString(-2041103388)) + ResourceStrings.GetString(-2041104177) + AppHelper.appTitle + ResourceStrings.GetString(-2041104177);
			if (!Directory.Exists(result))
			{
				Directory.CreateDirectory(result);
			}
			break;
		}
		return result;
	}
}
internal sealed class KeyValidator
{
	public KeyValidator()
	{
	}

	/// <summary>
	/// Requires exactly 24 characters, 12 bytes; out parameters change only on success.
	/// </summary>
	public static bool ParseAndVerify(string key, ref int productId, ref int variant)
	{
		if (key.Length != 24)
		{
			return false;
		}
		byte[] array = KeyValidator.HexToBytes(key);
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(array);
		// The first two and last two bytes must equal SHA-1 bytes 15, 7, 3 and 1 of the eight
		// bytes between them.
		byte check1 = (byte)arrayList[0];
		byte check2 = (byte)arrayList[1];
		byte check3 = (byte)arrayList[arrayList.Count - 2];
		byte check4 = (byte)arrayList[arrayList.Count - 1];
		arrayList.RemoveAt(0);
		arrayList.RemoveAt(0);
		arrayList.RemoveAt(arrayList.Count - 1);
		arrayList.RemoveAt(arrayList.Count - 1);
		array = (byte[])arrayList.ToArray(typeof(byte));
		HashAlgorithm hashAlgorithm = new SHA1CryptoServiceProvider();
		byte[] sha1Hash = hashAlgorithm.ComputeHash(array);
		if (check1 != sha1Hash[15] || check2 != sha1Hash[7] || check3 != sha1Hash[3] || check4 != sha1Hash[1])
		{
			return false;
		}
		// Of those eight bytes, positions 0, 3, 4 and 7 are check bytes; the removals leave
		// positions 1, 2, 5 and 6.
		byte check5 = array[0];
		byte check6 = array[3];
		byte check7 = array[4];
		byte check8 = array[7];
		arrayList = new ArrayList();
		arrayList.AddRange(array);
		arrayList.RemoveAt(0);
		arrayList.RemoveAt(2);
		arrayList.RemoveAt(2);
		arrayList.RemoveAt(4);
		array = (byte[])arrayList.ToArray(typeof(byte));
		HashAlgorithm hashAlgorithm2 = new MD5CryptoServiceProvider();
		byte[] md5Hash = hashAlgorithm2.ComputeHash(array);
		byte[] productBytes = new byte[2]
		{
			array[0],
			array[1]
		};
		byte[] variantBytes = new byte[2]
		{
			array[2],
			array[3]
		};
		// The check bytes must equal MD5 bytes 1, 3, 7 and 15 of the four remaining bytes.
		if (check5 != md5Hash[1] || check6 != md5Hash[3] || check7 != md5Hash[7] || check8 != md5Hash[15])
		{
			return false;
		}
		// Only the low four bits count, so product and variant range 0 to 15; they come from
		// original middle bytes 1 and 5.
		productId = (productBytes[0] & 15);
		variant = (variantBytes[0] & 15);
		return true;
	}

	/// <summary>
	/// Converts pairs of characters to bytes; only 0-9 and uppercase A-F give values 0 to 15, for
	/// example 'C' (67) becomes 12 and '7' (55) becomes 7.
	/// </summary>
	private static byte[] HexToBytes(string hex)
	{
		if (hex.Length % 2 != 0)
		{
			hex.PadRight(hex.Length + 1, '0');
		}
		byte[] array = new byte[hex.Length / 2];
		byte high = 0;
		byte low = 0;
		for (int i = 0; i < hex.Length; i += 2)
		{
			high = (byte)(((byte)hex[i] > 64) ? ((byte)hex[i] - 55) : ((byte)hex[i] - 48));
			low = (byte)(((byte)hex[i + 1] > 64) ? ((byte)hex[i + 1] - 55) : ((byte)hex[i + 1] - 48));
			// The high nibble is shifted left four bits; "C7" gives 0xC7.
			array[i / 2] = (byte)(high << 4 | low);
		}
		return array;
	}
}
/// <summary>
/// Holds the name-to-index map that GetKeyCode fills on first use.
/// </summary>
internal sealed class KeyCodeTable
{
	internal static Dictionary<string, int> keyCodeMap;
}
/// <summary>
/// SelectEntry casts a value of this type to int and uses it as a one-based row of productTable.
/// </summary>
internal enum Product
{
}
