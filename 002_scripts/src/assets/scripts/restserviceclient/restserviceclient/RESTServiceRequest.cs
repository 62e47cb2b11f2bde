/*
 * Describes one HTTP call for RESTServiceClient: verb, address, headers, a JSON body and an
 * optional AES-encrypted form of that body. Callers call SerializeJSONBody, AddAuthToken and then
 * Encrypt in that order, set RequestCompleteHandler, and pass the request to
 * RESTServiceClient.MakeServiceRequest. The client reads GetAddress, GetHTTPVerb, GetHeaders and
 * the body bytes and length.
 */
using System;
using System.Collections.Generic;
using PRSMiniJSON;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using PRSVault;

namespace PRSVault.RESTServiceClient {
    // Verbs available from the REST Service
    public enum HTTPVerb {
        GET,
        PUT,
        POST,
        DELETE,
        HEAD
    };

    // the Request object to pass on to the REST Service Client
    public class RESTServiceRequest {

        //Public members of this object:////
        public string JSONBody { get; private set; }
        public HTTPVerb Verb { get; private set; }
        /// <summary>
        /// Must be set before the request reaches MakeServiceRequest, since the client starts
        /// sending in its constructor and calls this once when the request ends.
        /// </summary>
        public RESTServiceCallback RequestCompleteHandler;
        public String ContentType;

        ///////////////////////
        //Private members of this object:///
        ///////////////////////
        
        //private members used for creation of this object...
        readonly static Dictionary<HTTPVerb, string> HTTPVerbStrings;

        /// <summary>
        /// Maps each of the five HTTPVerb values to its method string, once per process.
        /// </summary>
        static RESTServiceRequest(){
            //set up the verb string...
            Dictionary<HTTPVerb, string> VerbStrings = new Dictionary<HTTPVerb, string>();
            VerbStrings.Add(HTTPVerb.GET, "GET");
            VerbStrings.Add(HTTPVerb.PUT, "PUT");
            VerbStrings.Add(HTTPVerb.POST, "POST");
            VerbStrings.Add(HTTPVerb.DELETE, "DELETE");
            VerbStrings.Add(HTTPVerb.HEAD, "HEAD");

            HTTPVerbStrings = VerbStrings;
        }


        //Encryption Options
        bool m_useEncryption;
        /// <summary>
        /// Null until Encrypt succeeds; once m_useEncryption is set, the body getters return these
        /// bytes instead of the JSON.
        /// </summary>
        byte[] m_encryptedBytes;

        //Standard post data
        string m_hostName;
        int m_port;
        string m_path;

        //headers to apply to this request...
        Dictionary<string, string> m_headers;
        AuthToken m_authToken;


        public RESTServiceRequest(HTTPVerb verb, string hostname, int port, string path) {
            m_hostName = hostname;
            m_port = port;
            m_path = path;
            Verb = verb;
            m_headers = new Dictionary<string, string>();
        }

        //-------------------------------------------
        //Getters for the various members of this object that are needed by
        // the Service Client:
        //-------------------------------------------
        public Uri GetAddress() {
            string server = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            string address = string.IsNullOrEmpty(server) ? "https://" + m_hostName + ":" + m_port : server.TrimEnd('/');
            UnityEngine.Debug.Log("Creating Uri: " + address + "/" + m_path);
            return new Uri(address + "/" + m_path);
        }
        
        public string GetHTTPVerb() {
            //If we have an invalid verb representation,
            if (!IsVerbValid()) {
                return "INVALID_VERB";
            }

            return HTTPVerbStrings[this.Verb];
        }

        public bool IsVerbValid() {
            // Relies on enum order: GET, PUT and POST pass, while DELETE and HEAD make GetHTTPVerb
            // return INVALID_VERB.
            return this.Verb <= HTTPVerb.POST;
        }
        
        public string GetData() {
            return this.JSONBody;
        }
        
        public Dictionary<string, string> GetHeaders() {
            return this.m_headers;
        }
        
        //-------------------------------------------------------
        //Modifications to public members of this object:
        //-------------------------------------------------------
        public void AddHeader(  string key, 
                                string value) {
            if (key != null && value != null) {
                // Dictionary.Add throws on a duplicate key, so calling AddAuthToken twice on one
                // request raises an exception.
                m_headers.Add(key, value);
            }
        }

        public void SerializeJSONBody( object body){
            // Calling this after Encrypt replaces the JSON but not the ciphertext, which the body
            // getters keep returning.
            JSONBody = Json.Serialize( body);
        }
        
        public void AddAuthToken(AuthToken token) {
            m_authToken = token;
            AddHeader("Authorization", token.GetCompleteToken());
        }


        public byte[] GetBodyBytes() {
            if (m_useEncryption) {
                return m_encryptedBytes;
            } else {
                // A request with no body, such as a GET, yields an empty array.
                return Encoding.UTF8.GetBytes(this.JSONBody ?? "");
            }
        }

        public int GetBodyLength() {
            if (m_useEncryption) {
                if (m_encryptedBytes != null) {
                    return m_encryptedBytes.Length;
                } else {
                    return 0;
                }
            } else {
                if (JSONBody != null) {
                    return Encoding.UTF8.GetByteCount(JSONBody);
                } else {
                    return 0;
                }
            }
        }

        //-------------------------------------------------------
        //Encryption Methods:
        //-------------------------------------------------------
        public void Encrypt(string salt, string appID, byte[] iv) {
            // Without a token, salt, app ID, IV and a non-empty body, the request stays
            // unencrypted and is sent as plain JSON.
            if (this.m_authToken != null &&
                salt != null &&
                appID != null &&
                iv != null &&
                JSONBody != null &&
                JSONBody.Length > 0) {
                // The flag is set before the key is checked; MD5 always yields 16 bytes, so the
                // check passes and AES runs with a 128-bit key.
                m_useEncryption = true;
                byte[] key = GetKey(salt, appID, this.m_authToken.UserID);
                if (key != null && key.Length != 0) {
					using (AesManaged aesAlg = new AesManaged()) {
						aesAlg.Key = key;
						aesAlg.IV = iv;

						ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
						using (MemoryStream msEncrypt = new MemoryStream()) {
							using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
								//write json to the encryption stream...
								using (StreamWriter streamWriter = new StreamWriter(csEncrypt)) {
									streamWriter.Write(JSONBody);
								}
                                // Read only after the StreamWriter is disposed, which closes the
                                // CryptoStream and flushes the final padded block; reading earlier
                                // would drop that block.
                                m_encryptedBytes = msEncrypt.ToArray();
							}
						}

					}
                }
            }
        }

        private byte[] GetKey(string salt, string appID, string UserID) {
            byte[] key = null;
            using (MD5 md5Hash = MD5.Create()) {
                // The key is the MD5 of user ID, app ID and salt concatenated in UTF-8, so each
                // user gets a different key for the same app.
                key = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(UserID + appID + salt));
            }
            return key;
        }
        //-------------------------------------------------------
	}
}
