/*
 * Drives the caller list window through PhoneLine. The tests cover placement, the tray menu, calls
 * reaching the list and the serial port, the list limit, hook-off handling and closing. Each test
 * builds its own PhoneLine, which sets the port and list size before Start and closes the window
 * when disposed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GARVIVEX.Tests
{
    public class FormMainTests
    {
        [Fact]
        public void StartShowsTheCallerListAtTheRightEdgeAtFullHeight()
        {
            using (var line = new PhoneLine())
            {
                var list = line.Start();
                Assert.Equal(new[] { "Number", "Date/Time" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                var screen = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(new[] { screen.Width, 0, screen.Height }, new[] { line.Form.Right, line.Form.Top, line.Form.Height });
                // FormMain.serialPort is static, so it is checked on the class, not the form.
                Assert.True(FormMain.serialPort.IsOpen);
            }
        }

        [Fact]
        public void TrayMenuHidesAndShowsTheWindow()
        {
            using (var line = new PhoneLine())
            {
                line.Start();
                PhoneLine.Click("Hide", line.Form);
                Assert.False(line.Form.Visible);
                PhoneLine.Click("Show", line.Form);
                Assert.True(line.Form.Visible);
            }
        }

        [Fact]
        public void RingWithCallerIdReachesTheListAndTheSerialPort()
        {
            using (var line = new PhoneLine())
            {
                var list = line.Start();
                line.Send("5551234");
                Assert.Equal(new[] { "5551234" }, PhoneLine.NumbersUntil(list, "5551234"));
                // The expected output uses the time the list shows, as MMdd and 24-hour HHmm, with
                // each line ending in \n\r. A call at 14:05 gives TIME 1405.
                var time = DateTime.Parse(list.Items[0].SubItems[1].Text);
                string expected = $"RING\n\rDATE {time:MMdd}\n\rTIME {time:HHmm}\n\rNMBR 5551234\n\r";
                // Read gives up after 10 seconds and returns only what arrived, so a short reply
                // fails the comparison.
                Assert.Equal(expected, line.Read(expected.Length));
            }
        }

        [Fact]
        public void CallPastMaxListviewItemsDropsTheOldest()
        {
            using (var line = new PhoneLine())
            {
                // The limit is set before Start, so the window reads 2 when built.
                Properties.Settings.Default.MaxListviewItems = 2;
                var list = line.Start();
                foreach (string number in new[] { "5550001", "5550002", "5550003" })
                {
                    line.Send(number);
                    // Waits for each call to show before sending the next, which keeps the calls
                    // in order.
                    PhoneLine.NumbersUntil(list, number);
                }
                Assert.Equal(new[] { "5550002", "5550003" }, PhoneLine.NumbersUntil(list, "5550003"));
            }
        }

        [Fact]
        public void HookOffIsForwardedOnlyWithoutRing()
        {
            using (var line = new PhoneLine())
            {
                var list = line.Start();
                line.Send("hookoff");
                Assert.Equal(new[] { "" }, PhoneLine.NumbersUntil(list, ""));
                line.Send("5551234");
                PhoneLine.NumbersUntil(list, "5551234");
                // This hook-off follows a ring, so no empty row appears between the two calls.
                line.Send("hookoff");
                line.Send("5559876");
                Assert.Equal(new[] { "", "5551234", "5559876" }, PhoneLine.NumbersUntil(list, "5559876"));
            }
        }

        [Fact]
        public void NoDeviceOpensNoSerialPort()
        {
            // Without a device the event source is left unset.
            using (var line = new PhoneLine(device: false))
            {
                line.Start();
                Assert.False(FormMain.serialPort.IsOpen);
            }
        }

        [Fact]
        public void ExitClosesTheWindowAndTheSerialPort()
        {
            using (var line = new PhoneLine())
            {
                line.Start();
                // Exit from the tray disposes the window and closes the port.
                PhoneLine.Click("Exit", line.Form);
                Assert.True(line.Form.IsDisposed);
                Assert.False(FormMain.serialPort.IsOpen);
            }
        }
    }
}
