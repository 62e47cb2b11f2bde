/*
 * Dialog that writes its title and message into optional text containers and exposes C# events for
 * show, dismiss, accept or reject, and per-frame update. Hide, Reject and Accept each pass Dismiss
 * a callback that raises OnDismissEvent, then (for Reject and Accept only) OnAcceptEvent with
 * false or true, then the inherited hideAction. Show passes Present a callback that raises
 * OnShowEvent and then showAction.
 */
using UnityEngine;

public class MessageDialog : DialogInterface
{
    // Containers for the title, message, and button labels.
    [SerializeField]
    private TextContainer TitleContainer;
    [SerializeField]
    private TextContainer MessageContainer;
    [SerializeField]
    private TextContainer ButtonLabelContainer;

    // User friendly message for the MessageContainer.
    private string _message;
    public string Message
    {
        get { return _message; }
        set
        {
            _message = value;
            // The backing field is stored even when no container is assigned, so the getter still
            // returns the value.
            if (MessageContainer != null)
            {
                MessageContainer.SetText(_message);
            }
        }
    }

    // User friendly message for the TitleContainer.
    private string _title;
    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            if (TitleContainer != null)
            {
                TitleContainer.SetText(_title);
            }
        }
    }

    // Delegates
    public delegate void DialogAcceptEvent(bool Accepted);
    public delegate void DialogEvent();
    public event DialogEvent OnDismissEvent;
    public event DialogAcceptEvent OnAcceptEvent;
    public event DialogEvent OnShowEvent;
    public event DialogEvent OnUpdateEvent;

    private void Update()
    {
        // Runs once per frame while this component is enabled; the check skips the call when
        // nobody has subscribed.
        if (OnUpdateEvent != null)
            OnUpdateEvent();
    }

    public override void Hide()
    {
        // Hide raises no OnAcceptEvent, so accept handlers hear only about explicit Accept or
        // Reject calls.
        Dismiss(() =>
        {
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
            if (hideAction != null)
            {
                hideAction();
            }
        });
    }

    public void Reject()
    {
        Dismiss(() =>
        {
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
            // Rejecting reports false, so one OnAcceptEvent handler can tell both outcomes apart;
            // dismissal listeners fire first.
            if (OnAcceptEvent != null)
            {
                OnAcceptEvent(false);
            }
            if (hideAction != null)
            {
                hideAction();
            }
        });
    }

    public void Accept()
    {
        Dismiss(() =>
        {
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
            if (OnAcceptEvent != null)
            {
                OnAcceptEvent(true);
            }
            if (hideAction != null)
            {
                hideAction();
            }
        });
    }

    public override void Show()
    {
        Present(() =>
        {
            if (OnShowEvent != null)
            {
                OnShowEvent();
            }
            if (showAction != null)
            {
                showAction();
            }
        });
    }
}
