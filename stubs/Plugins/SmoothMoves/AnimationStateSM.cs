// Stand-in for SmoothMoves' AnimationStateSM: the play state of one clip.
namespace SmoothMoves
{
	public class AnimationStateSM
	{
		internal BoneAnimationClip clip;
		internal bool enabled;

		public float speed = 1f;
		public float time;
	}
}
