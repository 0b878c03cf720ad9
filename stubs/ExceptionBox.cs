// Stand-in for the ExceptionBox library: a small form with a message and the exception's text,
// closed by OK.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExceptionBox
{
    public enum ExceptionIcons { Error }

    public class Window : Form
    {
        public Window(string title, ExceptionIcons icon, string message, Exception exception)
        {
            TextBox text = new TextBox();
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.Dock = DockStyle.Fill;
            text.Text = message + "\r\n\r\n" + exception;
            MainMenu menu = new MainMenu();
            menu.MenuItems.Add("OK", delegate { Close(); });
            Controls.Add(text);
            Menu = menu;
            Text = title;
            ClientSize = new Size(240, 268);
        }
    }
}
