/*
 * Shows a borderless caller-ID window and forwards incoming caller numbers to a serial port. On
 * load, the form's window handle is given to the AD101Device library, and a serial port is opened
 * using saved settings. DefWndProc catches WM_USBLINEMSG and passes it to OnDeviceMsg, which
 * splits wParam into an event code and a line number. Caller-ID events and some line-state events
 * read the number and hand it to OnCallerID. OnCallerID logs the number in the list view and
 * writes a RING/DATE/TIME/NMBR text block to the serial port. Closing the form closes the port and
 * then frees the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;

/// <summary>
/// Passed by ref to AD101_GetParameter and AD101_SetParameter, so the order of these six Int32
/// fields is the memory layout the native side reads and writes.
/// </summary>
public struct AD101DEVICEPARAMETER
{
    public Int32 nRingOn;
    public Int32 nRingOff;
    public Int32 nHookOn;
    public Int32 nHookOff;
    public Int32 nStopCID;
    public Int32 nNoLine;
}

namespace GARVIVEX
{
    public class FormMain : Form
    {
        /// <summary>
        /// Shared static port that FormMain_Load configures and opens, and only when device
        /// initialization returns nonzero; OnCallerID writes to it and FormMain_FormClosed closes
        /// it.
        /// </summary>
        public static SerialPort serialPort = new SerialPort();

        private string COMPort;
        /// <summary>
        /// Upper bound on list rows, read from settings in FormMain_Load; it stays 0 if device
        /// initialization fails, because the settings are only read in that branch.
        /// </summary>
        private int MaxListviewItems;

        private ListView listViewPhone;

        //CallerID msg
        public const int MCU_BACKID = 0x07;
        /// <summary>
        /// These codes are compared with the low 16 bits of wParam; for MCU_BACKSTATE, lParam
        /// carries one of the line-state values declared below.
        /// </summary>
        public const int MCU_BACKSTATE = 0x08;
        public const int MCU_BACKCID = 0x09;
        public const int MCU_BACKDIGIT = 0x0a;
        public const int MCU_BACKDEVICE = 0x0b;
        public const int MCU_BACKPARAM = 0x0c;
        public const int MCU_BACKCPUID = 0x0d;
        public const int MCU_BACKCOLLATERAL = 0x0e;

        /// <summary>
        /// These codes still fit in the low word that OnDeviceMsg extracts, so they compare
        /// correctly against nCode.
        /// </summary>
        public const int MCU_BACKDISABLE = 0xff;
        public const int MCU_BACKENABLE = 0xee;
        public const int MCU_BACKMISSED = 0xaa;
        public const int MCU_BACKTALK = 0xbb;



        //CPU param

        public const int HKONSTATEPRA = 0x01;
        /// <summary>
        /// Line-state values read from lParam only inside the MCU_BACKSTATE case. Some numbers
        /// overlap the MCU_BACK codes (RINGONSTATE equals MCU_BACKID), which is harmless because
        /// each set is tested in a separate switch.
        /// </summary>
        public const int HKONSTATEPRB = 0x02;
        public const int HKONSTATENOPR = 0x03;
        public const int HKOFFSTATEPRA = 0x04;
        public const int HKOFFSTATEPRB = 0x05;
        public const int NO_LINE = 0x06;
        public const int RINGONSTATE = 0x07;
        public const int RINGOFFSTATE = 0x08;
        public const int NOHKPRA = 0x09;
        public const int NOHKPRB = 0x0A;
        public const int NOHKNOPR = 0x0B;

        //msg 

        public const Int32 WM_USBLINEMSG = (0x0400 + 0xB4);

        /// <summary>
        /// Native entry points in AD101Device.dll. Output strings come back through
        /// caller-allocated StringBuilders, and this form sizes each one at 128 characters.
        /// </summary>
        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_InitDevice(Int32 hWnd);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetDevice();

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetCPUVersion(Int32 nLine, StringBuilder szCPUVersion);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_ReadCPUID(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetCPUID(Int32 nLine, StringBuilder szCPUID);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetCallerID(Int32 nLine, StringBuilder szCallerIDBuffer, StringBuilder szName, StringBuilder szTime);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetDialDigit(Int32 nLine, StringBuilder szDialDigitBuffer);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetCollateralDialDigit(Int32 nLine, StringBuilder szDialDigitBuffer);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetState(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetRingIndex(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetTalkTime(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetParameter(Int32 nLine, ref AD101DEVICEPARAMETER tagParameter);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_ReadParameter(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetParameter(Int32 nLine, ref AD101DEVICEPARAMETER tagParameter);

        [DllImport("AD101Device.dll")]
        public static extern void AD101_FreeDevice();

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_GetCurDevCount();

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_ChangeWindowHandle(Int32 hWnd);

        [DllImport("AD101Device.dll")]
        public static extern void AD101_ShowCollateralPhoneDialed(bool bShow);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetLED(Int32 nLine, Int32 enumLed);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetBusy(Int32 nLine, Int32 enumLineBusy);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetLineStartTalk(Int32 nLine);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetDialOutStartTalkingTime(Int32 nSecond);

        [DllImport("AD101Device.dll")]
        public static extern Int32 AD101_SetRingOffTime(Int32 nSecond);

        /// <summary>
        /// Int32 values intended for the enumLed argument of AD101_SetLED.
        /// </summary>
        private enum LEDTYPE
        {
            LED_CLOSE = 1,
            LED_RED = 2,
            LED_GREEN = 3,
            LED_YELLOW = 4,
            LED_REDSLOW = 5,
            LED_GREENSLOW = 6,
            LED_YELLOWSLOW = 7,
            LED_REDQUICK = 8,
            LED_GREENQUICK = 9,
            LED_YELLOWQUICK = 10
        }

        private enum ENUMLINEBUSY
        {
            LINEBUSY = 0,
            LINEFREE = 1,
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so Width is already 410 when Left is computed. For
        /// example, a 1920-pixel-wide working area gives Left = 1510. The window is then stretched
        /// to the full working-area height.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();

            //position on right side of screen and full height
            int screenWidth = Screen.PrimaryScreen.WorkingArea.Width;
            int screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
            this.Left = screenWidth - this.Width;
            this.Top = 0;
            this.Height = screenHeight;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            listViewPhone.Columns.Clear();
            listViewPhone.Columns.Add("Number", 150, HorizontalAlignment.Center);
            listViewPhone.Columns.Add("Date/Time", 230, HorizontalAlignment.Center);

            // The library treats a nonzero return as success. The form's handle is passed in, and
            // device messages for this window come back as WM_USBLINEMSG through DefWndProc.
            if (AD101_InitDevice(Handle.ToInt32()) != 0)
            {
                AD101_GetDevice();
                // Passes 3 and 7 as second counts, matching the nSecond parameter names.
                AD101_SetDialOutStartTalkingTime(3);
                AD101_SetRingOffTime(7);

                COMPort = Properties.Settings.Default.COMPort;
                MaxListviewItems = Properties.Settings.Default.MaxListviewItems;

                serialPort.PortName = COMPort;
                // Only the name and baud rate are set; the other SerialPort properties keep their
                // defaults (8 data bits, no parity, one stop bit).
                serialPort.BaudRate = 9600;
                serialPort.Open();
            }
        }

        /// <summary>
        /// Closes the port before releasing the device library.
        /// </summary>
        private void FormMain_FormClosed(Object sender, FormClosedEventArgs e)
        {
            serialPort.Close();
            AD101_FreeDevice();
        }

        /// <summary>
        /// Stamps the number with the current local time, adds it to the list, and sends a
        /// four-line block to the serial port.
        /// </summary>
        void OnCallerID(string nmbr)
        {
            DateTime curTime = DateTime.Now;
            string date = "DATE ";
            // Month and day are zero-padded, so 5 March becomes "DATE 0305"; each line ends with
            // "\n\r", a line feed followed by a carriage return.
            date += curTime.Month.ToString("00");
            date += curTime.Day.ToString("00");
            date += "\n\r";

            string time = "TIME ";
            // Uses the 24-hour clock, so 14:07 becomes "TIME 1407".
            time += curTime.Hour.ToString("00");
            time += curTime.Minute.ToString("00");
            time += "\n\r";

            string number = "NMBR ";
            number += nmbr;
            number += "\n\r";

            // The second column uses DateTime.ToString(), so its format follows the current
            // culture, unlike the serial text.
            ListViewItem item = new ListViewItem(new string[]{nmbr, curTime.ToString()});
            listViewPhone.Items.Add(item);

            // At most one row is removed per call, the oldest at index 0, which holds the count at
            // MaxListviewItems once it is reached. With a limit of 0, the row just added is
            // removed at once.
            if (listViewPhone.Items.Count > MaxListviewItems)
            {
                listViewPhone.Items[0].Remove();
            }

            // The text is sent as four separate writes, in the order RING, DATE, TIME, NMBR.
            serialPort.Write("RING\n\r");
            serialPort.Write(date);
            serialPort.Write(time);
            serialPort.Write(number);
        }

        void OnDeviceMsg(IntPtr wParam, IntPtr Lparam)
        {
            // wParam packs the line number in the high word and the event code in the low word.
            // For example, 0x00010009 (65545) gives nCode 9 (MCU_BACKCID) and nLine 1.
            Int32 nCode = wParam.ToInt32() % 65536;
            Int32 nLine = wParam.ToInt32() / 65536;
            switch (nCode)
            {
                case MCU_BACKDISABLE:
                    break;
                case MCU_BACKENABLE:
                    break;

                case MCU_BACKID:
                    break;

                case MCU_BACKCID:
                    // The name and time are fetched along with the number, but only the number is
                    // passed on.
                    StringBuilder szNumberStrBuffer = new StringBuilder(128);
                    StringBuilder szTimeStrBuffer = new StringBuilder(128);
                    StringBuilder szNameStrBuffer = new StringBuilder(128);
                    AD101_GetCallerID(nLine, szNumberStrBuffer, szNameStrBuffer, szTimeStrBuffer);

                    OnCallerID(szNumberStrBuffer.ToString());
                    break;

                case MCU_BACKSTATE:
                    switch ((Int32)Lparam)
                    {
                        case HKONSTATEPRA:
                            break;
                        case HKONSTATEPRB:
                            break;
                        case HKONSTATENOPR:
                            break;
                        case HKOFFSTATEPRA:
                            StringBuilder numberHookOffA = new StringBuilder(128);
                            StringBuilder nameHookOffA = new StringBuilder(128);
                            StringBuilder timeHookOffA = new StringBuilder(128);
                            // Because || short-circuits, AD101_GetRingIndex is only called when
                            // AD101_GetCallerID returns 1 or more. The number is forwarded
                            // whenever either result is below 1, and it may be an empty string if
                            // the buffer was never filled.
                            if ((AD101_GetCallerID(nLine, numberHookOffA, nameHookOffA, timeHookOffA) < 1) || (AD101_GetRingIndex(nLine) < 1))
                            {
                                OnCallerID(numberHookOffA.ToString());
                            }
                            break;
                        // Applies the same forwarding rule as HKOFFSTATEPRA.
                        case HKOFFSTATEPRB:
                            StringBuilder numberHookOffB = new StringBuilder(128);
                            StringBuilder nameHookOffB = new StringBuilder(128);
                            StringBuilder timeHookOffB = new StringBuilder(128);
                            if ((AD101_GetCallerID(nLine, numberHookOffB, nameHookOffB, timeHookOffB) < 1) || (AD101_GetRingIndex(nLine) < 1))
                            {
                                OnCallerID(numberHookOffB.ToString());
                            }
                            break;
                        // Applies the same forwarding rule as the hook-off states.
                        case NO_LINE:
                            StringBuilder numberNoLine = new StringBuilder(128);
                            StringBuilder nameNoLine = new StringBuilder(128);
                            StringBuilder timeNoLine = new StringBuilder(128);
                            if ((AD101_GetCallerID(nLine, numberNoLine, nameNoLine, timeNoLine) < 1) || (AD101_GetRingIndex(nLine) < 1))
                            {
                                OnCallerID(numberNoLine.ToString());
                            }
                            break;
                        case RINGONSTATE:
                            break;
                        case RINGOFFSTATE:
                            break;
                        case NOHKPRA:
                            break;
                        case NOHKPRB:
                            break;
                        case NOHKNOPR:
                            // Makes the same two queries as the hook-off states but forwards no
                            // number.
                            StringBuilder numberNoHook = new StringBuilder(128);
                            StringBuilder nameNoHook = new StringBuilder(128);
                            StringBuilder timeNoHook = new StringBuilder(128);
                             if ((AD101_GetCallerID(nLine, numberNoHook, nameNoHook, timeNoHook) < 1) || (AD101_GetRingIndex(nLine) < 1))
                             {
                             }
                            break;

                    }
                    break;

                case MCU_BACKDIGIT:
                    break;

                case MCU_BACKCOLLATERAL:
                    break;

                case MCU_BACKDEVICE:
                    break;

                case MCU_BACKPARAM:
                    break;

                case MCU_BACKCPUID:
                    break;

                case MCU_BACKMISSED:
                    break;

                case MCU_BACKTALK:  //PSTN talking
                    break;

            }

        }

        /// <summary>
        /// The device message is handled here and not passed to base.DefWndProc; every other
        /// message goes through default processing.
        /// </summary>
        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_USBLINEMSG:
                    OnDeviceMsg(m.WParam, m.LParam);
                    break;

                default:
                    base.DefWndProc(ref m);
                    break;

            }

        }

        /// <summary>
        /// Disposes designer components when disposing is true, then lets the Form base release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Manual start position lets the constructor's Left/Top take effect. No border, control
        /// box or taskbar entry leaves the tray menu as the way to show, hide or exit.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewPhone = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listViewPhone
            // 
            this.listViewPhone.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewPhone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewPhone.Font = new System.Drawing.Font("Courier New", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewPhone.FullRowSelect = true;
            this.listViewPhone.GridLines = true;
            this.listViewPhone.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPhone.HotTracking = true;
            this.listViewPhone.HoverSelection = true;
            this.listViewPhone.Location = new System.Drawing.Point(0, 0);
            this.listViewPhone.MultiSelect = false;
            this.listViewPhone.Name = "listViewPhone";
            this.listViewPhone.Size = new System.Drawing.Size(410, 605);
            this.listViewPhone.TabIndex = 0;
            this.listViewPhone.UseCompatibleStateImageBehavior = false;
            this.listViewPhone.View = System.Windows.Forms.View.Details;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(410, 605);
            this.ControlBox = false;
            this.Controls.Add(this.listViewPhone);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "GARVIVEX";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
        }
    }
}
