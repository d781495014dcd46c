/*
 * Implements and registers a shell context-menu handler for folders. The shell first calls
 * Initialize, which stores the first selected path in folder. QueryContextMenu then acts only when
 * that path ends in VIDEO_TS, caching the subkey names of the commands key in commands and
 * inserting one menu item per name. InvokeCommand maps the offset the shell returns back into that
 * same cached array, so it depends on QueryContextMenu having run earlier on the same instance.
 * ShellIntegration writes or removes the registry entries that let the shell load this class
 * through mscoree.dll.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace ShellExtension
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E8-0000-0000-C000-000000000046")]
	public interface IShellExtInit
	{
		void Initialize(IntPtr pidlFolder, ComTypes.IDataObject dataObject, IntPtr hKeyProgID);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E4-0000-0000-C000-000000000046")]
	public interface IContextMenu
	{
		/// <summary>
		/// PreserveSig keeps the raw HRESULT, because QueryContextMenu's positive return value is
		/// the number of command ids used and would be lost if it were turned into an exception.
		/// </summary>
		[PreserveSig]
		int QueryContextMenu(IntPtr hMenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags);
		void InvokeCommand(IntPtr pici);
		[PreserveSig]
		int GetCommandString(UIntPtr idCmd, uint uFlags, IntPtr reserved, IntPtr pszName, uint cchMax);
	}

	/// <summary>
	/// NeroBurner's context-menu handler for folders: a right-clicked VIDEO_TS folder gets each entry under
	/// HKLM\Software\TalneNex\NeroBurner (its name the menu text, its default value the command, %1 the folder).
	/// </summary>
	[ComVisible(true), Guid("82C62DC5-1A4B-43ec-92C8-571410996B45"), ClassInterface(ClassInterfaceType.None)]
	public class Implementation : IShellExtInit, IContextMenu
	{
		private const string CLSID = "{82C62DC5-1A4B-43ec-92C8-571410996B45}";
		private const string CommandsKey = @"Software\TalneNex\NeroBurner";
		private const string ApprovedKey = @"Software\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved";
		private const string FolderMenuKey = @"Folder\shellex\ContextMenuHandlers\NeroBurner";
		private string folder;
		/// <summary>
		/// Position i matches command offset i, both in the inserted menu and in InvokeCommand.
		/// </summary>
		private string[] commands = new string[0];

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, int cch);
		[DllImport("ole32.dll")]
		private static extern void ReleaseStgMedium(ref ComTypes.STGMEDIUM pmedium);
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern bool InsertMenu(IntPtr hMenu, uint uPosition, uint uFlags, UIntPtr uIDNewItem, string lpNewItem);

		public void Initialize(IntPtr pidlFolder, ComTypes.IDataObject dataObject, IntPtr hKeyProgID)
		{
			ComTypes.FORMATETC format = new ComTypes.FORMATETC();
			format.cfFormat = 15; // CF_HDROP
			format.dwAspect = ComTypes.DVASPECT.DVASPECT_CONTENT;
			format.lindex = -1;
			format.tymed = ComTypes.TYMED.TYMED_HGLOBAL;
			ComTypes.STGMEDIUM medium;
			dataObject.GetData(ref format, out medium);
			StringBuilder path = new StringBuilder(260);
			// Only index 0 is read into a 260-character buffer, so a multi-selection uses just its
			// first item.
			DragQueryFile(medium.unionmember, 0, path, path.Capacity);
			ReleaseStgMedium(ref medium);
			this.folder = path.ToString();
		}

		public int QueryContextMenu(IntPtr hMenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags)
		{
			// Comparison is case-insensitive because of ToUpper, so a path ending in video_ts
			// matches. Returning 0 adds no items.
			if (!this.folder.ToUpper().EndsWith("VIDEO_TS"))
				return 0;
			RegistryKey key = Registry.LocalMachine.OpenSubKey(CommandsKey, false);
			if (key == null)
				return 0;
			this.commands = key.GetSubKeyNames();
			key.Close();
			for (uint i = 0; i < this.commands.Length; i++)
				InsertMenu(hMenu, indexMenu + i, 0x400 /* MF_BYPOSITION */, new UIntPtr(idCmdFirst + i), this.commands[i]);
			// With three subkeys, three items are inserted and 3 is returned.
			return this.commands.Length;
		}

		public void InvokeCommand(IntPtr pici)
		{
			// CMINVOKECOMMANDINFO: cbSize, fMask, hwnd, then lpVerb, the command's offset
			int verb = Marshal.ReadIntPtr(pici, 8 + IntPtr.Size).ToInt32();
			RegistryKey key = Registry.LocalMachine.OpenSubKey(CommandsKey + @"\" + this.commands[verb], false);
			// The default value of the chosen subkey is the command line, and every %1 becomes the
			// stored folder path.
			string command = ((string)key.GetValue("")).Replace("%1", this.folder);
			key.Close();
			// "program" arguments
			int end = command.IndexOf('"', 1);
			// The command must start with a quoted program path. For "C:\x.exe" "D:\VIDEO_TS", end
			// is 9, so the program is C:\x.exe and the arguments are "D:\VIDEO_TS".
			Process.Start(command.Substring(1, end - 1), command.Substring(end + 1).Trim());
		}

		public int GetCommandString(UIntPtr idCmd, uint uFlags, IntPtr reserved, IntPtr pszName, uint cchMax)
		{
			return unchecked((int)0x80004001); // E_NOTIMPL: the entries have no help text
		}

		/// <summary>
		/// true writes the registration and false removes it. The deletes pass false, so missing
		/// keys raise no error.
		/// </summary>
		public static void ShellIntegration(bool enable)
		{
			string burnCommand = CommandsKey + @"\Burn with NeroBurner";
			RegistryKey approved = Registry.LocalMachine.CreateSubKey(ApprovedKey);
			if (enable)
			{
				Assembly assembly = typeof(Implementation).Assembly;
				RegistryKey server = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + CLSID + @"\InprocServer32");
				// With mscoree.dll as the server, the runtime creates the type named by Class from
				// the Assembly and CodeBase values.
				server.SetValue("", "mscoree.dll");
				server.SetValue("ThreadingModel", "Both");
				server.SetValue("Class", typeof(Implementation).FullName);
				server.SetValue("Assembly", assembly.FullName);
				server.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
				server.SetValue("CodeBase", new Uri(assembly.Location).AbsoluteUri);
				server.Close();
				SetDefault(Registry.ClassesRoot, @"CLSID\" + CLSID, typeof(Implementation).FullName);
				SetDefault(Registry.ClassesRoot, FolderMenuKey, CLSID);
				approved.SetValue(CLSID, "NeroBurner");
				// Registers the single default entry, which runs this assembly with the folder in
				// quotes, matching the format InvokeCommand parses.
				SetDefault(Registry.LocalMachine, burnCommand, "\"" + assembly.Location + "\" \"%1\"");
			}
			else
			{
				Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + CLSID, false);
				Registry.ClassesRoot.DeleteSubKeyTree(FolderMenuKey, false);
				approved.DeleteValue(CLSID, false);
				Registry.LocalMachine.DeleteSubKeyTree(burnCommand, false);
			}
			approved.Close();
		}

		/// <summary>
		/// Creates or opens the key, then sets its default value.
		/// </summary>
		private static void SetDefault(RegistryKey root, string name, string value)
		{
			RegistryKey key = root.CreateSubKey(name);
			key.SetValue("", value);
			key.Close();
		}
	}
}
