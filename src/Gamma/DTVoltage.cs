/*
 * Keeps per-pattern RGB voltage data for gamma work in one DataSet of three tables and saves it as
 * XML. dtVoltage holds each pattern's current voltage, dtConfig holds each pattern's balance
 * color, averaging depth and ring pointer, and dtPreVoltage holds the recent samples that get
 * averaged. A set is either read from an existing voltage file or built from a recipe's Gamma rows
 * through AddPatternVoltage, which asks the driver for each pattern's starting voltages. Each new
 * sample goes through UpdateNewVoltage2File into AddDtPreVoltage, which stores it in the pattern's
 * ring slot, averages the slots and writes the average back into dtVoltage. Most methods lock the
 * row collection of the table they touch, and nothing reaches disk until SaveDt2XML runs, either
 * directly or from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CommonLib.LOG;
using System.IO;
using System.Diagnostics;
using CommonLib.Gamma;
namespace PG_SERVER2.Gamma
{
    using PG = pgdriver.PGDriver;

    /// <summary>
    ///  创建电压文件
    /// </summary>
   public class DTVoltage
    {
       #region DataSet
        /// <summary>
        /// Target path for SaveDt2XML. While it is empty, saving does nothing, which keeps an
        /// unread or half-built set from being written out.
        /// </summary>
        String VoltageFileName = string.Empty;

        /// <summary>
        /// Created with the object, so both constructors start from an empty set. The Init methods
        /// add the tables, and every other method looks them up by name.
        /// </summary>
        public DataSet ds { get; private set; }=new DataSet();

        /// <summary>
        /// Builds all three tables with no rows and no file name. SaveDt2XML therefore stays a
        /// no-op until ImportDefaultVoltageFromRecipe sets a name.
        /// </summary>
        public DTVoltage()
        {
            InitDefaultDS();
        }
        
         /// <summary>
         /// Looked up by name on every read, so after InitDefaultDS replaces the tables, these
         /// return the new table objects.
         /// </summary>
         public DataTable dtVoltage { get {
                return ds.Tables["dtVoltage"];
            } }

         public DataTable dtPreVoltage
         {
             get {   return ds.Tables["dtPreVoltage"]; }
         }

         public DataTable dtConfig { get { return ds.Tables["dtConfig"]; } }
        #region 加载文件
            
           /// <summary>
           /// 加载电压文件，文件不存在时从Recipe中提取配置信息
           /// </summary>
           /// <param name="VoltageFileName">文件名</param>
            public DTVoltage(String VoltageFileName)
            {
                // For an existing file, ReadXml loads its rows into the three empty tables. For a
                // missing file, the recipe beside it is imported. Any exception is logged and
                // leaves the object with whatever tables and rows were built so far.
                try
                {
                    // The parameterless constructor does not run here, so the tables are
                    // created on demand before any XML is read into them.
                    if (!ds.Tables.Contains("dtVoltage")) { InitDTVoltage(); }

                    if (!ds.Tables.Contains("dtPreVoltage")) { InitPreDTVoltage(); }

                    if (!ds.Tables.Contains("dtConfig")) { InitSettingTable(); }

                    if (File.Exists(VoltageFileName))
                        ds.ReadXml(VoltageFileName);
                    else
                    {
                        // For example, "A.XMLVoltage" becomes "A.xmlRecipe". The import then
                        // derives its own save path from this recipe name using the XMLVoltage
                        // extension.
                        string RecipeFileName = Path.ChangeExtension(VoltageFileName, "xmlRecipe");
                        ImportDefaultVoltageFromRecipe(RecipeFileName);
                    }
                    // This is set after the import, and only when the file is there: read above or
                    // written by the import's own save. After a failed import nothing is saved, so
                    // an empty set never takes the recipe's place next time.
                    if (File.Exists(VoltageFileName)) this.VoltageFileName = VoltageFileName;
                }
                catch (Exception ex)
                {
                    LogStorage.Logs.Add(LogLevel.Error, ex.Message + "\n" + ex.StackTrace);
                }
            }

            /// <summary>
            /// 初始化默认创建全新的
            /// </summary>
            public void InitDefaultDS()
            {
                // Removes the tables themselves, not just their rows. Any table reference obtained
                // earlier points to a detached table afterwards. Errors are logged, not thrown.
                try
                {
                    ds.Tables.Clear();                    
                    InitDTVoltage();
                    InitSettingTable();
                    InitPreDTVoltage();
                }
                catch (Exception ex)
                {
                    LogStorage.Logs.Add(LogLevel.Error, ex.ToString());
                }
            }

        /// <summary>
            /// Setting表用于保存通用设置
        /// </summary>
            private void InitSettingTable()
            {
                // Index is the 1-based position assigned by WritePatternInfo and Name is the
                // pattern key. BalanceColor holds a PG.BalanceColor member name, MAXCount the
                // averaging depth, and CurrentPtr the next ring slot in dtPreVoltage.
                DataTable dt = new DataTable();
                string[] ColumnNames = { "Index", "Name", "BalanceColor", "MAXCount", "CurrentPtr" };
                Type[] ColumnType = { typeof(int), typeof(string), typeof(string), typeof(int), typeof(int) };

                for (int i = 0; i < ColumnNames.Count(); i++)
                {
                    DataColumn curColumn = new DataColumn(ColumnNames[i], ColumnType[i]);
                    dt.Columns.Add(curColumn);
                }
                dt.TableName = "dtConfig";
                ds.Tables.Add(dt);
            }

            /// <summary>
            /// //验证次数，即求平均值的深度
            /// </summary>
            public int MaxCount
            {
                // Reads and writes go through GetAverageDepth and SetAverageDepth, so assigning
                // this property also rewinds every pointer and drops all stored samples.
                get
                {
                    return GetAverageDepth();
                }
                set
                {
                    SetAverageDepth(value);
                }
            }

           /// <summary>
           /// Returns MAXCount from the first dtConfig row only, whichever pattern it belongs to,
           /// or 8 when the table is empty. An empty MAXCount cell makes Convert.ToInt32 throw,
           /// because the text is then empty.
           /// </summary>
           private int GetAverageDepth()
           {
               int MaxCount = 0;
               DataTable dt = ds.Tables["dtConfig"];
               lock(dt.Rows.SyncRoot)
                {
                    if (dt.Rows.Count > 0)
                        MaxCount = Convert.ToInt32(dt.Rows[0]["MAXCount"].ToString());
                    else
                        MaxCount = 8;
               }
               return MaxCount;
           }
            /// <summary>
            /// Sets the depth on every config row and rewinds each pointer to 0. Clearing
            /// dtPreVoltage matters: slots at or beyond a smaller new depth would never be
            /// overwritten and would keep counting in every average.
            /// </summary>
            public void SetAverageDepth(int depth)
            {
               DataTable dt = ds.Tables["dtConfig"];
                lock (dt.Rows.SyncRoot)
                {
                    DataRow[] drs = dt.Select();
                    foreach (var dr in drs)
                    {
                        dr["MAXCount"] = depth;
                        dr["CurrentPtr"] = 0;
                    }
                }

                dt = ds.Tables["dtPreVoltage"];
                lock (dt.Rows.SyncRoot)
                {
                    dt.Rows.Clear();
                }

                SRGBVoltageData CurrentData = new SRGBVoltageData();
                int whiteBalanceOKCnt = 0;

                // The "NULL" config row is written with the new depth first, so the depth is kept
                // even when no pattern has a config row yet; then a zero sample is recorded under it.
                WritePatternInfo("NULL", PG.BalanceColor.RGB, depth, 0);
                AddDtPreVoltage("NULL", ref CurrentData, ref whiteBalanceOKCnt);
            }


            /// <summary>
            /// 写入Pattern保存信息
            /// </summary>
            /// <param name="Pattern">Pttern模式文件名</param>
            /// <param name="MAXCount">保存最大数量</param>
            /// <param name="CurrentPtr">当前电压数据保存位置指针</param>
            void WritePatternInfo(string Pattern, PG.BalanceColor balanceColor, int MAXCount, int CurrentPtr)
            {
                // Upserts the config row keyed by Name, overwriting the first row with that name
                // or appending a new one. The pattern name is placed inside a quoted filter
                // expression, so it must be text that Select can parse there.
                DataTable dt = ds.Tables["dtConfig"];
                lock (dt.Rows.SyncRoot)
                {
                    //查找是否已经存在名字相同的Pattern
                    String searchValue = string.Format("[Name]='{0}'", Pattern);
                    DataRow[] drs = dt.Select(searchValue);
                    DataRow dr = null;

                    if (drs.Count() > 0) //如果存在相同的则写入这一列
                    {
                        dr = drs[0];
                    }
                    else //因为是空的才创建新的对象
                    {
                        dr = dt.NewRow();//使用NewRow()方法得到一个与DataTable 对象有相同结构的新DataRow对象
                        dt.Rows.Add(dr); //调用Rows.Add()方法将新的DataRow 对象添加到DataTable的行集合中
                        // Counted after the add, so numbering is 1-based: the first row gets 1 and
                        // the third gets 3. Rows.Clear in the import restarts the numbering.
                        dr["Index"] = dt.Rows.Count;//自动添加序号
                    }

                    dr["BalanceColor"] = balanceColor.ToString();
                    dr["Name"] = Pattern;
                    dr["MAXCount"] = MAXCount;
                    dr["CurrentPtr"] = CurrentPtr;
                }
            }


             /// <summary>
             /// 读取Pattern保存信息,如果没有该记录则写入默认数据
             /// </summary>
             /// <param name="Pattern">Pttern模式文件名</param>
             /// <param name="MAXCount">保存最大数量</param>
             /// <param name="CurrentPtr">当前电压数据保存位置指针</param>
             void ReadPatternInfo(string Pattern,  ref PG.BalanceColor balanceColor, ref int MAXCount, ref int CurrentPtr)
             {
                 // When a row exists, its values replace all three ref arguments. When none
                 // exists, the caller's values are kept and written as a new row. Calling
                 // WritePatternInfo while holding the same lock works because Monitor locks are
                 // re-entrant on one thread. Enum.Parse throws on a stored color that is not a
                 // member name, and int.Parse throws on an empty cell.
                 DataTable dt = ds.Tables["dtConfig"];
                 lock (dt.Rows.SyncRoot)
                 {
                     //查找是否已经存在名字相同的Pattern
                     String searchValue = string.Format("[Name]='{0}'", Pattern);
                     DataRow[] drs = dt.Select(searchValue);
                     DataRow dr = null;

                     if (drs.Count() > 0) //如果存在相同的则读取这一列
                     {
                         dr = drs[0];
                     
                         balanceColor = (PG.BalanceColor)Enum.Parse(typeof(PG.BalanceColor), dr["BalanceColor"].ToString());
                         MAXCount =  int.Parse(dr["MAXCount"].ToString());
                         CurrentPtr =  int.Parse(dr["CurrentPtr"].ToString());
                     
                     }
                     else //因为是空的才创建新的对象
                     {
                         WritePatternInfo(Pattern,  balanceColor, MAXCount, CurrentPtr);
                     }                                       
                 }
             }



            /// <summary>
            /// 创建临时的DT，在用于写入对应的RGB因使每次序号都不同故无需添加
            /// </summary>
            void InitPreDTVoltage()
            {
                // The columns are given no type, so they default to string. Voltages are stored as
                // text, and GetAverageVoltage parses them back with float.Parse. Name plus Index
                // identify one ring slot, such as pattern P, slot 2.
                DataTable dt = new DataTable();

                string[] ColumnNames = { "Index", "Name", "VoltageR", "VoltageG", "VoltageB" };
              
                foreach(var item in ColumnNames)
                {
                    DataColumn curColumn = new DataColumn(item);
                    dt.Columns.Add(curColumn);
                }
            
                dt.TableName = "dtPreVoltage";
                ds.Tables.Add(dt);
            }

            /// <summary>
            /// 写入当前RGB值
            /// </summary>
            /// <param name="patternName"></param>
            /// <param name="sRGBData"></param>
            /// <param name="whiteBalancedOKCnt"></param>
            void AddDtPreVoltage(string patternName, ref SRGBVoltageData sRGBData, ref int whiteBalancedOKCnt)
            {
                //反写读取之前写入的数量信息
                int maxCount = 8;
                // These defaults (depth 8, slot 0, color RGB) are used, and stored through
                // ReadPatternInfo, only when the pattern has no config row yet.
                int index = 0;
                PG.BalanceColor balanceColor = PG.BalanceColor.RGB;
                ReadPatternInfo(patternName, ref balanceColor, ref maxCount, ref index);


                DataTable dt = ds.Tables["dtPreVoltage"];

                lock (dt.Rows.SyncRoot)
                {
                    DataRow dr = null;

                    // Looks for the slot the pointer names. Once the ring is full, that row
                    // already exists and the oldest sample is overwritten; before that, a new row
                    // is appended.
                    String searchValue = string.Format("[Name]='{0}' and [Index]={1}", patternName, index);
                    DataRow[] drs = dt.Select(searchValue);

                    if (drs.Count() > 0)
                    {
                        dr = drs[0];
                    }
                    else
                    {
                        dr = dt.NewRow();//用NewRow得到与DataTable对象结构相同的对象
                        dt.Rows.Add(dr); //调用Rows.Add()方法将新对象添加到DataTable的行集合中
                    }

                    dr["Index"] = index;
                    dr["Name"] = patternName;
                    dr["VoltageR"] = (sRGBData.dbR);
                    dr["VoltageG"] = (sRGBData.dbG);
                    dr["VoltageB"] = (sRGBData.dbB);

                    // Averaged while the lock is still held, so the new sample is included and no
                    // other thread changes the slots in between. The ref argument is replaced by
                    // the average, and the count becomes the number of filled slots.
                    GetAverageVoltage(patternName, ref sRGBData, ref whiteBalancedOKCnt);
                }

                // Advances the ring pointer. With depth 3 the slots go 0, 1, 2, 0, so the fourth
                // sample overwrites the first, and averages cover the last three samples. A depth
                // of 0 or less keeps writing slot 0. The color read above is written back
                // unchanged.
                index = maxCount > 0 ? (index + 1) % maxCount : 0;
                WritePatternInfo(patternName, balanceColor, maxCount, index);
            }

            /// <summary>
            /// 获取平均电压
            /// </summary>
            /// <param name="patternName">节点名称</param>
            /// <param name="sRGBData"></param>
            private void GetAverageVoltage(string patternName, ref SRGBVoltageData sRGBData, ref int whiteBalancedOKCnt)
            {
                // Sums every sample row of the pattern, sets the count to the number of rows and
                // divides each sum by it. For example, R samples 1.0, 1.2 and 1.4 give a count of
                // 3 and an average of 1.2. With no matching rows the divisions are 0/0 and yield
                // NaN; AddDtPreVoltage always writes a row first.
                float fVoltageR = 0;
                float fVoltageG = 0;
                float fVoltageB = 0;

                DataTable dt = ds.Tables["dtPreVoltage"];

                lock (dt.Rows.SyncRoot)
                {
                    //查找名字相同的Pattern
                    String searchValue = string.Format("[Name]='{0}'", patternName);
                    DataRow[] drs = dt.Select(searchValue);

                    float totalR = 0; float totalG = 0; float totalB = 0;
                    foreach (var dr2 in drs)
                    {
                        totalR += float.Parse(dr2["VoltageR"].ToString());
                        totalG += float.Parse(dr2["VoltageG"].ToString());
                        totalB += float.Parse(dr2["VoltageB"].ToString());
                    }
                    whiteBalancedOKCnt = drs.Count();
                    fVoltageR = totalR / whiteBalancedOKCnt;
                    fVoltageG = totalG / whiteBalancedOKCnt;
                    fVoltageB = totalB / whiteBalancedOKCnt;
                }

               sRGBData = new SRGBVoltageData(fVoltageR, fVoltageG, fVoltageB);
               
            }
            #endregion




            /// <summary>
            /// Saves on garbage collection, so in-memory changes are written even if SaveDt2XML is
            /// never called. It does nothing when no file name is set. Errors are logged, because
            /// an exception escaping a finalizer would end the process.
            /// </summary>
            ~DTVoltage()
            {
                try
                {
                    SaveDt2XML();
                }
                catch (Exception ex)
                {
                    LogStorage.Logs.Add(LogLevel.Error, ex.Message + ex.StackTrace);
                }
            }


        /// <summary>
        /// 从recipe中导入默认电压设置
        /// </summary>
        /// <param name="RecipeFileName"></param>
            public void ImportDefaultVoltageFromRecipe(string RecipeFileName)
            {

                // Builds a new set from a recipe XML whose Gamma table lists the patterns, each
                // read from its .Pattern file. The early return on a missing Gamma table leaves
                // existing rows in place. Otherwise all three tables are emptied first, so the
                // result holds only the recipe's patterns.
                try
                {
                    string RootPath = Path.GetDirectoryName(RecipeFileName);

                    // Set before the work so the closing SaveDt2XML has a target. The early return
                    // and the catch clear it again.
                    VoltageFileName = Path.ChangeExtension(RecipeFileName, "XMLVoltage");

                    DataSet ds1 = new DataSet();
                    ds1.ReadXml(RecipeFileName);
                    DataTable dtGamma = ds1.Tables["Gamma"];

                    if (dtGamma == null)
                    {
                        LogStorage.Logs.Add(LogLevel.Error, RecipeFileName + "格式不正确,没有Gamma数据");
                        VoltageFileName = string.Empty;
                        return;
                    }

                    DataRow[] drs = dtGamma.Select();
                    DataTable dt1 = ds.Tables["dtVoltage"];

                    lock (dt1.Rows.SyncRoot)
                    {
                        dt1.Rows.Clear();
                    }
                    DataTable dt2 = ds.Tables["dtConfig"];
                    // Because dtConfig is emptied here, MaxCount reads 8 for the first pattern
                    // added, and every later pattern copies that value from the first row.
                    dt2.Rows.Clear();

                    DataTable dt = ds.Tables["dtPreVoltage"];
                    dt.Rows.Clear();

                    foreach (var dr in drs)
                    {
                        // Each Gamma row names a .Pattern file in the recipe's folder, and its
                        // CHECKType must be a BalanceColor member name, otherwise the import stops
                        // at that row and is logged, and the half-filled set is not saved.
                        string PatternFileName = RootPath + "\\" + dr["Name"].ToString() + ".Pattern";

                        string strBalanceColor = dr["CHECKType"].ToString();


                        PG.BalanceColor balanceColor = (PG.BalanceColor)Enum.Parse(typeof(PG.BalanceColor), strBalanceColor);

                        AddPatternVoltage(PatternFileName, balanceColor);
                    }

                    SaveDt2XML();
                }
                catch (Exception ex)
                {
                    VoltageFileName = string.Empty;
                    LogStorage.Logs.Add(LogLevel.Error, ex.ToString());
                }

          }

            public void SaveDt2XML()
            {
                if (VoltageFileName == string.Empty) return;
                // The DataSet name becomes the root element of the written XML.
                ds.DataSetName = "DefaultVoltage";
                ds.WriteXml(VoltageFileName);
            }


             /// <summary>
             /// 初始化DataTable ,表头为 Gamma文件名，电压值，调节计数及保存位置
             /// </summary>
            public void InitDTVoltage()
            {
                // Each tuple holds a column name, a type and the default as text. DataColumn
                // converts the default to the column type, so a new row starts with Count 0,
                // MaxCount 8, SavePtr 0 and zero voltages.
                List<Tuple<string, Type, string>> listCols = new List<Tuple<string, Type, string>>();
                DataTable dtVoltageSource = new DataTable();
                // The table was created just above and has no columns yet, so this check
                // never returns; callers guard against duplicates by testing ds.Tables first.
                if (dtVoltageSource.Columns.Count > 0) return;      //已经存在了则不初始化
                listCols.Add(new Tuple<string, Type, string>("Name", typeof(string), " "));
                listCols.Add(new Tuple<string, Type, string>("Count", typeof(int), "0"));
                listCols.Add(new Tuple<string, Type, string>("MaxCount", typeof(int), "8"));
                listCols.Add(new Tuple<string, Type, string>("SavePtr", typeof(int), "0"));//记录最后保存的位置
                listCols.Add(new Tuple<string, Type, string>("VoltageR", typeof(float), "0"));
                listCols.Add(new Tuple<string, Type, string>("VoltageG", typeof(float), "0"));
                listCols.Add(new Tuple<string, Type, string>("VoltageB", typeof(float), "0"));

                foreach (var item in listCols)
                {
                    DataColumn curColumn = new DataColumn(item.Item1, item.Item2);
                    curColumn.DefaultValue = item.Item3;
                    dtVoltageSource.Columns.Add(curColumn);
                }

                dtVoltageSource.TableName = "dtVoltage";
                ds.Tables.Add(dtVoltageSource);
            }

            public void AddPatternVoltage(string PatternFileName, PG.BalanceColor balanceColor)
            {
                DataTable dt = ds.Tables["dtVoltage"];
                    // The driver fills a ten-float buffer, but only the first three entries (red,
                    // green, blue) are logged and stored.
                    float[] VoltageRGB = new float[10];
                    PG.GetPatternRGBVoltage(PatternFileName, ref VoltageRGB , balanceColor);

                    string VoltageRGBStr = string.Empty;
                    for (int index = 0; index < 3; index++)
                    {
                        VoltageRGBStr += "," + VoltageRGB[index].ToString();
                    }
                        LogStorage.Logs.Add(LogLevel.DEBUG, PatternFileName + " 保存电压数据RGB " + VoltageRGBStr);

                    // Rows are keyed by the bare file name, so a path ending in "P.Pattern" is
                    // stored as "P". That is the name later callers pass as patternName.
                    PatternFileName = Path.GetFileNameWithoutExtension(PatternFileName);
                    String searchValue = string.Format("[Name]='{0}'", PatternFileName);
                    lock (dt.Rows.SyncRoot)
                    {
                        DataRow dr = null;
                        DataRow[] drs = dt.Select(searchValue);
                       
                        if (drs.Count() == 0)//不存在时就创建新的
                        {
                            dr = dt.NewRow();
                            dt.Rows.Add(dr);
                        }
                        else
                        {
                            dr = drs[0];
                        }
                        // Count, SavePtr and the config pointer restart at 0 whether the row is
                        // new or reused. Re-adding a pattern starts its counters over, but its old
                        // samples in dtPreVoltage are not removed here.
                        dr["Name"] = PatternFileName;
                        dr["Count"] = 0;
                        dr["SavePtr"] = 0;
                        dr["VoltageR"] = VoltageRGB[0];
                        dr["VoltageG"] = VoltageRGB[1];
                        dr["VoltageB"] = VoltageRGB[2];

                        //记录读取信息
                        WritePatternInfo(PatternFileName, balanceColor, MaxCount, 0);
                    }

            }

            /// <summary>
            /// Feeds in one measured sample. AddDtPreVoltage stores it in the pattern's ring and
            /// swaps sRGBData for the running average, which is then written into the dtVoltage row
            /// as four-decimal text that the float columns convert back. Count becomes the number
            /// of samples averaged; for example, it is 5 after five samples at depth 8. Nothing is
            /// written to disk here.
            /// </summary>
            public void UpdateNewVoltage2File(string patternName, SRGBVoltageData sRGBData, ref int whiteBalancedOKCnt)
            {
                Stopwatch sw = new Stopwatch();

                sw.Start();

                DataTable dt = ds.Tables["dtVoltage"];

                // The dtVoltage lock is held across AddDtPreVoltage, which takes the dtConfig and
                // dtPreVoltage locks inside it. AddPatternVoltage nests dtVoltage, then dtConfig,
                // in the same order.
                lock (dt.Rows.SyncRoot)
                {
                        int count = 0;
                        double VoltageR;
                        double VoltageG;
                        double VoltageB = 0;

                        try
                        {
                            AddDtPreVoltage(patternName, ref sRGBData, ref whiteBalancedOKCnt);

                            String searchValue = string.Format("[Name]='{0}'", patternName);
                            DataRow[] drs = dt.Select(searchValue);

                            if (drs.Count() > 0)
                            {
                                VoltageR = sRGBData.dbR;
                                VoltageG = sRGBData.dbG;
                                VoltageB = sRGBData.dbB;

                                count = Convert.ToInt32(drs[0]["Count"]);

                                drs[0]["VoltageR"] = VoltageR.ToString("0.0000");
                                drs[0]["VoltageG"] = VoltageG.ToString("0.0000");
                                drs[0]["VoltageB"] = VoltageB.ToString("0.0000");
                                drs[0]["Count"] = whiteBalancedOKCnt;//不停的记录，包括要求的次数
                            }
                            else
                            {
                                // A pattern missing from dtVoltage still has its sample stored and
                                // averaged in dtPreVoltage; only the dtVoltage row update is
                                // skipped.
                                LogStorage.Logs.Add(LogLevel.INFO, VoltageFileName + "没有" + patternName + " 这个字段 ");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogStorage.Logs.Add(LogLevel.Error, VoltageFileName + ex.ToString());
                        }
                }

                sw.Stop();

                double et = sw.ElapsedMilliseconds;
                // ElapsedMilliseconds is a whole number, so the F3 format always prints .000 as
                // the fraction.
                LogStorage.Logs.Add(LogLevel.DEBUG, patternName + " Pattern 计算新电压平均值消耗时间"+et.ToString("F3"));  
 
            }

            /// <summary>
            /// Returns a pattern's stored voltages. For an unknown pattern it adds a row with 3 on
            /// each channel and the column defaults for MaxCount and SavePtr, but returns the
            /// default SRGBVoltageData. The value 3 is returned only on later calls.
            /// </summary>
            public SRGBVoltageData Get1stRGB(string PatternName)
            {
                DataTable dt = ds.Tables["dtVoltage"];
                SRGBVoltageData ret = default(SRGBVoltageData);
                // The same row lock as the other methods, so a recipe import on another thread
                // does not add rows while this one selects or adds.
                lock (dt.Rows.SyncRoot)
                {
                    string searchValue = string.Format("[Name]='{0}'", PatternName);
                    DataRow[] drs = dt.Select(searchValue);
                    if (drs.Count() > 0)
                    {
                        ret.dbR = Convert.ToSingle(drs[0]["VoltageR"]);
                        ret.dbG = Convert.ToSingle(drs[0]["VoltageG"]);
                        ret.dbB = Convert.ToSingle(drs[0]["VoltageB"]);
                    }
                    else
                    {
                        DataRow dr = dt.NewRow();
                        dr["Name"] = PatternName;
                        dr["Count"] = 0;
                        dr["VoltageR"] = 3;
                        dr["VoltageG"] = 3;
                        dr["VoltageB"] = 3;
                        dt.Rows.Add(dr);

                        LogStorage.Logs.Add(LogLevel.INFO, VoltageFileName + "没有" + PatternName + " 这个字段 ,新增默认值");
                    }
                }

                return ret;
            }       
            #endregion
    }

}
