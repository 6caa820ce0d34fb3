// Stand-in for the right-to-left text plug-in: a plain text component that hands the text on unchanged,
// as nothing is drawn here.
namespace UnityEngine.UI
{
	public class PersianText : Text
	{
		private TextAnchor alignment;

		public void SetText(string value) { text = UnityPersianSupport.PersianFixer.FixText(value); }
		public void SetAlignment(TextAnchor anchor) { alignment = anchor; }
	}
}

namespace UnityPersianSupport
{
	public static class PersianFixer
	{
		public static string FixText(string text) { return text; }
	}
}
