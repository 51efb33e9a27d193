// Bench stand-in for the station hardware: the PG boxes (one per dtPGIP.xml row), the colour
// analysers and the EQ line controller. Usage: mono Bench.exe [<workdir>]; the work folder holds
// the program's Config.XML and dtPGIP.xml. Console commands: "ocp <row>" (trip OCP on the PG box
// of dtPGIP.xml row <row>, 0-based), else the EQ's commands.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace Bench
{
    static class Program
    {
        static readonly List<PgBox> boxes = new List<PgBox>();

        static void Main(string[] args)
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            string workDir = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            XElement config = XElement.Load(Path.Combine(workDir, "Config.XML"));

            var ds = new DataSet();
            ds.ReadXml(Path.Combine(workDir, "dtPGIP.xml"));
            DataTable dtPG = ds.Tables[0];
            var panels = new List<Panel>();
            for (int i = 0; i < dtPG.Rows.Count; i++)
            {
                var panel = new Panel(i, dtPG.Rows[i]["Stage_ID"].ToString());
                panels.Add(panel);
                var box = new PgBox(panel, dtPG.Rows[i]["IP_Address"].ToString().Trim());
                box.Start();
                boxes.Add(box);
            }
            Analysers.Start(workDir, config, panels);
            Eq.Start(config, panels);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == string.Empty) continue;
                if (!PgCommand(line) && !Eq.Command(line))
                    Console.WriteLine("unknown command");
            }
            Thread.Sleep(Timeout.Infinite);
        }

        static bool PgCommand(string line)
        {
            string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f[0] != "ocp") return false;
            if (f.Length == 2 && int.TryParse(f[1], out int row) && row >= 0 && row < boxes.Count)
                boxes[row].TripOcp();
            else
                Console.WriteLine("usage: ocp <row 0.." + (boxes.Count - 1) + ">");
            return true;
        }
    }
}
