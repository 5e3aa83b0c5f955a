using UnityEngine;
using System;
using System.IO;
using Ionic.Zip;
using System.Collections;
using System.Collections.Generic;

public class FileMgr {

	public FileMgr() {}
	
	public static string DIR_TEMP_BASE = "/SaveTemp";
	public static int NUM_SLOTS = 3;

	public static void initDirectories() {
		JCloudData.PollCloudDataAvailability();
		JCloudDocument.PollCloudDocumentAvailability();
		Debug.Log("Persistent Data path: "+ Application.persistentDataPath );
		
		for(int i=0;i<NUM_SLOTS;i++) {

			if(!JCloudDocument.DirectoryExists ( getDirName(i) ) ) {		
				JCloudDocument.DirectoryCreate( getDirName(i) );
			}
			
			if( !Directory.Exists( getTempDirName(i) ) ) {
				Directory.CreateDirectory( getTempDirName(i) );
			}
			
		}//end for loop
		
		// Runs after the loop because Directory.GetFiles throws if a temp directory has not been
		// created yet.
		copyTempFilesToSlots();
	}//end initDirectories
	
	/// <summary>
	/// This is a relative name inside cloud document storage, while temp directories are absolute
	/// paths. For example, slot 2 gives "Slot2" and persistentDataPath + "/SaveTemp2".
	/// </summary>
	public static string getDirName(int slotIndex) {
		return "Slot" + slotIndex;
	}

	public static string getTempDirName(int slotIndex) {
		return Application.persistentDataPath + DIR_TEMP_BASE + slotIndex;
	}
	
	public static string getNewSaveFilename(int slotIndex) {
		return getDirName(slotIndex) + "/Save_"+ System.DateTime.Now.Ticks;
	}
	
	public static string getNewestSaveGameFilename(int slotIndex) {
		return getNewestSaveGameFilename(slotIndex, true);
	}

	/// <summary>
	/// Names are "Save_" plus tick counts, so the last sorted name is the newest only while all
	/// tick counts have the same number of digits. With includeFullPath false the bare name is
	/// returned, e.g. "Save_123" instead of "Slot0/Save_123".
	/// </summary>
	public static string getNewestSaveGameFilename(int slotIndex, bool includeFullPath) {
		string[] fileList = JCloudDocument.DirectoryGetFiles( getDirName(slotIndex) );
		
		if(fileList == null) {
			return null;
		}
		
		if(fileList.Length < 1) {
			return null;
		}
		
		//put the files in a list and sort them
		SortedList<string, string> sortedList = new SortedList<string, string>();
		for(int i=0;i<fileList.Length;i++) {
			if(includeFullPath) {
				sortedList.Add(fileList[i], getDirName(slotIndex) + "/" + fileList[i]);
			} else {
				sortedList.Add(fileList[i], fileList[i]);
			}
		}
		
		//return the file that is last
		return sortedList.Values[ sortedList.Count - 1 ];
	}
	
	//returns the slot of the newest save game
	public static int getNewestSaveGameSlot() {
		Debug.Log("getNewestSaveGameSlot");

		//put all save games in a sorted list of full paths
		var sortedList = new SortedList<string, int>();
		// Bare names from all slots share one sorted list, so the newest save across slots wins.
		// The same file name in two slots makes Add throw.
		for(int i=0;i<NUM_SLOTS;i++) {
			var saveFile = getNewestSaveGameFilename(i, false);
			
			if(saveFile != null) {
				sortedList.Add(saveFile, i);
			}
		}
		
		//return the newest slot
		if(sortedList.Count > 0) {
			return sortedList.Values[ sortedList.Count - 1 ];
		}
		// No slot holds any save.
		return -1;
	}
		
	public static string[] getSaveGameFilenameAll(int slotIndex) {
		
		string[] fileList = JCloudDocument.DirectoryGetFiles( getDirName(slotIndex) );
		
		if(fileList.Length < 1) {
			return null;
		}
		
		//put the files in a list and sort them
		SortedList<string, string> sortedList = new SortedList<string, string>();
		for(int i=0;i<fileList.Length;i++) {
			sortedList.Add(fileList[i], getDirName(slotIndex) + "/" + fileList[i]);
		}
		
		// Reverses the ascending sort so index 0 holds the newest save.
		string[] returnVal = new string[sortedList.Count];
		var index=0;
		for(int i=0;i<sortedList.Count;i++) {
			index = sortedList.Count - i - 1;
			returnVal[i] = sortedList.Values[ index ];
		}
		
		return returnVal;
	}
	
	public static void clearDirectoryFiles(int slotIndex) {
		string[] fileList = JCloudDocument.DirectoryGetFiles( getDirName(slotIndex) );
		
		for(int i=0;i<fileList.Length;i++) {
			
			if(!JCloudDocument.FileDelete( getDirName(slotIndex) + "/" + fileList[i] )) {
				Debug.Log("failed to delete directory files");
			}
		}
		
		//clear out the temp files
		fileList = getTempFileNames(slotIndex);
		for(int i=0;i<fileList.Length;i++) {
			File.Delete( fileList[i] );
		}
	}

	public static bool hasGameFiles(int slotIndex) {
		string[] fileList = JCloudDocument.DirectoryGetFiles( getDirName(slotIndex) );
		if(fileList.Length > 0) {
			return true;
		}
		return false;
	}
	
	protected static string[] getTempFileNames(int slotIndex) {
		return Directory.GetFiles( getTempDirName(slotIndex) );
	}

	public static void copyTempFilesToSlots() {
		for(int i=0;i<NUM_SLOTS;i++) {
			string[] tempFiles = getTempFileNames(i);
			
			for(var j=0; j<tempFiles.Length; j++) {
				byte[] bytes = File.ReadAllBytes( tempFiles[j] );
				Debug.Log("loaded temp save game bytes: "+bytes.Length+ " from : "+tempFiles[j]);
				
				// Empty temp files are skipped, so they never overwrite a slot copy with the same
				// name.
				if(bytes.Length > 0) {
					var fileName = getSlotFileNameFromTempFileName(i, tempFiles[j]);
					JCloudDocument.FileWriteAllBytes(fileName, bytes);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the text after the last '/' or '\'; with neither present the whole string is used. For
	/// example, ".../SaveTemp0/Save_5" in slot 0 gives "Slot0/Save_5".
	/// </summary>
	protected static string getSlotFileNameFromTempFileName(int slotIndex, string sTempName) {
		//remove path
		string sFilename = sTempName.Substring( sTempName.LastIndexOfAny("/\\".ToCharArray() ) + 1 );
		
		//add slot path
		sFilename = getDirName(slotIndex) + "/" + sFilename;
		
		return sFilename;
	}
	
	public static string getTempFileNameFromSlotFileName(int slotIndex, string sSlotFileName) {
		//remove path
		string sFilename = sSlotFileName.Substring( sSlotFileName.LastIndexOfAny("/\\".ToCharArray() ) + 1 );
		
		//add temp path
		sFilename = getTempDirName(slotIndex) + "/" + sFilename;
		
		return sFilename;
	}

	public static void trimDirectoryFiles(int slotIndex, int maxFiles) {
		//get slot files
		string[] fileList = JCloudDocument.DirectoryGetFiles( getDirName(slotIndex) );
		
		//put the files in a list and sort them
		var sortedList = new SortedList<string, string>();
		for(int i=0;i<fileList.Length;i++) {
			sortedList.Add(fileList[i], getDirName(slotIndex) + "/" + fileList[i]);
		}
		
		//return if list is under max number of files
		if(sortedList.Count <= maxFiles) {
			return;
		}
		
		//start deleting extra files
		int numExtra = sortedList.Count - maxFiles;
		// The lowest keys are the oldest saves, so this keeps the newest maxFiles. maxFiles must
		// not be negative, or the index runs past the list.
		for(int i=0;i<numExtra; i++) {
			Debug.Log("Delete save: "+sortedList.Values[i]);
			JCloudDocument.FileDelete( sortedList.Values[i] );
		}
	}

	public static void trimTempDirectoryFiles(int slotIndex, int maxFiles) {
		//get temp files
		string[] fileList = getTempFileNames(slotIndex);
		
		//put the files in a list and sort them
		var sortedList = new SortedList<string, string>();
		// Full paths serve as keys; they all share one directory, so they still sort by file name.
		for(int i=0;i<fileList.Length;i++) {
			sortedList.Add(fileList[i], fileList[i]);
		}
		
		//return if list is under max number of files
		if(sortedList.Count <= maxFiles) {
			return;
		}
		
		//start deleting extra files
		int numExtra = sortedList.Count - maxFiles;
		for(int i=0;i<numExtra; i++) {
			File.Delete( sortedList.Values[i] );
		}
	}

	//write bytes to file using regular file io
	public static void writeAllBytes(string filename, byte[] bytes) {
		
		// FileMode.Create truncates an existing file. Write(byte[]) adds no length prefix, and
		// closing the writer also closes fs.
		FileStream fs = new FileStream(filename, FileMode.Create);
		BinaryWriter w = new BinaryWriter(fs);
    w.Write(bytes);

		w.Close();
		
	}//end writeAllBytes
	
	//reads in all bytes from a file
	public static byte[] readAllBytes(string filename) {
		
		FileStream fs = File.OpenRead(filename);
		
		byte[] bytes = new byte[(int)fs.Length];
		fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
		fs.Close();
		
		return bytes;

	}//end readAllBytes
	
	//returns data file information filestream wrapper for easier data reading
	public static FileReadStream getFileReadStream(string filename) {
		Debug.Log("getFileReadStream: "+filename);

		byte[] bytes = JCloudDocument.FileReadAllBytes(filename);
		
		//check for null data
		if(bytes == null) {
			return null;
		}

		// Files shorter than 20 bytes are treated as having no readable save and give null.
		if(bytes.Length < 20) {
			return null;
		}
		
		MemoryStream m = new MemoryStream(bytes);	
		BinaryReader rs = new BinaryReader(m);
		
		return new FileReadStream(rs);
	}//end getFileReadStream
	
	//FilerReadStream for temp files.
	public static FileReadStream getTempFileReadStream(string filename) {
		Debug.Log("getFileReadStream: "+filename);

		byte[] bytes = File.ReadAllBytes(filename);
		
		//check for null data
		if(bytes == null) {
			return null;
		}

		if(bytes.Length < 20) {
			return null;
		}
		
		MemoryStream m = new MemoryStream(bytes);	
		BinaryReader rs = new BinaryReader(m);
		
		return new FileReadStream(rs);
	}//end getTempFileReadStream
	
	//gets a write stream for making a save game
	public static FileWriteStream getSaveGameStream() {
		//setup memory stream
		MemoryStream ws = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ws);
		return new FileWriteStream(bw, ws);
	}
	
	//saves the memory stream to a temp file that will get copied by the cloud
	public static void saveMemoryStreamToTemp(MemoryStream ms, string filename) {
		File.WriteAllBytes(filename, ms.ToArray());
	}
	
	//save memory stream to filename
	public static void saveMemoryStream(MemoryStream ms, string filename) {
		JCloudDocument.FileWriteAllBytes(filename, ms.ToArray());
	}
	
	
	public FileReadStream getCoreDataStream() {
		// A missing asset makes the cast yield null, and the next line then throws. The same
		// applies to the other resource loaders.
		var textAsset = Resources.Load("Data/coreData") as TextAsset;
		MemoryStream m = new MemoryStream(textAsset.bytes);	
		BinaryReader rs = new BinaryReader(m);
		
		return new FileReadStream(rs);
	}//end getCoreDataStream
	
	//returns a string from the passed in Resource data name
	public static string getResourceDataString(string name) {
		var textAsset = Resources.Load("Data/"+name) as TextAsset;
		return textAsset.text;
	}//end getResourceDataString
	
	//gets raw byte from resource data file by name
	public static byte[] getResourceDataBytes(string name) {
		var textAsset = Resources.Load("Data/"+name) as TextAsset;
		return textAsset.bytes;
	}//end getResourceDataBytes
	
}//end FileMgr
