using Obvilin;
using Xunit;

namespace Tests
{
    public class EmailStatusTests
    {
        private const string Code1 = "TFF12345111111112222222233333333";
        private const string Code2 = "FTT54321444444445555555566666666";

        [Fact]
        public void GeneratePasswordPutsTheFlagsAndQuestionNumberFirst()
        {
            EmailStatus s = new EmailStatus { has_ca = true, in_bl = true, QuestionNum = 12345 };
            string code = s.GeneratePassword();
            Assert.Equal(32, code.Length);
            Assert.Matches("^TFT12345[0-9]{24}$", code);
            Assert.Equal("TFT123450000", s.GetFirstPartOfPassword1("TFT123450000" + "11112222333344445555"));
            Assert.Equal("11112222333344445555", s.GetSecondPartOfPassword1("TFT123450000" + "11112222333344445555"));
        }

        [Fact]
        public void SetEmailStatusReadsEntriPassword2()
        {
            EmailStatus s = new EmailStatus();
            s.SetEmailStatus("hi\n+A-------------------------------------S+\nSavedFileName:q1.eml\nEntriPassword1:" + Code1 + "\nEntriPassword2:" + Code2 + "\n");
            Assert.Equal("q1.eml", s.saved_file_name);
            Assert.Equal(Code1, s.entri_password1);
            Assert.Equal(Code2, s.entri_password2);
            Assert.Equal(54321, s.QuestionNum);
            Assert.False(s.has_ca);
            Assert.True(s.in_fl);
            Assert.True(s.in_bl);
        }

        [Fact]
        public void SetEmailStatusPrefersEntriPasswordX()
        {
            EmailStatus s = new EmailStatus();
            s.SetEmailStatus("+A-------------------------------------S+SavedFileName:a.emlEntriPassword1:" + Code2 + "EntriPassword2:" + Code2 + "EntriPasswordX:" + Code1);
            Assert.Equal(Code1, s.entri_password2);
            Assert.Equal(12345, s.QuestionNum);
            Assert.True(s.has_ca);
            Assert.False(s.in_fl);
        }

        [Fact]
        public void GetOriginalEntriPasswordFoundAndNotFound()
        {
            EmailStatus s = new EmailStatus();
            Assert.Equal(Code1, s.GetOriginalEntriPassword("x+A-----GetOriginalEntriPassword-----S+ EntriPassword1:" + Code1));
            Assert.Equal(new string('*', 32), s.GetOriginalEntriPassword("nothing here"));
        }

        [Fact]
        public void ReadsTheListAndAddressTags()
        {
            EmailStatus s = new EmailStatus();
            Assert.Equal("WHITE", s.RC_AddToWhichList("a <RCList> white </RCList> b"));
            Assert.Equal("", s.RC_AddToWhichList("</RCList><RCList>"));
            Assert.Equal("a@b.com", s.RC_EmailToAdd("xx<RCMail>a@b.com</RCMail>yy"));
            Assert.Equal("", s.RC_EmailToAdd("no tags"));
            Assert.Equal("new body new", s.ChangeEntriPassword2("old body old", "old", "new"));
        }
    }
}
