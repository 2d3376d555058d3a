using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Common;
using Xunit;

namespace Tests
{
    public class AccessTests
    {
        private const string Create = "create table files (id integer primary key, name text, data blob)";

        private static string NewMdb(string password)
        {
            string mdb = TestDir.New() + "\\exam.mdb";
            CreateDBAndTable c = new CreateDBAndTable();
            // No COM here, so CreateDB makes the file and then fails on releasing the COM object.
            Assert.False(password == null ? c.CreateDB(mdb) : c.CreateDB(mdb, password, "admin"));
            Assert.True(File.Exists(mdb));
            Assert.True(password == null ? c.CreateTable_OLEDB(mdb, "files", Create) : c.CreateTable_OLEDB(mdb, password, "admin", "files", Create));
            return mdb;
        }

        [Fact]
        public void AccDBToolStoresRowsFilesAndTextInAnMdb()
        {
            string mdb = NewMdb(null);
            AccDBTool db = new AccDBTool();
            Assert.True(db.connect(mdb));
            Assert.True(db.getTableName("files"));
            Assert.False(db.getTableName("nope"));
            Assert.Contains("files", db.getAllTableName().Rows[0]["TABLE_NAME"].ToString());
            Assert.Equal(1, db.updateDB("insert into files (id, name) values (1, 'a')"));
            Assert.Equal("a", db.getObjectFromTable("select name from files where id = 1"));
            Assert.Equal(1, db.getDataTableFromTable("select * from files").Rows.Count);

            string file = Path.GetDirectoryName(mdb) + "\\in.bin";
            File.WriteAllBytes(file, new byte[] { 0, 1, 2, 255 });
            Assert.True(db.insertOLE("insert into files (id, data) values (2, ?)", file));
            File.WriteAllBytes(file + ".out", new byte[100]);
            Assert.True(db.readOLE("select data from files where id = 2", file + ".out"));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(file + ".out"));
            Assert.True(db.insertStrOLE("insert into files (id, data) values (3, ?)", "考生答案"));
            Assert.Equal("考生答案", db.readStrOLE("select data from files where id = 3"));
            Assert.True(db.insertByte(new byte[] { 9, 8 }, "insert into files (id, data) values (4, ?)"));
            Assert.Equal(new byte[] { 9, 8 }, db.getObjectFromTable("select data from files where id = 4"));
            Assert.True(db.closeConnect());

            Assert.True(db.connect(mdb, "pw", "admin"));
            Assert.Equal(4L, db.getObjectFromTable("select count(*) from files"));
            Assert.Equal("数据库中不存在该文件", db.readOLE("select data from files where id = 99", file) ? "" : db.ErrMsg);
            Assert.True(db.closeConnect());
        }

        [Fact]
        public void CreateTableOleDbReplacesAnExistingTable()
        {
            string mdb = NewMdb("pw");
            AccDBTool db = new AccDBTool();
            db.connect(mdb);
            db.updateDB("insert into files (id, name) values (1, 'a')");
            db.closeConnect();
            CreateDBAndTable c = new CreateDBAndTable();
            Assert.True(c.CreateTable_OLEDB(mdb, "files", Create));
            db.connect(mdb);
            Assert.Equal(0L, db.getObjectFromTable("select count(*) from files"));
            Assert.False(c.CreateTable_OLEDB(mdb, "other", "not sql"));
            Assert.False(string.IsNullOrEmpty(c.ErrMsg));
        }

        [Fact]
        public void BadQueriesGiveTheErrorValueAndFillErrMsg()
        {
            AccDBTool db = new AccDBTool();
            Assert.False(db.connect(TestDir.New() + "\\missing.mdb"));
            Assert.Contains("missing.mdb", db.ErrMsg);
            db.connect(NewMdb(null));
            Assert.Equal(-1, db.updateDB("update nothing"));
            Assert.False(db.insertOLE("insert into files (id, data) values (5, ?)", TestDir.New() + "\\absent.bin"));
            Assert.Null(db.getObjectFromTable("select x from nothing"));
            db.ErrMsg = "";
            Assert.Empty(db.getDataTableFromTable("select x from nothing").Rows);
            Assert.Contains("nothing", db.ErrMsg);
        }

        [Fact]
        public void MailServerAccessDBToolOnAnMdb()
        {
            string mdb = NewMdb(null);
            MailServer.AccessDBTool db = new MailServer.AccessDBTool();
            Assert.True(db.connect(mdb, "", "admin"));
            Assert.True(db.closeConnect());
            Assert.True(db.connect(mdb));
            Assert.Equal(1, db.updateDB("insert into files (id, name) values (1, 'a')"));
            Assert.Equal("a", db.getObjectFromTable("select name from files"));
            Assert.Equal("a", db.getDataTableFromTable("select name from files").Rows[0][0]);
            string file = Path.GetDirectoryName(mdb) + "\\img.bin";
            File.WriteAllBytes(file, new byte[] { 7, 7, 7 });
            Assert.True(db.insertOLE("insert into files (id, data) values (2, ?)", file));
            Assert.True(db.readOLE("select data from files where id = 2", file + ".out"));
            Assert.Equal(new byte[] { 7, 7, 7 }, File.ReadAllBytes(file + ".out"));
            Assert.Equal(-1, db.updateDB("bogus"));
            Assert.False(string.IsNullOrEmpty(db.ErrMsg));
            Assert.True(db.closeConnect());
            Assert.False(new MailServer.AccessDBTool().closeConnect());
        }
    }

    public class DbfFileTests
    {
        private static DataTable Rows()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("age");
            dt.Columns.Add("city");
            dt.Rows.Add("O'Brien", "30", "Cork");
            dt.Rows.Add("Li", "25", "Xi'an");
            return dt;
        }

        [Fact]
        public void AnalyticFilePathSplitsFolderAndTable()
        {
            Assert.Equal(new[] { "C:\\data\\dbf", "score" }, new DbfFile().AnalyticFilePath("C:\\data\\dbf\\score.dbf"));
            Assert.Null(new DbfFile().AnalyticFilePath(""));
        }

        [Fact]
        public void CreateAndSaveThroughJetAreReadBackByTheDbaseDriver()
        {
            string dir = TestDir.New();
            DbfFile dbf = new DbfFile();
            Assert.True(dbf.Create(dir + "\\score.dbf", "(name C(20),age int,city C(20))"));
            Assert.True(dbf.Save(dir + "\\score.dbf", Rows(), " values('{0}',{1},'{2}')"));
            DataTable read = dbf.ImportDataByDbaseDriver("score", dir);
            Assert.Equal(2, read.Rows.Count);
            Assert.Equal("O'Brien", read.Rows[0]["name"]);
            Assert.Equal("Xi'an", read.Rows[1]["city"]);
        }

        [Fact]
        public void CreateOdbcAndSaveOdbcThroughFoxProAreReadBackByTheDbaseDriver()
        {
            string dir = TestDir.New();
            DbfFile dbf = new DbfFile();
            Assert.True(dbf.CreateOdbc(dir + "\\pupil.dbf", "(name C(20),age int,city C(20))"));
            DataTable rows = new DataTable();
            rows.Columns.Add("name"); rows.Columns.Add("age"); rows.Columns.Add("city");
            rows.Rows.Add("Wang", "20", "Beijing");
            Assert.True(dbf.SaveOdbc(dir + "\\pupil.dbf", rows, " values('{0}',{1},'{2}')"));
            Assert.Equal("Beijing", dbf.ImportDataByDbaseDriver("pupil", dir).Rows[0]["city"]);
            Assert.True(dbf.SaveOdbc(dir + "\\pupil.dbf", Rows(), " values('{0}',{1},'{2}')"), dbf.ErrInfo);
            DataTable read = dbf.ImportDataByDbaseDriver("pupil", dir);
            Assert.Equal("O'Brien", read.Rows[1]["name"]);
            Assert.Equal("Xi'an", read.Rows[2]["city"]);

            Assert.False(dbf.SaveOdbc(dir + "\\absent.dbf", Rows(), " values('{0}',{1},'{2}')"));
            Assert.NotEqual("", dbf.ErrInfo);
            Assert.Null(dbf.ImportDataByDbaseDriver("nothere", dir));
            Assert.False(dbf.Create(dir + "\\pupil.dbf", "(name C(20))"));
        }
    }

    public class SqlServerTests
    {
        private static string NewCatalog()
        {
            string name = "cat" + Guid.NewGuid().ToString("N");
            Mono.Data.Sqlite.SqliteConnection.CreateFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".sqlite"));
            return name;
        }

        [Fact]
        public void CommonSqlServerDBToolQueriesStoresFilesAndRunsTransactions()
        {
            string catalog = NewCatalog();
            SqlServerDBTool db = new SqlServerDBTool();
            Assert.True(db.connect("127.0.0.1", catalog));
            Assert.True(db.connect("127.0.0.1", catalog, "pw", "sa"));
            Assert.True(db.connect("127.0.0.1", "1433", catalog, "pw", "sa"));
            Assert.True(db.connState());
            Assert.Equal(0, db.updateDB("create table t (id integer primary key, name text, data blob)"));
            Assert.Equal(1, db.updateDB("insert into t (id, name) values (1, 'a')"));
            Assert.Equal("a", db.getObjectFromTable("select name from t"));
            Assert.Equal("a", db.getDataTableFromTable("select name from t").Rows[0][0]);

            string file = TestDir.New() + "\\f.bin";
            File.WriteAllBytes(file, new byte[] { 3, 1, 4 });
            Assert.True(db.insertOLE("insert into t (id, data) values (2, @file)", file));
            File.WriteAllBytes(file + ".out", new byte[100]);
            Assert.True(db.readOLE("select data from t where id = 2", file + ".out"));
            Assert.Equal(new byte[] { 3, 1, 4 }, File.ReadAllBytes(file + ".out"));
            Assert.Equal(new byte[] { 3, 1, 4 }, db.getByteFromDB("select data from t where id = 2"));
            Assert.Null(db.getByteFromDB("select data from t where id = 99"));

            db.StartTransaction();
            db.updateDB("insert into t (id, name) values (3, 'kept')");
            Assert.True(db.readOLE("select data from t where id = 2", file + ".out"), db.ErrMsg);
            Assert.Equal(new byte[] { 3, 1, 4 }, db.getByteFromDB("select data from t where id = 2"));
            Assert.Equal(1, db.updateDB("insert into t (id, name) values (5, 'kept too')"));
            db.CommitTransaction();
            db.StartTransaction();
            db.updateDB("insert into t (id, name) values (4, 'dropped')");
            db.RollbackTransaction();
            Assert.Equal(4L, db.getObjectFromTable("select count(*) from t"));

            Assert.True(db.closeConnect());
            Assert.False(db.connState());
        }

        [Fact]
        public void AMissingDatabaseOrABadQueryFillsErrMsg()
        {
            SqlServerDBTool db = new SqlServerDBTool();
            Assert.False(db.connect("127.0.0.1", "no_such_catalog"));
            Assert.Contains("no_such_catalog", db.ErrMsg);
            db.connect("127.0.0.1", NewCatalog());
            Assert.Equal(-1, db.updateDB("insert into missing values (1)"));
            Assert.Null(db.getObjectFromTable("select 1 from missing"));
            Assert.Contains("missing", db.ErrMsg);
        }

        [Fact]
        public void MailServerSqlServerDBTool()
        {
            string catalog = NewCatalog();
            MailServer.SqlServerDBTool db = new MailServer.SqlServerDBTool();
            Assert.True(db.connect("127.0.0.1", catalog));
            Assert.True(db.connect("127.0.0.1", catalog, "p{w}", "sa"));
            Assert.True(db.connect("127.0.0.1", "1433", catalog, "pw", "sa"));
            db.updateDB("create table img (id integer, data blob)");
            string file = TestDir.New() + "\\p.bin";
            File.WriteAllBytes(file, new byte[] { 5, 6 });
            Assert.True(db.insertOLE("insert into img (id, data) values (1, @IMG)", file));
            Assert.True(db.readOLE("select data from img where id = 1", file + ".out"));
            Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(file + ".out"));
            Assert.Equal(1L, db.getObjectFromTable("select count(*) from img"));
            Assert.Single(db.getDataTableFromTable("select * from img").Rows);
            Assert.False(db.readOLE("select data from img where id = 9", file));
            Assert.Equal("图片不可用", db.ErrMsg);
            Assert.True(db.closeConnect());
        }
    }

    public class MySqlTests
    {
        private static MySqlDBTool Connect(string database)
        {
            MySqlDBTool db = new MySqlDBTool();
            Assert.True(db.connect("127.0.0.1", Environment.GetEnvironmentVariable("MYSQL_PORT"), database,
                Environment.GetEnvironmentVariable("MYSQL_USER"), Environment.GetEnvironmentVariable("MYSQL_PASSWORD")), db.ErrMsg);
            return db;
        }

        [Fact]
        public void CreatesADatabaseAndTableAndRunsEveryKindOfStatement()
        {
            CreateDBAndTable c = new CreateDBAndTable();
            MySqlDBTool admin = Connect("information_schema");
            Assert.True(c.CreateMySqlDB(admin, "ent_test"));
            Assert.True(c.CheckIsExist(admin, "ent_test", "", 0));
            Assert.False(c.CheckIsExist(admin, "ent_none", "", 0));
            Assert.True(admin.closeConnect());

            MySqlDBTool db = Connect("ent_test");
            Assert.True(c.CreateMySqlTable(db, new[] { "create table t (id int primary key, name varchar(20) character set gbk, data longblob)" }));
            Assert.True(c.CheckIsExist(db, "ent_test", "t", 1));
            Assert.False(c.CheckIsExist(db, "ent_test", "u", 1));
            Assert.False(c.CreateMySqlTable(db, new[] { "create table bad (" }));

            Assert.Equal(1, db.updateDB("insert into t (id, name) values (1, '中文')"));
            Assert.Equal("中文", db.getObjectFromTable("select name from t where id = 1"));
            byte[] bytes = { 0xBF, 0x00, 0x41, 0xBF, 0x27, 0xBF, 0x5C, 0x81, 0x5C };
            Assert.Equal(1, db.insertByte("insert into t (id, data) values (2, @file)", bytes));
            Assert.Equal(1, db.insertDB("insert into t (id, data) values (3, @d)", new Dictionary<string, byte[]> { { "@d", new byte[] { 3 } } }));
            Assert.Equal(bytes, db.getDataTableFromTable("select data from t where id = 2").Rows[0][0]);

            Assert.True(db.ExecuteSqlTran(new List<string> { "insert into t (id) values (4)", "insert into t (id) values (5)" }));
            Assert.False(db.ExecuteSqlTran(new List<string> { "insert into t (id) values (6)", "insert into t (id) values (1)" }));
            Assert.Contains("Duplicate", db.ErrMsg);
            Assert.Equal(5L, db.getObjectFromTable("select count(*) from t"));

            ByteFileInsertPO po = new ByteFileInsertPO { Sql = "insert into t (id, data) values (7, @f)", Dic = new Dictionary<string, byte[]> { { "@f", new byte[] { 7 } } } };
            Assert.True(db.ExecuteSqlTranForByteArr(new List<ByteFileInsertPO> { po, new ByteFileInsertPO { Sql = "insert into t (id) values (8)" } }));
            Assert.Equal(new byte[] { 7 }, db.getObjectFromTable("select data from t where id = 7"));

            Assert.Equal(-1, db.updateDB("insert into nowhere values (1)"));
            Assert.Null(db.getObjectFromTable("select x from nowhere"));
            Assert.Contains("nowhere", db.ErrMsg);
            Assert.True(db.closeConnect());
        }
    }
}
