using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorvaTia.ViewModel;
using Microsoft.Win32;

/// <summary>Path checks and file-name cleaning for the options pages.</summary>
public static class FileNameSanitizer
{
	public static bool PathExists(string path) { return Directory.Exists(path) || File.Exists(path); }
	public static bool DirectoryExists(string path) { return Directory.Exists(path); }

	/// <summary>Replaces characters not allowed in file names, and spaces, by '_'.</summary>
	public static string ExcludeSymInSpaceName(string name)
	{
		var bad = Path.GetInvalidFileNameChars();
		return new string((name ?? string.Empty).Select(c => bad.Contains(c) || c == ' ' ? '_' : c).ToArray());
	}
}

/// <summary>The save/open file dialog the security page uses (over the WPF common dialogs).</summary>
public static class FileDialogHelper
{
	[Flags]
	public enum FileDialogFlags { None = 0, OverwritePrompt = 1, SaveFileDlg = 2 }

	public class FileDialogOptions
	{
		public IntPtr OwnerWindowHandle { get; set; }
		public string Title { get; set; }
		public string FileName { get; set; }
		public string DefaultExt { get; set; }
		public string Filter { get; set; }
		public FileDialogFlags Flags { get; set; }
		public string InitialDirectory { get; set; }
		public string GetFileName() { return FileName; }
		/// <summary>The name the chat's save dialog uses for the owner window.</summary>
		public IntPtr OwnerHandle { get { return OwnerWindowHandle; } set { OwnerWindowHandle = value; } }
		/// <summary>The user the dialog runs for (the chat's save dialog).</summary>
		public string Username { get; set; }
		public string GetSelectedFileName() { return FileName; }
	}

	public static FileDialogFlags GetDefaultFlags() { return FileDialogFlags.OverwritePrompt; }

	public static bool ShowDialog(FileDialogOptions options)
	{
		FileDialog dialog = (options.Flags & FileDialogFlags.SaveFileDlg) != 0
			? new SaveFileDialog { OverwritePrompt = (options.Flags & FileDialogFlags.OverwritePrompt) != 0 }
			: (FileDialog)new OpenFileDialog();
		dialog.Title = options.Title;
		dialog.FileName = options.FileName;
		dialog.DefaultExt = options.DefaultExt;
		dialog.Filter = options.Filter;
		dialog.InitialDirectory = options.InitialDirectory;
		if (dialog.ShowDialog() != true)
			return false;
		options.FileName = dialog.FileName;
		return true;
	}

	/// <summary>A save dialog that asks before overwriting.</summary>
	public static bool ShowSaveDialog(FileDialogOptions options)
	{
		options.Flags = GetDefaultFlags() | FileDialogFlags.SaveFileDlg;
		return ShowDialog(options);
	}

	public static string GetUserName() { return Environment.UserName; }
}

/// <summary>
/// Sets or changes the custom password of a page: opens the create-password dialog over the page and
/// writes its result into the page's edit object (new password, "passwords enabled", button text).
/// </summary>
public static class PasswordUtils
{
	/// <param name="properties">the edit object's members: the new password, "passwords enabled", the button text</param>
	public static void ChangePassword(DialogWindowVM page, object parameter, int maxLength, List<string> properties, EventHandler onChanged)
	{
		var vm = new LorvaTia.ViewModel.Options.CreatePasswordVM(string.Empty, maxLength);
		vm.Closed += (s, e) =>
		{
			if (vm.DialogResult == true)
			{
				page.EditObject.TrySetMember(properties[0], vm.Password);
				page.EditObject.TrySetMember(properties[1], true);
				page.EditObject.TrySetMember(properties[2], "Change password");
			}
			if (onChanged != null)
				onChanged(page, EventArgs.Empty);
		};
		var control = new CreatePasswordControl(vm);
		if (page.OwnerWindowVM is IModalControls)
			((IModalControls)page.OwnerWindowVM).ModalControls.Show(new ModalControlItem { UserControl = control });
		else
			new LorvaTia.Controls.BaseDialog { Owner = page.OwnerWindow, UserControl = control }.ShowDialog();
	}
}
