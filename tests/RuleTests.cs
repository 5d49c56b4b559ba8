/*
 * Each case puts a message with a bad \c or \f command in the editor and expects the preview to
 * show a red error, then the message as text.
 */
using Xunit;

namespace sil2editor.Tests {
	/// <summary>Error paths of the rules the jobs rest on.</summary>
	public class RuleTests {
		[Theory]
		[InlineData("\\c[7]あ", "Wrong Color Code")]
		[InlineData("\\f[100]い", "Wrong Font Size")]
		[InlineData("\\c[22]う", "Wrong Format")]
		public void PreviewReportsABadCommandAndLeavesItAsText(string message, string error) {
			FormDriver d = new FormDriver();
			d.Editor.Text = message;
			string html = d.Preview(0);
			Assert.Contains("<font class=\"fc0\">\r\n<font color=\"red\">" + error + "</font>\r\n" + message, html);
		}
	}
}
