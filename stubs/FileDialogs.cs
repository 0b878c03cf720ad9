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

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = InitialDirectory;
                dialog.Filter = Filter + "|*" + Filter;
                dialog.Title = Title;
                DialogResult result = dialog.ShowDialog();
                FileName = result == DialogResult.OK ? dialog.FileName : string.Empty;
                return result;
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

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The device's picker starts in My Documents.
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dialog.Filter = Filter;
                dialog.Title = Title;
                DialogResult result = dialog.ShowDialog();
                FileName = result == DialogResult.OK ? dialog.FileName : string.Empty;
                return result;
            }
        }
    }
}
