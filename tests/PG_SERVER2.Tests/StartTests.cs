/*
 * Checks the program's start state and two of its menu dialogs through the shared fixture's main
 * window. Menu clicks a menu item on the UI thread, and PerformClick does not return until the
 * modal dialog it opens is closed. A 100 ms timer on the same thread therefore ticks inside that
 * modal loop and hands the dialog to an answer callback that fills it in and closes it. ScanPG
 * builds on Menu, while Listed and Table read the scan's result back from PGDevice.xml and from
 * the connection manager's table.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CommonLib.LOG;
using Xunit;

namespace PG_SERVER2.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void StartLoadsShippedConfigAndLogsStartLine()
        {
            Assert.Equal("127.0.0.1", FormMain.configvalue.strRabbitMQServerIP);
            // The password is compared as the encrypted string stored in the config.
            Assert.Equal("qBNt4Z1+tLo=", FormMain.configvalue.strRabbitMQEnCyptPassword);
            // Today's log file must contain the start line.
            Assert.Contains("PG_SERVER2 start", File.ReadAllText(LogStorage.Logs.TodayFile));
        }

        /// <summary>
        /// Clicks an item of the main window's menu; the dialog it opens is answered on the UI thread
        /// by a timer that ticks in its modal loop
        /// </summary>
        void Menu(string item, Action<Form> answer)
        {
            UiThread.Invoke(() =>
            {
                // The timer is disposed when PerformClick returns, which is after the dialog has
                // closed.
                using (Timer timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Ticks before the dialog appears find no visible modal form and simply
                        // return.
                        Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                        if (dlg == null)
                            return;
                        // Stopped before answering, so a tick during the dialog's closing cannot
                        // answer it again.
                        timer.Stop();
                        answer(dlg);
                    };
                    timer.Start();
                    // Single throws unless exactly one top-level item has this text.
                    program.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
                }
            });
        }

        /// <summary>
        /// Scan PG with the dialog's address list set to ips, closed by the button of that text
        /// </summary>
        void ScanPG(string button, params string[] ips)
        {
            Menu("Scan PG", dlg =>
            {
                // The dialog has a single TextBox, which takes one address per line.
                dlg.Controls.OfType<TextBox>().Single().Text = string.Join(Environment.NewLine, ips);
                dlg.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            });
        }

        static string[] Listed()
        {
            // The relative path resolves against the output folder that the fixture made current.
            return XDocument.Load("PGDevice.xml").Descendants("LanIP").Select(x => x.Value).ToArray();
        }

        static string[] Table()
        {
            return FormMain.ConnManager.dtPG.Rows.Cast<DataRow>().Select(r => r["IP_Address"].ToString()).ToArray();
        }

        [Fact]
        public void ScanPGKeepsAnAddedAddressAndCancelChangesNothing()
        {
            // The finally block scans back to the first two addresses.
            string[] ips = { "127.0.0.11", "127.0.0.12", "127.0.0.13" };
            try
            {
                ScanPG("OK", ips);
                Assert.Equal(ips, Listed());
                Assert.Equal(ips, Table());
                // The added address must also be written to dtPGIP.xml.
                Assert.Contains("<IP_Address>127.0.0.13</IP_Address>", File.ReadAllText("dtPGIP.xml"));
                Assert.True(program.PG("1-1").bConnect);

                // Cancel with another address must leave the file and the table as they were.
                ScanPG("Cancel", "127.0.0.14");
                Assert.Equal(ips, Listed());
                Assert.Equal(ips, Table());
                Assert.True(program.PG("1-2").bConnect);
            }
            finally
            {
                ScanPG("OK", ips.Take(2).ToArray());
            }
            // After the restore, both PGs must still be connected.
            Assert.Equal(ips.Take(2), Table());
            Assert.True(program.PG("1-1").bConnect && program.PG("1-2").bConnect);
        }

        [Fact]
        public void AnalyserSettingsAreSavedToConfigForTheNextStart()
        {
            ConfigValue cfg = FormMain.configvalue;
            string type = cfg.strInstType;
            int port = cfg.nCDC1MainPort;
            try
            {
                Menu("Analyser Settings", dlg =>
                {
                    dlg.Controls.OfType<ComboBox>().Single().SelectedItem = "CDC";
                    ((NumericUpDown)dlg.Controls.Find("nCDC1MainPort", true).Single()).Value = 9;
                    dlg.Controls.OfType<Button>().Single().PerformClick();
                });
                // Read back from the file, not from memory, so the dialog must have saved it.
                ConfigValue saved = ConfigValue.Load(ConfigValue.ConfigFile);
                Assert.Equal("CDC", saved.strInstType);
                Assert.Equal(9, saved.nCDC1MainPort);
            }
            finally
            {
                cfg.strInstType = type;
                cfg.nCDC1MainPort = port;
                // The old values are written back and saved, so the next start reads them.
                cfg.Save(ConfigValue.ConfigFile);
            }
        }
    }
}
