/*
 * Only logs an error at Start saying the component is obsolete.
 */
using UnityEngine;

public class IAPDialogFinder : MonoBehaviour 
{
    void Start()
    {
        Debug.LogError("IAPDialogFinder is obsolete");
    }
}
