using System;

using PRSVault;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PRSVault.RESTServiceClient {
    
	/// <summary>
	///     Class for interacting with the result of a REST service call
	/// </summary>
	public class RESTServiceResult {
        public bool Successful;
        public System.Net.HttpStatusCode Result;
        public String Error;

		//the object that was passed in to the REST Service Client object...
		public object state;
		private string m_rawDataString;

        //////
        //Helpers
        /////
        public object GetJSON(){
			// No raw data yields null rather than a parse attempt.
			if (m_rawDataString != null) {
				return PRSMiniJSON.Json.Deserialize(m_rawDataString);
			} else {
				return null;
			}
        }

		public void SetRawData(string JSONString){
			m_rawDataString = JSONString;
		}

		private static byte[] GetKey(string salt, string appID, string UserID){
			byte[] key = null;
			using (MD5 md5Hash = MD5.Create()) {
				// The key is the 16-byte MD5 of UserID, appID and salt joined in that order;
				// changing the order changes the key.
				key = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(UserID + appID + salt));
			}
			return key;
		}
	}
}
