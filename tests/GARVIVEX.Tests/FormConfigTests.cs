/*
 * Checks the settings dialog through the tray menu: it shows the stored values, OK saves edited
 * ones, and closing without OK saves nothing.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GARVIVEX.Tests
{
    public class FormConfigTests
    {
        static FormConfig Open()
        {
            // Opens the dialog from the tray menu; Single fails unless exactly one dialog is open.
            PhoneLine.Click("Settings");
            return Application.OpenForms.OfType<FormConfig>().Single();
        }

        [Fact]
        public void OkStoresTheSettingsAndClosingWithoutOkKeepsThem()
        {
            Properties.Settings.Default.COMPort = "COM1";
            Properties.Settings.Default.MaxListviewItems = 20;
            // Saves a baseline, so the dialog must show COM1 and 20.
            Properties.Settings.Default.Save();
            var config = Open();
            var port = (ComboBox)config.Controls["comboBoxCOMPort"];
            var count = (NumericUpDown)config.Controls["numericMaxListviewItems"];
            Assert.Equal(("COM1", 20m), (port.Text, count.Value));
            port.Text = "/dev/ttyUSB0";
            count.Value = 5;
            ((Button)config.Controls["buttonOK"]).PerformClick();
            // Reload rereads the stored values, so the check proves OK saved them rather than only
            // setting them.
            Properties.Settings.Default.Reload();
            Assert.Equal(("/dev/ttyUSB0", 5), (Properties.Settings.Default.COMPort, Properties.Settings.Default.MaxListviewItems));

            config = Open();
            ((ComboBox)config.Controls["comboBoxCOMPort"]).Text = "COM2";
            config.Close();
            Assert.Equal("/dev/ttyUSB0", Properties.Settings.Default.COMPort);
        }
    }
}
