using System;
using UnityEngine;

public class EmailSupport : MonoBehaviour {

    private string support = "support@examplegames.example";
    private string subject = EmailEscape("Example Games Casino Support");
    
    public void StartEmail() {
        
        string body = EmailEscape("Example Games Player ID: " + LoginId() + System.Environment.NewLine + System.Environment.NewLine + "How can we help you?" + System.Environment.NewLine + System.Environment.NewLine);
        
        Application.OpenURL("mailto:" + support + "?subject=" + subject + "&body=" + body);
    }

    static string EmailEscape(string s) {
        //WWW's escape url will escape all the desired characters for an email line //need %20 for white space though
        return WWW.EscapeURL(s).Replace("+", "%20");
    }

    static string LoginId() {
        return string.Format("could not determine appropriate id, defaulting to deviceID: {0}", SystemInfo.deviceUniqueIdentifier);
    }
}
