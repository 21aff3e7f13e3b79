/*
 * Builds the NewUser analytics event. Each public overload forwards to CreateNewUser and fills the
 * fields it does not take with null. CreateNewUser copies every supplied value into a Hashtable
 * under its server field name, skipping nulls, unknown gender and a birth year of zero. It then
 * queues the table under the GA_User category, or logs a warning and queues nothing when no field
 * was set.
 */
using System.Collections;

public class GA_User
{
	#region Enums

	/// <summary>
	/// Unknown adds no gender field, while Male and Female are sent as the characters 'M' and 'F'.
	/// </summary>
	public enum Gender
	{
		Unknown = 0,
		Male = 1,
		Female = 2
	}

	#endregion

	#region Event

	public void NewUser(Gender gender, int? birth_year, int? friend_count)
	{
		// Sends only gender, birth year and friend count; every device, install and Facebook field
		// is null.
		CreateNewUser(gender, birth_year, friend_count, null, null, null, null,null,null,null,null,null,null,null,null,null,null,null);
	}

	public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string android_adID)
	{
		// Carries the device fields and the Android advertising ID, leaving the install and
		// Facebook fields null.
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null, null, android_adID);
	}

	public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID, string android_adID)
	{
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword, facebookID, android_adID);
	}

	void CreateNewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID, string android_adID)
	{
		// Entries go in through Hashtable.Add, which throws on a duplicate key, so the Fields
		// lookup must give a distinct name for each field type used.
		Hashtable data = new Hashtable ();

		if (gender == Gender.Male) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
		}
		else if (gender == Gender.Female) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
		}

		if (birth_year.HasValue) {
			// Zero is treated like a missing year. Example: birth_year 0 adds nothing, while 1990
			// adds "1990".
			if (birth_year.Value != 0) 
			{
				data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString ());
			}
		}

		// Unlike birth year, a count of 0 is still sent, as "0".
		if (friend_count.HasValue) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString ());
		}

		// Strings are checked only against null, so an empty string is still added.
		if (ios_id != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);
		}

		if (android_id != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);
		}

		if (platform != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);
		}

		if (device != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);
		}

		if (os != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);
		}

		if (osVersion != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);
		}

		if (sdk != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);
		}

		if (installPublisher != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallPublisher], installPublisher);
		}

		if (installSite != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallSite], installSite);
		}

		if (installCampaign != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallCampaign], installCampaign);
		}

		if (installAdgroup != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAdgroup], installAdgroup);
		}

		if (installAd != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAd], installAd);
		}

		if (installKeyword != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallKeyword], installKeyword);
		}

		if (facebookID != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.FacebookID], facebookID);
		}

		if (android_adID != null) 
		{
			data.Add (GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.AndroidAdID], android_adID);
		}

		// Example: NewUser(Gender.Unknown, 0, null) arrives here with an empty table and only
		// warns, while NewUser(Gender.Male, 1990, 5) queues three fields.
		if (data.Count == 0) 
		{
			GA.LogWarning ("GA: No data to send with NewUser event; event will not be added to queue");
			return;
		}

		GA_Queue.AddItem (data, GA_Submit.CategoryType.GA_User, false);
	}
	#endregion
}
