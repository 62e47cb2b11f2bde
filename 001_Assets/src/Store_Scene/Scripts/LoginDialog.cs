using UnityEngine;

public class LoginDialog : DialogInterface
{
    // Play on as a guest, without a Facebook profile
    public void DefaultLogin()
    {
        PersistentDataManager.LoginPreference = LOGIN_TYPE.DEFAULT_LOGIN;
        Hide();
    }
}
