/*
 * Reports an accepted invite to a remote service with one asynchronous PUT whose JSON body carries
 * the social network, the user's token and the invite ID. The constructor starts the request,
 * PutRequestReceived writes the body and asks for the response, and PutResponseReceived logs the
 * HTTP status, with the request object in a field linking the three steps. Every path, success or
 * exception, ends in a single call to Complete, which hands this object to the optional callback.
 */
using System.Text;
using System.Net;
using System.IO;
using UnityEngine;

public class FriendInviteReward
{
    /// <summary>
    /// Only starting the request here returns control to the caller before any network I/O; the
    /// remaining steps run in async callbacks, which may execute on worker threads.
    /// </summary>
    public FriendInviteReward(string userToken, string inviteID, InviteRewardCompleteCallback callback)
    {
        m_inviteID = inviteID;
        m_userToken = userToken;
        m_callback = callback;

        m_requestClient = (HttpWebRequest)WebRequest.Create(_serviceURL);
        m_requestClient.Method = "PUT";
        
        try
        {
            m_requestClient.BeginGetRequestStream(new System.AsyncCallback(PutRequestReceived), null);
        }
        catch(System.Exception exception)
        {
            Debug.LogError("Exception occured attempting to send friend invite award information.");
            Debug.LogErrorFormat("Exception: {0}", exception.Message);
            // A failure to begin still reports completion, so the caller is not left waiting for a
            // callback.
            Complete();
        }
    }


    private void PutRequestReceived(System.IAsyncResult result)
    {
        // Doubled braces are literal braces for string.Format, so only {0} and {1} are replaced,
        // yielding one JSON object.
        string json = string.Format("{{\"socialNetwork\":\"facebook\",\"socialAuthorizationToken\":\"{0}\",\"inviteId\":\"{1}\"}}", m_userToken, m_inviteID);

        try
        {
            using (Stream stream = m_requestClient.EndGetRequestStream(result))
            {
                stream.Write(Encoding.UTF8.GetBytes(json), 0, json.Length);
                stream.Close();
            }

            m_requestClient.BeginGetResponse(new System.AsyncCallback(PutResponseReceived), result.AsyncState);
        }
        catch (System.Exception exception)
        {
            Debug.LogError("Exception occured attempting to send friend invite award information.");
            Debug.LogErrorFormat("Exception: {0}", exception.Message);
            Complete();
        }
    }


    private void PutResponseReceived(System.IAsyncResult result)
    {
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)m_requestClient.EndGetResponse(result))
            {
                Debug.Log("Invite Friend Award Response: " + response.StatusCode);
            }
        }
        catch (System.Exception exception)
        {
            Debug.LogError("Exception occured in response to send friend invite award");
            Debug.LogErrorFormat("Exception: {0}", exception.Message);
        }

        // Reached whether EndGetResponse succeeded or threw, so the callback also fires on HTTP
        // error statuses, which HttpWebRequest raises as a WebException.
        Complete();
    }


    private void Complete()
    {
        if (m_callback != null)
        {
            m_callback(this);
        }
    }

    /// <summary>
    /// Evaluated on each access: GAME_SERVER_URL, when set, replaces the default base, and the
    /// accept-invite path is appended to either.
    /// </summary>
    private static string _serviceURL => (System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://rewards.example") + "/v1/accept-invite";

    private string m_userToken;
    private string m_inviteID;

    private HttpWebRequest m_requestClient;

    private InviteRewardCompleteCallback m_callback;
}
