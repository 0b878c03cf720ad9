// Stand-in for Microsoft.WindowsCE.Forms.DocumentList, the device's document picker: a list of
// the files under My Documents and its subfolders that match Filter ("Name|*.ext"). Activating
// one (double-click) raises DocumentActivated with its full path.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public delegate void DocumentListEventHandler(object sender, DocumentListEventArgs e);

    public class DocumentListEventArgs : EventArgs
    {
        public string Path;
    }

    public class DocumentList : ListBox
    {
        public event DocumentListEventHandler DocumentActivated;

        public string Filter
        {
            set
            {
                Items.Clear();
                Items.AddRange(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), value.Substring(value.IndexOf('|') + 1), SearchOption.AllDirectories));
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            Activate();
        }

        private void Activate()
        {
            if (SelectedItem != null && DocumentActivated != null)
            {
                DocumentListEventArgs e = new DocumentListEventArgs();
                e.Path = (string)SelectedItem;
                DocumentActivated(this, e);
            }
        }
    }
}
