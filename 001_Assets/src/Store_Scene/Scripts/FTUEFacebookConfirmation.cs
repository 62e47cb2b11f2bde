/*
 * Confirmation panel whose buttons hide it: GoBack just closes it, and DefaultLogin first runs
 * DefaultLogin on the assigned login dialog, if there is one.
 */
using UnityEngine;
using GameEventListener = MessageSystem.MessageListener;

public class FTUEFacebookConfirmation : MonoBehaviour
{
    [SerializeField] LoginDialog m_loginDialog;

    void Start()
    {
    }

    void Update()
    {
    }
    
    //=== BUTTON EVENTS
    public void GoBack()
    {
        gameObject.SetActive(false);
    }

    public void DefaultLogin()
    {
        if( m_loginDialog != null )
        {
            m_loginDialog.DefaultLogin();
        }
        
        gameObject.SetActive(false);

    }

}
