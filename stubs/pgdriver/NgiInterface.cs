// Stand-in for the PG box vendor's driver: the device interface base class and its config
// dialog. The driver's IP list is an XML file in the working folder:
//   <PGDevice><KValue>1</KValue><Items><Item><LanIP>127.0.0.11</LanIP></Item>...</Items></PGDevice>
// (KValue is optional.)
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace NgiInterface
{
    public class NgiInterfacesClass
    {
        const string LocalCfgFile = "PGDevice.xml";

        /// <summary>Full path of the driver's IP config file in the working folder.</summary>
        public void DeviceGetLocalCfgFileName(out string fileName)
        {
            fileName = Path.Combine(Environment.CurrentDirectory, LocalCfgFile);
        }

        /// <summary>Shows the dialog that edits the PG IP list; OK saves it.</summary>
        public void DeviceShowDlgConfig()
        {
            DeviceGetLocalCfgFileName(out string fileName);
            using (var dlg = new NgiDrivers.FormDeviceConfig(fileName))
            {
                dlg.ShowDialog();
            }
        }
    }
}

namespace NgiDrivers
{
    /// <summary>The driver's config dialog: one PG IP address per line.</summary>
    public class FormDeviceConfig : Form
    {
        readonly string fileName;
        readonly TextBox textIPs = new TextBox();

        public FormDeviceConfig(string cfgFileName)
        {
            fileName = cfgFileName;
            Text = "PG IP";
            ClientSize = new Size(300, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;

            textIPs.Multiline = true;
            textIPs.AcceptsReturn = true;
            textIPs.ScrollBars = ScrollBars.Vertical;
            textIPs.Location = new Point(10, 10);
            textIPs.Size = new Size(280, 260);

            var ok = new Button { Text = "OK", Location = new Point(130, 282), Size = new Size(75, 26) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 282), Size = new Size(75, 26) };
            ok.Click += (s, e) =>
            {
                Save();
                DialogResult = DialogResult.OK;
            };
            Controls.Add(textIPs);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            if (File.Exists(fileName))
            {
                var ips = XDocument.Load(fileName).Descendants("LanIP").Select(x => x.Value);
                textIPs.Text = string.Join(Environment.NewLine, ips);
            }
        }

        void Save()
        {
            XDocument doc = File.Exists(fileName) ? XDocument.Load(fileName) : new XDocument(new XElement("PGDevice"));
            doc.Root.Elements("Items").Remove();
            var items = new XElement("Items");
            foreach (string line in textIPs.Lines)
            {
                if (line.Trim() != "")
                    items.Add(new XElement("Item", new XElement("LanIP", line.Trim())));
            }
            doc.Root.Add(items);
            doc.Save(fileName);
        }
    }
}
