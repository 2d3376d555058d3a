/*
 * Builds, stores and parses the codes carried in mail bodies. GeneratePassword turns the three
 * flags and QuestionNum into a 32-character code, and SetEmailStatus reads that same layout back
 * out of a marked block. The other methods pull tagged values out of a body or swap one code for
 * another.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Obvilin
{
    /// <summary>
    /// One instance holds the state decoded from, or written into, a single mail. The constructor
    /// sets every field, so QuestionNum starts at 10000 and the strings start empty.
    /// </summary>
    public class EmailStatus
    {
		public int	 QuestionNum;
		public bool	 in_fl;
		public bool  in_bl;
		public bool	 has_ca;
		public string saved_file_name;
		public string	 entri_password1;
		public string	 entri_password2;
        public EmailStatus()
        {
			QuestionNum			= 10000;
			in_fl				= false;
			in_bl				= false;
			has_ca				= false;
			saved_file_name		= "";
			entri_password1		= "";
			entri_password2		= "";
        }

		/// <summary>
		/// The code is one T/F character each for has_ca, in_fl and in_bl, then QuestionNum in
		/// decimal, then three random numbers. For example, "TFF10000" followed by three 8-digit
		/// numbers gives 32 characters. SetEmailStatus relies on this length and on QuestionNum
		/// having 5 digits.
		/// </summary>
		public string GeneratePassword()
        {
			string a = "";
			if (has_ca)
				a += "T";
			else
				a += "F";
			if (in_fl)
				a += "T";
			else
				a += "F";
			if (in_bl)
				a += "T";
			else
				a += "F";
			a += this.QuestionNum;
			using (RNGCryptoServiceProvider b = new RNGCryptoServiceProvider())
			{
				byte[] buffer = new byte[4];
				for (int i = 0; i < 3; i++)
				{
					b.GetBytes(buffer);
					uint value = BitConverter.ToUInt32(buffer, 0);
					// The modulo keeps the result between 10000000 and 99999998, so each part is
					// always 8 digits.
					a += 10000000 + (int)(value % 89999999u);
				}
			}
			return a;
		}

		public string ChangeEntriPassword2(string mail_body, string old_entri_password2, string new_entri_password2)
        {
			mail_body = mail_body.Replace(old_entri_password2, new_entri_password2);
			return mail_body;
        }

		public string RC_AddToWhichList(string mail_body)
        {
			if (mail_body.IndexOf("<RCList>") > -1 && mail_body.IndexOf("</RCList>") > -1 && mail_body.IndexOf("<RCList>") < mail_body.IndexOf("</RCList>")
				)
            {
				// The offset 8 is the length of "<RCList>". The text between the tags is trimmed
				// and upper-cased, and an empty string comes back when the tags are missing or out
				// of order.
				string a = mail_body.Substring(mail_body.IndexOf("<RCList>") + 8, mail_body.IndexOf("</RCList>") - mail_body.IndexOf("<RCList>") - 8);
				a = a.Trim();
				a = a.ToUpper();//all to uppercase
				return a;
            }
            else
            {
				return "";
            }
        }

		public string RC_EmailToAdd(string mail_body)
        {
			if (mail_body.IndexOf("<RCMail>") > -1 && mail_body.IndexOf("</RCMail>") > -1 && mail_body.IndexOf("<RCMail>") < mail_body.IndexOf("</RCMail>")
				)
            {
				// The offset 9 is the length of "</RCMail>", so the cut runs through the closing
				// tag. The second Substring then returns the untrimmed inner text.
				string a = mail_body.Substring(mail_body.IndexOf("<RCMail>"), mail_body.IndexOf("</RCMail>") - mail_body.IndexOf("<RCMail>") + 9);
				a=a.Trim();
				return a.Substring(a.IndexOf("<RCMail>") + 8, mail_body.IndexOf("</RCMail>") - mail_body.IndexOf("<RCMail>") - 8);
			}
            else
            {
				return "";
            }
        }
		
		public void SetEmailStatus(string mail_body)
        {
			// Substring(-1) throws if the marker is absent. Every later search starts from the
			// marker.
			string a = mail_body.Substring(mail_body.IndexOf("+A-------------------------------------S+"));
			// The file name is the text after "SavedFileName:" up to and including ".eml".
			this.saved_file_name = a.Substring(a.IndexOf("SavedFileName:") + 14, a.IndexOf(".eml") + 4 - a.IndexOf("SavedFileName:") - 14);
			this.entri_password1 = a.Substring(a.IndexOf("EntriPassword1:") + 15, 32);
			// EntriPasswordX takes precedence over EntriPassword2. The flags sit at offsets +15 to
			// +17, the 5-digit number at +18, and the code spans 32 characters.
			if (a.IndexOf("EntriPasswordX:") > -1)
            {
				this.QuestionNum = Convert.ToInt32(a.Substring(a.IndexOf("EntriPasswordX:") + 18, 5));
				string b = a.Substring(a.IndexOf("EntriPasswordX:") + 15, 1);
				if (b == "T")
					this.has_ca = true;
				else
					this.has_ca = false;
				string c = a.Substring(a.IndexOf("EntriPasswordX:") + 16, 1);
				if (c == "T")
					this.in_fl = true;
				else
					this.in_fl = false;
				string d = a.Substring(a.IndexOf("EntriPasswordX:") + 17, 1);
				if (d == "T")
					this.in_bl = true;
				else
					this.in_bl = false;
				this.entri_password2 = a.Substring(a.IndexOf("EntriPasswordX:") + 15, 32);
			}
			else
			{
				this.QuestionNum = Convert.ToInt32(a.Substring(a.IndexOf("EntriPassword2:") + 18, 5));
				string b = a.Substring(a.IndexOf("EntriPassword2:") + 15, 1);
				if (b == "T")
					this.has_ca = true;
				else
					this.has_ca = false;
				string c = a.Substring(a.IndexOf("EntriPassword2:") + 16, 1);
				if (c == "T")
					this.in_fl = true;
				else
					this.in_fl = false;
				string d = a.Substring(a.IndexOf("EntriPassword2:") + 17, 1);
				if (d == "T")
					this.in_bl = true;
				else
					this.in_bl = false;
				this.entri_password2 = a.Substring(a.IndexOf("EntriPassword2:") + 15, 32);
			}
		}

		public string GetOriginalEntriPassword(string mail_body)
		{
			
			if(mail_body.IndexOf("+A-----GetOriginalEntriPassword-----S+") > -1)
            {
				string a = mail_body.Substring(mail_body.IndexOf("+A-----GetOriginalEntriPassword-----S+"));
				return a.Substring(a.IndexOf("EntriPassword1:") + 15, 32);
            }
            else
            {
				// When the marker is absent, 32 asterisks stand in for the code.
				return "********************************";
            }

		}

		/// <summary>
		/// The two parts split a 32-character value into 12 and 20 characters.
		/// </summary>
		public string GetFirstPartOfPassword1(string password1)
		{
			return password1.Substring(0, 12);
		}

		public string GetSecondPartOfPassword1(string password1)
		{
			return password1.Substring(12, 20);
		}
	}
}
