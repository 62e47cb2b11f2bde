/*
 * A Unity component with one method, Open, whose body is empty.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
public class SideStoreButton : MonoBehaviour {

    void Open()
    {
    }
}
