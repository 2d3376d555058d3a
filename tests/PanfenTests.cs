using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Common;
using Xunit;

namespace Tests
{
    public class PanfenTests
    {
        private static DataTable Table(int columns, params object[][] rows)
        {
            DataTable dt = new DataTable();
            for (int i = 0; i < columns; i++) dt.Columns.Add("c" + i, i < rows[0].Length && rows[0][i] is byte[] ? typeof(byte[]) : typeof(string));
            foreach (object[] r in rows) dt.Rows.Add(r);
            return dt;
        }

        [Fact]
        public void XztPfScoresTheChosenOption()
        {
            DataTable dt = Table(6, new object[] { "1", "B", "", "A", "", "" }, new object[] { "2", "B", "A", "", "", "" });
            Assert.Equal(1, Panfen.XztPf(dt.Rows[0]));
            Assert.Equal(0, Panfen.XztPf(dt.Rows[1]));
            DataTable narrow = Table(3, new object[] { "3", "D", "A" });
            Assert.Equal(-1, Panfen.XztPf(narrow.Rows[0]));
        }

        [Fact]
        public void DzPfScoresNineCharactersAPointAndGivesTheFullWidthAnswer()
        {
            Dictionary<string, string> r = Panfen.DzPf("The quick brown fox jumps", "The quick brown fox jumps over");
            Assert.Equal("2", r["cj"]);
            Assert.Equal(Panfen.ToSBC("The quick brown fox jumps"), r["answer"]);
            Assert.Equal("Ａ　ｚ中", Panfen.ToSBC("A z中"));
        }

        [Fact]
        public void CreatFileFromTableDecodesBase64()
        {
            string file = TestDir.New() + "\\f.bin";
            byte[] cell = Encoding.Default.GetBytes(Convert.ToBase64String(new byte[] { 1, 2, 250 }));
            Assert.True(Panfen.creatFileFromTable(cell, file));
            Assert.Equal(new byte[] { 1, 2, 250 }, File.ReadAllBytes(file));
            Assert.False(Panfen.creatFileFromTable(DBNull.Value, file));
        }

        [Fact]
        public void WindowsPfScoresEachKindOfFileTask()
        {
            string ans = TestDir.New();
            string w = ans + "\\WINST\\";
            Directory.CreateDirectory(w + "dirA");
            Directory.CreateDirectory(w + "dirB");
            File.WriteAllText(w + "exists.txt", "  hello \r\n");
            File.WriteAllText(w + "copy.txt", "x");
            DataTable dt = Table(5,
                new object[] { "", "1$2", "", "exists.txt", "" },
                new object[] { "", "1$2", "", "exists.txt", "hello" },
                new object[] { "", "1$2", "", "exists.txt", "other" },
                new object[] { "", "2$1", "gone.txt", "", "" },
                new object[] { "", "3$1", "gone.txt", "exists.txt", "" },
                new object[] { "", "4$1", "exists.txt", "copy.txt", "" },
                new object[] { "", "5$1", "exists.txt", "copy.txt", "" },
                new object[] { "", "6$1", "", "dirA", "" },
                new object[] { "", "7$1", "dirGone", "", "" },
                new object[] { "", "8$1", "dirGone", "dirA", "" },
                new object[] { "", "9$1", "dirA", "dirB", "" },
                new object[] { "", "10$1", "dirA", "dirB", "" },
                new object[] { "", "11$5", "", "exists.txt", "" });
            Dictionary<string, double> r = Panfen.WindowsPf(dt, ans);
            double[] expected = { 2, 2, 0, 1, 1, 1, 0, 1, 1, 1, 1, 0, 0 };
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], r["Windows题" + (i + 1) + "小题"]);

            Assert.Null(Panfen.WindowsPf(Table(5, new object[] { "", "1", "", "exists.txt", "" }), ans));
            Assert.Equal("Windows题1小题，获取答案异常", Panfen.ErMesg);
        }

        [Fact]
        public void IePfComparesTheCandidateFileAndDeletesTheReference()
        {
            string dir = TestDir.New() + "\\";
            Func<string, string, Dictionary<string, double>> grade = (ks, da) =>
            {
                File.WriteAllText(dir + "ks.txt", ks);
                File.WriteAllText(dir + "da.txt", da);
                return Panfen.IePf(dir + "ks.txt", dir + "da.txt", "1");
            };
            Dictionary<string, double> same = grade("page", "page");
            Assert.Equal(new double[] { 1, 2, 2 }, new[] { same["IE打开网页得分"], same["IE文件存在得分"], same["IE文件内容得分"] });
            Assert.False(File.Exists(dir + "da.txt"));
            Assert.Equal(2, grade("  page \n", "page")["IE文件内容得分"]);
            Assert.Equal(0, grade("other", "page")["IE文件内容得分"]);

            File.WriteAllText(dir + "da.txt", "page");
            Dictionary<string, double> missing = Panfen.IePf(dir + "none.txt", dir + "da.txt", "0");
            Assert.Equal(new double[] { 0, 0, 0 }, new[] { missing["IE打开网页得分"], missing["IE文件存在得分"], missing["IE文件内容得分"] });
            Assert.False(File.Exists(dir + "da.txt"));
        }
    }
}
