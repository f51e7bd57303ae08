/*
 * Copies the fields of a decoded Graph "me" response into typed public fields.
 */
using UnityEngine;
using System.Collections;

public class FacebookUser {
	public uint id;
	public string name;
	public string first_name;
	public string last_name;
	public string link;
	public string username;
	public string gender;
	public double timezone;
	public string locale;
	public bool verified;
	public string updated_time;

	private Hashtable userData;
	
	/// <summary>
	/// Each cast needs the entry to hold exactly that type: a missing string gives null, but a
	/// missing or non-numeric id makes uint.Parse throw, and timezone and verified must be a boxed
	/// double and bool or the unboxing throws.
	/// </summary>
	public FacebookUser(Hashtable _userData) {
		
		id   = uint.Parse( (string)_userData["id"] );
		name = (string)_userData["name"];
		first_name = (string)_userData["first_name"];
		last_name = (string)_userData["last_name"];
		link = (string)_userData["link"];
		username = (string)_userData["username"];
		gender = (string)_userData["gender"];
		timezone = (double)_userData["timezone"];
		locale = (string)_userData["locale"];
		verified = (bool)_userData["verified"];
		updated_time = (string)_userData["updated_time"];
	}
}
