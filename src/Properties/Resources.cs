using System.Drawing;

namespace IconChanger.Properties
{
    /// <summary>
    /// The images embedded in the assembly from the Properties folder.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap back_to_parent_folder
        {
            get { return GetImage("back_to_parent_folder"); }
        }
        internal static Bitmap paint_file
        {
            get { return GetImage("paint_file"); }
        }
        private static Bitmap GetImage(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("IconChanger.Properties." + name + ".png"));
        }
    }
}
