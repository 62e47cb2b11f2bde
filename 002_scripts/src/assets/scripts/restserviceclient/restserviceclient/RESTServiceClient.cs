using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using PRSVault;

using UnityEngine;
namespace PRSVault.RESTServiceClient {
    //-----------------------------------------------
	/// REST Service Client:
	/// Makes HTTP client requests and manages the state
	/// of the request... and handles errors
	//-----------------------------------------------
	
	/// <summary>
	///     REST Service Client Class and Singleton for handling requests of a specific type
	/// </summary>
	public class RESTServiceClient {
		public static bool enabled = true;
		/// <summary>
		/// Holds every client whose request has not completed; RequestComplete removes it.
		/// </summary>
		static List<RESTServiceClient> _instances;
		
		/// <summary>
		///     Static Method to start making the request
		/// </summary>
		/// <param name="request">The Client REST service request that specifies the method to hit, body, and the URL to send to</param>
		public static void MakeServiceRequest(RESTServiceRequest request, object state = null) {
			// The list must exist before the constructor runs, since a request that fails at once
			// calls RequestComplete, which locks on it.
			if (_instances == null) {
				_instances = new List<RESTServiceClient>();
			}
			RESTServiceClient client = new RESTServiceClient(request, state);
			// The constructor may already have completed the request, for example on a bad verb or
			// when a Begin call throws.
			lock (_instances) {
				//a request that completed at once was already removed...
				if (!client.m_completed) {
					_instances.Add(client);
				}
			}
		}

		//------------------------------------------------
		//Object Constructor: Only does anything interesting
		// when there is an actual request...
		//------------------------------------------------
		RESTServiceRequest m_request;
		HttpWebRequest m_requestClient;
		bool m_completed;
		
		/// <summary>
		///     Private constructor for making the request and returning the result to the Callback
		/// </summary>
		/// <param name="request">The request to issue</param>
		RESTServiceClient(RESTServiceRequest request, object state = null) {
			m_request = request;
			if (enabled) {
				m_requestClient = (HttpWebRequest)WebRequest.Create(request.GetAddress());
			} else {
				m_requestClient = (HttpWebRequest)WebRequest.Create("https://www.google.com:81");
			}
			
			// Verb, content type and headers must be set before BeginGetRequestStream or
			// BeginGetResponse, because HttpWebRequest rejects changes after that.
			m_requestClient.Method = m_request.GetHTTPVerb();
			
			//Set ContentType if its been set:
			if (m_request.ContentType != null) {
                m_requestClient.ContentType = m_request.ContentType;
            }
            
			//Additional Headers:
			foreach (KeyValuePair<string, string> pair in m_request.GetHeaders()) {
				m_requestClient.Headers.Add(pair.Key, pair.Value);
			}

			switch (m_request.Verb) {
				//We want to make a GET request... MAKE IT!
				case HTTPVerb.GET:
					StartRequest(GetResponseReceived, state);
					break;
					
				//Want to make a POST request: take out the data body and send it off
				case HTTPVerb.PUT:
				// PUT and POST both write the body before asking for the response.
				case HTTPVerb.POST:
					//start posting to the server, why don't you?
					StartPost(PostRequestReceived, state);
					break;

				//Default to a bad request error...
				default:
					// Other verbs never reach the network. The handler receives BadRequest before
					// the constructor returns.
					RESTServiceResult result = new RESTServiceResult();
					result.state = state;
					result.Successful = false;
					result.Error = "INVALID HTTP VERB!";
					result.Result = HttpStatusCode.BadRequest;
					RequestComplete(result);
					break;
			}
		}
		

		/// <summary>
		///     Starts a GET API request... calls callback on completion
		/// </summary>
		/// <param name="callback">The call back to call when we receive something</param>
		void StartRequest( AsyncCallback callback, object state = null) {
			try {
				// state travels as AsyncState and comes back to the handler in result.state.
				m_requestClient.BeginGetResponse(callback, state);
			} catch (System.Exception e) {
				HandleException(e, state);
			}
		}
		
		/// <summary>
		///     Get response received from server: read the response into a string, which we then parse...
		///     and sends back to the callback
		/// </summary>
		/// <param name="result">The results from the server async call</param>
		void GetResponseReceived( IAsyncResult result) {
			try {
				RESTServiceResult response = new RESTServiceResult();
				//grab response promise from server:
				HttpWebResponse webResponse = (HttpWebResponse)m_requestClient.EndGetResponse(result);
				response.Result = webResponse.StatusCode;
				// Any status that did not throw counts as successful.
				response.Successful = true;
				response.state = result.AsyncState;

				
				// Good response - read the data and continue...
				using (StreamReader reader = new StreamReader(webResponse.GetResponseStream())) {
					response.SetRawData(reader.ReadToEnd());
				}
				
				//close connection...
				webResponse.Close();
				RequestComplete( response);
			} catch (Exception e) {
				HandleException(e, result.AsyncState);
			}
		}

		/// <summary>
		///     Starts a POST Request, took out the body and sends it of...
		/// </summary>
		/// <param name="callback">The function to call when we received the data...</param>
		void StartPost( AsyncCallback callback, object state = null) {
			try {
				m_requestClient.BeginGetRequestStream(callback, state);
			} catch (System.Exception e) {
				HandleException(e, state);
			}
		}
		
		/// <summary>
		///     Actually makes the post request and sends it off to the server...
		/// </summary>
		/// <param name="result">The async which represents the state of our post...</param>
		void PostRequestReceived( IAsyncResult result) {
			try {
				using (Stream requestStream = m_requestClient.EndGetRequestStream(result)) {
					//get the bytes out of the body...
						requestStream.Write(m_request.GetBodyBytes(), 0, m_request.GetBodyLength());
					// The request stream must be closed before BeginGetResponse.
					requestStream.Close();
				}
				// The caller's state is passed on so the response still carries it.
				m_requestClient.BeginGetResponse(PostResponseReceived, result.AsyncState);
			} catch (Exception e) {
				HandleException(e, result.AsyncState);
			}
		}
		
		/// <summary>
		///     Deserializes the result of the Post Response Request :)
		/// </summary>
		/// <param name="result">the Future... from the server</param>
		void PostResponseReceived( IAsyncResult result) {
			GetResponseReceived( result);
		}
		
		/// <summary>
		///     Builds a failed result from an exception and completes the request
		/// </summary>
		void HandleException(Exception e, object state = null) {
			RESTServiceResult result = new RESTServiceResult();
			result.state = state;
			result.Successful = false;
			result.Error = e.Message;

			//completed the request but received bad HTTP response 
			//(bad request, internal server error)
			if (e is WebException && (e as WebException).Response is HttpWebResponse) {
				result.Result = ((e as WebException).Response as HttpWebResponse).StatusCode;
				(e as WebException).Response.Dispose();
			} else {
				result.Result = HttpStatusCode.BadRequest;
			}
			RequestComplete(result);
		}
		

		/// <summary>
		/// For network replies this runs on the callback thread, so the handler does too.
		/// </summary>
		void RequestComplete(RESTServiceResult result) {
			//a handler that throws must not be called again with the failure...
			if (m_completed) {
				return;
			}
			m_completed = true;

			//remove from our list of instances...
			lock (_instances) {
				_instances.Remove(this);
			}

			//call back to the caller...
		    m_request.RequestCompleteHandler(result);
		}
		
	}
}
