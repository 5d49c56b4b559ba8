/*
 * Carries the three display lists that Editor.GetScenes builds, with three entries per scene,
 * label or comment.
 */
namespace sil2editor {
	public class S2Scenes {
		public string[] scene;
		public string[] label;
		public string[] comment;
		public S2Scenes() {
		}
	}
}
