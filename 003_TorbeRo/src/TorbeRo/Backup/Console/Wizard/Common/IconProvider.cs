using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;

/// <summary>
/// The shared small icons of the console's trees and lists (built once, on first use), and the
/// check-box state images of the trees with tri-state selection.
/// Small icons: 0 folder, 1 file, 2 local disk, 3 computer, 4 removable disk, 5 network share,
/// 6 bucket, 7 database, 8 Exchange, 9 virtual machine, 10 cloud account, 11 network disk account.
/// State icons: 0 unchecked, 1 checked, 2 partly checked.
/// </summary>
public static class IconProvider
{
    private const int FolderIndex = 0;
    private const int FileIndex = 1;
    private const int CloudAccountIndex = 10;
    private const int FileSystemAccountIndex = 11;

    private static readonly object s_sync = new object();
    private static ImageList s_images;
    private static ImageList s_stateImages;

    /// <summary>The small icons (see the class summary for the order).</summary>
    public static ImageList GetImageList()
    {
        lock (s_sync)
        {
            if (s_images == null)
            {
                s_images = NewList(Resources.folder, Resources.file, Resources.disk, Resources.my_comp,
                                   Resources.removable_disk, Resources.shared_folder, Resources.bucket,
                                   Resources.database16, Resources.exchange_16, Resources.vmwareBackup_16,
                                   Resources.disk_cloud, Resources.disk_net);
            }
            return s_images;
        }
    }

    /// <summary>The check-box state icons: unchecked, checked, partly checked.</summary>
    public static ImageList GetStateImages()
    {
        lock (s_sync)
        {
            if (s_stateImages == null)
                s_stateImages = NewList(Resources.uncheck, Resources.check, Resources.check_grey);
            return s_stateImages;
        }
    }

    public static ImageList GetImageListSmall() { return GetImageList(); }
    public static ImageList GetTreeImages() { return GetImageList(); }
    public static ImageList Images { get { return GetImageList(); } }

    public static ImageList ImageListInState { get { return GetStateImages(); } }

    /// <summary>Icon of an item of a backup: a folder when the path ends with a separator, else a file.</summary>
    public static int GetFileIconIndex(string name)
    {
        if (!string.IsNullOrEmpty(name) &&
            (name.EndsWith(Path.DirectorySeparatorChar.ToString()) || name.EndsWith(Path.AltDirectorySeparatorChar.ToString())))
            return FolderIndex;
        return FileIndex;
    }

    public static int GetIconIndex(string name) { return GetFileIconIndex(name); }

    /// <summary>Icon of a storage account: a disk for a file system account, a cloud for the others.</summary>
    public static int GetConnectionIconIndex(BaseConnection connection)
    {
        return connection is FileSystemConnection ? FileSystemAccountIndex : CloudAccountIndex;
    }

    public static int GetAccountIcon(BaseConnection connection) { return GetConnectionIconIndex(connection); }

    private static ImageList NewList(params Image[] images)
    {
        var list = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        foreach (Image image in images)
            list.Images.Add(image);
        return list;
    }
}
