using UnityEngine;

public class LoadingScene : MonoBehaviour
{
	public static readonly string SCENE_NAME = "loading_scene";
}
