/*
 * Holds the state that Editor.GetSelectedVariables collects up to the caret; numbers start at 0,
 * loc and v2 start as "nil", and the sounds and body start empty.
 */
namespace sil2editor {
	public class S2Variables {
		public int v5;
		public int v27;
		public int v28;
		public int v29;
		public int v35;
		public int v36;
		public int v37;
		
		public string loc = "nil";
		public string v2 = "nil";
		public string bgm = "";
		public string bgs = "";
		public string se = "";
		
		public int faceNo;
		
		public string body = "";
		
		public S2Variables() {
		}
	}
}
