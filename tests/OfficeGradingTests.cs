using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using Common;
using Microsoft.Office.Core;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using Ppt = Microsoft.Office.Interop.PowerPoint;

namespace Tests
{
    public class OfficeGradingTests
    {
        private static string Save<T>(T document)
        {
            string file = TestDir.New() + "/doc.xml";
            using (FileStream fs = File.Create(file)) new XmlSerializer(typeof(T)).Serialize(fs, document);
            return file;
        }

        private static DataTable Points(params object[][] rows)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("begin");
            dt.Columns.Add("end");
            dt.Columns.Add("points");
            foreach (object[] r in rows) dt.Rows.Add(r);
            return dt;
        }

        private static Word.Paragraph P(params object[] runs)
        {
            Word.Paragraph p = new Word.Paragraph();
            for (int i = 0; i < runs.Length; i += 2)
                p.Runs.Add(new Word.Run { Text = (string)runs[i], Font = new Word.Font { Name = "宋体", Size = 12, Bold = (int)runs[i + 1] } });
            return p;
        }

        private static Word.Document Doc(string title, Word.Paragraph middle, float topMargin)
        {
            Word.Document d = new Word.Document();
            d.Sections.PageSetup.PaperSize = 7;
            d.Sections.PageSetup.TopMargin = topMargin;
            d.Body.AddRange(new[] { P(title, 0), middle, P("Block text", 0), P("After words", 0) });
            return d;
        }

        [Fact]
        public void WordPfScoresFormattingTextBlockCopyAndPageSetup()
        {
            string ks = Save(Doc("Title two end1", P("Start middle End", 1), 72));
            string da = Save(Doc("Title one end1", P("Start ", 0, "middle", 1, " End", 0), 90));
            Dictionary<string, double> r = Panfen.WordPf(ks, da, Points(
                new object[] { "Start", "End", "Name$1|Bold$2|Replace$3" },
                new object[] { "Block", "text", "BlockCopy$4" },
                new object[] { "Title", "end1", "Replace$5" },
                new object[] { "", "", "PaperSize$1|TopMargin$1" }));
            Assert.Equal(new double[] { 1, 0, 3, 4, 0, 1, 0 }, new[] { r["Word题1小题1得分点"], r["Word题1小题2得分点"], r["Word题1小题3得分点"],
                r["Word题2小题1得分点"], r["Word题3小题1得分点"], r["Word题4小题1得分点"], r["Word题4小题2得分点"] });
            Assert.False(File.Exists(da));

            string again = Save(Doc("Title one end1", P("x", 0), 90));
            Assert.Null(Panfen.WordPf(ks, again, Points(new object[] { "Start", "End", "Name" })));
            Assert.Equal("Word题1小题1得分点，获取答案异常", Panfen.ErMesg);
            Assert.False(File.Exists(again));
        }

        private static Excel.Workbook Book(string a3Formula, bool a2Bold)
        {
            Excel.Worksheet sheet = new Excel.Worksheet { Name = "成绩" };
            sheet.Cells.Add(new Excel.Cell { Address = "A1", Value2 = "10", Text = "10.00", NumberFormatLocal = "0.00" });
            sheet.Cells.Add(new Excel.Cell { Address = "A2", Value2 = "20", FontBold = a2Bold });
            sheet.Cells.Add(new Excel.Cell { Address = "A3", Value2 = "30", Formula = a3Formula });
            Excel.Workbook book = new Excel.Workbook();
            book.Worksheets.Items.Add(sheet);
            book.Worksheets.Items.Add(new Excel.Worksheet { Name = "Sheet2" });
            return book;
        }

        [Fact]
        public void ExcelPfScoresCellFormatTextFormulaAndSheetNames()
        {
            string da = Save(Book("=A1+A2", false));
            Dictionary<string, double> r = Panfen.ExcelPf(Save(Book(null, true)), da, Points(
                new object[] { "A1", "A1", "NumberFormatLocal$1" },
                new object[] { "A1", "A2", "Text$2" },
                new object[] { "A3", "A3", "Formula$3" },
                new object[] { "A2", "A2", "Bold$1" },
                new object[] { "", "", "RenameWorkSheet$1" }));
            Assert.Equal(new double[] { 1, 2, 0, 0, 1 }, new[] { r["Excel题1小题1得分点"], r["Excel题2小题1得分点"], r["Excel题3小题1得分点"],
                r["Excel题4小题1得分点"], r["Excel题5小题1得分点"] });
            Assert.False(File.Exists(da));

            Dictionary<string, double> formula = Panfen.ExcelPf(Save(Book("=A1+A2", false)), Save(Book("=A1+A2", false)), Points(new object[] { "A3", "A3", "Formula$3" }));
            Assert.Equal(3, formula["Excel题1小题1得分点"]);

            // Cells that differ among themselves give Excel's mixed value, which matches the reference's;
            // a border edge is read from the cells on that edge of the range alone.
            Dictionary<string, double> same = Panfen.ExcelPf(Save(Outlined(1)), Save(Outlined(1)), Points(
                new object[] { "A1", "B2", "NumberFormatLocal$1|LineHeight$1|xlEdgeTopLineStyle$1" }));
            Assert.Equal(new double[] { 1, 1, 1 }, new[] { same["Excel题1小题1得分点"], same["Excel题1小题2得分点"], same["Excel题1小题3得分点"] });
            Dictionary<string, double> top = Panfen.ExcelPf(Save(Outlined(-4115)), Save(Outlined(1)), Points(
                new object[] { "A1", "B2", "xlEdgeTopLineStyle$1|xlEdgeBottomLineStyle$1" }));
            Assert.Equal(new double[] { 0, 1 }, new[] { top["Excel题1小题1得分点"], top["Excel题1小题2得分点"] });
        }

        /// <summary>A1:B2 of Book, with a taller first row, outlined above in the given line style and below in a continuous line.</summary>
        private static Excel.Workbook Outlined(int topLineStyle)
        {
            Excel.Workbook book = Book(null, false);
            Excel.Worksheet sheet = book.Worksheets.Items[0];
            sheet.RowHeights.Add(new Excel.RowOrColumn { Index = 1, Size = 20 });
            sheet.Cells.Add(new Excel.Cell { Address = "B1" });
            sheet.Cells.Add(new Excel.Cell { Address = "B2" });
            foreach (Excel.Cell cell in sheet.Cells)
            {
                bool first = cell.Address.EndsWith("1");
                if (cell.Address != "A3") cell.Borders.Add(new Excel.CellBorder { Index = first ? Excel.XlBordersIndex.xlEdgeTop : Excel.XlBordersIndex.xlEdgeBottom, LineStyle = first ? topLineStyle : 1 });
            }
            return book;
        }

        private static Ppt.Presentation Deck(float size, int effect, params string[] names)
        {
            Ppt.Presentation p = new Ppt.Presentation();
            foreach (string n in names) p.Slides.Items.Add(new Ppt.Slide { Name = n });
            Ppt.Shape shape = new Ppt.Shape { HasTextFrame = MsoTriState.msoTrue };
            shape.TextFrame.TextRange.Text = "Hello";
            shape.TextFrame.TextRange.Font.Name = "Arial";
            shape.TextFrame.TextRange.Font.Size = size;
            p.Slides[1].Shapes.Items.Add(shape);
            p.Slides[1].SlideShowTransition.EntryEffect = effect;
            return p;
        }

        [Fact]
        public void PptPfScoresShapeTextFontTransitionAndSlideOrder()
        {
            string da = Save(Deck(20, 5, "S1", "S2", "S3"));
            Dictionary<string, double> r = Panfen.PptPf(Save(Deck(24, 7, "S1", "S2", "S3")), da, Points(
                new object[] { "1", "1", "ShapeText$2|Name$1|Size$1" },
                new object[] { "1", "0", "SlideShowTransitionEntryEffect$1" },
                new object[] { "0", "0", "MoveSlide$2" },
                new object[] { "5", "1", "ShapeText$1|Name$1" }));
            Assert.Equal(new double[] { 2, 1, 0, 0, 2, 0 }, new[] { r["PPT题1小题1得分点"], r["PPT题1小题2得分点"], r["PPT题1小题3得分点"],
                r["PPT题2小题1得分点"], r["PPT题3小题1得分点"], r["PPT题4小题1得分点"] });
            Assert.False(r.ContainsKey("PPT题4小题2得分点"));
            Assert.False(File.Exists(da));

            Dictionary<string, double> moved = Panfen.PptPf(Save(Deck(20, 5, "S2", "S1", "S3")), Save(Deck(20, 5, "S1", "S2", "S3")),
                Points(new object[] { "1", "0", "MoveSlide$2|SlideShowTransitionEntryEffect$1" }));
            Assert.Equal(new double[] { 0, 1 }, new[] { moved["PPT题1小题1得分点"], moved["PPT题1小题2得分点"] });
        }
    }
}
