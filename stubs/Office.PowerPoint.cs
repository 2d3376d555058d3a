// Stand-in for Microsoft PowerPoint's interop assembly and Office's MsoTriState (Microsoft Office
// is a host these machines lack). A presentation is an XML file holding only what the graders
// read: page setup, slide-show settings, the template name and the slides with their shapes.
// Presentations.Open loads it with XmlSerializer; nothing is ever saved.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoCTrue = 1, msoTriStateMixed = -2, msoTriStateToggle = -3 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpMouseActivation { ppMouseClick = 1, ppMouseOver = 2 }

    public class Application
    {
        public Application() { Presentations = new Presentations(); }
        public Presentations Presentations { get; private set; }
        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                return (Presentation)new XmlSerializer(typeof(Presentation)).Deserialize(fs);
            }
        }
    }

    public class Presentation
    {
        public Presentation() { PageSetup = new PageSetup(); SlideShowSettings = new SlideShowSettings(); Slides = new Slides(); TemplateName = ""; }
        public PageSetup PageSetup { get; set; }
        public SlideShowSettings SlideShowSettings { get; set; }
        public string TemplateName { get; set; }
        public Slides Slides { get; set; }
        public void Close() { }
    }

    public class PageSetup
    {
        public int SlideSize { get; set; }
        public int SlideOrientation { get; set; }
        public float SlideWidth { get; set; }
        public float SlideHeight { get; set; }
        public int FirstSlideNumber { get; set; }
    }

    public class SlideShowSettings
    {
        public int ShowType { get; set; }
        public MsoTriState LoopUntilStopped { get; set; }
        public int RangeType { get; set; }
        public int StartingSlide { get; set; }
        public int EndingSlide { get; set; }
    }

    /// <summary>The slides, 1-based.</summary>
    public class Slides
    {
        public Slides() { Items = new List<Slide>(); }
        [XmlElement("Slide")] public List<Slide> Items { get; set; }
        public int Count { get { return Items.Count; } }
        public Slide this[int index] { get { return Items[index - 1]; } }
    }

    public class Slide
    {
        public Slide() { Name = ""; SlideShowTransition = new SlideShowTransition(); Shapes = new Shapes(); NotesPage = new NotesPage(); }
        public string Name { get; set; }
        public int Layout { get; set; }
        public SlideShowTransition SlideShowTransition { get; set; }
        public Shapes Shapes { get; set; }
        public NotesPage NotesPage { get; set; }
    }

    public class SlideShowTransition
    {
        public SlideShowTransition() { SoundEffect = new SoundEffect(); }
        public SoundEffect SoundEffect { get; set; }
        public int Speed { get; set; }
        public int EntryEffect { get; set; }
        public MsoTriState AdvanceOnTime { get; set; }
        public float AdvanceTime { get; set; }
        public MsoTriState AdvanceOnClick { get; set; }
    }

    public class SoundEffect
    {
        public SoundEffect() { Name = ""; }
        public string Name { get; set; }
    }

    public class NotesPage
    {
        public NotesPage() { Shapes = new Shapes(); }
        public Shapes Shapes { get; set; }
    }

    /// <summary>The shapes of a slide; Range(i) and Placeholders[i] are 1-based.</summary>
    public class Shapes
    {
        public Shapes() { Items = new List<Shape>(); }
        [XmlElement("Shape")] public List<Shape> Items { get; set; }
        public int Count { get { return Items.Count; } }
        public Shape Range(object index) { return Items[(int)index - 1]; }
        public Shapes Placeholders { get { return this; } }
        public Shape this[int index] { get { return Items[index - 1]; } }
    }

    public class Shape
    {
        public Shape() { TextFrame = new TextFrame(); ActionSettings = new ActionSettings(); AnimationSettings = new AnimationSettings(); }
        public int Type { get; set; }
        public MsoTriState HasTextFrame { get; set; }
        public TextFrame TextFrame { get; set; }
        public ActionSettings ActionSettings { get; set; }
        public AnimationSettings AnimationSettings { get; set; }
        /// <summary>WordArt settings; null for an ordinary shape.</summary>
        public TextEffect TextEffect { get; set; }
    }

    public class TextFrame
    {
        public TextFrame() { TextRange = new TextRange(); }
        public TextRange TextRange { get; set; }
    }

    public class TextRange
    {
        public TextRange() { Text = ""; Font = new Font(); }
        public string Text { get; set; }
        public Font Font { get; set; }
    }

    public class Font
    {
        public Font() { Name = ""; Color = new ColorFormat(); }
        public string Name { get; set; }
        public MsoTriState Bold { get; set; }
        public MsoTriState Italic { get; set; }
        public MsoTriState Underline { get; set; }
        public float Size { get; set; }
        public ColorFormat Color { get; set; }
    }

    public class ColorFormat
    {
        public int RGB { get; set; }
    }

    public class ActionSettings
    {
        public ActionSettings() { MouseClick = new ActionSetting(); MouseOver = new ActionSetting(); }
        public ActionSetting MouseClick { get; set; }
        public ActionSetting MouseOver { get; set; }
        public ActionSetting this[PpMouseActivation activation] { get { return activation == PpMouseActivation.ppMouseClick ? MouseClick : MouseOver; } }
    }

    public class ActionSetting
    {
        public ActionSetting() { Hyperlink = new Hyperlink(); }
        public Hyperlink Hyperlink { get; set; }
    }

    public class Hyperlink
    {
        public Hyperlink() { Address = ""; SubAddress = ""; }
        public string Address { get; set; }
        public string SubAddress { get; set; }
    }

    public class AnimationSettings
    {
        public int EntryEffect { get; set; }
    }

    public class TextEffect
    {
        public string FontName { get; set; }
        public MsoTriState FontBold { get; set; }
        public MsoTriState FontItalic { get; set; }
        public float FontSize { get; set; }
        public int PresetShape { get; set; }
        public int PresetTextEffect { get; set; }
        public int Alignment { get; set; }
        public MsoTriState NormalizedHeight { get; set; }
        public MsoTriState RotatedChars { get; set; }
        public string Text { get; set; }
    }
}
