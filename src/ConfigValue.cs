using System.IO;
using System.Xml.Serialization;

namespace PG_SERVER2
{
    /// <summary>
    /// 系统配置参数, kept in Config.XML in the working folder
    /// </summary>
    public class ConfigValue
    {
        public const string ConfigFile = "Config.XML";

        public string strRecipeNow = "";
        public string model_select = "";
        public int bchkAutoRecipe = 0;

        public string IniLocalPath = @".\DVINI\$YYYY$$MM$$DD$\$CELLID$.ini";
        public string IniURLPath = @".\DVINIURL\$YYYY$$MM$$DD$\$CELLID$.ini";
        public string DFSLocalPath = @".\DFS\$YYYY$$MM$$DD$\$CELLID$_$HHMMSS$.DFS";
        public string DFSURLPath = @".\DFSURL\$YYYY$$MM$$DD$\$CELLID$_$HHMMSS$.DFS";
        public string Customer = "V2";
        public string[] Customers = { "V2", "t4" };

        public int EnSQLServer = 0;
        public int EnDBLog = 0;
        public string strSQLIP = "127.0.0.1";
        public string strSQLServerPort = "1433";
        public string strSQLUserName = "sa";
        public string strEnCyptPassword = "";

        public string strRabbitMQServerIP = "127.0.0.1";
        public string strRabbitMQServerName = "/";
        public string strRabbitMQUserName = "guest";
        public string strRabbitMQEnCyptPassword = "";

        public string strHOSTIP = "127.0.0.1";
        public string strEQIP = "127.0.0.1";
        /// <summary>EQ (line controller) TCP port</summary>
        public int nEQPort = 5000;

        public int bPowerOffLight = 0;
        public int bCheckRandomFail = 0;
        public bool EnWarning2EQ = false;
        public bool EnOnePGErrCount = false;
        public bool EnOneStageErrCount = false;
        public int OnePGMaxErrCount = 3;
        public int OneStageMaxErrCount = 3;
        public int RandomFailSampleMaxCnt = 10;
        public int RandomFailThreashold = 3;
        public int OtherChangePICDelay = 100;

        /// <summary>分析仪类型: CA410, CDC, Hera01 or Hyperion</summary>
        public string strInstType = "CA410";

        public bool Ca410ReadMode = false;
        public int Ca410CalibrationChannel = 0;
        public int nCA410_1MainPort = 1;
        public int nCA410_1FlexPort = 2;
        public int nCA410_2MainPort = 3;
        public int nCA410_2FlexPort = 4;

        public int nCDC1MainPort = 1;
        public int nCDC1FlexPort = 2;
        public int nCDC2MainPort = 3;
        public int nCDC2FlexPort = 4;

        public int nHyp1MainPort = 1;
        public int nHyp1FlexPort = 2;
        public int nHyp2MainPort = 3;
        public int nHyp2FlexPort = 4;
        public int nHypFlexPort30SWB = 0;
        public int nHypFlexPort45SWB = 0;
        public int nHypFlexPort60SWB = 0;
        public int nHypMainPortSBW = 0;

        public string strHera01_1_1IP = "127.0.0.1";
        public string strHera01_1_2IP = "127.0.0.2";
        public string strHera01_2_1IP = "127.0.0.3";
        public string strHera01_2_2IP = "127.0.0.4";

        public static ConfigValue Load(string file)
        {
            XmlSerializer xs = new XmlSerializer(typeof(ConfigValue));
            using (FileStream fs = File.OpenRead(file))
                return (ConfigValue)xs.Deserialize(fs);
        }

        public void Save(string file)
        {
            XmlSerializer xs = new XmlSerializer(typeof(ConfigValue));
            using (FileStream fs = File.Create(file))
                xs.Serialize(fs, this);
        }
    }
}
