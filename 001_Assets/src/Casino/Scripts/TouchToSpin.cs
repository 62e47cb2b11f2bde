/*
 * Holds an editor-assigned reference to a bust-out module mediator.
 */
using UnityEngine;

public class TouchToSpin : MonoBehaviour
{
    [SerializeField]
    BustOutModule.BustOutModuleMediator bustOutMod;

    void Update()
    {
    }
}
