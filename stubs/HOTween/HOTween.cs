// Stand-in for HOTween's entry point: the game only initialises it once at start-up and tweens nothing through it.
namespace Holoville.HOTween
{
	public static class HOTween
	{
		public static void Init(bool permanentInstance) { }
	}
}
