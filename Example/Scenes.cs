// The build's scene list: each scene the game loads, by name, in build-index order, with its builder.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		public static string First => "PolarBowler";

		public static void Register()
		{
			Engine.RegisterScene("PolarBowler", PolarBowler);
		}
	}
}
