/*
 * Writes inspection records to a SQL Server database through Entity Framework 6. Each static save
 * method opens a fresh AVIEntities context, adds one entity, commits it, optionally logs it and
 * reports success as a bool. The context builds its own connection when it is constructed, from
 * FormMain.configvalue, decrypting the stored password with DESCrypt. It takes only the provider
 * name from the AVIEntities entry in the application config. Because each context is created
 * inside the method's try block, a bad port, a missing config entry or a failed decrypt is caught
 * like a failed insert and yields false.
 */
using Newtonsoft.Json;
using System;
using System.Data.Entity;
using System.Windows.Forms;
using CommonLib.LOG;
using Crypt;

namespace PG_SERVER2.SQL
{
    static class AVIDB
    {
        /// <summary>
        /// Inserts one TGamma row. When EnSQLServer is 0 it returns false without touching the
        /// database, so to the caller a disabled database and a failed write look the same.
        /// </summary>
        public static bool SaveGammaDB(TGamma Gamma)
        {
            bool Retu = false;
            try
            {
                if (FormMain.configvalue.EnSQLServer == 0) return Retu;

                // The context owns its connection, so leaving the using block disposes the context
                // and closes that connection; every call opens a new one.
                using (AVIEntities db = new AVIEntities())
                {
                    db.TGamma.Add(Gamma);
                    // SaveChanges first runs data-annotation validation, so a null or empty FOptID
                    // or an over-long string throws here and nothing is written. On success EF
                    // fills the database-generated FID.
                    db.SaveChanges();
                    
                    if (FormMain.configvalue.EnDBLog > 0)
                    {
                        LogStorage.Logs.Add(LogLevel.Process, Gamma.ToString());
                    }
                    // Set only after both the insert and the optional log succeed, so any
                    // exception leaves the result false.
                    Retu = true;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other save methods, this one shows the error in a modal box that
                // blocks the calling thread until it is dismissed, and logs it at Process rather
                // than Error level.
                string strMsg = ex.Message + "\n" + ex.StackTrace;
                MessageBox.Show(strMsg);
                LogStorage.Logs.Add(LogLevel.Process, strMsg);
            }

            return Retu;
        }

        /// <summary>
        /// Follows the same pattern as SaveGammaDB for one TGammaEx detail row, but failures are
        /// only logged, at Error level, with no dialog.
        /// </summary>
        public static bool SaveTGammaExDB(TGammaEx GammaEx)
        {
            bool Retu = false;
            try
            {
                if (FormMain.configvalue.EnSQLServer == 0) return Retu;

                using (AVIEntities db = new AVIEntities())
                {
                    db.TGammaEx.Add(GammaEx);
                    db.SaveChanges();

                    if (FormMain.configvalue.EnDBLog > 0)
                    {
                        // The entity is serialized after SaveChanges, so the JSON already holds
                        // the FID assigned by the database.
                        LogStorage.Logs.Add(LogLevel.Process, "Gamma写入数据"+ JsonConvert.SerializeObject(GammaEx));
                    }
                    Retu = true;
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message + "\n" + ex.StackTrace;
                LogStorage.Logs.Add(LogLevel.Error, strMsg);
            }

            return Retu;
        }

        public static bool SaveTCrimpingDB(TCrimping crimping)
        {
            bool Retu = false;
            try
            {
                if (FormMain.configvalue.EnSQLServer == 0) return Retu;
                

                using (AVIEntities db = new AVIEntities())
                {
                    db.TCrimping.Add(crimping);
                    // TCrimping requires FOptID, so a record without an operator ID fails
                    // validation here and the method returns false.
                    db.SaveChanges();

                    if (FormMain.configvalue.EnDBLog > 0)
                    {
                        LogStorage.Logs.Add(LogLevel.Process, "压接写入数据" + JsonConvert.SerializeObject(crimping));
                    }
                    Retu = true;
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message + "\n" + ex.StackTrace;
                LogStorage.Logs.Add(LogLevel.Error, strMsg);
            }

            return Retu;
        }

        public static bool SaveTPanelResultDB(TPanelResult Result)
        {
            bool Retu = false;
            try
            {
                if (FormMain.configvalue.EnSQLServer == 0) return Retu;
                
                using (AVIEntities db = new AVIEntities())
                {
                    db.TPanelResult.Add(Result);
                    db.SaveChanges();

                    if (FormMain.configvalue.EnDBLog > 0)
                    {
                        LogStorage.Logs.Add(LogLevel.Process, "生成产品测试记录数据" + JsonConvert.SerializeObject(Result));
                    }
                    Retu = true;
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message + "\n" + ex.StackTrace;
                // EF wraps database errors in an outer exception with a generic message. The first
                // inner message, or an empty string if there is none, is therefore prepended with
                // no separator.
                string InnerEx = ex.InnerException != null ? ex.InnerException.Message : "";
                LogStorage.Logs.Add(LogLevel.Error, InnerEx+strMsg);
            }

            return Retu;
        }
    }

    public class AVIEntities : DbContext
    {

        /// <summary>
        /// Passing true makes the context own the connection from BuildConnection and dispose it
        /// along with the context.
        /// </summary>
        public AVIEntities()
            : base(BuildConnection(), true)
        {

        }
        private static System.Data.Common.DbConnection BuildConnection()
        {
            // The port text must parse to a value from 0 to 65535: "70000" overflows and "" is a
            // format error, and either one throws during context construction.
            ushort Port = Convert.ToUInt16(FormMain.configvalue.strSQLServerPort);

            string strIP = FormMain.configvalue.strSQLIP;
            string strUserName = FormMain.configvalue.strSQLUserName;

            string strEnCyptPassword = FormMain.configvalue.strEnCyptPassword;

            // The plain password is derived from the stored cipher text together with the user
            // name, so the two settings must match those used when the password was encrypted.
            string strPW= DESCrypt.DecryptDES(strEnCyptPassword, strUserName);
            return BuildSQLConnection( strIP,  Port,  strUserName,  strPW);
        }

        public static System.Data.Common.DbConnection BuildSQLConnection(string IP, ushort Port, string UserName, string Password)
        {
            // Only ProviderName is taken from the AVIEntities config entry; its connection string
            // is replaced below. The indexer returns null for a missing entry, so a config without
            // it fails on the next line.
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["AVIEntities"];

            // 可以是 Sql Server 环境上安装的任何提供程序
            string providerName = connectionString.ProviderName;

            // 构造 DbConnection 对象
            var factory = System.Data.Common.DbProviderFactories.GetFactory(providerName);
            var connection = factory.CreateConnection();

            // 设置连接字符串
            string strSQLConn = string.Format(
                "data source={0},{3};initial catalog=AVI;persist security info=True;user id={1};password={2};MultipleActiveResultSets=True;App=EntityFramework",
                IP, UserName, Password, Port);
            // Host H with port 1433 gives "data source=H,1433", SQL Server's host,port form.
            // MultipleActiveResultSets lets several readers stay open on one connection.
            connection.ConnectionString = strSQLConn;

            return connection;
        }
        //数据库操作对象
        public virtual DbSet<TAOI> TAOI { get; set; }
        /// <summary>
        /// One set per table. The save methods above write only TGamma, TGammaEx, TCrimping and
        /// TPanelResult.
        /// </summary>
        public virtual DbSet<TAOIEx> TAOIEx { get; set; }
        public virtual DbSet<TApp> TApp { get; set; }
        public virtual DbSet<TCrimping> TCrimping { get; set; }
        public virtual DbSet<TCrimpingEx> TCrimpingEx { get; set; }
        public virtual DbSet<TGamma> TGamma { get; set; }
        public virtual DbSet<TGammaEx> TGammaEx { get; set; }
        public virtual DbSet<TMura> TMura { get; set; }
        public virtual DbSet<TMuraEx> TMuraEx { get; set; }
        public virtual DbSet<TPanelResult> TPanelResult { get; set; }
        public virtual DbSet<TTP> TTP { get; set; }
        public virtual DbSet<TTPEx> TTPEx { get; set; }

        /// <summary>
        /// 加解密工具类
        /// </summary>
        public static object EncryUtil { get; private set; }

        /// <summary>
        /// Marks ten TPanelResult columns as fixed length, so EF maps them to fixed-length column
        /// types. The other entities rely on their annotations alone.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TPanelResult>().Property(e => e.FPanelID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FStepID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FEQPID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FLotID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FClassID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FProductID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FRecipeID).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FStageNo).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FGrade).IsFixedLength();

            modelBuilder.Entity<TPanelResult>().Property(e => e.FUploadPath).IsFixedLength();
        }
    }
}
