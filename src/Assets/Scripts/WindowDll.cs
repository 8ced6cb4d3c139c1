/*
 * Opens a file dialog through the native GetOpenFileName call. A Windows Forms dialog built from
 * the same OpenFileName record is used only when comdlg32 or that entry point cannot be loaded,
 * and that fallback puts the chosen path in ofn.file.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>comdlg32's open-file dialog; an OpenFileDialog where that library is absent.</summary>
public static class WindowDll
{
    [DllImport("Comdlg32.dll", EntryPoint = "GetOpenFileName", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    private static extern bool NativeGetOpenFileName([In, Out] OpenFileName ofn);

    public static bool GetOpenFileName([In, Out] OpenFileName ofn)
    {
        try
        {
            return NativeGetOpenFileName(ofn);
        }
        catch (DllNotFoundException)
        {
        }
        catch (EntryPointNotFoundException)
        {
        }
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            // The native filter is a series of strings each ended by a NUL. Trailing NULs are
            // trimmed and the rest become '|', so "Text\0*.txt\0\0" becomes "Text|*.txt", the form
            // OpenFileDialog takes.
            dialog.Filter = ofn.filter == null ? string.Empty : ofn.filter.TrimEnd('\0').Replace('\0', '|');
            dialog.Title = ofn.title;
            dialog.InitialDirectory = ofn.initialDir;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            ofn.file = dialog.FileName;
            return true;
        }
    }
}
