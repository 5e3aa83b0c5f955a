using Ionic.Zip; // .dll from the zip util library
using P31;

using UnityEngine;

// class to store extern property values
[AddComponentMenu("")]
public class JCloudExtern : MonoBehaviour
{
	//all external scripts that want to use iCloud must set platformIsCloudCompatible first
	public static bool platformIsCloudCompatible = false;
	
	
	public enum JCloudDocumentState
	{
		JCloudDocumentStateClosed,
		JCloudDocumentStateOpening,
		JCloudDocumentStateNormal,
		JCloudDocumentStateInConflict,
		JCloudDocumentStateEditingDisabled
	}
	
	/// <summary>
	/// Ends with a slash, so a document file name can be appended directly to form its fallback
	/// location.
	/// </summary>
	public static string JCloudDocumentFallbackPath = Application.persistentDataPath + "/";
	
}
