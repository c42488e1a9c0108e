/*
 * Supplies a constant two-string array describing one skin.
 */
namespace DevExpress.UserSkins {
	public class PreciseSkinProject
	{
		public PreciseSkinProject() {
		}
		public string[] SkinInfo1
		{
			// A new array per read, so caller edits never persist.
			get { return new string[] { "PreciseSkin", "preciseskin." }; }
		}

	}
}
