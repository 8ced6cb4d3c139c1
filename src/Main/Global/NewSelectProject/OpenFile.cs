/*
 * GetOpenFile shows a Windows Forms open dialog with the given filter and title. Only when the
 * user confirms does it raise the static OpenEvent with the full path and the file name. The
 * public filter strings are ready-made arguments in the "label|patterns" form the dialog takes.
 */
using System;
using System.IO;
using System.Windows.Forms;

/// <summary>Open-file dialog; OK raises OpenEvent(full path, file name).</summary>
public class OpenFile
{
    public static event Action<string, string> OpenEvent;

    public string xmlFilter = "xml (*.xml)|*.xml";
    public string modelFilter = "obj (*.obj)|*.obj";
    public string textureFilter = "png, jpg (*.png;*.jpg)|*.png;*.jpg";
    public string sourceFilter = "mp3 (*.mp3)|*.mp3";
    public string videoFilter = "mp4, avi, wma (*.mp4;*.avi;*.wma)|*.mp4;*.avi;*.wma";

    public void GetOpenFile(string filter, string title)
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Filter = filter;
            dialog.Title = title;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Action<string, string> handler = OpenEvent;
                if (handler != null)
                {
                    handler(dialog.FileName, Path.GetFileName(dialog.FileName));
                }
            }
        }
    }
}
