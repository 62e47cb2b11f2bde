using System;
using System.Collections.Generic;
using UnityEngine;

using PRSVault.RESTServiceClient;

namespace PRSVault {
	//The kind of response from prs we're expecting
	public class PRSResponse {
		public enum ResponseState {
			SUCCESS_LOGIN,
			SUCCESS_CREATION,
			BAD_REQUEST,
			AUTH_FAILED,
			BAD_RESPONSE,
			USERNAME_IN_USE,
			SUCCESS_UPDATE,
			PROFILE_ALREADY_LINKED
		}
		public ResponseState State = ResponseState.BAD_REQUEST;
		public System.Collections.IDictionary Profile;
		public AuthToken Token;
		public string ErrorMessage;
	}

    //PRSVault Interaction
    public class PRS {
        //---------------------------------------------
        //Local Object Fields
        //---------------------------------------------
        private static readonly string ON_SUCCESS = "onSuccess";
        private static readonly string ON_FAILURE = "onFailure";

        //----------------------------------------------
        //Server Constants:
        //----------------------------------------------
        private static string _hostName;
        private static int _port;
        private static string _applicationID;

        //Initialization of Static object...
        private PRS() {

        }


        public static void InitPRS(string AppID, Environment serverType = Environment.PROD)
        {
            _applicationID = AppID;
            switch (serverType) {
                //DEV SERVER CONFIGURATION:
                case Environment.DEV:
                    _hostName = "prs-public-dev.example";
                    _port = 443;
                    break;
                //REF SERVER CONFIGURATION:
                case Environment.TEST:
                    _hostName = "prs-public-dev.example";
                    _port = 443;
                    break;
                //PROD SERVER CONFIGURATION:
                default:
                    _hostName = "prs-public.example";
                    _port = 443;
                    break;

            }
        }

        public static void SimulateConnectionLoss(){
            RESTServiceClient.RESTServiceClient.enabled = false;
        }
        public static void EndSimulateConnectionLoss(){
            RESTServiceClient.RESTServiceClient.enabled = true;
        }

        //Attempt to make an Authorization Request that includes username and password...
        public static void PRSAuthUsername(  AUTHResultDelegate onSuccess,  //Function Pointer for when the attempt is successful
				AUTHResultDelegate onFailure,  //Function Pointer for when the attempt fails
				string username = null,
				string password = null){

			//store function pointers in a dictionary for when the data comes back from the servers
			//and we need to call them...
			Dictionary< string, object> actionDictionary = new Dictionary<string, object>();
			actionDictionary[ON_SUCCESS] = onSuccess;
			actionDictionary[ON_FAILURE] = onFailure;

            //All JSON bodies for PRS are dictionaries...
            Dictionary<string, object> packet = new Dictionary<string, object>();
            packet.Add("authType", "username");

            if(username != null){
                packet.Add("username", username);
            } else {
                packet.Add("username", SystemInfo.deviceUniqueIdentifier);
            }

            if(password != null){
                packet.Add("password", password);
            }

			PRSAuth( packet, actionDictionary);
        }

        //Attempt to make an Authorization Request that includes facebook info...
        public static void PRSAuthFacebook(	AUTHResultDelegate onSuccess,  //Function Pointer for when the attempt is successful
				AUTHResultDelegate onFailure,  //Function Pointer for when the attempt fails
				string facebookThirdPartyId,	//The UserID attached to this facebook login...
				string facebookAuth ){	//The facebook Authorization token...

			//store function pointers in a dictionary for when the data comes back from the servers
			//and we need to call them...
			Dictionary< string, object> actionDictionary = new Dictionary<string, object>();
			actionDictionary[ON_SUCCESS] = onSuccess;
			actionDictionary[ON_FAILURE] = onFailure;

			//All JSON bodies for PRS are dictionaries...
			Dictionary<string, object> packet = new Dictionary<string, object>();
			packet.Add("authType", "facebookThirdPartyId");
			packet.Add("facebookThirdPartyId", facebookThirdPartyId);
			packet.Add("facebookAuth", facebookAuth);

			PRSAuth( packet, actionDictionary);
        }

		private static void PRSAuth( Dictionary< string, object> jsonBody, object state){
			//Setup the request...
			RESTServiceRequest request = new RESTServiceRequest( HTTPVerb.POST, _hostName, _port, String.Format( "v1/applications/{0}/users", _applicationID));
			request.RequestCompleteHandler = AuthComplete;

			//Add the device ID to locate the user in PRS...
			jsonBody.Add("pseudoDeviceId", SystemInfo.deviceUniqueIdentifier);

			//stringify the json body:
			request.SerializeJSONBody( jsonBody);

			//Send the request...
			RESTServiceClient.RESTServiceClient.MakeServiceRequest( request, state);
		}

		public static void PRSUpdate( AuthToken token, object profileUpdate, AUTHResultDelegate onSuccess, AUTHResultDelegate onFailure){
			RESTServiceRequest request = new RESTServiceRequest( HTTPVerb.PUT, _hostName, _port, string.Format( "v1/applications/{0}/users/{1}", _applicationID, token.UserID));

			Dictionary<string, object> actionDictionary = new Dictionary<string, object>();
			actionDictionary[ON_SUCCESS] = onSuccess;
			actionDictionary[ON_FAILURE] = onFailure;

			request.RequestCompleteHandler = UpdateComplete;

			Dictionary<string, object> jsonBody = new Dictionary<string, object>();
			jsonBody.Add("token", token.GetCompleteToken());
			jsonBody.Add("pseudoDeviceId", SystemInfo.deviceUniqueIdentifier);
			jsonBody.Add("profileUpdate", profileUpdate);

			request.SerializeJSONBody(jsonBody);

			RESTServiceClient.RESTServiceClient.MakeServiceRequest(request, actionDictionary);

		}

        //////
        //Auth Complete Protocol:
        ///// returns a PRSResponse object which either has the successful token or a failure message...
        //Call callBack with the PRSResponse...
		private static void AuthComplete( RESTServiceClient.RESTServiceResult result ){

			//handle the specific HTTP response errors
			switch (result.Result){
				case System.Net.HttpStatusCode.OK:
					AuthorizationSuccess( result, PRSResponse.ResponseState.SUCCESS_LOGIN);
					break;
				case System.Net.HttpStatusCode.Created:
					AuthorizationSuccess( result, PRSResponse.ResponseState.SUCCESS_CREATION);
					break;
				case System.Net.HttpStatusCode.BadRequest:
					HandleError( result, PRSResponse.ResponseState.BAD_REQUEST);
					break;
				case System.Net.HttpStatusCode.Unauthorized:
					AuthorizationFailed( result);
					break;
				default:
					HandleError( result, PRSResponse.ResponseState.BAD_RESPONSE);
					break;
			}
		}

		private static void AuthorizationSuccess( RESTServiceClient.RESTServiceResult result, PRSResponse.ResponseState state){
			//grab action dictionary...
			AUTHResultDelegate callback = GetCallback( result.state, ON_SUCCESS);

			if( callback != null){
				//deserialize the response...
				System.Collections.IDictionary body = result.GetJSON() as System.Collections.IDictionary;

				string tokenString = null;
				System.Collections.IDictionary profileDictionary = null;
				if(body != null){
					tokenString = body["token"] as string;
					profileDictionary = body["profile"] as System.Collections.IDictionary;
				}

				//build the response and sned it off...
				if( result != null && tokenString != null && profileDictionary != null){
					//grab the profile object, if there is one:
					PRSResponse response = new PRSResponse();
					response.Profile = profileDictionary;
					response.Token = new AuthToken( tokenString);

					//check to see if we've received an expired token...
					if(response.Token.IsTokenValid()){
						response.State = state;
						callback( response);
					} else {
						AuthorizationFailed( result);
					}

				} else {
					HandleError( result, PRSResponse.ResponseState.BAD_RESPONSE);
				}
			} else {
				Debug.LogError("Authorization Success but no Success Handler Found");
			}
		}

		private static void AuthorizationFailed( RESTServiceClient.RESTServiceResult result){
			AUTHResultDelegate callback = GetCallback( result.state, ON_FAILURE);

			if(callback != null){
				//build the response and send it off...
				PRSResponse response = new PRSResponse();
				response.State = PRSResponse.ResponseState.AUTH_FAILED;

				//PRS returned an error code...
				if(result.Error != null && result.Error.Length > 0){
					response.ErrorMessage = result.Error;
				} else {
					response.ErrorMessage = "AUTHORIZATION FAILED";
				}

				callback( response);
			} else {
				Debug.LogError("Authorization Failed but no Failure Handler Found");
			}
		}

		//////
		//Update Complete Protocol:
		///// returns a PRSResponse object which either has the successful token or a failure message...
		//Call callBack with the PRSResponse...
		private static void UpdateComplete( RESTServiceClient.RESTServiceResult result ){
			//handle the specific HTTP response errors
			switch (result.Result){
				case System.Net.HttpStatusCode.OK:
					UpdateSuccess( result);
					break;
				case System.Net.HttpStatusCode.BadRequest:
					HandleError( result, PRSResponse.ResponseState.BAD_REQUEST);
					break;
				case System.Net.HttpStatusCode.Unauthorized:
					AuthorizationFailed( result);
					break;
				case System.Net.HttpStatusCode.Forbidden:
					UpdateFailed( result);
					break;
				default:
					HandleError( result, PRSResponse.ResponseState.BAD_RESPONSE);
					break;
			}
		}

		private static void UpdateSuccess( RESTServiceClient.RESTServiceResult result){
			//grab action dictionary...
			AUTHResultDelegate callback = GetCallback( result.state, ON_SUCCESS);

			if( callback != null){
				//build the response and send it off...
				PRSResponse response = new PRSResponse();
				response.State = PRSResponse.ResponseState.SUCCESS_UPDATE;
				callback(response);
			} else {
				Debug.LogError("User Profile Update successful but no Success Handler Found");
			}
		}

		private static void UpdateFailed( RESTServiceClient.RESTServiceResult result){
			AUTHResultDelegate callback = GetCallback( result.state, ON_FAILURE);

			if(callback != null){
				//build the response and send it off...
				PRSResponse response = new PRSResponse();
				response.State = PRSResponse.ResponseState.USERNAME_IN_USE;
				//PRS returned an error code...
				if(result.Error != null && result.Error.Length > 0){
					response.ErrorMessage = result.Error;
				} else {
					response.ErrorMessage = "UPDATE FAILED: Username in use";
				}

				callback( response);
			} else {
				Debug.LogError("Update Failed but no Failure Handler Found");
			}
		}

		//////
		//Handle Error for PRS Operations: 
		///// when PRS Operations encounter a non-auth issue...
		private static void HandleError( RESTServiceClient.RESTServiceResult result, PRSResponse.ResponseState state){
			//build the response and send it off...
			if( result != null){
				AUTHResultDelegate callback = GetCallback( result.state, ON_FAILURE);
				if(callback != null){
					PRSResponse response = new PRSResponse();
					response.State = state;
					response.ErrorMessage = result.Error;
					callback( response);
				} else {
					Debug.LogError("Error in PRS but no Error handler found");
				}
			} else {
				Debug.LogErrorFormat("Critical Error: Handle Error called with null result");
				Debug.LogErrorFormat("Error Response State: {0}", state.ToString());
			}
		}

		//////
		//Get the Callback from State:
		// Dictionary Object has two function pointers:
		// 		ON_SUCCESS
		//		ON_FAILURE
		private static AUTHResultDelegate GetCallback( object state, string callbackIdentifer){
			AUTHResultDelegate callBack = null;
			System.Collections.Generic.IDictionary< string, object> dictionary = state as System.Collections.Generic.IDictionary<string, object>;

			if(dictionary != null){
				callBack = dictionary[callbackIdentifer] as AUTHResultDelegate;
			}

			return callBack;
		}
		
    }

}
