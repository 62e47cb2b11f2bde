/*
 * Wraps a blob store and a value store reached over HTTPS. Each public call builds a
 * RESTServiceRequest whose path joins the token's user ID, the application ID and an item name. It
 * stores the caller's delegate, and any expected amount, in a state dictionary and hands both to
 * RESTServiceClient. When the response arrives, the client invokes the static completion handler
 * set on the request, which runs AuthFailCheck and then pulls the delegate back out of the state
 * dictionary. SetEnvironment and SetApplicationID fill shared static fields that every later
 * request reads, so they must be called first.
 */
using System;
using System.Collections.Generic;

using PRSVault.RESTServiceClient;

namespace PRSVault {
    public class Vault {

		/// <summary>
		/// Keys into the per-request state dictionary; the completion handlers read back the
		/// entries the senders store under these names.
		/// </summary>
		static readonly string PROPERTY_CALLBACK = "callback";
		static readonly string PROPERTY_USERID = "userID";
		static readonly string PROPERTY_AMOUNT = "amount";
		/// <summary>
		/// SALT and IV are passed to RESTServiceRequest.Encrypt for value writes; IV is a
		/// 32-character hex string that HexStringToBytes turns into 16 bytes, matching the AES
		/// block size.
		/// </summary>
		static readonly string SALT = "SALT_PLACEHOLDER";
		static readonly string IV = "2DC2A46C66B04CE7AAABA368B0E83C46";

        /// <summary>
        /// Stays null until SetEnvironment runs, so SetEnvironment must come before any request
        /// unless GAME_SERVER_URL overrides the address in RESTServiceRequest.GetAddress.
        /// </summary>
        private static string _hostName;
        private static string _applicationID;

        /// <summary>
        /// One process-wide handler shared by every request; setting it again replaces it, and
        /// setting null turns the check off.
        /// </summary>
        static private OnAuthFail _onAuthFail = null;

        public static void SetApplicationID(string AppID){
            // A null ID is ignored, so the previously set application ID stays in use.
            if (AppID != null) {
                _applicationID = AppID;
            }
        }

		public static void SetAuthFailHandler( OnAuthFail callback){
			_onAuthFail = callback;
		}

		public static void SetEnvironment( Environment env){
			// DEV and TEST resolve to the same host, and any other value, including PROD, selects
			// the production host; the port is not stored here because every request passes 443.
			switch (env) {
				//DEV SERVER CONFIGURATION:
			case Environment.DEV:
				_hostName = "vault-dev.example";
				break;
				//REF SERVER CONFIGURATION:
			case Environment.TEST:
				_hostName = "vault-dev.example";
				break;
				//PROD SERVER CONFIGURATION:
			default:
				_hostName = "vault.example";
				break;
			}
		}

		////////////////////////
		//Blob Methods////
		////////////////////////
		//JSON object can either be a string, or a dictionary:
		public static void SetBlobData(string blobID, object newBlobValues, AuthToken token, OnValueUpdate optionalCallback = null){
			// The object is serialized to JSON text first, and the string overload then nests that
			// text as the "value" field, so the stored blob is JSON inside JSON; OnBlobReturned
			// parses it a second time.
			string json = PRSMiniJSON.Json.Serialize(newBlobValues);
			SetBlobData(blobID, json, token, optionalCallback);
		}

        public static void SetBlobData(string blobID, string newBlobValues, AuthToken token, OnValueUpdate optionalCallback = null){
			// Path shape: v1/blobstore/users/{userID}/games/{appID}/items/{blobID}.
			string requestPath = "v1/blobstore/users/" + token.UserID.ToString() + "/games/" + _applicationID + "/items/" + blobID;
            RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.PUT, _hostName, 443, requestPath);
			request.ContentType = "application/json; charset=utf-8";

			Dictionary<string, object> json = new Dictionary<string, object>();
			json.Add("value", newBlobValues);

			Dictionary< string, object> actionDictionary = new Dictionary<string, object>();
			// No amount is stored for blobs, so OnValueModified hands the callback null as the
			// value; the callback itself may be null and is then skipped.
			actionDictionary[PROPERTY_CALLBACK] = optionalCallback;
            
			request.SerializeJSONBody(json);
			request.AddAuthToken(token);
			request.RequestCompleteHandler = OnValueModified;

			RESTServiceClient.RESTServiceClient.MakeServiceRequest(request, actionDictionary);
        }

        public static void GetBlobData(string blobID, AuthToken token, OnBlobValueReceived callback) {
			//store outward facing callback in state...
			//check for Authed response...

			Dictionary<string, object> actionDictionary = new Dictionary<string, object>();
			actionDictionary.Add( PROPERTY_CALLBACK, callback);
			actionDictionary.Add( PROPERTY_USERID, token.UserID);

			string requestPath = "v1/blobstore/users/" + token.UserID + "/games/" + _applicationID + "/items/" + blobID;
			RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.GET, _hostName, 443, requestPath);    
            // GET requests carry no body; the token travels only in the Authorization header added
            // below.
            request.RequestCompleteHandler = OnBlobReturned;

			request.AddAuthToken( token);
			RESTServiceClient.RESTServiceClient.MakeServiceRequest( request, actionDictionary);
        }

        private static void OnBlobReturned(RESTServiceResult result){
			// On a 401 the shared auth-fail handler runs first, and the request's own callback
			// still runs afterwards with whatever the body holds.
			AuthFailCheck( result);

			System.Collections.IDictionary dictionary = null;
			if(result.state != null){
				dictionary = result.state as System.Collections.IDictionary;
			}

			if(dictionary != null && dictionary[PROPERTY_CALLBACK] is OnBlobValueReceived){
				Dictionary<string, object> resultObj = result.GetJSON() as Dictionary<string, object>;
				string blobJson = null;
				if(resultObj != null){
					// A missing "value" key or a non-string value leaves blobJson null.
					blobJson = resultObj.ContainsKey("value") ? resultObj["value"] as string : null;
					//handle the blob data...
				}

				// The inner JSON text is parsed here and passed on cast to Dictionary<string,
				// object>, so a blob stored as an array or plain string arrives as null; the raw
				// result goes alongside for status checks.
				object parsedJson = PRSMiniJSON.Json.Deserialize(blobJson);


				(dictionary[PROPERTY_CALLBACK] as OnBlobValueReceived).Invoke(parsedJson as Dictionary<string, object>, result);
			}
        }

        //////////////////////////////
        //Vault Value Methods////
        //////////////////////////////
        public static void SetValue(string valueToSet, long amount, AuthToken token, OnValueUpdate optionalCallback = null)
        {
			string requestPath = "v1/valuestore/users/" + token.UserID.ToString() + "/games/" + _applicationID + "/items/" + valueToSet;
            RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.PUT, _hostName, 443, requestPath);
			// Octet-stream because Encrypt replaces the JSON body with AES ciphertext when a token
			// and a non-empty body are present.
			request.ContentType = "application/octet-stream";

			Dictionary<string, object> json = new Dictionary<string, object>();
			Dictionary< string, object> actionDictionary = new Dictionary<string, object>();

			actionDictionary[PROPERTY_CALLBACK] = optionalCallback;
			// Already a long, so OnValueModified's as long? cast finds it.
			actionDictionary[PROPERTY_AMOUNT] = amount;
			json.Add("value", amount);

			// Order matters: the body must be serialized and the token added before Encrypt, which
			// reads both and leaves the plain JSON body if either is missing.
			request.SerializeJSONBody(json);
			request.AddAuthToken(token);

			request.RequestCompleteHandler = OnValueModified;
            byte[] ivBytes = HexStringToBytes(IV);
            request.Encrypt(SALT, _applicationID, ivBytes);
			RESTServiceClient.RESTServiceClient.MakeServiceRequest(request, actionDictionary);
        }
        
        public static void IncrementValue(string valueToIncrement, int amountToIncrement, AuthToken token, OnValueUpdate optionalCallback = null) {
            SendSingleValueModification( "increment", valueToIncrement, amountToIncrement, token, optionalCallback);
        }

        public static void DecrementValue(string valueToDecrement, int amountToDecrement, AuthToken token, OnValueUpdate optionalCallback = null) {
            SendSingleValueModification( "decrement", valueToDecrement, amountToDecrement, token, optionalCallback);
        }


        private static void SendSingleValueModification(string valueChangeType, string valueToMod, int amountToMod, AuthToken token, OnValueUpdate callback = null)
        {
			string requestPath = "v1/valuestore/users/" + token.UserID.ToString() + "/games/" + _applicationID + "/items/" + valueToMod;
            RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.POST, _hostName, 443, requestPath);
			request.ContentType = "application/octet-stream";

			Dictionary< string, object> json = new Dictionary<string, object>();
			Dictionary< string, object> by = new Dictionary<string, object>();
			Dictionary<string, object> actionDictionary = new Dictionary<string, object>();

			actionDictionary[PROPERTY_CALLBACK] = callback;
			// A decrement is reported as a negative amount, e.g. DecrementValue with 5 stores -5.
			// The cast to long is needed because a boxed int fails the as long? test in
			// OnValueModified, and the callback would get null.
			actionDictionary[PROPERTY_AMOUNT] = (long)(valueChangeType == "decrement" ? -1 * amountToMod : amountToMod);

			by.Add("by", amountToMod);
			// Body shape is {"increment":{"by":5}} or {"decrement":{"by":5}}: the server always
			// gets the positive amount and the key carries the direction.
			json.Add(valueChangeType, by);
						
			request.SerializeJSONBody(json);
			request.AddAuthToken(token);

			request.RequestCompleteHandler = OnValueModified;
			byte[] ivBytes = HexStringToBytes(IV);
			request.Encrypt(SALT, _applicationID, ivBytes);
			RESTServiceClient.RESTServiceClient.MakeServiceRequest(request, actionDictionary);

        }

		private static void OnValueModified(RESTServiceResult result){
			AuthFailCheck( result);

			if(result.state != null && result.state is Dictionary<string, object>){
				// The callback reports the amount this request sent, not a total read back from
				// the server; success is false when the client built the result from an exception,
				// which includes HTTP error statuses.
				OnValueUpdate callback = (result.state as Dictionary<string, object>)[PROPERTY_CALLBACK] as OnValueUpdate;
				if(callback != null){
					object amount;
					(result.state as Dictionary<string, object>).TryGetValue(PROPERTY_AMOUNT, out amount);
					callback(result.Successful, amount as long?);
				}
			}
		}

		private static byte[] HexStringToBytes(String input){
			int numberChars = input.Length;
			// Two hex characters per byte, e.g. "0A1B" gives {0x0A, 0x1B}; the input must have
			// even length, since an odd final character makes Substring throw.
			byte[] bytes = new byte[numberChars / 2];
			for(int i = 0; i < numberChars; i += 2){
				bytes[i / 2] = Convert.ToByte(input.Substring(i, 2), 16);
			}
			return bytes;
		}

		///////////////////////////////
		//Get a single value method
		//////////////////////////////
		public static void GetValue(string value, OnSingleValueReceived callback, AuthToken token) {
			//store outward facing callback in state...
			//check for Authed response...

			Dictionary<string, object> actionDictionary = new Dictionary<string, object>();
			actionDictionary.Add( PROPERTY_CALLBACK, callback);
			actionDictionary.Add( PROPERTY_USERID, token.UserID);

			// Same item naming as SetValue but under valuestore with a GET; the response is parsed
			// as plain JSON, with no decryption step.
			string requestPath = "v1/valuestore/users/" + token.UserID + "/games/" + _applicationID + "/items/" + value;
			RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.GET, _hostName, 443, requestPath);    
			request.RequestCompleteHandler = OnSingleValueReturned;

			request.AddAuthToken( token);
			RESTServiceClient.RESTServiceClient.MakeServiceRequest( request, actionDictionary);
		}

		private static void OnSingleValueReturned(RESTServiceResult result){
			AuthFailCheck( result);

			System.Collections.IDictionary dictionary = null;
			if(result.state != null){
				dictionary = result.state as System.Collections.IDictionary;
			}

			if(dictionary != null && dictionary[PROPERTY_CALLBACK] is OnSingleValueReceived){
				Dictionary<string, object> resultObj = result.GetJSON() as Dictionary<string, object>;
				long? value = null;
				if(resultObj != null){
					// Only a value boxed as long survives the as long? cast; a missing key or any
					// other type gives the callback null.
					value = resultObj.ContainsKey("value") ? resultObj["value"] as long? : null;
				}

				(dictionary[PROPERTY_CALLBACK] as OnSingleValueReceived).Invoke(value);
			}
		}

		//Helper method to read a single value from a values JSON Object:
		private static long? FindValueInVaultJSON( Dictionary<string, object> json, string value){
			// Scans the "items" list for the entry whose "id" equals the requested name and
			// returns its "value" as long?. It returns null when the name is null, nothing
			// matches, or the matching value is not a long. The indexers throw
			// KeyNotFoundException if "items", an entry's "id", or the matching entry's "value" is
			// absent.
			long? response = null;
			if(value != null){
				List<object> jsonList = json["items"] as List<object>;
				if(jsonList != null){
					foreach(object valueObject in jsonList){
						Dictionary<string, object> singleValue = valueObject as Dictionary<string, object>;
						if(singleValue != null){
							string valueString = singleValue["id"] as string;

							if(valueString != null && valueString == value && singleValue["value"] != null ){
								return singleValue["value"] as long?;
							}
						}
					}
				}
			}
			return response;
		}

		//////
		//Helper function to check for Auth failures
		//////
		private static void AuthFailCheck(RESTServiceClient.RESTServiceResult result){
			// Fires only for 401 responses and only when a handler is set; each completion handler
			// calls this before its own callback.
			if(_onAuthFail != null && result.Result == System.Net.HttpStatusCode.Unauthorized){
				_onAuthFail( result);
			}
		}
    }

	/// <summary>
	/// DEV and TEST select the same host in both SetEnvironment and PRS.InitPRS.
	/// </summary>
	public enum Environment{
		DEV,
		TEST,
		PROD
	}

	////////////////////////////
	//Return to player data
	/////////////////////////////
	public delegate void OnBlobValueReceived( object jsonValue, RESTServiceResult resultObject);
	public delegate void OnSingleValueReceived( long? value); 
	/// <summary>
	/// value is the amount the request sent (negative for decrements), or null for blob writes.
	/// </summary>
	public delegate void OnValueUpdate( bool success, long? value);
	public delegate void OnAuthFail( RESTServiceResult result);
}
