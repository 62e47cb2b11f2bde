/*
 * Sets the public UserClicked flag when UserClick runs; nothing here resets it.
 */
using UnityEngine;


public class FTUEInputCatcher : MonoBehaviour
{
    public bool UserClicked;

    void Start()
    {
    }

    void Update()
    {
    }

    private void UserClick()
    {
        UserClicked = true;
    }
}
