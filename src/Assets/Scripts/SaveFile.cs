/*
 * Shows a Windows Forms save dialog with a suggested name and an optional start folder. Only when
 * the user confirms does it raise the static OnEvent with the full path and its file-name part, so
 * listeners must subscribe before the call.
 */
using System;
using System.IO;
using System.Windows.Forms;

/// <summary>Save-file dialog; OK raises OnEvent(chosen path, its last part).</summary>
public class SaveFile
{
    public static event Action<string, string> OnEvent;

    public void GetSaveFile(string name)
    {
        GetSaveFile(name, null);
    }

    public void GetSaveFile(string name, string folder)
    {
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
            dialog.FileName = name;
            dialog.InitialDirectory = folder;
            dialog.AddExtension = false;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Copying the event to a local first stops a listener that unsubscribes in the
                // meantime from causing a null call.
                Action<string, string> handler = OnEvent;
                if (handler != null)
                {
                    handler(dialog.FileName, Path.GetFileName(dialog.FileName));
                }
            }
        }
    }
}
