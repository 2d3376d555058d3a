/*
 * Grades exam answers by comparing a candidate's work with a reference answer. It covers Word,
 * Excel and PowerPoint files through Office interop, file and folder operations on disk, a saved
 * web file, an email message, typed text and single-choice rows. Each Office grader opens the two
 * files in separate application instances, walks DataTable rows whose third column is a
 * "|"-separated list of "property$points" entries, compares one property per entry, and returns a
 * dictionary keyed by question and scoring-point number. Failures are reported through the shared
 * static ErMesg and a null or partial result. The Word, Excel, PowerPoint and IE graders delete
 * the reference file when they finish, so it must be written again, for instance with
 * creatFileFromTable, before the next call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using MsoTriState = Microsoft.Office.Core.MsoTriState;

namespace Common
{
    /// <summary>
    /// 试题判分类
    /// </summary>
    public class Panfen
    {
        /// <summary>
        /// Shared by every grader in this class and written only when a grader fails. A successful
        /// call does not reset it, so it can still hold the message from an earlier failure.
        /// Callers should read it right after a call that returned null or -1.
        /// </summary>
        public static string ErMesg = "";

        #region 选择题判分
        /// <summary>
        /// Scores one single-choice row. Column 1 holds the letter the candidate chose, and columns
        /// 2 to 5 hold one flag each for options A to D. The row scores 1 when the flag column of
        /// the chosen letter holds "A". For example, chosen "C" with column 4 equal to "A" gives 1.
        /// Returns 0 otherwise, or -1 with ErMesg set when reading the row throws.
        /// </summary>
        public static int XztPf(DataRow dt)
        {
            try
            {
                // Starting at 0 means a letter outside A to D, an empty cell or a lower-case
                // letter scores nothing, because every comparison below is exact and
                // case-sensitive.
                int cj = 0;
                if ("A" == dt[1].ToString())
                {
                    if ("A" == dt[2].ToString()) { cj = 1; }
                }
                else if ("B" == dt[1].ToString())
                {
                    // The chosen letter picks its flag column by offset: A reads column 2, B
                    // column 3, C column 4 and D column 5. Only one branch runs, so the result is
                    // never more than 1.
                    if ("A" == dt[3].ToString()) { cj = 1; }
                }
                else if ("C" == dt[1].ToString())
                {
                    if ("A" == dt[4].ToString()) { cj = 1; }
                }
                else if ("D" == dt[1].ToString())
                {
                    if ("A" == dt[5].ToString()) { cj = 1; }
                }

                // The result is 0 or 1 here. -1 is kept for the exception path, so callers can
                // tell "wrong answer" from "row could not be read".
                return cj;
            }
            catch (Exception ex)
            {
                // A row with fewer than six columns makes the DataRow indexer throw, which lands
                // here, and the message includes the exception text.
                ErMesg = "选择题判分异常：" + ex.Message;
                return -1;
            }
        }
        #endregion

        #region word题判分
        /// <summary>
        /// Scores one Word question set by comparing the candidate document (_ks) with the
        /// reference document (_da). Each row of dt holds a start marker, an end marker and a
        /// "|"-separated list of "property$points" scoring points. Returns one entry per scoring
        /// point, or null with ErMesg set when a scoring point is malformed or the documents cannot
        /// be opened.
        /// </summary>
        public static Dictionary<string, double> WordPf(object wordFilePath_ks, object wordFilePath_da, DataTable dt)
        {
            // Missing.Value tells the COM methods below to use their default for each optional
            // argument that is passed by position.
            object objectMissing = System.Reflection.Missing.Value;//空缺参数
            // All interop objects are declared before the try so the finally block can see them. A
            // null value there means the object was never created or opened.
            Microsoft.Office.Interop.Word.Application wordApp_ks = null;
            Microsoft.Office.Interop.Word.Document wordDoc_ks = null;
            Microsoft.Office.Interop.Word.Application wordApp_da = null;
            Microsoft.Office.Interop.Word.Document wordDoc_da = null;
            Microsoft.Office.Interop.Word.Range wordRange_ks = null;
            Microsoft.Office.Interop.Word.Range wordRange_da = null;
            try
            {
                #region 参数处理
                // Each document gets its own Word instance, so the candidate and reference files
                // are never open in the same application.
                wordApp_ks = new Microsoft.Office.Interop.Word.ApplicationClass();
                wordApp_da = new Microsoft.Office.Interop.Word.ApplicationClass();

                // Opens the candidate file with its path passed by ref and every other option left
                // at Word's default. If this throws, the outer catch returns null and the finally
                // block still closes whatever did open.
                wordDoc_ks = wordApp_ks.Documents.Open(ref wordFilePath_ks, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing);
                // The reference document opens in the second Word instance. A failure here leaves
                // the candidate document open until the finally block closes it.
                wordDoc_da = wordApp_da.Documents.Open(ref wordFilePath_da, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing);
                #endregion

                // Keys are added in row order and then point order, so a caller reading the
                // dictionary in insertion order sees points in the same order as the DataTable.
                Dictionary<string, double> dic = new Dictionary<string, double>();

                #region 获取所有小题和得分点，计算分数
                // Each row is one sub-question. Column 0 is the start marker, column 1 the end
                // marker and column 2 the scoring entries. An empty table returns an empty
                // dictionary.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    // ToString on a DBNull cell gives an empty string, so a NULL start marker is
                    // treated like an empty one and sends the row to the page-setup checks.
                    string rangeBegin = dt.Rows[j][0].ToString();
                    string rangeEnd = dt.Rows[j][1].ToString();
                    string scoreentry = dt.Rows[j][2].ToString();
                    // A row such as "Name$2|Bold$1" gives two scoring points worth 2 and 1.
                    string[] ss = scoreentry.Split('|');

                    // Every entry of the split row gets a dictionary entry, unless an earlier
                    // entry is malformed and ends the call.
                    for (int i = 0; i < ss.Length; i++)
                    {
                        // "Bold$1.5" splits into the property name "Bold" and the points text
                        // "1.5". An entry with no "$", or with two, fails the length check below.
                        string[] s = ss[i].Split('$');
                        // A scoring point without exactly one "$" ends the whole call with null,
                        // and scores already gathered are dropped.
                        if (s.Length != 2)
                        {
                            // Question and point numbers in the message are 1-based, matching the
                            // dictionary keys.
                            ErMesg = "Word题" + (j + 1) + "小题" + (i + 1) + "得分点，获取答案异常";
                            return null;
                        }

                        // A scoring point that is unmatched, unknown or throws keeps 0.
                        double score = 0;
                        #region 比较XJ区域答案
                        // The inner try confines any COM error, missing property or unparsable
                        // points text to this one scoring point, which then keeps its score of 0
                        // while the loop carries on.
                        try
                        {
                            // An empty start marker means the scoring point is about page setup,
                            // so it is compared over the whole document rather than a text range.
                            if ("" == rangeBegin)
                            {
                                // Property names are matched exactly and with case. A name not
                                // listed here, such as "HeaderMargin", which only the Excel grader
                                // knows, leaves the point at 0.
                                switch (s[0])
                                {
                                    case "PaperSize":
                                        // double.Parse uses the current culture, so the points
                                        // text must use that culture's decimal separator.
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.PaperSize.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.PaperSize)) { score = double.Parse(s[1]); }
                                        break;
                                    // These checks go through the application's ActiveDocument
                                    // rather than wordDoc_ks. Each instance opened a single
                                    // document above, so that is the document being read. The
                                    // Sections collection's PageSetup stands for all sections at
                                    // once.
                                    case "TopMargin":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.TopMargin.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.TopMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "BottomMargin":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.BottomMargin.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.BottomMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "LeftMargin":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.LeftMargin.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.LeftMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "RightMargin":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.RightMargin.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.RightMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    // Orientation is an enum value. Equals compares the boxed
                                    // values, so portrait in one document and landscape in the
                                    // other never match.
                                    case "Orientation":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.Orientation.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.Orientation)) { score = double.Parse(s[1]); }
                                        break;
                                    // Page height and width are float point values compared
                                    // exactly, so the candidate must pick the same paper size or
                                    // dimensions as the reference, with no rounding allowed.
                                    case "PageHeight":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.PageHeight.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.PageHeight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "PageWidth":
                                        if (wordApp_ks.ActiveDocument.Sections.PageSetup.PageWidth.Equals(wordApp_da.ActiveDocument.Sections.PageSetup.PageWidth)) { score = double.Parse(s[1]); }
                                        break;
                                }
                            }
                            else
                            {
                                // Ranges built with missing start and end cover the whole document
                                // body, so the markers are searched in the full text.
                                wordRange_ks = wordDoc_ks.Range(ref objectMissing, ref objectMissing);
                                // Both documents are searched the same way, so a marker must occur
                                // in each of them for the range checks below to run.
                                wordRange_da = wordDoc_da.Range(ref objectMissing, ref objectMissing);
                                // Character offsets from Text.IndexOf are used directly as Word
                                // range positions. For a body "abcHelloXYZ" with markers "Hello"
                                // and "XYZ", begin is 3 and end is 8 + 3 = 11.
                                object iRangeBeginIndex_ks = wordRange_ks.Text.IndexOf(rangeBegin);
                                // The end offset points just past the end marker. If the end
                                // marker is absent, IndexOf gives -1 and the end becomes
                                // rangeEnd.Length - 1, which the range check below refuses.
                                object iRangeEndIndex_ks = wordRange_ks.Text.IndexOf(rangeEnd) + rangeEnd.Length;
                                // string.IndexOf(string) finds only the first occurrence and
                                // compares with the current culture. A marker that also appears
                                // earlier in the text anchors the range at that earlier place. If
                                // the end marker comes before the start marker, begin ends up
                                // greater than end and the range check refuses the point.
                                object iRangeBeginIndex_da = wordRange_da.Text.IndexOf(rangeBegin);
                                object iRangeEndIndex_da = wordRange_da.Text.IndexOf(rangeEnd) + rangeEnd.Length;

                                #region 块复制(BlockCopy)
                                // BlockCopy is judged by what surrounds the block, not by the
                                // block itself. In each document, every paragraph where the
                                // reference block text is found adds its neighbouring paragraph
                                // text to a string.
                                if (s[0] == "BlockCopy")
                                {
                                    // These paragraph counters and neighbour strings are local to
                                    // one BlockCopy point and are rebuilt for every entry.
                                    int pBegin_ks;
                                    int pEnd_ks;
                                    int pBegin_da;
                                    int pEnd_da;
                                    string xjBegin_ks = "";
                                    string xjBegin_da = "";
                                    // A document with no paragraphs leaves xjBegin_ks empty, and
                                    // an empty string can never score below.
                                    if (wordRange_ks.Paragraphs != null && wordRange_ks.Paragraphs.Count > 0)
                                    {
                                        // Word paragraph collections are 1-based, so the loop runs
                                        // from 1 to Count inclusive.
                                        pEnd_ks = wordRange_ks.Paragraphs.Count;
                                        pBegin_ks = 1;
                                        // Every paragraph is searched on its own. A block spread
                                        // over several paragraphs is found only where the search
                                        // text fits inside one paragraph.
                                        while (pBegin_ks <= pEnd_ks)
                                        {
                                            Microsoft.Office.Interop.Word.Find findObject_ks = wordRange_ks.Paragraphs[pBegin_ks].Range.Find;
                                            // ClearFormatting removes any formatting conditions
                                            // left on the Find object, so only the text decides
                                            // whether a paragraph is a hit.
                                            findObject_ks.ClearFormatting();
                                            // Both this loop and the reference loop below search
                                            // for the text taken from the reference document's
                                            // range.
                                            findObject_ks.Text = wordDoc_da.Range(ref iRangeBeginIndex_da, ref iRangeEndIndex_da).Text;
                                            // The reference range is rebuilt from the reference
                                            // offsets on every iteration. If those offsets are -1
                                            // or out of order, building the range throws, and the
                                            // inner catch leaves the point at 0.
                                            object FindText_ks = wordDoc_da.Range(ref iRangeBeginIndex_da, ref iRangeEndIndex_da).Text;
                                            // FindText is passed explicitly, and the other
                                            // fourteen arguments are Missing, so Word uses the
                                            // Find object's current settings for case, whole words
                                            // and similar options.
                                            if (findObject_ks.Execute(ref FindText_ks, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing))
                                            {
                                                // A hit in the first paragraph records only the
                                                // paragraph after it, and a hit in the last
                                                // paragraph records only the one before it. A hit in
                                                // any other paragraph records both neighbours joined
                                                // by "|".
                                                if (pBegin_ks == 1)
                                                {
                                                    // A paragraph Range's Text ends with the paragraph
                                                    // mark, so the neighbour strings keep those marks.
                                                    // For three paragraphs "A\r", "B\r", "C\r" and a hit
                                                    // in paragraph 2, the recorded text is "A\r|C\r".
                                                    xjBegin_ks = xjBegin_ks + wordRange_ks.Paragraphs[pBegin_ks + 1].Range.Text;
                                                }
                                                else if (pBegin_ks == pEnd_ks)
                                                {
                                                    xjBegin_ks = xjBegin_ks + wordRange_ks.Paragraphs[pBegin_ks - 1].Range.Text;
                                                }
                                                else
                                                {
                                                    // Several hits in one document are simply
                                                    // concatenated with no separator between hits, so
                                                    // the number and order of hits must match the
                                                    // reference for the strings to be equal.
                                                    xjBegin_ks = xjBegin_ks + wordRange_ks.Paragraphs[pBegin_ks - 1].Range.Text + "|" + wordRange_ks.Paragraphs[pBegin_ks + 1].Range.Text;
                                                }
                                            }
                                            // The counter advances whether or not the paragraph
                                            // was a hit, so every paragraph from 1 to Count is
                                            // visited once.
                                            pBegin_ks++;
                                        }
                                    }

                                    // The reference document is scanned with exactly the same
                                    // rules, so the two neighbour strings can be compared
                                    // directly.
                                    if (wordRange_da.Paragraphs != null && wordRange_da.Paragraphs.Count > 0)
                                    {
                                        pEnd_da = wordRange_da.Paragraphs.Count;
                                        pBegin_da = 1;
                                        while (pBegin_da <= pEnd_da)
                                        {
                                            // Both loops use the search text taken from the
                                            // reference range, so a block that the candidate
                                            // changed while copying is not found in the candidate
                                            // document.
                                            Microsoft.Office.Interop.Word.Find findObject_da = wordRange_da.Paragraphs[pBegin_da].Range.Find;
                                            findObject_da.ClearFormatting();
                                            findObject_da.Text = wordDoc_da.Range(ref iRangeBeginIndex_da, ref iRangeEndIndex_da).Text;
                                            object FindText_da = wordDoc_da.Range(ref iRangeBeginIndex_da, ref iRangeEndIndex_da).Text;
                                            if (findObject_da.Execute(ref FindText_da, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing, ref objectMissing))
                                            {
                                                if (pBegin_da == 1)
                                                {
                                                    xjBegin_da = xjBegin_da + wordRange_da.Paragraphs[pBegin_da + 1].Range.Text;
                                                }
                                                else if (pBegin_da == pEnd_da)
                                                {
                                                    xjBegin_da = xjBegin_da + wordRange_da.Paragraphs[pBegin_da - 1].Range.Text;
                                                }
                                                else
                                                {
                                                    xjBegin_da = xjBegin_da + wordRange_da.Paragraphs[pBegin_da - 1].Range.Text + "|" + wordRange_da.Paragraphs[pBegin_da + 1].Range.Text;
                                                }
                                            }
                                            pBegin_da++;
                                        }
                                    }

                                    // Both neighbour strings must be non-empty, so a block that is
                                    // found in neither document scores 0 even though the two empty
                                    // strings are equal.
                                    if (xjBegin_ks.Equals(xjBegin_da) && xjBegin_ks != "" && xjBegin_da != "")
                                    {
                                        // BlockCopy sets its score here and then goes on to the
                                        // range check below. The switch there has no BlockCopy
                                        // case, so this score is kept.
                                        score = double.Parse(s[1]);
                                    }
                                }
                                #endregion

                                // Formatting and text checks run only when both markers are found
                                // and begin <= end in both documents.
                                // Otherwise the scoring point stays at 0.
                                if ((int)iRangeBeginIndex_ks >= 0 && (int)iRangeEndIndex_ks >= rangeEnd.Length && (int)iRangeBeginIndex_ks <= (int)iRangeEndIndex_ks && (int)iRangeBeginIndex_da >= 0 && (int)iRangeEndIndex_da >= rangeEnd.Length && (int)iRangeBeginIndex_da <= (int)iRangeEndIndex_da)
                                {
                                    // The whole-body ranges are replaced here with the marked
                                    // ranges, so every case below reads only the marked text.
                                    wordRange_ks = wordDoc_ks.Range(ref iRangeBeginIndex_ks, ref iRangeEndIndex_ks);
                                    // Begin and end are boxed ints passed by ref, as the interop
                                    // Range method requires. A begin of 3 and an end of 11 select
                                    // characters 3 through 10 of the main text story.
                                    wordRange_da = wordDoc_da.Range(ref iRangeBeginIndex_da, ref iRangeEndIndex_da);
                                    // Each case compares one property of the marked range in the
                                    // candidate against the same property of the marked range in
                                    // the reference. A match sets the full points, and there is no
                                    // partial credit.
                                    switch (s[0])
                                    {
                                        case "Name"://字体
                                            // Font.Name is compared as a string, with case and
                                            // exact spelling mattering.
                                            if (wordRange_ks.Font.Name.Equals(wordRange_da.Font.Name)) { score = double.Parse(s[1]); }
                                            break;
                                        case "Bold":
                                            // Font.Bold and Font.Italic come back as int, which
                                            // can be a mixed-value code when the range is only
                                            // partly formatted. A mixed range therefore matches
                                            // only the same mixed code in the reference.
                                            int b0 = wordRange_ks.Font.Bold;
                                            if (b0.Equals(wordRange_da.Font.Bold)) { score = double.Parse(s[1]); }
                                            break;
                                        case "Italic":
                                            int b1 = wordRange_ks.Font.Italic;
                                            if (b1.Equals(wordRange_da.Font.Italic)) { score = double.Parse(s[1]); }
                                            break;
                                        case "UnderLine"://下划线
                                            // Underline is a WdUnderline value, so single and
                                            // double underline count as different answers.
                                            if (wordRange_ks.Font.Underline.Equals(wordRange_da.Font.Underline)) { score = double.Parse(s[1]); }
                                            break;
                                        case "Size"://字号
                                            // Font sizes are compared as exact floats, with no
                                            // tolerance.
                                            float f1 = wordRange_ks.Font.Size;
                                            if (f1.Equals(wordRange_da.Font.Size)) { score = double.Parse(s[1]); }
                                            break;
                                        case "Color":
                                            // Color is compared as a WdColor value, which holds
                                            // the colour set on the range.
                                            if (wordRange_ks.Font.Color.Equals(wordRange_da.Font.Color)) { score = double.Parse(s[1]); }
                                            break;
                                        case "FirstLineIndent":
                                            // Paragraph properties are read from the Paragraphs
                                            // collection of the range, so every paragraph in the
                                            // range must agree for a single value to compare.
                                            if (wordRange_ks.Paragraphs.FirstLineIndent.Equals(wordRange_da.Paragraphs.FirstLineIndent)) { score = double.Parse(s[1]); }
                                            break;
                                        case "LeftIndent":
                                            if (wordRange_ks.Paragraphs.LeftIndent.Equals(wordRange_da.Paragraphs.LeftIndent)) { score = double.Parse(s[1]); }
                                            break;
                                        case "RightIndent":
                                            if (wordRange_ks.Paragraphs.RightIndent.Equals(wordRange_da.Paragraphs.RightIndent)) { score = double.Parse(s[1]); }
                                            break;
                                        case "LineSpace":
                                            // Only LineSpacing, the number of points, is read
                                            // here. The spacing rule is not read, so two ranges
                                            // with the same number but different rules still
                                            // match.
                                            if (wordRange_ks.Paragraphs.LineSpacing.Equals(wordRange_da.Paragraphs.LineSpacing)) { score = double.Parse(s[1]); }
                                            break;
                                        case "SpaceBefore":
                                            if (wordRange_ks.Paragraphs.SpaceBefore.Equals(wordRange_da.Paragraphs.SpaceBefore)) { score = double.Parse(s[1]); }
                                            break;
                                        case "SpaceAfter":
                                            if (wordRange_ks.Paragraphs.SpaceAfter.Equals(wordRange_da.Paragraphs.SpaceAfter)) { score = double.Parse(s[1]); }
                                            break;
                                        case "Alignment":
                                            if (wordRange_ks.Paragraphs.Alignment.Equals(wordRange_da.Paragraphs.Alignment)) { score = double.Parse(s[1]); }
                                            break;
                                        // Replace and BlockMove both score on exact text equality
                                        // of the marked ranges.
                                        case "Replace":
                                            // Text comparison is exact and includes any paragraph
                                            // marks or spaces inside the marked range.
                                            if (wordRange_ks.Text.Equals(wordRange_da.Text)) { score = double.Parse(s[1]); }
                                            break;
                                        case "BlockMove":
                                            if (wordRange_ks.Text.Equals(wordRange_da.Text)) { score = double.Parse(s[1]); }
                                            break;
                                        // An unknown property name inside a marked range leaves
                                        // the point at 0 and still adds its dictionary entry.
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion
                        // The key "Word题{j}小题{i}得分点" is unique per row and per point, so Add
                        // cannot collide within one call.
                        dic.Add("Word题" + (j + 1) + "小题" + (i + 1) + "得分点", score);
                    }
                }
                #endregion

                // Reached only when every row and scoring point was well formed. Points that
                // failed inside their own try are present with 0.
                return dic;
            }
            catch (Exception ex)
            {
                // Reached when a Word instance cannot start, a document cannot open, or a row
                // lookup fails outside a point's own try. Any scores gathered so far are dropped.
                ErMesg = "Word题判分异常：" + ex.Message;
                return null;
            }
            finally
            {
                #region 关闭全部打开的文件及程序，并删除打开的解答文件
                // Both documents are closed without saving, so grading never changes the candidate
                // file.
                object objSaveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                // Cleanup runs on every path out of the method, including the early return null
                // for a malformed scoring point.
                try
                {
                    // The document is closed before its application quits. Each step has its own
                    // catch, so a failure on one side does not skip cleanup on the other.
                    if (wordDoc_ks != null)
                    {
                        // The save option is passed by ref because the interop signature takes
                        // object references.
                        wordDoc_ks.Close(ref objSaveOption, ref objectMissing, ref objectMissing);
                        wordDoc_ks = null;
                        // Quit is reached only when the document was opened, so an instance whose
                        // document failed to open is left to the process-ending step below.
                        wordApp_ks.Quit(ref objectMissing, ref objectMissing, ref objectMissing);
                    }
                }
                catch
                {

                }
                try
                {
                    if (wordDoc_da != null)
                    {
                        wordDoc_da.Close(ref objSaveOption, ref objectMissing, ref objectMissing);
                        wordDoc_da = null;
                        wordApp_da.Quit(ref objectMissing, ref objectMissing, ref objectMissing);
                    }
                }
                catch
                {

                }

                // Ending the processes after Quit also removes any Word instance whose document
                // never opened, or whose Quit failed above.
                try
                {
                    // Every process named WINWORD on the machine is ended here, not only the two
                    // instances started by this method.
                    System.Diagnostics.Process[] pp = System.Diagnostics.Process.GetProcessesByName("WINWORD");
                    foreach (System.Diagnostics.Process p in pp)
                    {
                        p.Kill();
                    }
                }
                catch
                {

                }
                // The reference path is an object, so ToString turns it back into the file path
                // used by Open.
                try
                {
                    // The reference file is deleted after every call, whatever the outcome.
                    // Callers must write a fresh copy before grading again.
                    if (System.IO.File.Exists(wordFilePath_da.ToString()))
                        System.IO.File.Delete(wordFilePath_da.ToString());
                }
                catch { }
                #endregion
            }
        }
        #endregion

        #region excel判分
        /// <param name="excelFilePath_ks">Excel考生文件地址</param>
        /// <param name="excelFilePath_da">Excel解答文件地址</param>
        /// <param name="dt">Excel要比较的区域（起始位置，结束位置，结果有多个以“|”隔开）</param>
        public static Dictionary<string, double> ExcelPf(string excelFilePath_ks, string excelFilePath_da, DataTable dt)
        {
            // As in the Word grader, the interop references are declared outside the try so the
            // finally block can close them.
            Microsoft.Office.Interop.Excel.Application excelApp_ks = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkbook_ks = null;

            Microsoft.Office.Interop.Excel.Application excelApp_da = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkbook_da = null;
            // Missing.Value fills the optional Open and Close arguments that are not set here.
            object objectMissing = System.Reflection.Missing.Value;//空缺参数

            try
            {
                #region 参数处理
                // Separate Excel instances are used for the candidate and reference workbooks.
                excelApp_ks = new Microsoft.Office.Interop.Excel.ApplicationClass();
                // Two instances keep the workbooks apart, so both can be open even when the two
                // files share a name.
                excelApp_da = new Microsoft.Office.Interop.Excel.ApplicationClass();

                // Opens the candidate workbook with every option after the path left at Excel's
                // default.
                excelWorkbook_ks = excelApp_ks.Workbooks.Open(excelFilePath_ks, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing);
                Microsoft.Office.Interop.Excel.Worksheet excelWorksheet_ks = null;
                // The reference workbook opens second. If it fails, the candidate workbook is
                // already open and is closed in the finally block.
                excelWorkbook_da = excelApp_da.Workbooks.Open(excelFilePath_da, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing, objectMissing);
                // When the candidate workbook has no worksheets, excelWorksheet_ks stays null.
                // Each sheet-based scoring point then throws inside its own try and scores 0.
                if (excelWorkbook_ks.Worksheets.Count > 0)
                {
                    excelWorksheet_ks = excelWorkbook_ks.Worksheets.get_Item(1) as Microsoft.Office.Interop.Excel.Worksheet;

                }
                // Only the first worksheet of each workbook takes part in the cell and page-setup
                // checks. A reference workbook with no sheets makes get_Item throw here, and the
                // outer catch returns null.
                Microsoft.Office.Interop.Excel.Worksheet excelWorksheet_da = excelWorkbook_da.Worksheets.get_Item(1) as Microsoft.Office.Interop.Excel.Worksheet;
                #endregion

                // Keys follow the pattern "Excel题{j}小题{i}得分点" with 1-based numbers, matching the
                // other Office graders.
                Dictionary<string, double> dic = new Dictionary<string, double>();

                #region 获取所有小题和得分点，计算分数
                // Row layout matches the Word grader: start cell, end cell and scoring entries.
                // Here the markers are cell addresses rather than text.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    string rangeBegin = dt.Rows[j][0].ToString();
                    string rangeEnd = dt.Rows[j][1].ToString();
                    string scoreentry = dt.Rows[j][2].ToString();
                    string[] ss = scoreentry.Split('|');



                    for (int i = 0; i < ss.Length; i++)
                    {
                        // A scoring entry such as "Bold$2" splits into "Bold" and "2". Anything
                        // that does not split into exactly two parts ends the whole call below.
                        string[] s = ss[i].Split('$');

                        if (s.Length != 2)
                        {
                            ErMesg = "Excel题" + (j + 1) + "小题" + (i + 1) + "得分点，获取答案异常";
                            return null;
                        }

                        // Every point starts at 0 and gets the parsed points only on a match. A
                        // points text that double.Parse cannot read throws inside the try and also
                        // leaves 0.
                        double score = 0;
                        #region 比较XJ区域答案
                        try
                        {
                            // An empty start marker means a sheet or page-setup property.
                            // Otherwise the two markers are cell addresses passed to get_Range,
                            // for example "A1" and "C3".
                            if ("" == rangeBegin)
                            {
                                // Page-setup and sheet-level properties are read from the first
                                // worksheet of each workbook. The workbook-wide sheet checks use
                                // the workbooks themselves.
                                switch (s[0])
                                {
                                    case "PaperSize":
                                        // PaperSize is an XlPaperSize value, so two different
                                        // sizes never match even when their dimensions are close.
                                        if (excelWorksheet_ks.PageSetup.PaperSize.Equals(excelWorksheet_da.PageSetup.PaperSize)) { score = double.Parse(s[1]); }
                                        break;
                                    case "TopMargin":
                                        // Margins are point values compared exactly, so a margin
                                        // typed in another unit must convert to the very same
                                        // value as the reference.
                                        if (excelWorksheet_ks.PageSetup.TopMargin.Equals(excelWorksheet_da.PageSetup.TopMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "BottomMargin":
                                        if (excelWorksheet_ks.PageSetup.BottomMargin.Equals(excelWorksheet_da.PageSetup.BottomMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "LeftMargin":
                                        if (excelWorksheet_ks.PageSetup.LeftMargin.Equals(excelWorksheet_da.PageSetup.LeftMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "RightMargin":
                                        if (excelWorksheet_ks.PageSetup.RightMargin.Equals(excelWorksheet_da.PageSetup.RightMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Orientation":
                                        if (excelWorksheet_ks.PageSetup.Orientation.Equals(excelWorksheet_da.PageSetup.Orientation)) { score = double.Parse(s[1]); }
                                        break;
                                    case "HeaderMargin":
                                        if (excelWorksheet_ks.PageSetup.HeaderMargin.Equals(excelWorksheet_da.PageSetup.HeaderMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "FooterMargin":
                                        if (excelWorksheet_ks.PageSetup.FooterMargin.Equals(excelWorksheet_da.PageSetup.FooterMargin)) { score = double.Parse(s[1]); }
                                        break;
                                    case "LeftHeader":
                                        // Header and footer texts are compared as strings,
                                        // including any formatting codes Excel stores inside them.
                                        if (excelWorksheet_ks.PageSetup.LeftHeader.Equals(excelWorksheet_da.PageSetup.LeftHeader)) { score = double.Parse(s[1]); }
                                        break;
                                    case "CenterHeader":
                                        if (excelWorksheet_ks.PageSetup.CenterHeader.Equals(excelWorksheet_da.PageSetup.CenterHeader)) { score = double.Parse(s[1]); }
                                        break;
                                    case "RightHeader":
                                        if (excelWorksheet_ks.PageSetup.RightHeader.Equals(excelWorksheet_da.PageSetup.RightHeader)) { score = double.Parse(s[1]); }
                                        break;
                                    case "LeftFooter":
                                        if (excelWorksheet_ks.PageSetup.LeftFooter.Equals(excelWorksheet_da.PageSetup.LeftFooter)) { score = double.Parse(s[1]); }
                                        break;
                                    case "CenterFooter":
                                        if (excelWorksheet_ks.PageSetup.CenterFooter.Equals(excelWorksheet_da.PageSetup.CenterFooter)) { score = double.Parse(s[1]); }
                                        break;
                                    case "RightFooter":
                                        if (excelWorksheet_ks.PageSetup.RightFooter.Equals(excelWorksheet_da.PageSetup.RightFooter)) { score = double.Parse(s[1]); }
                                        break;
                                    // AddWorkSheet, DeleteWorkSheet and RenameWorkSheet use the
                                    // same check: the same number of sheets with the same set of
                                    // names, in any order.
                                    case "AddWorkSheet":
                                        // These three kinds share the order-free name check. A
                                        // workbook with the right sheets in the wrong order still
                                        // scores.
                                        if (compareExcelWorksheetName(excelWorkbook_ks, excelWorkbook_da)) score = double.Parse(s[1]);
                                        break;
                                    case "DeleteWorkSheet":
                                        if (compareExcelWorksheetName(excelWorkbook_ks, excelWorkbook_da)) score = double.Parse(s[1]);
                                        break;
                                    case "RenameWorkSheet":
                                        if (compareExcelWorksheetName(excelWorkbook_ks, excelWorkbook_da)) score = double.Parse(s[1]);
                                        break;
                                    // RemoveWorkSheet also requires the names to appear in the
                                    // same order, comparing sheet p with sheet p from 1 to Count.
                                    case "RemoveWorkSheet":
                                        //需要判断工作簿中是否有所有需要的工作表
                                        if (excelWorkbook_da.Worksheets.Count == excelWorkbook_ks.Worksheets.Count)
                                        {
                                            // bf stays true only if every position from 1 to Count
                                            // holds the same sheet name in both workbooks.
                                            bool bf = true;
                                            for (int p = 1; p <= excelWorkbook_ks.Worksheets.Count; p++)
                                            {
                                                // Worksheets.get_Item is 1-based. For sheets
                                                // "A","B","C" against "A","C","B", position 2 fails
                                                // and the loop stops at once.
                                                if (!(excelWorkbook_ks.Worksheets.get_Item(p) as Microsoft.Office.Interop.Excel.Worksheet).Name.Equals((excelWorkbook_da.Worksheets.get_Item(p) as Microsoft.Office.Interop.Excel.Worksheet).Name))
                                                {
                                                    bf = false;
                                                    break;
                                                }
                                            }
                                            if (bf)
                                                score = double.Parse(s[1]);
                                        }
                                        break;
                                    // An unknown sheet-level property adds the point with 0.
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // The two addresses define a rectangle. "A1" and "C3" give a
                                // 3-by-3 range. A null excelWorksheet_ks throws here, which leaves
                                // the point at 0.
                                Microsoft.Office.Interop.Excel.Range rangeExcel_ks = excelWorksheet_ks.get_Range(rangeBegin, rangeEnd);
                                // Both ranges are built from the same two addresses, so they
                                // always have the same shape, and [r, c] refers to the same
                                // relative cell in each.
                                Microsoft.Office.Interop.Excel.Range rangeExcel_da = excelWorksheet_da.get_Range(rangeBegin, rangeEnd);
                                switch (s[0])
                                {
                                    case "NumberFormatLocal"://数字类型
                                        // Range properties over a multi-cell range can return a
                                        // mixed-value result, so a range scores only when the
                                        // whole range matches what the reference returns for it.
                                        if (rangeExcel_ks.NumberFormatLocal.Equals(rangeExcel_da.NumberFormatLocal)) { score = double.Parse(s[1]); }
                                        break;
                                    case "HorizontalAlignment": //水平对齐
                                        // Alignment values come back as objects. Equals compares
                                        // the boxed values, so a mixed result matches only the
                                        // same mixed result in the reference.
                                        if (rangeExcel_ks.HorizontalAlignment.Equals(rangeExcel_da.HorizontalAlignment)) { score = double.Parse(s[1]); }
                                        break;
                                    case "VerticalAlignment":  //垂直对齐
                                        if (rangeExcel_ks.VerticalAlignment.Equals(rangeExcel_da.VerticalAlignment)) { score = double.Parse(s[1]); }
                                        break;
                                    case "WrapText": //自动换行
                                        // WrapText, ShrinkToFit and MergeCells are compared as the
                                        // objects Excel returns for the whole range.
                                        if (rangeExcel_ks.WrapText.Equals(rangeExcel_da.WrapText)) { score = double.Parse(s[1]); }
                                        break;
                                    case "ShrinkToFit": //缩小字体填充
                                        if (rangeExcel_ks.ShrinkToFit.Equals(rangeExcel_da.ShrinkToFit)) { score = double.Parse(s[1]); }
                                        break;
                                    case "MergeCells": //合并区域
                                        // MergeCells is read for the whole range, so one merged
                                        // area covering exactly the range and a partly merged
                                        // range do not give the same answer.
                                        if (rangeExcel_ks.MergeCells.Equals(rangeExcel_da.MergeCells)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Name"://字体
                                        // The font name is compared as a string, with exact
                                        // spelling and case.
                                        if (rangeExcel_ks.Font.Name.Equals(rangeExcel_da.Font.Name)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Bold"://加粗
                                        if (rangeExcel_ks.Font.Bold.Equals(rangeExcel_da.Font.Bold)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Italic"://倾斜
                                        if (rangeExcel_ks.Font.Italic.Equals(rangeExcel_da.Font.Italic)) { score = double.Parse(s[1]); }
                                        break;
                                    case "UnderLine"://下划线
                                        if (rangeExcel_ks.Font.Underline.Equals(rangeExcel_da.Font.Underline)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Superscript"://上标
                                        if (rangeExcel_ks.Font.Superscript.Equals(rangeExcel_da.Font.Superscript)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Subscript"://下标
                                        if (rangeExcel_ks.Font.Subscript.Equals(rangeExcel_da.Font.Subscript)) { score = double.Parse(s[1]); }
                                        break;
                                    case "FontColor":
                                        // Font colour is compared by the Color value Excel
                                        // returns, not by colour index, so two colours that look
                                        // alike but differ in value do not match.
                                        if (rangeExcel_ks.Font.Color.Equals(rangeExcel_da.Font.Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeTopLineStyle":
                                        // Borders is indexed by edge, and each edge is compared on
                                        // its own. The outer top edge of a multi-cell range is the
                                        // top border of its first row.
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeTop].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeTop].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeBottomLineStyle":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeBottom].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeBottom].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeLeftLineStyle":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeLeft].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeLeft].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeRightLineStyle":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeRight].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeRight].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalUpLineStyle":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalUp].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalUp].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalDownLineStyle":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalDown].LineStyle.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalDown].LineStyle)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeTopWeight":
                                        // Weight compares border thickness only. Line style and
                                        // colour have their own scoring points.
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeTop].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeTop].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeBottomWeight":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeBottom].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeBottom].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeLeftWeight":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeLeft].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeLeft].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeRightWeight":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeRight].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeRight].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalUpWeight":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalUp].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalUp].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalDownWeight":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalDown].Weight.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalDown].Weight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeTopColor":
                                        // Border colour is checked per edge, like style and
                                        // weight.
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeTop].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeTop].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeBottomColor":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeBottom].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeBottom].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeLeftColor":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeLeft].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeLeft].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlEdgeRightColor":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlEdgeRight].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlEdgeRight].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalUpColor":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalUp].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalUp].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "xlDiagonalDownColor":
                                        if (rangeExcel_ks.Borders[XlBordersIndex.xlDiagonalDown].Color.Equals(rangeExcel_da.Borders[XlBordersIndex.xlDiagonalDown].Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "InteriorColor":
                                        // Interior colour is the fill colour of the range.
                                        if (rangeExcel_ks.Interior.Color.Equals(rangeExcel_da.Interior.Color)) { score = double.Parse(s[1]); }
                                        break;
                                    case "Text":
                                        // Text, the row and column operations and Sort all score
                                        // on cell-by-cell displayed text over the reference
                                        // range's dimensions.
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    case "LineHeight":
                                        // RowHeight over several rows matches only when Excel
                                        // returns the same value for both ranges as a whole.
                                        if (rangeExcel_ks.RowHeight.Equals(rangeExcel_da.RowHeight)) { score = double.Parse(s[1]); }
                                        break;
                                    case "ColumWidth":
                                        // ColumnWidth is compared the same way as RowHeight, over
                                        // the whole range.
                                        if (rangeExcel_ks.ColumnWidth.Equals(rangeExcel_da.ColumnWidth)) { score = double.Parse(s[1]); }
                                        break;
                                    case "AddRow":
                                        // Inserting or deleting rows and columns is judged only by
                                        // the resulting cell text inside the fixed range, not by
                                        // row or column counts.
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    case "DeleteRow":
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    case "AddColumn":
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    case "DeleteColum":
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    // A formula cell passes only when it is non-empty, its raw
                                    // value differs from its formula text, and its displayed text
                                    // equals the reference cell's. A constant typed in place of a
                                    // formula has Value2 equal to Formula and so fails.
                                    case "Formula":
                                        // bFormular starts true and is cleared by the first
                                        // failing cell. Both loops then stop, so later cells are
                                        // not read.
                                        bool bFormular = true;
                                        // This loop walks the candidate range's rows and columns,
                                        // while compareExcelCellsText walks the reference range's.
                                        for (int r = 1; r <= rangeExcel_ks.Rows.Count; r++)
                                        {
                                            // This check lets the outer loop stop as soon as an
                                            // inner break has cleared bFormular.
                                            if (!bFormular) break;
                                            for (int c = 1; c <= rangeExcel_ks.Columns.Count; c++)
                                            {
                                                // Range indexing here is relative and 1-based: [1,1]
                                                // is the top-left cell of the range, not of the
                                                // sheet.
                                                if (((Microsoft.Office.Interop.Excel.Range)rangeExcel_ks[r, c]).Value2 == null)
                                                {
                                                    bFormular = false;
                                                    break;//空公式 
                                                }
                                                // For a cell holding =SUM(A1:A2) that shows 30,
                                                // Value2 is "30" and Formula is "=SUM(A1:A2)", so it
                                                // passes this step. For a typed 30, both read "30",
                                                // and the cell fails.
                                                if (((Microsoft.Office.Interop.Excel.Range)rangeExcel_ks[r, c]).Value2.ToString() == ((Microsoft.Office.Interop.Excel.Range)rangeExcel_ks[r, c]).Formula.ToString())
                                                {
                                                    bFormular = false;
                                                    break;//如果结果和公式重复 
                                                }
                                                // The displayed result must equal the reference
                                                // cell's displayed text. A formula that works but
                                                // produces a different value or format still fails.
                                                if (((Microsoft.Office.Interop.Excel.Range)rangeExcel_ks[r, c]).Text.ToString() != ((Microsoft.Office.Interop.Excel.Range)rangeExcel_da[r, c]).Text.ToString())
                                                {
                                                    bFormular = false;
                                                    break;//如果公式计算后的值结果 不匹配 
                                                }
                                            }
                                        }
                                        // An empty range never enters the loops, leaves bFormular
                                        // true and scores.
                                        if (bFormular) score = double.Parse(s[1]); //公式运算匹配成功 
                                        break;
                                    // Sort is judged by the cell text inside the range after
                                    // sorting, compared cell by cell with the reference.
                                    case "Sort":
                                        if (compareExcelCellsText(rangeExcel_ks, rangeExcel_da)) { score = double.Parse(s[1]); }
                                        break;
                                    // An unknown cell-range property adds the point with 0.
                                    default:
                                        break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion
                        // Each point is added exactly once, whether it matched, failed or threw.
                        dic.Add("Excel题" + (j + 1) + "小题" + (i + 1) + "得分点", score);
                    }
                }
                #endregion

                // Reached only when every scoring entry was well formed.
                return dic;
            }
            catch (Exception ex)
            {
                // An error while opening, or while reading rows outside a point's own try, drops
                // every score and returns null.
                ErMesg = "Excel题判分异常：" + ex.Message;
                return null;
            }
            finally
            {
                #region 关闭全部打开的文件及程序，并删除打开的解答文件
                try
                {
                    if (excelWorkbook_ks != null)
                    {
                        // Both workbooks are closed without saving before their applications quit.
                        excelWorkbook_ks.Close(false, objectMissing, objectMissing);
                        excelWorkbook_ks = null;
                        // Quit follows Close on the same instance. If Close throws, Quit is
                        // skipped, and the process-ending step below still ends the instance.
                        excelApp_ks.Quit();

                    }
                }
                catch
                {

                }
                try
                {
                    if (excelWorkbook_da != null)
                    {
                        // The reference workbook is closed without saving, the same way as the
                        // candidate one.
                        excelWorkbook_da.Close(false, objectMissing, objectMissing);
                        excelWorkbook_da = null;
                        excelApp_da.Quit();
                    }
                }
                catch
                {

                }

                // Ending EXCEL processes also covers any instance that was started but whose
                // workbook never opened.
                try
                {
                    // Every EXCEL process on the machine is ended, not only the two started here.
                    System.Diagnostics.Process[] pp = System.Diagnostics.Process.GetProcessesByName("EXCEL");
                    foreach (System.Diagnostics.Process p in pp)
                    {
                        p.Kill();
                    }
                }
                catch
                {

                }
                // A failed delete is swallowed, so a missing or locked reference file does not
                // change the result.
                try
                {
                    // The reference workbook is deleted after every call.
                    if (System.IO.File.Exists(excelFilePath_da))
                        System.IO.File.Delete(excelFilePath_da);
                }
                catch { }

                #endregion 关闭

            }
        }


        #endregion

        #region PPT判分
        /// <param name="pptpath_ks">考生文件地址</param>
        /// <param name="pptpath_da">解答文件地址</param>
        /// <param name="dt">要比较的</param>
        public static Dictionary<string, double> PptPf(string pptpath_ks, string pptpath_da, DataTable dt)
        {
            // Presentation references stay null until their Open succeeds, which tells the finally
            // block what to close.
            Microsoft.Office.Interop.PowerPoint.Application pptApp_ks = null;
            Microsoft.Office.Interop.PowerPoint.Presentation pptEx_ks = null;

            Microsoft.Office.Interop.PowerPoint.Application pptApp_da = null;
            Microsoft.Office.Interop.PowerPoint.Presentation pptEx_da = null;
            try
            {
                #region 参数处理
                // Unlike the Word and Excel graders, this one creates the PowerPoint application
                // through the Application class itself. Each file still gets its own instance.
                pptApp_ks = new Microsoft.Office.Interop.PowerPoint.Application();
                // The three msoFalse arguments are ReadOnly, Untitled and WithWindow, so the file
                // opens editable, keeps its name and shows no window.
                pptEx_ks = pptApp_ks.Presentations.Open(pptpath_ks, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);
                pptApp_da = new Microsoft.Office.Interop.PowerPoint.Application();
                // The reference opens with the same flags, editable and without a window.
                pptEx_da = pptApp_da.Presentations.Open(pptpath_da, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);
                //判分内容都在dt，需求按照dt中的字段进行判断
                #endregion
                Dictionary<string, double> dic = new Dictionary<string, double>();

                #region 获取所有小题和得分点，计算分数
                // In each row, column 0 is a 1-based slide number and column 1 is a 1-based shape
                // number on that slide. Column 2 holds the scoring entries.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    // Slide and shape indexes must be integers. A non-numeric cell throws, and the
                    // outer catch returns null for the whole call.
                    int rangeBegin_s = int.Parse(dt.Rows[j][0].ToString());
                    int rangeEnd_s = int.Parse(dt.Rows[j][1].ToString());
                    string scoreentry = dt.Rows[j][2].ToString();
                    // "Bold$1|Size$1" gives two points for the same slide and shape.
                    string[] ss = scoreentry.Split('|');

                    for (int i = 0; i < ss.Length; i++)
                    {
                        string[] s = ss[i].Split('$');

                        // A malformed entry ends the whole call with null, even if earlier rows
                        // already scored.
                        if (s.Length != 2)
                        {
                            ErMesg = "PPT题" + (j + 1) + "小题" + (i + 1) + "得分点，获取答案异常";
                            return null;
                        }

                        // Score starts at 0, and only a matching property raises it.
                        double score = 0;
                        // When the candidate deck has fewer slides than the row names, the current
                        // point is recorded as 0. The break then leaves the point loop, so the
                        // row's later points get no entry at all.
                        if (rangeBegin_s != 0 && pptEx_ks.Slides.Count < rangeBegin_s)
                        {
                            // Example: the row names slide 5 and the candidate deck has 3 slides.
                            // The current point is added with 0, and any further points in that
                            // row are skipped.
                            dic.Add("PPT题" + (j + 1) + "小题" + (i + 1) + "得分点", score);
                            break;
                        }
                        // The shape check reads Slides[rangeBegin_s] even when rangeBegin_s is 0.
                        // In that case the indexer throws, and the outer catch returns null.
                        if (rangeEnd_s != 0 && pptEx_ks.Slides[rangeBegin_s].Shapes.Count < rangeEnd_s)
                        {
                            // Here the slide exists, but it has fewer shapes than rangeEnd_s, so
                            // the point is recorded as 0 and the rest of the row is skipped in the
                            // same way.
                            dic.Add("PPT题" + (j + 1) + "小题" + (i + 1) + "得分点", score);
                            break;
                        }

                        #region 比较XJ区域答案
                        try
                        {
                            // Each case compares one property between the candidate and reference
                            // decks. The reference deck is read at the same slide and shape
                            // numbers, so the reference must have them too, or the point throws
                            // and stays 0.
                            switch (s[0])
                            {
                                case "Name":
                                    // A shape with no text frame scores 0 for every
                                    // text-formatting point.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    // Shapes.Range with one index gives a ShapeRange holding that
                                    // shape. The text range covers all the text in the shape's
                                    // frame.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Name.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Name)) { score = double.Parse(s[1]); }
                                    break;
                                case "Bold":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    // Font.Bold and Italic are MsoTriState values, so text that is
                                    // only partly bold matches only text that is just as mixed in
                                    // the reference.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Bold.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Bold)) { score = double.Parse(s[1]); }
                                    break;
                                case "Italic":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Italic.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Italic)) { score = double.Parse(s[1]); }
                                    break;
                                case "Underline":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Underline.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Underline)) { score = double.Parse(s[1]); }
                                    break;
                                case "Size":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    // Font size is a float compared exactly.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Size.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Size)) { score = double.Parse(s[1]); }
                                    break;
                                case "Color":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    // Colour is compared by its RGB value rather than by the
                                    // colour object.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Color.RGB.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Font.Color.RGB)) { score = double.Parse(s[1]); }
                                    break;
                                case "ShapeText":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).HasTextFrame.Equals(MsoTriState.msoFalse)) { break; }
                                    // The shape's full text must be equal, character for
                                    // character.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Text.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextFrame.TextRange.Text)) { score = double.Parse(s[1]); }
                                    break;
                                case "NotesText":
                                    // Placeholder 2 of the notes page is the notes body text,
                                    // which is what the candidate is expected to type.
                                    if (pptEx_ks.Slides[rangeBegin_s].NotesPage.Shapes.Placeholders[2].TextFrame.TextRange.Text.Equals(pptEx_da.Slides[rangeBegin_s].NotesPage.Shapes.Placeholders[2].TextFrame.TextRange.Text)) { score = double.Parse(s[1]); }
                                    break;
                                case "SlideSize":
                                    // Presentation-level settings ignore the slide and shape
                                    // indexes.
                                    if (pptEx_ks.PageSetup.SlideSize.Equals(pptEx_da.PageSetup.SlideSize)) { score = double.Parse(s[1]); }
                                    // SlideSize is an enum value, so a custom size and a named
                                    // size never match even when the dimensions agree.
                                    break;
                                case "SlideOrientation":
                                    if (pptEx_ks.PageSetup.SlideOrientation.Equals(pptEx_da.PageSetup.SlideOrientation)) { score = double.Parse(s[1]); }
                                    break;
                                case "SlideWidth":
                                    // Slide width and height are float point values compared
                                    // exactly.
                                    if (pptEx_ks.PageSetup.SlideWidth.Equals(pptEx_da.PageSetup.SlideWidth)) { score = double.Parse(s[1]); }
                                    break;
                                case "SlideHeight":
                                    if (pptEx_ks.PageSetup.SlideHeight.Equals(pptEx_da.PageSetup.SlideHeight)) { score = double.Parse(s[1]); }
                                    break;
                                case "FirstSlideNumber":
                                    if (pptEx_ks.PageSetup.FirstSlideNumber.Equals(pptEx_da.PageSetup.FirstSlideNumber)) { score = double.Parse(s[1]); }
                                    break;
                                case "ShowType":
                                    // Slide-show settings belong to the presentation, so the row's
                                    // slide and shape numbers are not used by these cases.
                                    if (pptEx_ks.SlideShowSettings.ShowType.Equals(pptEx_da.SlideShowSettings.ShowType)) { score = double.Parse(s[1]); }
                                    break;
                                case "LoopUntilStopped":
                                    if (pptEx_ks.SlideShowSettings.LoopUntilStopped.Equals(pptEx_da.SlideShowSettings.LoopUntilStopped)) { score = double.Parse(s[1]); }
                                    break;
                                case "RangeType":
                                    if (pptEx_ks.SlideShowSettings.RangeType.Equals(pptEx_da.SlideShowSettings.RangeType)) { score = double.Parse(s[1]); }
                                    break;
                                case "StartingSlide":
                                    // StartingSlide and EndingSlide are slide numbers for a custom
                                    // show range.
                                    if (pptEx_ks.SlideShowSettings.StartingSlide.Equals(pptEx_da.SlideShowSettings.StartingSlide)) { score = double.Parse(s[1]); }
                                    break;
                                case "EndingSlide":
                                    if (pptEx_ks.SlideShowSettings.EndingSlide.Equals(pptEx_da.SlideShowSettings.EndingSlide)) { score = double.Parse(s[1]); }
                                    break;
                                case "SoundEffect":
                                    // The transition sound is compared by its name. A slide with
                                    // no sound can throw when the name is read, which leaves the
                                    // point at 0.
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.SoundEffect.Name.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.SoundEffect.Name)) { score = double.Parse(s[1]); }
                                    break;
                                case "Speed":
                                    // Speed and EntryEffect are enum values of the slide's
                                    // transition.
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.Speed.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.Speed)) { score = double.Parse(s[1]); }
                                    break;
                                case "SlideShowTransitionEntryEffect":
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.EntryEffect.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.EntryEffect)) { score = double.Parse(s[1]); }
                                    break;
                                case "AdvanceOnTime":
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.AdvanceOnTime.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.AdvanceOnTime)) { score = double.Parse(s[1]); }
                                    break;
                                case "AdvanceTime":
                                    // AdvanceTime is compared as an exact value, so the candidate
                                    // must enter the same delay as the reference.
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.AdvanceTime.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.AdvanceTime)) { score = double.Parse(s[1]); }
                                    break;
                                case "AdvanceOnClick":
                                    if (pptEx_ks.Slides[rangeBegin_s].SlideShowTransition.AdvanceOnClick.Equals(pptEx_da.Slides[rangeBegin_s].SlideShowTransition.AdvanceOnClick)) { score = double.Parse(s[1]); }
                                    break;
                                // A new slide is judged by equal slide counts and equal names on
                                // every other slide. The slide at rangeBegin_s is skipped because
                                // its generated name can differ.
                                case "CreateSlide":
                                    // Decks with different slide counts score 0 without comparing
                                    // names.
                                    if (pptEx_ks.Slides.Count != pptEx_da.Slides.Count) { break; }
                                    bool bl = true;
                                    // Example: four slides with rangeBegin_s equal to 3. Names of
                                    // slides 1, 2 and 4 are compared, and slide 3 is skipped.
                                    for (int k = 1; k <= pptEx_ks.Slides.Count; k++)
                                    {
                                        // The empty block skips the name check for the new slide's
                                        // position and moves on to the next slide.
                                        if (k == rangeBegin_s) { }
                                        else if (pptEx_ks.Slides[k].Name != pptEx_da.Slides[k].Name)
                                        {
                                            bl = false;
                                            break;
                                        }
                                    }
                                    if (bl)
                                        score = double.Parse(s[1]);
                                    break;
                                case "MoveSlide":
                                    // MoveSlide and DeleteSlide first need equal slide counts, the
                                    // same as CreateSlide.
                                    if (pptEx_ks.Slides.Count != pptEx_da.Slides.Count) { break; }
                                    bool bl1 = true;
                                    // MoveSlide and DeleteSlide compare names for slides 1 to
                                    // Count-1, so the last slide's name is not checked.
                                    for (int k2 = 1; k2 < pptEx_ks.Slides.Count; k2++)
                                    {
                                        // Slide names are compared with string inequality, which
                                        // is exact and case-sensitive.
                                        if (pptEx_ks.Slides[k2].Name != pptEx_da.Slides[k2].Name)
                                        {
                                            bl1 = false;
                                            break;
                                        }
                                    }
                                    if (bl1)
                                        score = double.Parse(s[1]);
                                    break;
                                case "DeleteSlide":
                                    // For a deck of one slide, the loop below runs zero times, so
                                    // equal counts alone score.
                                    if (pptEx_ks.Slides.Count != pptEx_da.Slides.Count) { break; }
                                    bool bl2 = true;
                                    for (int k1 = 1; k1 < pptEx_ks.Slides.Count; k1++)
                                    {
                                        if (pptEx_ks.Slides[k1].Name != pptEx_da.Slides[k1].Name)
                                        {
                                            bl2 = false;
                                            break;
                                        }
                                    }
                                    if (bl2)
                                        score = double.Parse(s[1]);
                                    break;
                                case "AddTextBox":
                                    // AddTextBox and AddTextEffect score when the shape at the
                                    // given index has the same shape type as the reference.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).Type.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).Type)) { score = double.Parse(s[1]); }
                                    break;
                                case "Layout":
                                    // Layout is a PpSlideLayout value of the slide named by
                                    // rangeBegin_s.
                                    if (pptEx_ks.Slides[rangeBegin_s].Layout.Equals(pptEx_da.Slides[rangeBegin_s].Layout)) { score = double.Parse(s[1]); }
                                    break;
                                case "TemplateName":
                                    // TemplateName is read from the presentation, so the row's
                                    // numbers do not matter.
                                    if (pptEx_ks.TemplateName.Equals(pptEx_da.TemplateName)) { score = double.Parse(s[1]); }
                                    break;
                                case "SubAddressHyperlink":
                                    // Hyperlinks are read from the mouse-click action of the
                                    // shape, not from text runs.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.SubAddress.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.SubAddress))
                                    { score = double.Parse(s[1]); }
                                    break;
                                case "AddressHyperlink":
                                    // Address holds the link target, while SubAddress above holds
                                    // the in-document target such as a slide.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address)) { score = double.Parse(s[1]); }
                                    break;
                                case "AnimateEntryEffect":
                                    // AnimationSettings.EntryEffect is the shape's entry
                                    // animation, compared as an enum value.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).AnimationSettings.EntryEffect.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).AnimationSettings.EntryEffect)) { score = double.Parse(s[1]); }
                                    break;
                                case "AddTextEffect":
                                    // Same check as AddTextBox: only the shape type is compared,
                                    // not its text or formatting.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).Type.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).Type)) { score = double.Parse(s[1]); }
                                    break;
                                // The TextEffect cases read WordArt properties and throw for
                                // ordinary shapes, which leaves the point at 0.
                                case "FontName"://字体
                                    // FontName of a text effect is compared as an exact string.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontName.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontName)) { score = double.Parse(s[1]); }
                                    break;
                                case "FontBold":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontBold.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontBold)) { score = double.Parse(s[1]); }
                                    break;
                                case "FontItalic":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontItalic.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontItalic)) { score = double.Parse(s[1]); }
                                    break;
                                case "FontSize":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontSize.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.FontSize)) { score = double.Parse(s[1]); }
                                    break;
                                case "PresetShape":
                                    // PresetShape and PresetTextEffect are enum values of the
                                    // WordArt style.
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.PresetShape.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.PresetShape)) { score = double.Parse(s[1]); }
                                    break;
                                case "PresetTextEffect":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.PresetTextEffect.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.PresetTextEffect)) { score = double.Parse(s[1]); }
                                    break;
                                case "Alignment":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.Alignment.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.Alignment)) { score = double.Parse(s[1]); }
                                    break;
                                case "NormalizedHeight":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.NormalizedHeight.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.NormalizedHeight)) { score = double.Parse(s[1]); }
                                    break;
                                case "RotatedChars":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.RotatedChars.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.RotatedChars)) { score = double.Parse(s[1]); }
                                    break;
                                case "TextEffectText":
                                    if (pptEx_ks.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.Text.Equals(pptEx_da.Slides[rangeBegin_s].Shapes.Range(rangeEnd_s).TextEffect.Text)) { score = double.Parse(s[1]); }
                                    break;
                                // An unknown property adds the point with 0.
                                default:
                                    break;
                            }

                        }
                        catch
                        {
                        }
                        #endregion
                        // Every point that reaches this line is added exactly once, with its score
                        // or 0.
                        dic.Add("PPT题" + (j + 1) + "小题" + (i + 1) + "得分点", score);
                    }
                }
                #endregion

                // Rows cut short by the slide or shape count checks have fewer entries than their
                // scoring list.
                return dic;
            }
            catch (Exception ex)
            {
                // A non-numeric slide or shape number, a failed Open, or a slide index of 0
                // reaches this catch, and every score is dropped.
                ErMesg = "PPT题判分异常：" + ex.Message;
                return null;
            }
            finally
            {
                #region 关闭全部打开的文件及程序，并删除打开的解答文件
                try
                {
                    if (pptEx_ks != null)
                    {
                        // Each presentation is closed, and its COM reference is released, before
                        // its application quits.
                        pptEx_ks.Close();
                        // Releasing the COM reference drops the runtime wrapper's hold on the
                        // presentation before the application is told to quit.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pptEx_ks);
                        pptEx_ks = null;
                        // Quit runs only after a successful Close and release. Otherwise the
                        // process-ending step below ends the instance.
                        pptApp_ks.Quit();

                    }
                }
                catch
                {

                }
                try
                {
                    if (pptEx_da != null)
                    {
                        // The reference presentation is closed and released the same way as the
                        // candidate one.
                        pptEx_da.Close();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pptEx_da);
                        pptEx_da = null;
                        pptApp_da.Quit();
                    }
                }
                catch
                {

                }

                try
                {
                    // Every POWERPNT process on the machine is ended, not only the two started
                    // here.
                    System.Diagnostics.Process[] pp = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
                    foreach (System.Diagnostics.Process p in pp)
                    {
                        // Kill errors are swallowed for the whole loop, so one process that cannot
                        // be ended stops the loop for the rest.
                        p.Kill();
                    }
                }
                catch
                {

                }
                // The deletion is guarded by File.Exists, and any error is swallowed, so it never
                // changes the result.
                try
                {
                    // The reference presentation is deleted after every call.
                    if (System.IO.File.Exists(pptpath_da))
                        System.IO.File.Delete(pptpath_da);
                }
                catch { }

                #endregion 关闭
            }
        }
        #endregion

        #region windows判分
        /// <summary>
        /// Scores file and folder operations under ansPath\WINST\. In each row, column 1 is
        /// "kind$points", columns 2 and 3 are the source and target relative paths, and column 4 is
        /// the optional expected file content. Returns one entry per row, or null on a malformed
        /// row or any error.
        /// </summary>
        public static Dictionary<string, double> WindowsPf(DataTable dt, string ansPath)
        {
            // Unlike the Office graders, this one opens no application and deletes nothing. It
            // only looks at paths on disk.
            try
            {
                // One key per row, numbered from 1. An empty table returns an empty dictionary.
                Dictionary<string, double> dic = new Dictionary<string, double>();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    // Each row starts at 0, and only a passed check sets its points.
                    double score = 0;
                    // "3$2" means kind 3 worth 2 points. A DBNull cell gives an empty string,
                    // which splits into one part and fails the check.
                    string[] CompsKind = dt.Rows[j][1].ToString().Split('$');
                    // A malformed kind field ends the whole call with null.
                    if (CompsKind.Length != 2) { ErMesg = "Windows题" + (j + 1) + "小题，获取答案异常"; return null; }
                    // Kinds are matched as strings, so "03" or " 3" are not kind 3 and fall
                    // through to the default case.
                    switch (CompsKind[0])
                    {
                        #region 文件
                        // Each check builds its path as ansPath + "\WINST\" + the cell text. With
                        // ansPath "ans" and the cell "a\b.txt", the path is "ans\WINST\a\b.txt".
                        case "1":
                            // Kind 1 needs the target file to exist. When column 4 is empty,
                            // existence alone scores.
                            if (System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                            {
                                // A DBNull content cell also gives "" here, so a NULL expected
                                // content scores on existence alone.
                                if (dt.Rows[j][4].ToString() == "")
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                                else
                                {
                                    try
                                    {
                                        byte[] readDataNew = null;
                                        // The file is read whole and decoded with the system
                                        // default code page. Only the file text is trimmed, so the
                                        // expected content in column 4 must already carry no
                                        // surrounding whitespace.
                                        System.IO.FileStream objFsNew = System.IO.File.OpenRead(ansPath + "\\WINST\\" + dt.Rows[j][3]);
                                        // The buffer is sized from the stream length, and a single
                                        // Read call fills it.
                                        readDataNew = new byte[objFsNew.Length];
                                        objFsNew.Read(readDataNew, 0, readDataNew.Length);
                                        objFsNew.Close();
                                        string strDataNew = System.Text.Encoding.Default.GetString(readDataNew);
                                        // The comparison is exact and case-sensitive once the file
                                        // text is trimmed. For a file holding "hello\r\n" and
                                        // expected "hello", the row scores.
                                        if (strDataNew.Trim() == dt.Rows[j][4].ToString())
                                        {
                                            score = double.Parse(CompsKind[1]);
                                        }
                                    }
                                    catch { }
                                }
                            }
                            break;
                        #endregion
                        #region 文件不存在
                        case "2":
                            // Kind 2 scores when the source file is absent.
                            if (!System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                // Kind 2 needs no target path. Only column 2 is read.
                                score = double.Parse(CompsKind[1]);
                            }
                            break;
                        #endregion
                        #region 文件移动到指定位置
                        case "3":
                            // Kinds 3 and 5 need the source to be gone and the target present.
                            // Kind 4 needs both to be present.
                            if (!System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    // The same points are given for kinds 3 and 5 once both tests
                                    // pass. There is no partial credit for only one of them.
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion
                        #region 复制指定文件到指定位置
                        case "4":
                            // Kind 4 passes when the source is still present and the target exists
                            // too.
                            if (System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion
                        #region 将文件压缩到指定位置
                        case "5":
                            // Kind 5 is tested exactly like kind 3: the source file is gone and
                            // the target file exists.
                            if (!System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.File.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion
                        #region 文件改名
                        case "6":
                            // Kinds 6 to 10 test directories rather than files, even where the
                            // region title names a file.
                            if (System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                            {
                                // Kind 6 looks only at the target directory. The source in column
                                // 2 is not read.
                                score = double.Parse(CompsKind[1]);
                            }
                            break;
                        #endregion
                        #region 删除文件
                        case "7":
                            // Kind 7 scores when the source directory is absent. Kinds 8 and 10
                            // need the source directory gone and the target directory present.
                            // Kind 9 needs both present.
                            if (!System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                // Kind 7 reads only column 2.
                                score = double.Parse(CompsKind[1]);
                            }
                            break;
                        #endregion
                        #region 新建文件夹
                        case "8":
                            // Kind 8 passes when the source directory is gone and the target
                            // directory exists.
                            if (!System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion

                        #region 复制文件夹到指定位置
                        case "9":
                            // Kind 9 passes when both directories exist.
                            if (System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion
                        #region 文件夹改名
                        case "10":
                            // Kind 10 is tested exactly like kind 8.
                            if (!System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][2]))
                            {
                                if (System.IO.Directory.Exists(ansPath + "\\WINST\\" + dt.Rows[j][3]))
                                {
                                    score = double.Parse(CompsKind[1]);
                                }
                            }
                            break;
                        #endregion

                        // An unknown kind adds the row with 0 rather than failing.
                        default:
                            break;
                    }

                    // One key per row, "Windows题{j}小题".
                    dic.Add("Windows题" + (j + 1) + "小题", score);
                }

                // Every row that reached this point has an entry, including unknown kinds, which
                // score 0.
                return dic;
            }
            catch (Exception ex)
            {
                // A points text that double.Parse cannot read, or a row without enough columns,
                // ends here, and every score is dropped.
                ErMesg = "Windows试题判分异常:" + ex.Message;
                return null;
            }
        }
        #endregion

        #region IE judge
        /// <summary>
        /// IE浏览器判分
        /// </summary>
        /// <param name="kspath">考生解答文件路径</param>
        /// <param name="dapath">标准解答路径</param>
        /// <param name="dkzt">打开状态</param>
        public static Dictionary<string, double> IePf(string kspath, string dapath, string dkzt)
        {
            // Points are fixed here: 1 for opening the page, 2 for the saved file existing and 2
            // for its content, 5 at most in all.
            try
            {
                Dictionary<string, double> dic = new Dictionary<string, double>();
                // Only the exact string "1" counts as opened. Any other value, including null,
                // gives 0.
                if (dkzt == "1")
                    dic.Add("IE打开网页得分", 1);
                else
                    dic.Add("IE打开网页得分", 0);
                // A missing candidate file gives 0 for both existence and content.
                if (System.IO.File.Exists(kspath))
                {
                    // Existence alone gives 2 points before the content is looked at.
                    dic.Add("IE文件存在得分", 2);
                    // The reference file must exist for hashing. If it does not, the exception
                    // leaves the current method through the outer catch and returns null.
                    string lconetemp = MD5Help.GetMD5HashFromFile(kspath);
                    string lconetempda = MD5Help.GetMD5HashFromFile(dapath);
                    // Byte-identical files, judged by their MD5 hash, score the content point
                    // directly.
                    if (lconetempda == lconetemp)
                        dic.Add("IE文件内容得分", 2);
                    else if (System.IO.Path.GetExtension(kspath).ToLower() == ".txt")
                    {
                        // 如果是txt文本文件。就全部读出来进行比较。
                        try
                        {
                            System.IO.FileStream objFs;
                            byte[] readData = null;
                            // The candidate file is read whole in one Read call into a buffer of
                            // its length.
                            objFs = System.IO.File.OpenRead(kspath);
                            readData = new byte[objFs.Length];
                            objFs.Read(readData, 0, readData.Length);
                            objFs.Close();
                            //读取标准解答.
                            System.IO.FileStream objFsNew;
                            byte[] readDataNew = null;
                            // The reference file is read the same way as the candidate.
                            objFsNew = System.IO.File.OpenRead(dapath);
                            readDataNew = new byte[objFsNew.Length];
                            objFsNew.Read(readDataNew, 0, readDataNew.Length);
                            objFsNew.Close();
                            // Both files are decoded with the system default code page and trimmed
                            // before comparison.
                            string strData = System.Text.Encoding.Default.GetString(readData);
                            string strDataNew = System.Text.Encoding.Default.GetString(readDataNew);
                            // For files holding "abc\r\n" and "abc", the trimmed texts are equal
                            // and the content scores 2.
                            if (strData.Trim() == strDataNew.Trim())
                                dic.Add("IE文件内容得分", 2);
                            else
                                dic.Add("IE文件内容得分", 0);
                        }
                        catch
                        {
                            // A read error gives 0 content points instead of failing the call.
                            dic.Add("IE文件内容得分", 0);
                        }
                    }
                    else
                        dic.Add("IE文件内容得分", 0);
                }
                else
                {
                    // A missing file still gives all three keys, so callers always find the same
                    // key set in a non-null result.
                    dic.Add("IE文件存在得分", 0);
                    dic.Add("IE文件内容得分", 0);
                }
                return dic;
            }
            catch (Exception ex)
            {
                // Reached when hashing or the existence check throws, and no partial scores are
                // returned.
                ErMesg = "IE试题判分异常:" + ex.Message;
                return null;
            }
            finally
            {
                // File.Delete raises no error for a path that is not there, and any other failure
                // is swallowed.
                try
                {
                    // The reference file is always deleted at the end, even when the candidate
                    // file was missing.
                    System.IO.File.Delete(dapath);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region 邮件题判分
        /// <param name="dt">解答内容</param>
        /// <param name="dzpath_ks">eml路径</param>
        public static Dictionary<string, double> EmailPf(DataTable dt, string dzpath_ks)
        {
            // The dictionary is created before the try so the catch can return the scores gathered
            // so far.
            Dictionary<string, double> dic = new Dictionary<string, double>();
            try
            {
                //开始解析Eml文件
                MailServer.AnalyzeEmlFile aef = new MailServer.AnalyzeEmlFile();

                // An empty list makes lem[0] throw, and the catch reports it as the grading error.
                List<MailServer.MailObj> lem = aef.ReadEmlFile(dzpath_ks, null);
                // Only the first parsed message and the first DataTable row are used. The row
                // holds recipient, subject, body and attachment name in columns 0 to 3. Fields are
                // trimmed on both sides before an exact comparison.
                if (lem[0].MailTo.Trim() == dt.Rows[0][0].ToString().Trim())
                    dic.Add("发送邮件得分", 2);
                else
                    dic.Add("发送邮件得分", 0);

                // The subject is worth 1 point. With the 2 for the recipient, the most a message
                // can get is 5 points whichever body rule applies: 2+1+2, or 2+1+1+1.
                if (lem[0].MailSubject.Trim() == dt.Rows[0][1].ToString().Trim())
                    dic.Add("邮件主题得分", 1);
                else
                    dic.Add("邮件主题得分", 0);
                // With no attachment expected, the body is worth 2 points. With one expected, the
                // body is worth 1 and the attachment 1.
                if (dt.Rows[0][3].ToString() == "")
                {
                    // The body is compared as a whole string after trimming, so any change inside
                    // the text loses both points.
                    if (lem[0].MailContent.Trim() == dt.Rows[0][2].ToString().Trim())
                        dic.Add("邮件内容得分", 2);
                    else
                        dic.Add("邮件内容得分", 0);
                }
                else
                {
                    // Here the body earns 1, and the attachment check below can earn the other
                    // point.
                    if (lem[0].MailContent.Trim() == dt.Rows[0][2].ToString().Trim())
                        dic.Add("邮件内容得分", 1);
                    else
                        dic.Add("邮件内容得分", 0);
                    // The attachment point needs exactly one attachment, whose first field equals
                    // the trimmed expected name.
                    if (lem[0].AttachList.Count == 1 && lem[0].AttachList[0][0] == dt.Rows[0][3].ToString().Trim())
                        dic.Add("附件得分", 1);
                    else
                        dic.Add("附件得分", 0);
                }
                // The result has three keys when no attachment is expected and four when one is.
                return dic;
            }
            catch (Exception ex)
            {
                // Unlike the other graders, this one returns the partial dictionary rather than
                // null. The scores gathered so far are kept, and a 0 entry for the error is added.
                ErMesg = "Email试题判分异常:" + ex.Message;
                // The error key is added once per call. Keys already added are kept, so the result
                // can mix real scores with this 0 entry.
                dic.Add("邮件题判分异常", 0);
                return dic;
            }
        }

        #endregion

        #region 打字判分
        /// <summary>
        /// Number of correctly typed characters needed per point in DzPf.
        /// </summary>
        private static int dztdfge = 9;
        /// <param name="ks">考生解答</param>
        /// <param name="da">标准解答</param>
        public static Dictionary<string, string> DzPf(string ks, string da)
        {
            // The result holds the score as a string under "cj" and the full-width form of the
            // candidate text under "answer". A null input throws and ends in the catch, which
            // returns null.
            try
            {
                //比对1考生解答和需要判断的逻辑
                Dictionary<string, string> dic = new Dictionary<string, string>();
                #region 比对解答
                // cj is the whole number of points, pf the count of positions where both texts
                // hold the same character.
                int cj = 0;
                int lengthAnk = ks.Length;
                int lengthAnd = da.Length;
                // pf counts matches, not errors, so extra characters typed past the reference
                // length neither add nor take away anything.
                int pf = 0;
                // Characters are compared position by position, up to the shorter length. A single
                // inserted or missing character shifts every later position, so none of those
                // later characters match.
                for (int l = 0; l < lengthAnk; l++)
                {
                    // The loop stops at the shorter length. Example: "abcd" against "abxd" gives
                    // matches at 0, 1 and 3, so pf is 3 and the score is 0.
                    if (l == lengthAnd) { break; }
                    else if (ks.Substring(l, 1) == da.Substring(l, 1))
                        pf++;
                }
                // Integer division drops the remainder. 40 matching characters give 40 / 9 = 4,
                // and 8 matches give 0.
                cj = pf / dztdfge;
                // The score is stored as text, and callers must parse it back to use it as a
                // number.
                dic.Add("cj", cj.ToString());
                // The candidate's text is stored after ToSBC converts it to full-width, not as
                // typed.
                dic.Add("answer", ToSBC(ks));//考生作答内容
                return dic;
                #endregion;
            }
            catch (Exception ex)
            {
                // Only a null ks or da can fail here, and the call then returns null with ErMesg
                // set.
                ErMesg = "打字试题判分异常:" + ex.Message;
                return null;
            }
        }
        #endregion;

        #region 将拿到的答案文件转存到硬盘上
        /// <summary>
        /// 将拿到的答案文件转存到硬盘上
        /// </summary>
        public static bool creatFileFromTable(object ob, string path)
        {
            // Returns true only when the file was written. Every failure, including a bad cast,
            // invalid Base64 or a write error, returns false.
            try
            {
                // A database NULL returns false and writes nothing.
                if (ob != System.DBNull.Value)
                {
                    // The column must hold a byte array. Any other type throws
                    // InvalidCastException and returns false.
                    byte[] btemp = (byte[])ob;
                    // The stored bytes are Base64 text in the default code page. They are decoded
                    // to the real file bytes before writing.
                    string text = System.Text.Encoding.Default.GetString(btemp);
                    // Text that is not valid Base64 makes Convert.FromBase64String throw
                    // FormatException and returns false, and nothing is written.
                    btemp = Convert.FromBase64String(text);

                    // File.Create overwrites any existing file at path.
                    System.IO.FileStream fs = System.IO.File.Create(path);
                    // The whole decoded buffer is written in one call.
                    fs.Write(btemp, 0, btemp.Length);
                    fs.Close();
                    // Callers such as the Office graders depend on this file existing, since they
                    // delete the reference file after each call.
                    return true;
                }
                else
                    return false;
            }
            catch {
                return false;
            }
        }
        #endregion;

        #region 把半角打字符转为全角字符
        /// <summary>
        /// Converts half-width characters to full-width ones.
        /// </summary>
        public static string ToSBC(object input)
        {
            // input.ToString() is called without a null check, so a null argument throws to the
            // caller. The array is a copy, and the input string is not changed.
            char[] c = input.ToString().ToCharArray();
            // Each character is handled on its own, and the output has the same length as the
            // input.
            for (int i = 0; i < c.Length; i++)
            {
                // Space (32) maps to the ideographic space 12288.
                if (c[i] == 32)
                {
                    // continue stops the space from also being shifted by the general rule below.
                    c[i] = (char)12288;
                    continue;
                }
                // Other characters below 127 are shifted by 65248 into the full-width block, so
                // 'A' (65) becomes 65313. Character 127 and above are left unchanged.
                if (c[i] < 127)
                    c[i] = (char)(c[i] + 65248);
            }
            // Control characters below 32 are shifted too. A tab (9) becomes 65257.
            return new string(c);
        }

        #endregion;

        #region 方法池
        /// <summary>
        /// 对比excelrange单元格范围的值
        /// </summary>
        private static bool compareExcelCellsText(Range rangeExcel_ks, Range rangeExcel_da)
        {
            // Returns false at the first mismatch. True means every cell of the reference range
            // showed the same text as the cell at the same relative place in the candidate range.
            try
            {
                // The loop runs over the reference range's size. Indexing is relative to each
                // range and 1-based.
                for (int r = 1; r <= rangeExcel_da.Rows.Count; r++)
                {
                    // Example: for a 2-by-3 range, cells are visited row by row, [1,1], [1,2],
                    // [1,3], [2,1] and so on.
                    for (int c = 1; c <= rangeExcel_da.Columns.Count; c++)
                    {
                        // Cells are compared by their displayed Text, so number formatting and
                        // column width affect the result, not just the stored value.
                        if (((Microsoft.Office.Interop.Excel.Range)rangeExcel_ks[r, c]).Text.ToString() != ((Microsoft.Office.Interop.Excel.Range)rangeExcel_da[r, c]).Text.ToString())
                            return false;
                    }
                }
                // An empty reference range never enters the loops and returns true.
                return true;
            }
            catch (Exception ex)
            {
                // The exception goes back to the calling case inside ExcelPf, where the per-point
                // catch leaves the point at 0.
                throw ex;
            }
        }

        /// <summary>
        /// True when both workbooks hold the same number of sheets and every reference sheet name
        /// is among the candidate's. Order is ignored.
        /// </summary>
        private static bool compareExcelWorksheetName(Microsoft.Office.Interop.Excel.Workbook excelWorkbook_ks, Microsoft.Office.Interop.Excel.Workbook excelWorkbook_da)
        {
            // Any COM error while reading the sheets goes back to the caller, whose per-point
            // catch scores 0.
            try
            {
                // Equal counts together with every reference name being found mean the two name
                // sets are equal.
                if (!(excelWorkbook_da.Worksheets.Count == excelWorkbook_ks.Worksheets.Count)) { return false; }
                // The dictionary serves only as a set of candidate sheet names, and its values are
                // unused.
                Dictionary<string, string> dicWs = new Dictionary<string, string>();
                for (int s = 1; s <= excelWorkbook_ks.Worksheets.Count; s++)
                {
                    // Excel does not allow two sheets in one workbook to share a name, so Add does
                    // not collide here. If it did throw, the catch below would pass the exception
                    // to the caller.
                    dicWs.Add((excelWorkbook_ks.Worksheets.get_Item(s) as Microsoft.Office.Interop.Excel.Worksheet).Name, "");
                }
                bool wsF = true;
                // With equal counts, finding every reference name proves the two name sets are
                // equal. Candidate "A","B" against reference "B","A" returns true.
                for (int s = 1; s <= excelWorkbook_da.Worksheets.Count; s++)
                {
                    // ContainsKey is case-sensitive, so "Sheet1" and "sheet1" count as different
                    // names.
                    wsF = dicWs.ContainsKey((excelWorkbook_da.Worksheets.get_Item(s) as Microsoft.Office.Interop.Excel.Worksheet).Name);
                    if (!wsF)
                        return false;
                }
                // Reached only when every reference sheet name was found among the candidate's.
                return true;
            }
            catch (Exception ex)
            {
                // The exception goes back to the sheet-level case in ExcelPf, where it is caught
                // and the point stays 0.
                throw ex;
            }
        }
        #endregion

    }
}
