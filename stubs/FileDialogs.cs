// Stand-ins for the device's picture pickers (JWMDPictureBrowserControl.PictureBrowser and
// Microsoft.WindowsMobile.Forms.SelectPictureDialog): both hand on to OpenFileDialog, and
// FileName is "" after a cancel.
using System;
using System.Windows.Forms;

namespace JWMDPictureBrowserControl
{
    public class PictureBrowser
    {
        public string InitialDirectory = string.Empty;
        /// <summary>An extension such as ".png".</summary>
        public string Filter = string.Empty;
        public string Title = string.Empty;
        public string FileName = string.Empty;

        public void ShowDialog()
        {
            FileName = Pick(InitialDirectory, Filter + "|*" + Filter, Title);
        }

        /// <summary>The file picked in an OpenFileDialog, or "" after a cancel.</summary>
        internal static string Pick(string initialDirectory, string filter, string title)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = initialDirectory;
                dialog.Filter = filter;
                dialog.Title = title;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }
    }
}

namespace Microsoft.WindowsMobile.Forms
{
    public class SelectPictureDialog
    {
        public string Title = string.Empty;
        /// <summary>A filter such as "GIF Files|*.gif".</summary>
        public string Filter = string.Empty;
        public string FileName = string.Empty;

        public void ShowDialog()
        {
            // The device's picker starts in My Documents.
            FileName = JWMDPictureBrowserControl.PictureBrowser.Pick(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Filter, Title);
        }
    }
}
