using System.Windows.Forms;

namespace WOL
{
    /// <summary>
    /// Lets a form cover the whole screen and gives the screen back.
    /// </summary>
    public static class WindowTools
    {
        public static void MakeMobileFullScreen(Form form)
        {
            form.FormBorderStyle = FormBorderStyle.None;
            form.WindowState = FormWindowState.Maximized;
            form.Bounds = Screen.FromControl(form).Bounds;
        }

        public static void UnMakeMobileFullScreen(Form form)
        {
            form.WindowState = FormWindowState.Normal;
            form.FormBorderStyle = FormBorderStyle.Sizable;
        }
    }
}
