/*
 * Supplies two shared ImageList objects, one of tree icons and one of check-box icons, through a
 * hidden singleton user control. The first read of either static property builds the single
 * instance. Its designer code loads the tree icons from a resource stream and names ten slots,
 * indices 0 to 9. Its constructor then replaces the contents of the check list with four images.
 * Both properties return lists owned by that same instance, so every caller shares one set of
 * images and the control itself is never shown.
 */
namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    using TorbeRo.Backup.Console.Properties;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for IconList.
	/// </summary>
    public class TreeViewIcons : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// The single instance, created on the first read of either property. Both image lists live
        /// in its component container and are disposed with it.
        /// </summary>
        private static TreeViewIcons ci = null;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required designer variable.
        /// </summary>


        private System.Windows.Forms.ImageList ImageListTreeViewIcons;
        private System.Windows.Forms.ImageList ImageListCheckIndexIcons;
		
		/// <summary>
		/// The constructor is private, so the only instance comes from the static properties.
		/// </summary>
		private TreeViewIcons()
		{
			InitializeComponent();

            // Clears whatever the designer stream loaded so the adds below fix the indices: 0
            // unchecked, 1 checked, 2 grey unchecked, 3 grey checked.
            this.ImageListCheckIndexIcons.Images.Clear();
            this.ImageListCheckIndexIcons.Images.Add((System.Drawing.Image)Resources.uncheck);
            this.ImageListCheckIndexIcons.Images.Add((System.Drawing.Image)Resources.check);
            this.ImageListCheckIndexIcons.Images.Add((System.Drawing.Image)Resources.uncheck_grey);
            this.ImageListCheckIndexIcons.Images.Add((System.Drawing.Image)Resources.check_grey);
		}

        public static System.Windows.Forms.ImageList TreeViewIconsList
		{
			get
			{
				if(ci == null)
				{
                    ci = new TreeViewIcons();
				}

				return ci.ImageListTreeViewIcons;
			}
		}
        public static System.Windows.Forms.ImageList CheckIconsList
        {
            get
            {
                if (ci == null)
                {
                    ci = new TreeViewIcons();
                }

                return ci.ImageListCheckIndexIcons;
            }
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeViewIcons));	
        
            this.ImageListTreeViewIcons         = new System.Windows.Forms.ImageList(components);
            this.ImageListCheckIndexIcons       = new System.Windows.Forms.ImageList(components);
            this.SuspendLayout();
            //
            // iconlist
            //
			
            this.ImageListTreeViewIcons.ImageStream = ((ImageListStreamer)(resources.GetObject("iconList.ImageStream")));
			this.ImageListTreeViewIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListTreeViewIcons.Images.SetKeyName(0, "error_empty_folder.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(1, "error_folder.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(2, "empty_folder.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(3, "folder.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(4, "error_empty_file.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(5, "error_file.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(6, "empty_file.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(7, "file.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(8, "root_drive.png");
            this.ImageListTreeViewIcons.Images.SetKeyName(9, "group_16.png");
            //
            // ImageListCheckIndexIcons
            //

            this.ImageListCheckIndexIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCheckIndexIcons.ImageStream")));
            this.ImageListCheckIndexIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListCheckIndexIcons.Images.SetKeyName(0, "uncheck.bmp");
            this.ImageListCheckIndexIcons.Images.SetKeyName(1, "uncheck.bmp");
            this.ImageListCheckIndexIcons.Images.SetKeyName(2, "uncheck.bmp");

            //
            // IconList
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IconList";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
