/*
 * Models a server reply as a success flag, an optional error code and message, and a result kept
 * as raw JSON text. Handle turns a finished WWW into a response; it logs and returns null on a
 * transport error, and Parse returns null on bad JSON. The typed getters parse Result on every
 * call, so callers must check Success first and know the result's shape.
 */
using System;
using UnityEngine;
using System.Collections;
using Jayrock.Json.Conversion;
using Jayrock.Json;

namespace MelbeTix
{
	/// <summary>
	/// This class represents a MUSE Response.
	/// It is basically an abstraction of the JSON objects received by server.
	/// 
	/// Sample Response:
	/// 
	/// {
	///		success: false
	///		errorMessage: "Failure with username/password"
	///	}
	///
	///	{
	/// 	success: true
	///		result: 
	///			{
	///				"user":"name=Bob,isActive=true,salary=999999"
	///			}
	///	}
	/// 
	/// </summary>
	public class MuseResponse 
	{
		private string result;
		public string Result {
			get { return this.result; }
			set { this.result = value; }
		}
		
		private string errorMessage;
		public string ErrorMessage {
			get { return this.errorMessage; }
			set { this.errorMessage = value; }
		}

		private bool success;
		public bool Success {
			get { return this.success; }
			set { this.success = value; }
		}
		
		private string errorCode;
		public string ErrorCode {
			get { return this.errorCode; }
			set { this.errorCode = value; }
		}
		
		
		
		public int GetResultAsInteger()
		{
			// A null or non-numeric Result throws here and in the other typed getters.
			return int.Parse(result);
		}
		
		public bool GetResultAsBoolean()
		{
			return bool.Parse(result);
		}
		
		public long GetResultAsLong()
		{
			return long.Parse(result);
		}
		
		public IDictionary getResultAsDictionary()
		{
			// Result holds the result field's text, so nested objects are imported again here. A
			// result that is not an object fails the cast.
			return (IDictionary) JsonConvert.Import(result);
		}
		
		public JsonArray getResultAsArray()
		{
			return (JsonArray) JsonConvert.Import(result);
		}
		
		
		public static MuseResponse Parse(string result)
		{
			try {
				IDictionary json = (IDictionary) JsonConvert.Import(result);
				
				MuseResponse response = new MuseResponse();
				// errorCode, errorMessage and result are optional and stay null when absent.
				if (json["errorCode"] != null) 
				{
					response.errorCode = json["errorCode"].ToString();
				}
				
				if (json["errorMessage"] != null) 
				{
					response.errorMessage = json["errorMessage"].ToString();
				}
				// success is required: a missing key makes ToString throw, and the catch turns
				// that into null.
				response.success = bool.Parse(json["success"].ToString());
				if (json["result"] != null) 
				{
					// The result is stored as text, so later getters can import a nested object or
					// array again.
					response.result = json["result"].ToString();
				}
				return response;
				
			} catch (Exception e) {
				Debug.LogError ("Unable to convert to JSON object, " + e.Message);
				return null;
			}
			
		}
		
		public static MuseResponse Handle(WWW executedWWW)
		{
			// A non-null error means the transfer failed, and the body is not parsed.
			if (executedWWW.error != null)
			{
				Debug.LogError("Error occurred at: " + executedWWW.url + ", error = " + executedWWW.error);
				return null;
			}
			return MuseResponse.Parse(executedWWW.data);			
		}
		

	}
}
