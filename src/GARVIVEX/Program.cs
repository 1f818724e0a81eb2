/*
 * Runs FormMain as the application's main window, with a tray icon whose menu shows it, hides it,
 * opens FormConfig, or exits. The icon is disposed after Application.Run returns so it leaves the
 * tray.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GARVIVEX
{
    static class Program
    {
        /// <summary>
        /// Kept static so the menu handlers can reach the running form.
        /// </summary>
        static FormMain frm;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            NotifyIcon notifyIcon = new NotifyIcon();
            notifyIcon.ContextMenuStrip = GetContextMenu();
            
            
            // The relative path resolves against the process's current working directory.
            notifyIcon.Icon = new Icon("phone.ico");
            notifyIcon.Visible = true;

            frm = new FormMain();
            
            Application.Run(frm);
            notifyIcon.Dispose();
        }

        private static ContextMenuStrip GetContextMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Show", null, Show_Click);
            menu.Items.Add("Hide", null, Hide_Click);
            menu.Items.Add("Settings", null, Settings_Click);

            menu.Items.Add(new ToolStripSeparator());

            menu.Items.Add("Exit", null, Exit_Click);

            return menu;
        }

        private static void Show_Click(object sender, EventArgs e)
        {
            frm.Show();
        }

        private static void Hide_Click(object sender, EventArgs e)
        {
            frm.Hide();
        }

        private static void Settings_Click(object sender, EventArgs e)
        {
            new FormConfig().Show();
        }

        private static void Exit_Click(object sender, System.EventArgs e)
        {
            // Closing the form first runs FormMain_FormClosed, which releases the serial port and
            // device, before the message loop ends.
            frm.Close();
            Application.Exit();
        }        
    }
}
