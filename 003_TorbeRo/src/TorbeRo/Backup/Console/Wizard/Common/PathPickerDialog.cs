using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The console's folder picker (the system folder browser). The callers name its members in
/// several ways; the aliases below all reach the same path. With relative paths on, the chosen
/// path is given without its root (drive or share), e.g. C:\Data\Docs gives Data\Docs.
/// </summary>
public class PathPickerDialog : IDisposable
{
    private readonly FolderBrowserDialog m_dialog = new FolderBrowserDialog();
    private bool m_relative;

    public string SelectedPath
    {
        get { return m_relative ? MakeRelative(m_dialog.SelectedPath) : m_dialog.SelectedPath; }
        set { m_dialog.SelectedPath = value ?? string.Empty; }
    }

    public string Path
    {
        get { return SelectedPath; }
    }

    public void SetSelectedPath(string path) { SelectedPath = path; }
    public void SetInitalPath(string path) { SelectedPath = path; }
    public void SetPath(string path) { SelectedPath = path; }
    public string GetSelectedPath() { return SelectedPath; }
    public string GetSelectedFolderPath() { return SelectedPath; }

    public void SetShowNewFolderButton(bool show)
    {
        m_dialog.ShowNewFolderButton = show;
    }

    public void SetRelative(bool relative)
    {
        m_relative = relative;
    }

    public DialogResult ShowDialog()
    {
        return m_dialog.ShowDialog();
    }

    public DialogResult ShowDialog(IWin32Window owner)
    {
        return m_dialog.ShowDialog(owner);
    }

    public DialogResult DoModal()
    {
        return ShowDialog();
    }

    private static string MakeRelative(string path)
    {
        if (string.IsNullOrEmpty(path))
            return path;
        string root = System.IO.Path.GetPathRoot(path);
        return string.IsNullOrEmpty(root) ? path : path.Substring(root.Length).TrimStart('\\', '/');
    }

    public void Dispose()
    {
        m_dialog.Dispose();
    }
}
