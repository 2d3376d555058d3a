// Stand-in for Microsoft Word's interop assembly (Microsoft Office is a host these machines lack).
// A document is an XML file holding only what the graders read: page setup and paragraphs made of
// runs of formatted text. Documents.Open loads it with XmlSerializer; nothing is ever saved.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1, wdPromptToSaveChanges = -2 }

    public class Application
    {
        public Application() { Documents = new Documents(this); }
        public Documents Documents { get; private set; }
        public Document ActiveDocument { get; internal set; }
        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument) { ActiveDocument = null; }
    }

    public class ApplicationClass : Application { }

    public class Documents
    {
        private readonly Application m_pApp;
        internal Documents(Application app) { m_pApp = app; }

        public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible, ref object openAndRepair,
            ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            Document doc;
            using (FileStream fs = File.OpenRead(fileName.ToString()))
            {
                doc = (Document)new XmlSerializer(typeof(Document)).Deserialize(fs);
            }
            m_pApp.ActiveDocument = doc;
            return doc;
        }
    }

    public class Sections
    {
        public Sections() { PageSetup = new PageSetup(); }
        public PageSetup PageSetup { get; set; }
    }

    public class PageSetup
    {
        public int PaperSize { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public int Orientation { get; set; }
        public float PageHeight { get; set; }
        public float PageWidth { get; set; }
    }

    /// <summary>Character formatting of a run, or of a range (9999999, or "" for Name, where its runs differ).</summary>
    public class Font
    {
        public string Name { get; set; }
        public int Bold { get; set; }
        public int Italic { get; set; }
        public int Underline { get; set; }
        public float Size { get; set; }
        public int Color { get; set; }
    }

    public class Run
    {
        public Run() { Font = new Font(); }
        [XmlAttribute] public string Text { get; set; }
        public Font Font { get; set; }
    }

    public class Paragraph
    {
        public Paragraph() { Runs = new List<Run>(); }
        [XmlAttribute] public float FirstLineIndent { get; set; }
        [XmlAttribute] public float LeftIndent { get; set; }
        [XmlAttribute] public float RightIndent { get; set; }
        [XmlAttribute] public float LineSpacing { get; set; }
        [XmlAttribute] public float SpaceBefore { get; set; }
        [XmlAttribute] public float SpaceAfter { get; set; }
        [XmlAttribute] public int Alignment { get; set; }
        [XmlElement("Run")] public List<Run> Runs { get; set; }
        [XmlIgnore] public Range Range { get { return new Range(this); } }

        internal string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (Run r in Runs) sb.Append(r.Text);
                return sb.Append('\r').ToString();
            }
        }
    }

    public class Document
    {
        public Document() { Sections = new Sections(); Body = new List<Paragraph>(); }
        public Sections Sections { get; set; }
        [XmlElement("Paragraph")] public List<Paragraph> Body { get; set; }

        /// <summary>Characters start to end of the text, in which every paragraph ends in "\r"; missing bounds give the whole text.</summary>
        public Range Range(ref object start, ref object end)
        {
            return new Range(this, start is int ? (int)start : 0, end is int ? (int)end : int.MaxValue);
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
    }

    public class Range
    {
        private readonly List<Font> m_Fonts = new List<Font>();
        private readonly List<Paragraph> m_Paragraphs = new List<Paragraph>();

        internal Range(Document doc, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            foreach (Paragraph p in doc.Body)
            {
                int pStart = pos;
                foreach (Run r in p.Runs)
                {
                    int len = (r.Text ?? "").Length;
                    if (pos < end && pos + len > start) m_Fonts.Add(r.Font);
                    pos += len;
                }
                pos++;
                if (pStart < end && pos > start || pStart <= start && start < pos) m_Paragraphs.Add(p);
                sb.Append(p.Text);
            }
            string all = sb.ToString();
            int s = System.Math.Max(0, System.Math.Min(start, all.Length));
            Text = all.Substring(s, System.Math.Max(0, System.Math.Min(end, all.Length) - s));
            Paragraphs = new Paragraphs(m_Paragraphs);
            Font = new Font
            {
                Name = (string)Shared(m_Fonts, f => f.Name, ""),
                Bold = (int)Shared(m_Fonts, f => f.Bold, 9999999),
                Italic = (int)Shared(m_Fonts, f => f.Italic, 9999999),
                Underline = (int)Shared(m_Fonts, f => f.Underline, 9999999),
                Size = (float)Shared(m_Fonts, f => f.Size, 9999999f),
                Color = (int)Shared(m_Fonts, f => f.Color, 9999999),
            };
            Find = new Find(this);
        }

        /// <summary>A whole paragraph, for its Text and Find.</summary>
        internal Range(Paragraph p)
        {
            Text = p.Text;
            Find = new Find(this);
        }

        internal static object Shared<T>(List<T> items, System.Func<T, object> value, object undefined)
        {
            object v = null;
            foreach (T item in items)
            {
                object x = value(item);
                if (v == null) v = x;
                else if (!v.Equals(x)) return undefined;
            }
            return v ?? undefined;
        }

        public string Text { get; private set; }
        public Font Font { get; private set; }
        public Paragraphs Paragraphs { get; private set; }
        public Find Find { get; private set; }
    }

    /// <summary>The paragraphs a range touches, 1-based; each format gives 9999999 where they differ.</summary>
    public class Paragraphs
    {
        private readonly List<Paragraph> m_pItems;

        internal Paragraphs(List<Paragraph> items) { m_pItems = items; }

        public int Count { get { return m_pItems.Count; } }
        public Paragraph this[int index] { get { return m_pItems[index - 1]; } }
        public float FirstLineIndent { get { return (float)Range.Shared(m_pItems, p => p.FirstLineIndent, 9999999f); } }
        public float LeftIndent { get { return (float)Range.Shared(m_pItems, p => p.LeftIndent, 9999999f); } }
        public float RightIndent { get { return (float)Range.Shared(m_pItems, p => p.RightIndent, 9999999f); } }
        public float LineSpacing { get { return (float)Range.Shared(m_pItems, p => p.LineSpacing, 9999999f); } }
        public float SpaceBefore { get { return (float)Range.Shared(m_pItems, p => p.SpaceBefore, 9999999f); } }
        public float SpaceAfter { get { return (float)Range.Shared(m_pItems, p => p.SpaceAfter, 9999999f); } }
        public int Alignment { get { return (int)Range.Shared(m_pItems, p => p.Alignment, 9999999); } }
    }

    public class Find
    {
        private readonly Range m_pRange;
        internal Find(Range range) { m_pRange = range; }

        public string Text { get; set; }
        public void ClearFormatting() { }

        /// <summary>True when the range's text holds findText (or Text when findText is missing).</summary>
        public bool Execute(ref object findText, ref object matchCase, ref object matchWholeWord, ref object matchWildcards,
            ref object matchSoundsLike, ref object matchAllWordForms, ref object forward, ref object wrap, ref object format,
            ref object replaceWith, ref object replace, ref object matchKashida, ref object matchDiacritics,
            ref object matchAlefHamza, ref object matchControl)
        {
            string text = findText as string ?? Text;
            return !string.IsNullOrEmpty(text) && m_pRange.Text.Contains(text);
        }
    }
}
