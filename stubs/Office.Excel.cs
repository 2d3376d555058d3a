// Stand-in for Microsoft Excel's interop assembly (Microsoft Office is a host these machines lack).
// A workbook is an XML file holding only what the graders read: worksheets with page setup, cells
// by address with their value, formula, text and formatting, and row heights and column widths.
// Workbooks.Open loads it with XmlSerializer; nothing is ever saved.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlBordersIndex { xlDiagonalDown = 5, xlDiagonalUp = 6, xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10 }

    public class Application
    {
        public Application() { Workbooks = new Workbooks(); }
        public Workbooks Workbooks { get; private set; }
        public void Quit() { }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                return (Workbook)new XmlSerializer(typeof(Workbook)).Deserialize(fs);
            }
        }
    }

    public class Workbook
    {
        public Workbook() { Worksheets = new Sheets(); }
        public Sheets Worksheets { get; set; }
        public void Close(object saveChanges, object fileName, object routeWorkbook) { }
    }

    public class Sheets
    {
        public Sheets() { Items = new List<Worksheet>(); }
        [XmlElement("Worksheet")] public List<Worksheet> Items { get; set; }
        public int Count { get { return Items.Count; } }
        /// <summary>The sheet at a 1-based position, or of that name.</summary>
        public object get_Item(object index)
        {
            if (index is int) return Items[(int)index - 1];
            return Items.Find(w => w.Name == index.ToString());
        }
    }

    public class PageSetup
    {
        public PageSetup() { LeftHeader = CenterHeader = RightHeader = LeftFooter = CenterFooter = RightFooter = ""; }
        public int PaperSize { get; set; }
        public double TopMargin { get; set; }
        public double BottomMargin { get; set; }
        public double LeftMargin { get; set; }
        public double RightMargin { get; set; }
        public int Orientation { get; set; }
        public double HeaderMargin { get; set; }
        public double FooterMargin { get; set; }
        public string LeftHeader { get; set; }
        public string CenterHeader { get; set; }
        public string RightHeader { get; set; }
        public string LeftFooter { get; set; }
        public string CenterFooter { get; set; }
        public string RightFooter { get; set; }
    }

    public class CellBorder
    {
        [XmlAttribute] public XlBordersIndex Index { get; set; }
        [XmlAttribute] public int LineStyle { get; set; }
        [XmlAttribute] public int Weight { get; set; }
        [XmlAttribute] public int Color { get; set; }
    }

    /// <summary>One cell as stored; a cell missing from the file has these defaults.</summary>
    public class Cell
    {
        public Cell()
        {
            NumberFormatLocal = "G/通用格式";
            HorizontalAlignment = 1;
            VerticalAlignment = -4107;
            FontName = "宋体";
            FontSize = 11;
            InteriorColor = 16777215;
            Borders = new List<CellBorder>();
        }
        [XmlAttribute] public string Address { get; set; }
        [XmlAttribute] public string Value2 { get; set; }
        [XmlAttribute] public string Formula { get; set; }
        [XmlAttribute] public string Text { get; set; }
        [XmlAttribute] public string NumberFormatLocal { get; set; }
        [XmlAttribute] public int HorizontalAlignment { get; set; }
        [XmlAttribute] public int VerticalAlignment { get; set; }
        [XmlAttribute] public bool WrapText { get; set; }
        [XmlAttribute] public bool ShrinkToFit { get; set; }
        [XmlAttribute] public bool MergeCells { get; set; }
        [XmlAttribute] public string FontName { get; set; }
        [XmlAttribute] public double FontSize { get; set; }
        [XmlAttribute] public bool FontBold { get; set; }
        [XmlAttribute] public bool FontItalic { get; set; }
        [XmlAttribute] public int FontUnderline { get; set; }
        [XmlAttribute] public bool FontSuperscript { get; set; }
        [XmlAttribute] public bool FontSubscript { get; set; }
        [XmlAttribute] public int FontColor { get; set; }
        [XmlAttribute] public int InteriorColor { get; set; }
        [XmlElement("Border")] public List<CellBorder> Borders { get; set; }

        internal CellBorder Border(XlBordersIndex index)
        {
            return Borders.Find(b => b.Index == index) ?? new CellBorder { Index = index, LineStyle = -4142, Weight = 2 };
        }
    }

    public class RowOrColumn
    {
        [XmlAttribute] public int Index { get; set; }
        [XmlAttribute] public double Size { get; set; }
    }

    public class Worksheet
    {
        public Worksheet() { PageSetup = new PageSetup(); Cells = new List<Cell>(); RowHeights = new List<RowOrColumn>(); ColumnWidths = new List<RowOrColumn>(); }
        [XmlAttribute] public string Name { get; set; }
        public PageSetup PageSetup { get; set; }
        [XmlElement("Cell")] public List<Cell> Cells { get; set; }
        [XmlElement("RowHeight")] public List<RowOrColumn> RowHeights { get; set; }
        [XmlElement("ColumnWidth")] public List<RowOrColumn> ColumnWidths { get; set; }

        /// <summary>The rectangle from cell1 to cell2, for instance "A1" to "C3".</summary>
        public Range get_Range(object cell1, object cell2)
        {
            int[] a = Parse(cell1.ToString());
            int[] b = cell2 == null || cell2 is System.Reflection.Missing ? a : Parse(cell2.ToString());
            return new Range(this, System.Math.Min(a[0], b[0]), System.Math.Min(a[1], b[1]), System.Math.Max(a[0], b[0]), System.Math.Max(a[1], b[1]));
        }

        private static int[] Parse(string address)
        {
            Match m = Regex.Match(address.Replace("$", "").ToUpperInvariant(), "^([A-Z]+)([0-9]+)$");
            int col = 0;
            foreach (char c in m.Groups[1].Value) col = col * 26 + (c - 'A' + 1);
            return new int[] { int.Parse(m.Groups[2].Value), col };
        }

        internal Cell CellAt(int row, int col)
        {
            string name = "";
            for (int c = col; c > 0; c = (c - 1) / 26) name = (char)('A' + (c - 1) % 26) + name;
            return Cells.Find(x => string.Equals(x.Address, name + row, System.StringComparison.OrdinalIgnoreCase)) ?? new Cell();
        }

        internal double SizeOf(List<RowOrColumn> sizes, int index, double standard)
        {
            RowOrColumn s = sizes.Find(x => x.Index == index);
            return s == null ? standard : s.Size;
        }
    }

    /// <summary>The rows or the columns of a range.</summary>
    public class Lines
    {
        internal Lines(int count) { Count = count; }
        public int Count { get; private set; }
    }

    /// <summary>
    /// A rectangle of cells; each property is the value its cells share, or DBNull.Value where they
    /// differ (Excel's mixed value, which .NET receives as DBNull and which equals another mixed value).
    /// </summary>
    public class Range
    {
        private readonly Worksheet m_pSheet;
        private readonly int m_Top, m_Left, m_Bottom, m_Right;
        private readonly List<Cell> m_pCells = new List<Cell>();

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
        {
            m_pSheet = sheet;
            m_Top = top; m_Left = left; m_Bottom = bottom; m_Right = right;
            for (int r = top; r <= bottom; r++)
                for (int c = left; c <= right; c++) m_pCells.Add(sheet.CellAt(r, c));
            Rows = new Lines(bottom - top + 1);
            Columns = new Lines(right - left + 1);
            Font = new Font(this);
            Borders = new Borders(this);
            Interior = new Interior { Color = Shared(x => x.InteriorColor) };
        }

        internal object Shared(System.Func<Cell, object> value)
        {
            return Common(m_pCells.Select(value));
        }

        /// <summary>The first of the values when all are equal, else the mixed value.</summary>
        private static object Common(IEnumerable<object> values)
        {
            object v = null;
            bool first = true;
            foreach (object x in values)
            {
                if (first) { v = x; first = false; }
                else if (!object.Equals(v, x)) return System.DBNull.Value;
            }
            return v;
        }

        private static object Number(string text)
        {
            double d;
            if (text == null) return null;
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (object)d : text;
        }

        /// <summary>The 1-based cell within this range.</summary>
        public object this[object row, object column]
        {
            get
            {
                int r = m_Top + (int)row - 1, c = m_Left + (int)column - 1;
                return new Range(m_pSheet, r, c, r, c);
            }
        }

        public Lines Rows { get; private set; }
        public Lines Columns { get; private set; }
        public Font Font { get; private set; }
        public Borders Borders { get; private set; }
        public Interior Interior { get; private set; }
        public object Value2 { get { return Shared(x => Number(x.Value2)); } }
        public object Formula { get { return Shared(x => x.Formula ?? (x.Value2 ?? "")); } }
        public object Text { get { return Shared(x => x.Text ?? (x.Value2 ?? "")); } }
        public object NumberFormatLocal { get { return Shared(x => x.NumberFormatLocal); } }
        public object HorizontalAlignment { get { return Shared(x => x.HorizontalAlignment); } }
        public object VerticalAlignment { get { return Shared(x => x.VerticalAlignment); } }
        public object WrapText { get { return Shared(x => x.WrapText); } }
        public object ShrinkToFit { get { return Shared(x => x.ShrinkToFit); } }
        public object MergeCells { get { return Shared(x => x.MergeCells); } }

        public object RowHeight { get { return SharedSize(m_pSheet.RowHeights, m_Top, m_Bottom, 13.5); } }
        public object ColumnWidth { get { return SharedSize(m_pSheet.ColumnWidths, m_Left, m_Right, 8.38); } }

        /// <summary>The cells a border is read from: the range's outer row or column for an edge, every cell for a diagonal.</summary>
        internal Range Edge(XlBordersIndex index)
        {
            switch (index)
            {
                case XlBordersIndex.xlEdgeTop: return new Range(m_pSheet, m_Top, m_Left, m_Top, m_Right);
                case XlBordersIndex.xlEdgeBottom: return new Range(m_pSheet, m_Bottom, m_Left, m_Bottom, m_Right);
                case XlBordersIndex.xlEdgeLeft: return new Range(m_pSheet, m_Top, m_Left, m_Bottom, m_Left);
                case XlBordersIndex.xlEdgeRight: return new Range(m_pSheet, m_Top, m_Right, m_Bottom, m_Right);
                default: return this;
            }
        }

        private object SharedSize(List<RowOrColumn> sizes, int from, int to, double standard)
        {
            return Common(Enumerable.Range(from, to - from + 1).Select(i => (object)m_pSheet.SizeOf(sizes, i, standard)));
        }
    }

    public class Font
    {
        private readonly Range m_pRange;
        internal Font(Range range) { m_pRange = range; }
        public object Name { get { return m_pRange.Shared(x => x.FontName); } }
        public object Size { get { return m_pRange.Shared(x => x.FontSize); } }
        public object Bold { get { return m_pRange.Shared(x => x.FontBold); } }
        public object Italic { get { return m_pRange.Shared(x => x.FontItalic); } }
        public object Underline { get { return m_pRange.Shared(x => x.FontUnderline); } }
        public object Superscript { get { return m_pRange.Shared(x => x.FontSuperscript); } }
        public object Subscript { get { return m_pRange.Shared(x => x.FontSubscript); } }
        public object Color { get { return m_pRange.Shared(x => x.FontColor); } }
    }

    public class Borders
    {
        private readonly Range m_pRange;
        internal Borders(Range range) { m_pRange = range; }
        public Border this[XlBordersIndex index] { get { return new Border(m_pRange.Edge(index), index); } }
    }

    public class Border
    {
        private readonly Range m_pRange;
        private readonly XlBordersIndex m_Index;
        internal Border(Range range, XlBordersIndex index) { m_pRange = range; m_Index = index; }
        public object LineStyle { get { return m_pRange.Shared(x => x.Border(m_Index).LineStyle); } }
        public object Weight { get { return m_pRange.Shared(x => x.Border(m_Index).Weight); } }
        public object Color { get { return m_pRange.Shared(x => x.Border(m_Index).Color); } }
    }

    public class Interior
    {
        public object Color { get; set; }
    }
}
