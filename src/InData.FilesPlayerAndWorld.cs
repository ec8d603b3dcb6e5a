/*
 * Exposes a flat set of script-callable operations that read or change the running scene:
 * path-follower state, text files under the data directory, player and VR settings held on
 * LevelHandler, terrain, the sun light, a line renderer, a trail and UV-painted decals. Most
 * methods act on myScript, the RunLUA component this instance is bound to. When that component or
 * the part they need is absent, getters return a neutral value such as -1, false or an empty
 * string. Follower methods can instead target an object from storedObjs by index. File methods
 * pass every name through DataFilePath, which resolves it against the data directory and returns
 * null for paths that leave it.
 */
using UnityEngine;
using System.Globalization;
using MoonSharp.Interpreter;

using System.IO;
using System;

using LightBuzz.Archiver;

using iRobi;

partial class InData 
{
	
//non-player follower functions
//get speed of specific or self movement node follower
public float followerSpeed(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	// Target resolution shared by every follower method: an index of -1 or below means the object
	// this script runs on, 0 to storedObjs.Count-1 picks a stored object, and anything else leaves
	// both null so the method falls through to its default.
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		// A stored object without a RunLUA component leaves lua null, which is handled the same as
		// a bad index.
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	if (tgt_obj!=null&&lua!=null)
	{
		return lua.m_Follower.moveSpd;
	}
	
	// -1 is the no-target answer, so a caller cannot tell it apart from a speed actually set to
	// -1.
	return -1.0f;
}

//self or target added to nearest path node
public void followerJoinNearest(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	//set destination
	if (tgt_obj!=null&&lua!=null)
	{
		// The tag lookup runs on every call and returns only active waypoint objects; a waypoint
		// also needs its own RunLUA to carry path and point numbers.
		GameObject[] wayPoints=GameObject.FindGameObjectsWithTag("Waypoint");
		
		// The starting distance acts as a cap: a waypoint 99999 units or more away is never
		// picked, and if none qualifies, path and point stay -1.
		float closest=99999.0f;
		int path=-1;
		int point=-1;
		for (int i=0;i<wayPoints.Length;i++)
		{
			GameObject wp=wayPoints[i];
			RunLUA wp_lua=wp.GetComponent<RunLUA>();
			// Waypoints on the follower's current path are skipped, so the call always moves it to
			// a different path; a follower on path 2 whose nearest node (3 units) is on path 2 and
			// next nearest (10 units) is on path 5 joins path 5.
			if (wp_lua!=null&&wp_lua.m_Waypoint.pathNo!=lua.m_Follower.pathNo)
			{
				float dist=Vector3.Distance(tgt_obj.transform.position,wp.transform.position);
				
				if (dist<closest)
				{							
					path=wp_lua.m_Waypoint.pathNo;
					point=wp_lua.m_Waypoint.pointNo;
				
					closest=dist;
				}
			}
		}
		
		// Writing -1 here when nothing qualified detaches the follower from any path.
		lua.m_Follower.pathNo=path;
		lua.m_Follower.currPoint=point;
		// Clearing targetPoint drops the node it was heading to, so only pathNo and currPoint
		// describe its new place on the path.
		lua.m_Follower.targetPoint=null;
	}
}

//self or target added to furthest path node
public void followerJoinFurthest(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	//set destination
	if (tgt_obj!=null&&lua!=null)
	{
		GameObject[] wayPoints=GameObject.FindGameObjectsWithTag("Waypoint");
		
		// Starting at zero means a waypoint at exactly the follower's position is never chosen;
		// otherwise the filtering matches the nearest search, including skipping the current path.
		float furthest=0.0f;
		int path=-1;
		int point=-1;
		for (int i=0;i<wayPoints.Length;i++)
		{
			GameObject wp=wayPoints[i];
			RunLUA wp_lua=wp.GetComponent<RunLUA>();
			if (wp_lua!=null&&wp_lua.m_Waypoint.pathNo!=lua.m_Follower.pathNo)
			{
				float dist=Vector3.Distance(tgt_obj.transform.position,wp.transform.position);
				
				if (dist>furthest)
				{							
					path=wp_lua.m_Waypoint.pathNo;
					point=wp_lua.m_Waypoint.pointNo;
					
					furthest=dist;
				}
			}
		}
		
		lua.m_Follower.pathNo=path;
		lua.m_Follower.currPoint=point;
		lua.m_Follower.targetPoint=null;
	}
}

//self or target path node number
public int followerCurrPath(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	if (tgt_obj!=null&&lua!=null)
	{
		return lua.m_Follower.pathNo;
	}
	
	// -1 serves both as no target and as not on a path, the value the join methods write when no
	// waypoint qualifies.
	return -1;
}

//self or target point node number
public int followerCurrPoint(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	if (tgt_obj!=null&&lua!=null)
	{
		return lua.m_Follower.currPoint;
	}
	
	return -1;
}

//self or target position to any next point node
public void followerWarpPoint(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	//set destination
	if (tgt_obj!=null&&lua!=null&&lua.m_Follower.targetPoint!=null)
	{
		// Only the position jumps; rotation and the path indices stay as they are. Nothing happens
		// while targetPoint is null, as it is right after followerJoinNearest or
		// followerJoinFurthest.
		tgt_obj.transform.position=lua.m_Follower.targetPoint.transform.position;
	}
}

public void followRandomPath(bool _tf,int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	if (tgt_obj!=null&&lua!=null)
	{
		// Only the moveRandom flag is stored here; followerRandomPath reads it back.
		lua.m_Follower.moveRandom=_tf;
	}	
}

public bool followerRandomPath(int index=-1)
{
	//get object
	GameObject tgt_obj=null;
	RunLUA lua=null;
			
	if (index<=-1&&myScript!=null)
	{
		tgt_obj=myScript.gameObject;
		lua=myScript;
	}
	else if (index>=0&&index<storedObjs.Count)
	{
		tgt_obj=storedObjs[index];
		
		lua=tgt_obj.GetComponent<RunLUA>();
	}
	
	if (tgt_obj!=null&&lua!=null)
	{
		return lua.m_Follower.moveRandom;
	}
	
	// false is also the answer for a missing target, so it cannot be told apart from a target with
	// the flag off.
	return false;
}
	
//XML--------
public void setXMLSimplified(bool _tf)
{
}

public bool getXMLSimplified()
{
	return false;
}

public void saveXMLDB()
{
}

public void showLoginXML()
{
}

public void logoutXML()
{
}

public void showTestModule(string name)
{
}

public bool checkDoneModule()
{
	return true;
}

public bool checkPassedModule()
{
	return true;
}

public bool canRetakeModule()
{
	return true;
}

public void goNextLevel()
{
}

public void goLastLevel()
{
}

public string getBranchPoint()
{
	return "";
}

public void setDebugMode(bool _tf)
{
	// Debug mode is a static on LevelHandler, so it is shared by every InData instance rather than
	// held per script.
	LevelHandler.DoDebug=_tf;
}

public bool getDebugMode()
{
	return LevelHandler.DoDebug;
}

public void scriptEditor(int index=-1)
{
}

public string listFiles(string folder="",string type="")
{
	string ret="";
	
	
	if (type=="")
	{
		// An empty pattern means every file; otherwise it uses Directory.GetFiles wildcards such
		// as "*.lua".
		type="*.*";
	}
	
	// When a project folder is set, the folder is looked up under it first; DataFilePath returns
	// null for a path leaving the data directory, which sends the call on to the next branch.
	string projectDir=(LevelHandler.EditorSaveLevel!="")?DataFilePath(System.IO.Path.Combine(LevelHandler.EditorSaveLevel,folder)):null;
	string folderDir=DataFilePath(folder);
	
	//if a project folder is set
	if (LevelHandler.EditorSaveLevel!=""&&projectDir!=null&&System.IO.Directory.Exists(projectDir))
	{
		// Only file names without directories are joined with commas, e.g. "a.txt,b.lua";
		// subfolders are not listed and an empty folder gives "".
		string[] fileEntries = System.IO.Directory.GetFiles(projectDir,type);
		for (int i=0;i<fileEntries.Length;i++)
		{
			if (ret!="")
			{
				ret+=",";
			}
			ret+=System.IO.Path.GetFileName(fileEntries[i]);
		}
	}
	//saves folder included in zip
	else if (folderDir!=null&&System.IO.Directory.Exists(folderDir))
	{
		string[] fileEntries = System.IO.Directory.GetFiles(folderDir,type);
		for (int i=0;i<fileEntries.Length;i++)
		{
			if (ret!="")
			{
				ret+=",";
			}
			ret+=System.IO.Path.GetFileName(fileEntries[i]);
		}		
	}
	//saves defaults folder if saves doesn't exist
	else 
	{
		// The final fallback lists the data directory root whenever neither folder exists,
		// including when folder pointed outside it.
		string[] fileEntries = System.IO.Directory.GetFiles(DataFilePath(""),type);
		for (int i=0;i<fileEntries.Length;i++)
		{
			if (ret!="")
			{
				ret+=",";
			}
			ret+=System.IO.Path.GetFileName(fileEntries[i]);
		}			
	}
	
	return ret;
}

/// <summary>
/// Resolves a relative name against LevelHandler's data directory, or the working directory when
/// that is empty, and returns the absolute path only if it is the base itself or lies beneath it,
/// otherwise null. With base "/game/data", "saves/a.txt" gives "/game/data/saves/a.txt", while
/// "../x.txt" normalises to "/game/x.txt" and yields null.
/// </summary>
private static string DataFilePath(string fileName)
{
	string dataDir=LevelHandler.GetDataDir();
	string baseDir=(dataDir=="")?Directory.GetCurrentDirectory():Path.GetFullPath(dataDir);
	string fullPath=Path.GetFullPath(Path.Combine(baseDir,fileName));
	// Adding the separator before the prefix test stops a sibling such as "/game/data2" from
	// matching the base "/game/data".
	string prefix=baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())?baseDir:baseDir+Path.DirectorySeparatorChar;
	if (fullPath==baseDir.TrimEnd(Path.DirectorySeparatorChar)||fullPath.StartsWith(prefix,StringComparison.Ordinal))
	{
		return fullPath;
	}
	return null;
}

public void saveTextLine(string line,string fileName,bool append=false)
{
	string path=DataFilePath(fileName);
	// A rejected path is dropped without any error reaching the script.
	if (path==null)
	{
		return;
	}
	// With append false the file is overwritten; WriteLine always ends the text with a newline.
	using (StreamWriter outputFile = new StreamWriter(path,append))
	{
    	outputFile.WriteLine(line);
	}
}

public void saveTextLines(string[] lines,string fileName,bool append=false)
{
	string path=DataFilePath(fileName);
	if (path==null)
	{
		return;
	}
	// All lines go through one writer, so the file is opened once; an empty array with append
	// false leaves an empty file.
	using (StreamWriter outputFile = new StreamWriter(path,append))
	{
		foreach (string line in lines)
    	{
			outputFile.WriteLine(line);
		}
	}
}

public string loadTextLine(string fileName)
{
	string path=DataFilePath(fileName);
	
	if (path!=null&&File.Exists(path))
	{
		using (StreamReader inputFile = new StreamReader(path))
		{
			// Only the first line is returned; for an empty file ReadLine gives null rather than
			// "".
			return inputFile.ReadLine();		
		}
	}
	
	return "";	
}

public void loadWebText(string filename, string globalname)
{
	if( (filename.Contains("http") || filename.Contains("www.")) )
	{
		if (globalname!=""&&myScript!=null)
		{
			// The last argument picks text (false) or raw bytes (true); the result is handled by
			// LoadTextFromWeb under the given global name and is not returned here.
			myScript.LoadTextFromWeb(filename,globalname,false);
		}
	}	
}

public void loadWebBytes(string filename, string globalname)
{
	if( (filename.Contains("http") || filename.Contains("www.")) )
	{
		if (globalname!=""&&myScript!=null)
		{
			myScript.LoadTextFromWeb(filename,globalname,true);
		}
	}	
}

public string toBase64(string input)
{
	if (input!="")
	{		
		byte[] encodeStringBytes=System.Text.Encoding.UTF8.GetBytes(input);
		// e.g. "hi" becomes the UTF-8 bytes 0x68 0x69 and then "aGk=".
		return System.Convert.ToBase64String(encodeStringBytes);
	}
	return "";
}

public string base64ToString(string input)
{
	if (input!="")
	{		
		// Input that is not valid Base64 makes FromBase64String throw a FormatException.
		byte[] decodeStringBytes=System.Convert.FromBase64String(input);
		return System.Text.Encoding.UTF8.GetString(decodeStringBytes);
	}
	return "";
}

public byte[] stringToUTF8(string input)
{
	if (input!="")
	{
		return System.Text.Encoding.UTF8.GetBytes(input);
	}
	// Empty input gives an empty array rather than null, so callers can always read Length.
	return new byte[0];
}

public string byteUTF8ToString(byte[] input)
{
	// An empty array maps to "", like an empty string in the other converters.
	if (input.Length>0)
	{
		return System.Text.Encoding.UTF8.GetString(input);
	}
	return "";
}

public string loadTextLines(string fileName)
{
	string path=DataFilePath(fileName);
	if (path!=null&&File.Exists(path))
	{
		string ret="";
		using (StreamReader inputFile = new StreamReader(path))
		{
			string inString=inputFile.ReadLine();
			while (inString!=null)
			{
				// Blank lines are skipped and the rest are joined with commas, so "a", "", "b"
				// becomes "a,b"; commas inside a line are not escaped, so such lines cannot be
				// split back exactly.
				if (inString!="")
				{
					if (ret=="")
					{
						ret=inString;
					}
					else
					{
						ret+=","+inString;
					}
				}
				inString=inputFile.ReadLine();								
			}
		}
		return ret;
	}
	
	return "";	
}

public void quitApp()
{
	// Application.Quit has no effect when running inside the Unity editor.
	Application.Quit();
}

//---PLAYER SETTINGS
public void setPlayerEnabled(bool _tf)
{
	// Player switches are statics on LevelHandler; these methods only store and read them.
	LevelHandler.EnablePlayer=_tf;
}

public bool playerEnabled()
{
	return LevelHandler.EnablePlayer;
}

public void setPlayerHidden(bool _tf)
{
	LevelHandler.HidePlayer=_tf;
}

public bool playerHidden()
{
	return LevelHandler.HidePlayer;
}

public void setPlayerFly(bool _tf)
{
}

public bool getPlayerFly()
{
	return false;
}

public void setPlayerColor(string color)
{
	// Four values give RGBA, three give RGB with alpha 1, and fewer leave opaque white; "1,0.5,0"
	// becomes (1, 0.5, 0, 1). The invariant culture reads "0.5" the same under any locale, and a
	// value that fails to parse becomes 0.
	string[] tmpValues=color.Split(',');			
	float r_value=1.0f;
	float g_value=1.0f;
	float b_value=1.0f;
	float a_value=1.0f;
	if (tmpValues.Length>3)
	{
		float.TryParse(tmpValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r_value);
		float.TryParse(tmpValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g_value);
		float.TryParse(tmpValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b_value);
		float.TryParse(tmpValues[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a_value);
	}
	else if (tmpValues.Length>2)
	{
		float.TryParse(tmpValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r_value);
		float.TryParse(tmpValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g_value);
		float.TryParse(tmpValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b_value);	
	}
	
	LevelHandler.playerColor=new Color(r_value,g_value,b_value,a_value);
}

public string getPlayerColor()
{
	// Invariant formatting keeps the decimal point, so the string can be fed back to
	// setPlayerColor.
	return string.Format(CultureInfo.InvariantCulture,"{0},{1},{2},{3}",LevelHandler.playerColor.r,LevelHandler.playerColor.g,LevelHandler.playerColor.b,LevelHandler.playerColor.a);
}

public void switchLookButton(bool _tf)
{
}

public void enableShadows(bool _tf)
{
	if (!_tf)
	{
		// Shadow quality is a project-wide QualitySettings value, so it affects every light, not
		// just the sun; enabling gives hard shadows only.
		QualitySettings.shadows=ShadowQuality.Disable;	
	}
	else
	{
		QualitySettings.shadows=ShadowQuality.HardOnly;
	}
}

public void thirdPerson()
{
}

public void firstPersonFly()
{
}

public void firstPerson()
{
}

public void thirdPersonMouse()
{
}

public void setVRTeleport(bool _tf)
{
	LevelHandler.PlayerVRTeleport=_tf;
}

public bool getVRTeleport()
{
	return LevelHandler.PlayerVRTeleport;
}

public void setVRTeleButton(string name)
{
	// Names are compared case-insensitively but stored as the caller wrote them, so "maintrigger"
	// is accepted and saved lower-case; an unknown name leaves the previous button in place.
	string[] valid=new string[]{"Triggers","MainTrigger","SecondaryTrigger","Start","One","Two","Three","Four","PrimaryThumb","SecondaryThumb","TouchL","TouchR"};
	foreach (string _s in valid)
	{
		if (name.ToLower()==_s.ToLower())
		{
			LevelHandler.vrTeleButton=name;
			break;
		}
	}
}

public string getVRTeleButton()
{
	return LevelHandler.vrTeleButton;
}
//----END PLAYER SETTINGS

public void showTerrain(bool _tf=true)
{
	// The terrain is cached on LevelHandler because FindWithTag only finds active objects: once
	// showTerrain(false) deactivates it, a fresh lookup could not find it to show it again.
	GameObject obj=LevelHandler.GetTerrainObj();
	if (obj==null)
	{
		obj=GameObject.FindWithTag("Terrain");
		LevelHandler.SetTerrainObj(obj);
	}
	if (obj!=null)
	{
		obj.SetActive(_tf);
	}
}

public void loadTerrainHeightmap(string filename, float scale=1.0f)
{
	GameObject obj=LevelHandler.GetTerrainObj();
	if (obj==null)
	{
		obj=GameObject.FindWithTag("Terrain");
		LevelHandler.SetTerrainObj(obj);
	}
	if (myScript!=null&&obj!=null)
	{
		// The heightmap is applied at a fixed 513 by 513 size with the given vertical scale; the
		// loading itself is done by ReplaceTerrainHeights.
		myScript.ReplaceTerrainHeights(obj,filename,513,513,scale);
	}
}

public void setSunAngle(string angle="")
{
	GameObject sun=GameObject.FindWithTag("Sun");
	if (sun!=null)
	{
		// Starting from the current angles lets axes that are not given keep their values.
		Vector3 sunAngles=sun.transform.localEulerAngles;
		float x_angle=0.0f;
		float y_angle=0.0f;
		float z_angle=0.0f;
		// A single number sets only the pitch (x) and "x,y,z" sets all three, while a two-value
		// string changes nothing. Values parse with the current culture, unlike the colour
		// setters, and a failed parse gives 0.
		if (angle.Contains(","))
		{
			string[] tmpVals=angle.Split(',');
			if (tmpVals.Length>2)
			{
				float.TryParse(tmpVals[0],out x_angle);
				float.TryParse(tmpVals[1],out y_angle);
				float.TryParse(tmpVals[2],out z_angle);
				
				sunAngles.x=x_angle;
				sunAngles.y=y_angle;
				sunAngles.z=z_angle;
			}
			else if (tmpVals.Length==1)
			{
				float.TryParse(tmpVals[0],out x_angle);			
				sunAngles.x=x_angle;
			}
		}
		else
		{
			float.TryParse(angle,out x_angle);			
			sunAngles.x=x_angle;			
		}
		
		sun.transform.localEulerAngles=sunAngles;	
	}
}

public void setSunShadowStrength(float strength)
{
	GameObject sun=GameObject.FindWithTag("Sun");
	if (sun!=null)
	{
		Light sunLamp=sun.GetComponent<Light>();
		if (sunLamp!=null)
		{
			// Clamped to the 0 to 1 range, so 1.5 becomes 1 and -0.2 becomes 0.
			if (strength<0.0f)
			{
				strength=0.0f;
			}
			if (strength>1.0f)
			{
				strength=1.0f;
			}
			
			sunLamp.shadowStrength=strength;
		}
	}
}

public float getSunShadowStrength()
{
	GameObject sun=GameObject.FindWithTag("Sun");
	if (sun!=null)
	{
		Light sunLamp=sun.GetComponent<Light>();
		if (sunLamp!=null)
		{
			return sunLamp.shadowStrength;
		}
	}
	
	// 0 is returned when there is no sun or light, the same value as a sun with shadows fully
	// faded.
	return 0.0f;
}

/// <summary>
/// Sets only the pitch, like the single-number string form.
/// </summary>
public void setSunAngle(float angle)
{
	GameObject sun=GameObject.FindWithTag("Sun");
	if (sun!=null)
	{
		Vector3 sunAngles=sun.transform.localEulerAngles;
		sunAngles.x=angle;		
		
		sun.transform.localEulerAngles=sunAngles;	
	}
}

public string getSunAngle()
{
	string ret="";
	GameObject sun=GameObject.FindWithTag("Sun");
	if (sun!=null)
	{
		Vector3 sunAngle=sun.transform.localEulerAngles;
		// Unity reports Euler angles normalised to 0-360, so a pitch set to -10 reads back as 350;
		// numbers use the current culture.
		ret=ret+sunAngle.x.ToString()+","+sunAngle.y.ToString()+","+sunAngle.z.ToString();
	}
	
	return ret;
}

//create new global material asset for meshes /w textures from web (base64 treated as valid)
public void createGlobalMaterial(string name, string texturemap, string metallicmap="", string normalmap="", string heightmap="", string emissionmap="", bool applyToSelf=false)
{
	if (myScript!=null&&name!="")
	{
		// Requires a non-empty name; the map arguments are passed to CreateNewMaterial as given.
		myScript.CreateNewMaterial(name, texturemap, metallicmap, normalmap, heightmap, emissionmap, applyToSelf);
	}
}

public void deleteGlobalMaterial(string name)
{
	LevelHandler.removeMaterial(name);
}

public void clearLine()
{
	if (myScript!=null&&myScript.m_Line!=null)
	{
		// Every line edit ends with UpdateLine, which copies the whole point list into the
		// renderer.
		myScript.m_LinePoints.Clear();
		UpdateLine();
	}
}

public void addLinePoint(string xyz)
{
	// "x,y,z" is used as given, "x,y" gets z = 0, and a single value adds no point; "1,2" adds (1,
	// 2, 0).
	string[] tmpVals=xyz.Split(',');
	float tmp_x=0.0f;
	float tmp_y=0.0f;
	float tmp_z=0.0f;
	if (tmpVals.Length>2)
	{
		float.TryParse(tmpVals[0],out tmp_x);
		float.TryParse(tmpVals[1],out tmp_y);
		float.TryParse(tmpVals[2],out tmp_z);
		addLinePoint(tmp_x,tmp_y,tmp_z);
	}
	else if (tmpVals.Length>1)
	{
		float.TryParse(tmpVals[0],out tmp_x);
		float.TryParse(tmpVals[1],out tmp_y);
		addLinePoint(tmp_x,tmp_y,tmp_z);		
	}
}

public void addLinePoint(float x,float y, float z)
{
	if (myScript!=null&&myScript.m_Line!=null)
	{
		myScript.m_LinePoints.Add(new Vector3(x,y,z));
		UpdateLine();
	}
}

public void setLinePoint(int pointNo, string xyz)
{
	// pointNo must be below the point count, so only existing points are replaced, never appended.
	if (myScript!=null&&myScript.m_LinePoints.Count>pointNo)
	{
		string[] tmpVals=xyz.Split(',');
		float tmp_x=0.0f;
		float tmp_y=0.0f;
		float tmp_z=0.0f;
		if (tmpVals.Length>2)
		{
			float.TryParse(tmpVals[0],out tmp_x);
			float.TryParse(tmpVals[1],out tmp_y);
			float.TryParse(tmpVals[2],out tmp_z);
			setLinePoint(pointNo,tmp_x,tmp_y,tmp_z);
		}
		else if (tmpVals.Length>1)
		{
			float.TryParse(tmpVals[0],out tmp_x);
			float.TryParse(tmpVals[1],out tmp_y);
			setLinePoint(pointNo,tmp_x,tmp_y,tmp_z);		
			
		}		
	}
}

public void setLinePoint(int pointNo, float x,float y,float z)
{
	if (myScript!=null&&myScript.m_Line!=null&&myScript.m_LinePoints.Count>pointNo)
	{
		myScript.m_LinePoints[pointNo]=new Vector3(x,y,z);
		UpdateLine();
	}
}

public void removeLinePoint(int pointNo)
{
	if (myScript!=null&&myScript.m_LinePoints.Count>pointNo)
	{
		myScript.m_LinePoints.RemoveAt(pointNo);
		UpdateLine();
	}
}

public int getLinePointTotal()
{
	if (myScript!=null)
	{
		return myScript.m_LinePoints.Count;
	}
	return 0;
}

public string getLinePointPos(int pointNo)
{
	if (myScript!=null&&myScript.m_LinePoints.Count>pointNo)
	{
		Vector3 pos=myScript.m_LinePoints[pointNo];
		return pos.x+","+pos.y+","+pos.z;
	}
	// "" is returned when pointNo is not below the point count.
	return "";
}

void UpdateLine()
{
	// positionCount is set first so the renderer's array size matches the list; myScript and
	// m_Line must both be present.
	myScript.m_Line.positionCount=myScript.m_LinePoints.Count;
	myScript.m_Line.SetPositions(myScript.m_LinePoints.ToArray());
}

public void blurCamera(bool _tf,bool useMainAsBackup=true)
{
	Camera cam=null;
	
	if (myScript!=null&&myScript.m_Camera!=null)
	{
		cam=myScript.m_Camera;
	}
	// The main camera is used only when the script has no camera of its own and the backup flag is
	// set.
	if (cam==null&useMainAsBackup)
	{
		cam=Camera.main;
	}
	if (cam!=null)
	{
		if (_tf)
		{
			// With Nothing the camera does not clear between frames, so earlier frames stay under
			// the new one and moving objects smear; false restores the skybox.
			cam.clearFlags=CameraClearFlags.Nothing;
		}
		else
		{
			cam.clearFlags=CameraClearFlags.Skybox;
		}
	}
}

public void setTrailTime(float seconds)
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		myScript.m_Trail.time=seconds;
	}
}

public float getTrailTime()
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		return myScript.m_Trail.time;
	}
	
	// -1 marks a missing trail, as in getTrailSize.
	return -1.0f;
}

public void setTrailTexture(string filename)
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		myScript.ReplaceTrailWithAsset(filename);
	}
}

public void setTrailTextureStretch(bool _tf)
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		if (_tf)
		{
			// Stretch maps the texture once along the whole trail; Tile repeats it along its
			// length.
			myScript.m_Trail.textureMode=LineTextureMode.Stretch;
		}
		else
		{
			myScript.m_Trail.textureMode=LineTextureMode.Tile;
		}
	}
}

public void setTrailColor(string color)
{
	// Three values keep alpha at 1, as for the player colour. With fewer than three values nothing
	// changes.
	float r=0.0f;
	float b=0.0f;
	float g=0.0f;
	float a=1.0f;
	string[] tmpValues=color.Split(',');	
	if (tmpValues.Length>2)
	{
		float.TryParse(tmpValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
		float.TryParse(tmpValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
		float.TryParse(tmpValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
		if (tmpValues.Length>3)
		{
			float.TryParse(tmpValues[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
		}
		// e.g. "1,0,0" sets opaque red.
		setTrailColor(r,g,b,a);
	}	
}

public void setTrailColor(float r,float g,float b,float a)
{
	Color _c=new Color(r,g,b,a);
	
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		// Start and end get the same colour, so getTrailColor can read it back from startColor
		// alone.
		myScript.m_Trail.startColor=_c;
		myScript.m_Trail.endColor=_c;	
	}
}

public string getTrailColor()
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		Color _c=myScript.m_Trail.startColor;
		
		return string.Format(CultureInfo.InvariantCulture,"{0},{1},{2},{3}",_c.r,_c.g,_c.b,_c.a);
	}
	
	return "";
}

public void setTrailSize(float size)
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		myScript.m_Trail.startWidth=size;
		myScript.m_Trail.endWidth=size;
	}
}

public float getTrailSize()
{
	if (myScript!=null&&myScript.m_Trail!=null)
	{
		return myScript.m_Trail.startWidth;
	}
	
	return -1f;
}

public void createSky(string front, string back, string left, string right, string up, string down)
{
	if (myScript!=null)
	{
		myScript.ReplaceSkyWithAsset(front,back,left,right,up,down);
	}
}

public void paintDecal(int index=-1,string manualPos="",string manualDir="")
{
	if (myScript!=null)
	{
		Vector3 pos_tmp=new Vector3(0.0f,0.0f,0.0f);
		Vector3 dir_tmp=new Vector3(0.0f,0.0f,0.0f);
		
		// A manual position replaces the object position, but the direction then stays zero unless
		// manualDir is also given; an index at or beyond storedObjs.Count leaves both at zero.
		if (manualPos!="")
		{
			string[] tmpVals=manualPos.Split(',');
			if (tmpVals.Length>2)
			{
				float pos_x=0.0f;
				float pos_y=0.0f;
				float pos_z=0.0f;
				float.TryParse(tmpVals[0],out pos_x);
				float.TryParse(tmpVals[1],out pos_y);
				float.TryParse(tmpVals[2],out pos_z);
				pos_tmp.x=pos_x;
				pos_tmp.y=pos_y;
				pos_tmp.z=pos_z;
			}
		}
		else
		{	
			// An index below 0 uses the script's own object and its forward direction.
			if (index < 0)
			{
				pos_tmp=myScript.gameObject.transform.position;	
				dir_tmp=myScript.gameObject.transform.forward;				
			}
			else if (index<storedObjs.Count)
			{
				GameObject tgt_obj=storedObjs[index];
				
				if (tgt_obj!=null)
				{
					pos_tmp=tgt_obj.transform.position;
					dir_tmp=tgt_obj.transform.forward;				
				}
			}
		}
		
		if (manualDir!="")
		{
			string[] tmpVals=manualDir.Split(',');
			if (tmpVals.Length>2)
			{
				float dir_x=0.0f;
				float dir_y=0.0f;
				float dir_z=0.0f;
				float.TryParse(tmpVals[0],out dir_x);
				float.TryParse(tmpVals[1],out dir_y);
				float.TryParse(tmpVals[2],out dir_z);
				dir_tmp.x=dir_x;
				dir_tmp.y=dir_y;
				dir_tmp.z=dir_z;
			}
		}			
		
		// Every collider along the ray gets a decal, not only the first one hit.
		RaycastHit[] hits=Physics.RaycastAll(pos_tmp, dir_tmp);
		for(int i=0; i < hits.Length; i++)
		{
			Transform hitTransform = hits[i].collider.transform;
						
			// Random colour and angle are rolled again for each hit and stored on the script, so
			// the last roll stays as the current decal setting afterwards.
			if (myScript.randomDecalColor)
			{
				myScript.decalColor=new Color(UnityEngine.Random.Range(0.0f,1.0f),UnityEngine.Random.Range(0.0f,1.0f),UnityEngine.Random.Range(0.0f,1.0f));
			}	
			if (myScript.randomDecalAngle)
			{
				myScript.decalAngle=UnityEngine.Random.Range(0.0f,360.0f);
			}			
			
			// Colour and angle are set on UVPaint before each Create call, so each hit uses that
			// hit's rolled values.
			UVPaint.DecalColor(myScript.decalColor);
			UVPaint.AngleInDegrees(myScript.decalAngle);
			
			// The decal is placed at the hit point and faces along the ray.
			UVPaint.Create(hitTransform.gameObject,hits[i].point,Quaternion.LookRotation(dir_tmp),myScript.paintDecal,UVPaint.DecalSize(myScript.decalSize));
		}
		
	}
}

public void setDecalGFX(string name)
{
	if (myScript!=null)
	{
		myScript.ReplaceDecalWithAsset(name);
	}
}


public void setDecalColor(string color)
{
	if (myScript!=null)
	{
		// Parsed the same way as setPlayerColor: four values give RGBA, three give RGB with alpha
		// 1, and fewer give white.
		string[] tmpValues=color.Split(',');			
		float r_value=1.0f;
		float g_value=1.0f;
		float b_value=1.0f;
		float a_value=1.0f;
		if (tmpValues.Length>3)
		{
			float.TryParse(tmpValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r_value);
			float.TryParse(tmpValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g_value);
			float.TryParse(tmpValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b_value);
			float.TryParse(tmpValues[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a_value);
		}
		else if (tmpValues.Length>2)
		{
			float.TryParse(tmpValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r_value);
			float.TryParse(tmpValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g_value);
			float.TryParse(tmpValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b_value);	
		}
		
		myScript.decalColor=new Color(r_value,g_value,b_value,a_value);
	}
}

public void setDecalSize(float s)
{
	if (myScript!=null)
	{
		myScript.decalSize=s;
	}
}

public void setDecalAngle(float a)
{
	if (myScript!=null)
	{
		myScript.decalAngle=a;
	}
}

public void decalRandomColor(bool _tf)
{
	if (myScript!=null)
	{
		// Takes effect at the next paintDecal, which rolls a new colour for each hit.
		myScript.randomDecalColor=_tf;
	}
}

public void decalRandomAngle(bool _tf)
{
	if (myScript!=null)
	{
		myScript.randomDecalAngle=_tf;
	}	
}

}
