/*
 * Gives scripts that run against a scripted object (reached through myScript) string- and
 * number-based commands for restoring decals by raycast, managing named accessories, and a few
 * utilities. Accessories live in myScript.myAccessories, keyed by lowercased name. Each getter and
 * setter lowercases its name argument, looks the accessory up, and calls debugLog when it is
 * missing. Vectors and colors travel as comma-separated strings such as "1,2,3" and are read with
 * float.TryParse, so an unreadable component becomes 0. Other objects are addressed by index into
 * storedObjs, so decals and accessory copies can target them; copying also needs a RunLUA
 * component on the other object. Most commands do nothing when myScript is null.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

partial class InData{
	public Dictionary<string, string> storedStrings = new Dictionary<string, string>();
	public Dictionary<string, float> storedNumbers = new Dictionary<string, float>();
	public Dictionary<string, bool> storedBools = new Dictionary<string, bool>();
	public Dictionary<string, ObjState> storedStates = new Dictionary<string, ObjState>();
	/// <summary>
	/// Indexes passed to eraseDecal, accessoryCopyFrom and accessoryCopyTo point into this list;
	/// each caller range-checks the index and skips null entries.
	/// </summary>
	public List<GameObject> storedObjs = new List<GameObject>();
	public List<int> storedIndexes = new List<int>();

	/// <summary>
	/// Raycasts from a point along a direction and, for each collider hit, calls
	/// iRobi.UVPaint.Restore with myScript's paintDecal at the hit point, oriented along the ray.
	/// The origin comes from manualPos if given. Otherwise it comes from myScript's own object
	/// (index &lt; 0) or from storedObjs[index]. When manualDir is given, it replaces the direction
	/// from either source.
	/// </summary>
	public void eraseDecal(int index = -1, string manualPos = "", string manualDir = "")
	{
		if(myScript != null)
		{
			Vector3 targetPos = new Vector3();
			Vector3 targetDir = new Vector3();
			// With manualPos set, the direction comes only from manualDir; if that is empty too,
			// targetDir stays the zero vector. A manualPos with fewer than three comma parts
			// leaves the position at zero.
			if(manualPos != "")
			{
				string[] stArr = manualPos.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					// TryParse writes 0 on failure, so "1,abc,3" gives (1,0,3). These calls use
					// the current culture, unlike the invariant-culture parsing in
					// setAccessoryColor.
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					targetPos.x = f1;
					targetPos.y = f2;
					targetPos.z = f3;
				}
			}
			else{
				if(index < 0)
				{
					targetPos = myScript.gameObject.transform.position;
					targetDir = myScript.gameObject.transform.forward;
				}
				else
				{
					// An index past the end of storedObjs, or a null entry, leaves both position
					// and direction at zero.
					if(index < storedObjs.Count)
					{
						GameObject go = storedObjs[index];
						if(go != null)
						{
							targetPos = go.transform.position;
							targetDir = go.transform.forward;
						}
					}
				}
			}

			if(manualDir != "")
			{
				string[] stArr = manualDir.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					targetDir.x = f1;
					targetDir.y = f2;
					targetDir.z = f3;
				}
			}

			// RaycastAll returns every hit along the ray, not only the nearest, so the loop below
			// treats each collider the ray passes through.
			RaycastHit[] hitArr = Physics.RaycastAll(targetPos, targetDir);
			for(int i = 0; i < hitArr.Length; i++)
			{
				Transform t = hitArr[i].collider.transform;

				// Random color and angle are redrawn for each hit and written back into myScript.
				// Each hit therefore gets its own values, and the last drawn values remain on
				// myScript after the call.
				if(myScript.randomDecalColor)
					myScript.decalColor = new Color(UnityEngine.Random.Range(0f,1f), UnityEngine.Random.Range(0f,1f), UnityEngine.Random.Range(0f,1f));
				if(myScript.randomDecalAngle)
					myScript.decalAngle = UnityEngine.Random.Range(0f,360f);

				// The color and angle are handed to UVPaint before the Restore call for the same
				// hit.
				iRobi.UVPaint.DecalColor(myScript.decalColor);
				iRobi.UVPaint.AngleInDegrees(myScript.decalAngle);
				iRobi.UVPaint.Restore(t.gameObject, hitArr[i].point, Quaternion.LookRotation(targetDir), myScript.paintDecal, iRobi.UVPaint.DecalSize(myScript.decalSize));
			}
		}
	}

	/// <summary>
	/// Instantiates the "Accessory" resource prefab at myScript's object's position and rotation,
	/// binds it to that object, and registers it under the lowercased name. Position, rotation and
	/// scale arrive as "x,y,z" strings. If the name is already registered, the duplicate is only
	/// logged and nothing is created.
	/// </summary>
	public void addAccessory(string name, string texture = "", string position = "", string rotation = "", string scale = "")
	{
		if(myScript != null)
		{
			if(!myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Accessory"), myScript.gameObject.transform.position, myScript.gameObject.transform.rotation);
				if(go != null)
				{
					Accessory acc = go.GetComponent<Accessory>();
					// The name is stored lowercase, and every lookup lowercases its argument, so
					// case does not matter: addAccessory("Hat") and deleteAccessory("HAT") both
					// use the key "hat".
					acc.accessoryName = name.ToLower();
					acc.SetObject(myScript.gameObject, myScript);
				 	if(acc != null)
				 	{
				 		if(texture != "")
				 			acc.materialName = texture;
						// An empty position gives Vector3.zero, but a non-empty string with fewer
						// than three parts gives (1,1,1). For rotation, both of these cases give
						// zero; for scale, both give (1,1,1).
						if(position != "")
						{
							string[] stArr = position.Split(',');
							if(stArr.Length > 2)
							{
								float f1 = 0f;
								float f2 = 0f;
								float f3 = 0f;
								float.TryParse(stArr[0], out f1);
								float.TryParse(stArr[1], out f2);
								float.TryParse(stArr[2], out f3);
								acc.startPos = new Vector3(f1, f2, f3);
							}
							else
							{
								acc.startPos = new Vector3(1f, 1f, 1f);
							}
						}
						else
						{
							acc.startPos = Vector3.zero;
						}
						if(rotation != "")
						{
							string[] stArr = rotation.Split(',');
							if(stArr.Length > 2)
							{
								float f1 = 0f;
								float f2 = 0f;
								float f3 = 0f;
								float.TryParse(stArr[0], out f1);
								float.TryParse(stArr[1], out f2);
								float.TryParse(stArr[2], out f3);
								acc.startRot = new Vector3(f1, f2, f3);
							}
							else
							{
								acc.startRot = new Vector3(0f, 0f, 0f);
							}
						}
						else
						{
							acc.startRot = Vector3.zero;
						}
						if(scale != "")
						{
							string[] stArr = scale.Split(',');
							if(stArr.Length > 2)
							{
								float f1 = 0f;
								float f2 = 0f;
								float f3 = 0f;
								float.TryParse(stArr[0], out f1);
								float.TryParse(stArr[1], out f2);
								float.TryParse(stArr[2], out f3);
								acc.localScale = new Vector3(f1, f2, f3);
							}
							else
							{
								acc.localScale = new Vector3(1f, 1f, 1f);
							}
						}
						else
						{
							acc.localScale = new Vector3(1f, 1f, 1f);
						}
						// New accessories start white; setAccessoryColor changes this later.
						acc.color = Color.white;
						myScript.myAccessories.Add(name.ToLower(), acc);
				 	}
				}
			}
			else
				debugLog("Accessory '" + name + "'already exists!");
		}
	}

	/// <summary>
	/// Case-insensitive check; returns false when myScript is null.
	/// </summary>
	public bool accessoryExists(string name)
	{
		if(myScript != null && myScript.myAccessories.ContainsKey(name.ToLower()))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Joins the lowercase keys with ", " in the dictionary's enumeration order, for example "hat,
	/// cape". Returns an empty string when there are no accessories or myScript is null.
	/// </summary>
	public string listAccessories()
	{
		if(myScript != null)
		{
			string retStr = "";

			foreach(KeyValuePair<string, Accessory> entry in myScript.myAccessories)
			{
				if(retStr != "")
					retStr += ", ";
				retStr += entry.Key;
			}

			return retStr;
		}
		return "";
	}

	/// <summary>
	/// Calls deleteObject(false) on the accessory if its reference is not null, then removes the
	/// key either way, so a null entry is also cleared from the dictionary.
	/// </summary>
	public void deleteAccessory(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				if(myObj != null)
				{
					myObj.deleteObject(false);
				}
				myScript.myAccessories.Remove(name.ToLower());
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public void deleteAllAccessories()
	{
		if(myScript != null)
		{
			// Enumerates a copy of the entries, because removing from a Dictionary while
			// enumerating it directly throws InvalidOperationException.
			foreach(KeyValuePair<string, Accessory> entry in new List<KeyValuePair<string, Accessory>>(myScript.myAccessories))
			{
				if(entry.Value != null)
					entry.Value.deleteObject(false);
				myScript.myAccessories.Remove(entry.Key);
			}
		}
	}

	/// <summary>
	/// An empty texture string is ignored, so a blank argument leaves materialName unchanged.
	/// </summary>
	public void setAccessoryTexture(string name, string texture)
	{
		if(myScript != null && texture != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].materialName = texture;
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accessoryTexture(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				return myScript.myAccessories[name.ToLower()].materialName;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	/// <summary>
	/// The value is stored inverted: passing true sets unlit to false. accessoryLit reads it back
	/// with the same inversion.
	/// </summary>
	public void setAccessoryLit(string name, bool _tf)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].unlit = !_tf;
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	/// <summary>
	/// Returns false both for an unlit accessory and for a missing one; only the log message tells
	/// them apart.
	/// </summary>
	public bool accessoryLit(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				return !myScript.myAccessories[name.ToLower()].unlit;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return false;
	}

	public void setAccessoryShadows(string name, bool _tf)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].castShadows = _tf;
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public bool accessoryShadows(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				return myScript.myAccessories[name.ToLower()].castShadows;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return false;
	}

	/// <summary>
	/// With fewer than three comma parts this returns without changing anything and without
	/// logging. The other start and offset setters below follow the same pattern.
	/// </summary>
	public void setAccessoryStartPos(string name, string position)
	{
		if(myScript != null && position != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = position.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.startPos = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	/// <summary>
	/// Returns startPos as "x,y,z" using the default float-to-string conversion. The result parses
	/// back through setAccessoryStartPos when both sides use the same culture.
	/// </summary>
	public string accesssoryStartPos(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].startPos;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	public void setAccessoryStartEuler(string name, string rotation)
	{
		if(myScript != null && rotation != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = rotation.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.startRot = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accesssoryStartEuler(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].startRot;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	public void setAccessoryStartScale(string name, string scale)
	{
		if(myScript != null && scale != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = scale.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.localScale = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accesssoryStartScale(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].localScale;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	/// <summary>
	/// Offset values are held in their own fields (offsetPos, offsetRot, scaleOffset), separate
	/// from the start values; Accessory decides how the two are combined.
	/// </summary>
	public void setAccessoryOffsetPos(string name, string position)
	{
		if(myScript != null && position != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = position.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.offsetPos = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accesssoryOffsetPos(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].offsetPos;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	public void setAccessoryOffsetEuler(string name, string rotation)
	{
		if(myScript != null && rotation != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = rotation.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.offsetRot = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accesssoryOffsetEuler(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].offsetRot;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	public void setAccessoryOffsetScale(string name, string scale)
	{
		if(myScript != null && scale != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = scale.Split(',');
				if(stArr.Length > 2)
				{
					float f1 = 0f;
					float f2 = 0f;
					float f3 = 0f;
					float.TryParse(stArr[0], out f1);
					float.TryParse(stArr[1], out f2);
					float.TryParse(stArr[2], out f3);
					myObj.scaleOffset = new Vector3(f1, f2, f3);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public string accesssoryOffsetScale(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Vector3 v3 = myScript.myAccessories[name.ToLower()].scaleOffset;
				return v3.x + "," + v3.y + "," + v3.z;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	/// <summary>
	/// Accepts "r,g,b,a" or "r,g,b"; with three parts, alpha stays 1, so "1,0.5,0" gives
	/// Color(1,0.5,0,1). Fewer than three parts changes nothing. Parsing uses the invariant
	/// culture, so the decimal separator is '.' whatever the system locale.
	/// </summary>
	public void setAccessoryColor(string name, string color)
	{
		if(myScript != null && color != "")
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Accessory myObj = myScript.myAccessories[name.ToLower()];
				string[] stArr = color.Split(',');
				float f1 = 0f;
				float f2 = 0f;
				float f3 = 0f;
				float f4 = 1f;
				if(stArr.Length > 3)
				{
					float.TryParse(stArr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f1);
					float.TryParse(stArr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f2);
					float.TryParse(stArr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f3);
					float.TryParse(stArr[3], NumberStyles.Float, CultureInfo.InvariantCulture, out f4);
					myObj.color = new Color(f1, f2, f3, f4);
					return;
				}
				else if(stArr.Length > 2)
				{
					float.TryParse(stArr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f1);
					float.TryParse(stArr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f2);
					float.TryParse(stArr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f3);
					myObj.color = new Color(f1, f2, f3, f4);
					return;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	/// <summary>
	/// Formats with the invariant culture, so the result parses back in setAccessoryColor. A
	/// missing accessory returns "1,1,1,1", matching the white default set in addAccessory, rather
	/// than the empty string the other getters return.
	/// </summary>
	public string accessoryColor(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				Color c = myScript.myAccessories[name.ToLower()].color;
				return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", c.r, c.g, c.b, c.a);
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "1,1,1,1";
	}

	public void setAccessoryVisible(string name, bool _tf)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].visible = _tf;
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public bool accessoryVisible(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				return myScript.myAccessories[name.ToLower()].visible;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return false;
	}

	public void setAccessoryBacksideMirror(string name, bool _tf)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].flipBackside = _tf;
				return;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	public bool accessoryBacksideMirror(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				return myScript.myAccessories[name.ToLower()].flipBackside;
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return false;
	}

	/// <summary>
	/// Reads the accessory object's current world position, which can differ from the stored
	/// startPos and offsetPos. Returns an empty string when the name is unknown or its GameObject
	/// is null.
	/// </summary>
	public string accessoryRealPos(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				GameObject go = myScript.myAccessories[name.ToLower()].gameObject;
				if(go != null)
				{
					return go.transform.position.x + "," + go.transform.position.y + "," + go.transform.position.z;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	/// <summary>
	/// Same as accessoryRealPos but returns the world Euler angles as "x,y,z".
	/// </summary>
	public string accessoryRealEuler(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				GameObject go = myScript.myAccessories[name.ToLower()].gameObject;
				if(go != null)
				{
					return go.transform.eulerAngles.x + "," + go.transform.eulerAngles.y + "," + go.transform.eulerAngles.z;
				}
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	/// <summary>
	/// Both names must be registered; otherwise only a log line is written. The link itself is made
	/// inside Accessory.ParentToAccessory.
	/// </summary>
	public void accessoryParentTo(string name, string parent)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()) && myScript.myAccessories.ContainsKey(parent.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].ParentToAccessory(myScript.myAccessories[parent.ToLower()]);
			}
			else
				debugLog("Couldn't find one or both of either '" + name.ToLower() + "' or '" + parent.ToLower() + "' accessories, do they exist?");
		}
	}

	/// <summary>
	/// Returns the parent's lowercased accessoryName, or an empty string. The "couldn't find"
	/// message is also logged when the accessory exists but has no parent.
	/// </summary>
	public string getAccessoryParent(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()) && myScript.myAccessories[name.ToLower()].myParent != null)
			{
				return myScript.myAccessories[name.ToLower()].myParent.accessoryName.ToLower();
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
		return "";
	}

	public void accessoryUnparent(string name)
	{
		if(myScript != null)
		{
			if(myScript.myAccessories.ContainsKey(name.ToLower()))
			{
				myScript.myAccessories[name.ToLower()].UnparentAccessory();
			}
			else
				debugLog("Couldn't find the accessory '" + name.ToLower() + "' does it exist?");
		}
	}

	/// <summary>
	/// Builds a new Vector3 from the same three components; copyC does the same for a Color's four
	/// channels.
	/// </summary>
	public Vector3 copyV3(Vector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public Color copyC(Color c)
	{
		return new Color(c.r, c.g, c.b, c.a);
	}

	/// <summary>
	/// Copies placement, offsets, scale, material, color and the lit, shadow and visibility flags.
	/// accessoryName, flipBackside, the bound object and any parent link are not copied, so the
	/// target keeps its own.
	/// </summary>
	public void copyAcc(Accessory toBeCopied, Accessory target)
	{
				target.startPos = copyV3(toBeCopied.startPos);
				target.offsetPos = copyV3(toBeCopied.offsetPos);
				target.startRot = copyV3(toBeCopied.startRot) ;
				target.offsetRot = copyV3(toBeCopied.offsetRot);
				target.localScale = copyV3(toBeCopied.localScale);
				target.scaleOffset = copyV3(toBeCopied.scaleOffset);
				target.materialName = toBeCopied.materialName;
				target.color = copyC(toBeCopied.color);
				target.unlit = toBeCopied.unlit;
				target.castShadows = toBeCopied.castShadows;
				target.visible = toBeCopied.visible;
	}

	/// <summary>
	/// Copies the accessory called name from storedObjs[index] onto this object. The source must be
	/// a different object (compared by instance ID) that carries a RunLUA component. An accessory
	/// of the same name already here has its values overwritten; otherwise a new one is created and
	/// registered.
	/// </summary>
	public void accessoryCopyFrom(int index = -1, string name = "")
	{
		if(index >= 0 && storedObjs.Count > index && myScript != null)
		{
			GameObject go = storedObjs[index];
			if(go != null && go.GetInstanceID() != myScript.gameObject.GetInstanceID())
			{
				RunLUA script = go.GetComponent<RunLUA>();
				if(script != null)
				{
					if(script.myAccessories.ContainsKey(name.ToLower()))
					{
						Accessory fromAcc = script.myAccessories[name.ToLower()];
						if(myScript.myAccessories.ContainsKey(name.ToLower()))
						{
							debugLog("Already have an accessory named '" + name + "', overwriting values!");
							Accessory toAcc = myScript.myAccessories[name.ToLower()];
							copyAcc(fromAcc, toAcc);
						}
						else
						{
							// The new accessory is spawned at the source object's position and
							// rotation, then bound to this object through SetObject.
							GameObject accOBJ = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Accessory"), go.transform.position, go.transform.rotation);
							if(accOBJ != null)
							{
								Accessory toAcc = accOBJ.GetComponent<Accessory>();
								toAcc.SetObject(myScript.gameObject, myScript);
								toAcc.accessoryName = name.ToLower();
								copyAcc(fromAcc, toAcc);
								myScript.myAccessories.Add(name.ToLower(), toAcc);
							}
						}
					}
					else
					{
						debugLog("No accessory '" + name.ToLower() + "' found on target object, does it exist!?");
						return;
					}
				}
			}
			else
			{
				debugLog("Unable to copy accessory to self or object is missing");
			}
		}
	}

	/// <summary>
	/// Mirror of accessoryCopyFrom: pushes this object's accessory onto storedObjs[index]. If the
	/// target has no RunLUA component, nothing happens and nothing is logged.
	/// </summary>
	public void accessoryCopyTo(int index = -1, string name = "")
	{
		if(index >= 0 && storedObjs.Count > index && myScript != null)
		{
			GameObject go = storedObjs[index];
			if(go != null && go.GetInstanceID() != myScript.gameObject.GetInstanceID())
			{
				if(myScript.myAccessories.ContainsKey(name.ToLower()))
				{
					Accessory fromAcc = myScript.myAccessories[name.ToLower()];
					RunLUA script = go.GetComponent<RunLUA>();
					if(script != null)
					{
						if(script.myAccessories.ContainsKey(name.ToLower()))
						{
							debugLog("Object "+go.name+" already contains '" + name + "', overwriting values!");
							Accessory toAcc = script.myAccessories[name.ToLower()];
							copyAcc(fromAcc, toAcc);
						}
						else
						{
							GameObject accOBJ = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Accessory"), go.transform.position, go.transform.rotation);
							if(accOBJ != null)
							{
								Accessory toAcc = accOBJ.GetComponent<Accessory>();
								// Bound to the target object and its RunLUA and added to that
								// script's dictionary, so the copy belongs to the target, not to
								// this object.
								toAcc.SetObject(go, script);
								toAcc.accessoryName = name.ToLower();
								copyAcc(fromAcc, toAcc);
								script.myAccessories.Add(name.ToLower(), toAcc);
							}
						}
					}
				}
				else
				{
					debugLog("No accessory '" + name.ToLower() + "' found, does it exist!?");
					return;
				}
			}
			else
			{
				debugLog("Unable to copy accessory to self or object is missing");
			}
		}
	}
	//~~~~~` end of accessories

	public void debugLog(string text)
	{
		// Prefixes each message with the object's name and, when set, myScript.editorName, for
		// example "[Cube - door] text". Empty text or a null myScript logs nothing.
		if(text != "" && myScript != null)
		{
			if(myScript.editorName != "")
				Debug.Log("["+myScript.gameObject.name+" - "+myScript.editorName+"] " + text);
			else
				Debug.Log("["+myScript.gameObject.name+"] " + text);
		}
	}

	/// <summary>
	/// Reports myScript.firstRun; returns false when myScript is null.
	/// </summary>
	public bool firstRun()
	{
		if(myScript != null && myScript.firstRun == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the static LevelHandler.FPS value; it does not depend on myScript.
	/// </summary>
	public int getFPS()
	{
		return LevelHandler.FPS;
	}

	/// <summary>
	/// Both help and HelpText ignore their argument and return the same fixed message.
	/// </summary>
	public string help(string extraBit = " ")
	{
		return HelpText(extraBit);
	}

	public string HelpText(string endBit = "")
	{
		return "DEPRECATED, PLEASE SEE EXTERNAL SCRIPT EDITOR HTML FILE FOR COMMANDS LIST";
	}
}
