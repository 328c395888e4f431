using System.Runtime.InteropServices;

/// <summary>
/// Windows' common dialogs.
/// </summary>
public class WindowsApi
{
	[DllImport("comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
	public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

	/// <summary>
	/// Shows the save dialog; true when the user chose a file, its path then in ofn.file.
	/// </summary>
	public static bool SaveFileName([In, Out] OpenFileName ofn)
	{
		return GetSaveFileName(ofn);
	}
}
