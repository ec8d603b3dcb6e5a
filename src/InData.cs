using System.Collections.Generic;
using System;
using SimpleJSON;
using UnityEngine;

using MoonSharp.Interpreter;

[MoonSharpUserData]
internal partial class InData {
	public RunLUA myScript;

	///get your own dataholder index
	public int self(){
		if (myScript != null){
			// storedIndexes holds instance ids in step with storedObjs, so the position of this
			// object's id is its own stored index; -1 when it was never stored.
			if (storedIndexes.Contains(myScript.gameObject.GetInstanceID())){
				return storedIndexes.IndexOf(myScript.gameObject.GetInstanceID());
			}
			return -1;
		}
		return -1;
	}

	///save the current values of the dataholder to a script
	public void saveToScript(){
		if (myScript != null){
			myScript.storedStrings.Clear();
			foreach(KeyValuePair<string, string> _item in storedStrings){
				myScript.storedStrings.Add(_item.Key, _item.Value);
			}
			myScript.storedNumbers.Clear();
			foreach(KeyValuePair<string, float> _item in storedNumbers){
				myScript.storedNumbers.Add(_item.Key, _item.Value);
			}
			myScript.storedBools.Clear();
			foreach(KeyValuePair<string, bool> _item in storedBools){
				myScript.storedBools.Add(_item.Key, _item.Value);
			}
			myScript.storedObjs.Clear();
			foreach(GameObject _item in storedObjs){
				myScript.storedObjs.Add(_item);
			}
			myScript.storedIndexes.Clear();
			foreach(int _item in storedIndexes){
				myScript.storedIndexes.Add(_item);
			}
		}
	}

	///load the values of a dataholder script (auto-ran at start usually)
	public void loadFromScript(){
		if (myScript != null){
			storedStrings.Clear();
			foreach(KeyValuePair<string, string> _item in myScript.storedStrings){
				storedStrings.Add(_item.Key, _item.Value);
			}
			storedNumbers.Clear();
			foreach(KeyValuePair<string, float> _item in myScript.storedNumbers){
				storedNumbers.Add(_item.Key, _item.Value);
			}
			storedBools.Clear();
			foreach(KeyValuePair<string, bool> _item in myScript.storedBools){
				storedBools.Add(_item.Key, _item.Value);
			}
			storedObjs.Clear();
			foreach(GameObject _item in myScript.storedObjs){
				storedObjs.Add(_item);
			}
			storedIndexes.Clear();
			foreach(int _item in myScript.storedIndexes){
				storedIndexes.Add(_item);
			}
		}
	}

	///send this objects stored variables to another script at the index
	public void passToScript(int index){
		// Saving first makes myScript match this holder before anything is copied out; timers and
		// tag scripts below are read from myScript, not from this holder.
		saveToScript();
		if (index >= 0 && index < storedObjs.Count){
			RunLUA _script = storedObjs[index].GetComponent<RunLUA>();
			// Passing to this object's own script is done by saveToScript alone; the copy below
			// would clear the timers and tag scripts it reads from.
			if (_script != null && _script != myScript){

				_script.storedStrings.Clear();
				foreach(KeyValuePair<string, string> _item in storedStrings){
					_script.storedStrings.Add(_item.Key, _item.Value);
				}
				_script.storedNumbers.Clear();
				foreach(KeyValuePair<string, float> _item in storedNumbers){
					_script.storedNumbers.Add(_item.Key, _item.Value);
				}
				_script.storedBools.Clear();
				foreach(KeyValuePair<string, bool> _item in storedBools){
					_script.storedBools.Add(_item.Key, _item.Value);
				}
				_script.storedObjs.Clear();
				foreach(GameObject _item in storedObjs){
					_script.storedObjs.Add(_item);
				}
				_script.storedIndexes.Clear();
				foreach(int _item in storedIndexes){
					_script.storedIndexes.Add(_item);
				}
				// Each timer and tag script is rebuilt from its fields so the target script gets
				// its own instances, not entries shared with this one.
				_script.storedTimers.Clear();
				foreach(KeyValuePair<string, LuaTimer> _item in myScript.storedTimers){
					LuaTimer _newTimer = new LuaTimer(_item.Value.targetTime, _item.Value.doneScript, _item.Value.loopTimer, _item.Value.enabled);
					_script.storedTimers.Add(_item.Key, _newTimer);
				}
				_script.tagScripts.Clear();
				foreach(KeyValuePair<string, IfTagDo> _item in myScript.tagScripts){
					IfTagDo _newIf = new IfTagDo(_item.Value.tags, _item.Value.tagScript, _item.Value.affectSelf, _item.Value.onTrigger);
					_script.tagScripts.Add(_item.Key, _newIf);
				}
			}
		}
	}
	///get the values from another script's dataholder at the index
	public void getFromScript(int index){
		if (index >= 0 && index < storedObjs.Count){
			RunLUA _script = storedObjs[index].GetComponent<RunLUA>();
			if (_script != null){

				storedStrings.Clear();
				foreach(KeyValuePair<string, string> _item in _script.storedStrings){
					storedStrings.Add(_item.Key, _item.Value);
				}
				storedNumbers.Clear();
				foreach(KeyValuePair<string, float> _item in _script.storedNumbers){
					storedNumbers.Add(_item.Key, _item.Value);
				}
				storedBools.Clear();
				foreach(KeyValuePair<string, bool> _item in _script.storedBools){
					storedBools.Add(_item.Key, _item.Value);
				}
				storedObjs.Clear();
				foreach(GameObject _item in _script.storedObjs){
					storedObjs.Add(_item);
				}
				storedIndexes.Clear();
				foreach(int _item in _script.storedIndexes){
					storedIndexes.Add(_item);
				}
				saveToScript();
				// From this object's own script the timers and tag scripts are already in place.
				if (_script != myScript){
					myScript.storedTimers.Clear();
					foreach(KeyValuePair<string, LuaTimer> _item in _script.storedTimers){
						LuaTimer _newTimer = new LuaTimer(_item.Value.targetTime, _item.Value.doneScript, _item.Value.loopTimer, _item.Value.enabled);
						myScript.storedTimers.Add(_item.Key, _newTimer);
					}
					myScript.tagScripts.Clear();
					foreach(KeyValuePair<string, IfTagDo> _item in _script.tagScripts){
						IfTagDo _newIf = new IfTagDo(_item.Value.tags, _item.Value.tagScript, _item.Value.affectSelf, _item.Value.onTrigger);
						myScript.tagScripts.Add(_item.Key, _newIf);
					}
				}
			}
		}
	}

	///clear this script's dataholder string dict
	public void clearDictStrings(){
		storedStrings.Clear();
		myScript.storedStrings.Clear();
	}
	///clear this script's dataholder number dict
	public void clearDictNumbers(){
		storedNumbers.Clear();
		myScript.storedNumbers.Clear();
	}
	///clear this script's dataholder bool dict
	public void clearDictBools(){
		storedBools.Clear();
		myScript.storedBools.Clear();
	}
	///set string value in dict
	public void setDictString(string key, string value){
		// This holder and myScript are written together so their dictionaries keep the same keys;
		// myScript may already hold the key (another script's passToScript), so it is not Added.
		if (!storedStrings.ContainsKey(key)){
			storedStrings.Add(key, value);
			myScript.storedStrings[key] = value;
		}else{
			storedStrings[key] = value;
			myScript.storedStrings[key] = value;
		}
	}
	///set number value in dict
	public void setDictNumber(string key, float value){
		if (!storedNumbers.ContainsKey(key)){
			storedNumbers.Add(key, value);
			myScript.storedNumbers[key] = value;
		}else{
			storedNumbers[key] = value;
			myScript.storedNumbers[key] = value;
		}
	}
	///set bool value in dict
	public void setDictBool(string key, bool value){
		if (!storedBools.ContainsKey(key)){
			storedBools.Add(key, value);
			myScript.storedBools[key] = value;
		}else{
			storedBools[key] = value;
			myScript.storedBools[key] = value;
		}
	}
	///get string value in dict
	public string getDictString(string key){
		if (storedStrings.ContainsKey(key)){
			return storedStrings[key];
		}
		// A missing key gives an empty string, the same as a stored empty value.
		return "";
	}
	///get float value in dict
	public float getDictNumber(string key){
		if (storedNumbers.ContainsKey(key)){
			return storedNumbers[key];
		}
		// A missing key gives -1, which scripts cannot tell apart from a stored -1.
		return -1;
	}
	///get bool value in dict
	public bool getDictBool(string key){
		if (storedBools.ContainsKey(key)){
			return storedBools[key];
		}
		return false;
	}

	///clear all values out of this dataholder
	public void clearStored(){
		// States are keyed by the instance id as a string; this keeps only this script's own state
		// entry and drops every other one.
		string _key = myScript.gameObject.GetInstanceID().ToString();
		if (!storedStates.ContainsKey(_key)){
			storedStates.Clear();
		}else{
			List<string> toRemove = new List<string>();
			foreach(KeyValuePair<string, ObjState> _item in storedStates){
				if (_item.Key != _key){
					toRemove.Add(_item.Key);
				}
			}
			foreach(string _r in toRemove){
				storedStates.Remove(_r);
			}
		}
		storedObjs.Clear();
		storedIndexes.Clear();
		myScript.storedObjs.Clear();
		myScript.storedIndexes.Clear();
	}

	///clear stored values that are null (due to destroyed object operations)
	public void clearNullStored(){
		// Only this holder is trimmed, so myScript's lists keep the null entries until the next
		// save.
		if (storedObjs.Count > 0){
			// Walks backwards so RemoveAt does not shift entries that are still to be checked;
			// storedIndexes is trimmed at the same position to stay parallel with storedObjs.
			for (int i = storedObjs.Count-1;i >=0; i--){
				if (storedObjs[i] == null){
					storedIndexes.RemoveAt(i);
					storedObjs.RemoveAt(i);
				}
			}
		}
	}

	///will find the stored object index by the object's UID
	public int storedIndexOf(int UID){
		// Negative UIDs never match; only objects that carry an ObjUID are compared.
		if (UID > -1){
			for (int i = 0; i < storedObjs.Count; i++){
				ObjUID _uid = storedObjs[i].GetComponent<ObjUID>();
				if (_uid != null){
					if (_uid.myUID == UID){
						return i;
					}
				}
			}
		}
		return -1;
	}

	///Find an object in the level with the UID (locate it and store it if we find it)
	public int findUIDInScene(int UID, bool onlyActive = true){
		// The stored list is checked first so an object that is already stored is not added twice;
		// only the scene-wide search adds.
		if (UID > -1){
			if (storedObjs.Count > 0){
				for (int i = 0; i < storedObjs.Count;i++){
					GameObject _sObj = storedObjs[i];
					ObjUID _uid = _sObj.GetComponent<ObjUID>();
					if (_uid != null && _uid.myUID == UID){
						if (!onlyActive || _sObj.activeInHierarchy){
							return i;
						}
					}
				}
			}
			// Resources.FindObjectsOfTypeAll also returns inactive objects, which is why the
			// activeInHierarchy test is applied when onlyActive is set.
			ObjUID[] _uids = Resources.FindObjectsOfTypeAll<ObjUID>();
			foreach(ObjUID _uid in _uids){
				if (_uid.myUID == UID){
					if (!onlyActive || _uid.gameObject.activeInHierarchy){
						// Each new object is appended to all four lists together so a stored index
						// means the same object here and in myScript.
						storedObjs.Add(_uid.gameObject);
						storedIndexes.Add(_uid.gameObject.GetInstanceID());
						myScript.storedObjs.Add(_uid.gameObject);
						myScript.storedIndexes.Add(_uid.gameObject.GetInstanceID());
						return storedObjs.Count-1;	
					}
				}
			}
		}
		return -1;
	}

	///attempt to find an object in the level with a name
	public int findWithName(string name, bool looseCheck = true){
		for (int i = 0; i < storedObjs.Count; i++){
			GameObject _tObj = storedObjs[i];
			if (looseCheck){
				// A loose check matches any name that contains the text, so the first stored
				// object whose name contains it wins.
				if (_tObj.name.Contains(name)){
					return i;
				}
			}else{
				if (_tObj.name == name){
					return i;
				}
			}
		}


		return -1;
	}

	///attempt to find an object in the level with a tag
	public int findWithTag(string tag){
		for (int i = 0; i < storedObjs.Count; i++){
			GameObject _tObj = storedObjs[i];
			if (_tObj.tag == tag){
				return i;
			}
		}

		return -1;
	}

	///get transform info from object as string
	public string getStored(int index){
		string s = "";

		GameObject obj = null;

		// A negative index always means the object this script is on, here and in the accessors
		// below.
		if (index < 0){
			if (myScript != null){
				obj = myScript.gameObject;
			}
		}else{
			if (index >= 0 && storedObjs.Count > index){
				obj = storedObjs[index];
			}
		}

		if (obj != null){
			Vector3 _pos = obj.transform.position;
			Vector3 _rot = obj.transform.eulerAngles;
			Vector3 _lPos = obj.transform.localPosition;
			Vector3 _lRot = obj.transform.localEulerAngles;
			Vector3 _lSca = obj.transform.localScale;


			s+=_pos.x+","+_pos.y+","+_pos.z+",";

			s+=_rot.x+","+_rot.y+","+_rot.z+",";

			s+=_lPos.x+","+_lPos.y+","+_lPos.z+",";

			s+=_lRot.x+","+_lRot.y+","+_lRot.z+",";

			s+=_lSca.x+","+_lSca.y+","+_lSca.z;
		}

		return s;
	}

	///get the custom name of object from RunLUA script
	public string getStoredCustomName(int index=-1){
		if (index < 0){
			if (myScript != null){
				return myScript.editorName;
			}
		}else{
			if (storedObjs.Count > index){
				RunLUA _script = storedObjs[index].GetComponent<RunLUA>();
				if (_script != null){
					return _script.editorName;
				}
			}
		}

		return "";
	}

	///set the custom name of object from RunLUA script
	public void setStoredCustomName(int index=-1, string name=""){
		if (index < 0){
			if (myScript != null){
				myScript.editorName = name;
			}
		}else{
			if (storedObjs.Count > index){
				RunLUA _script = storedObjs[index].GetComponent<RunLUA>();
				if (_script != null){
					_script.editorName = name;
				}
			}
		}
	}

	///get the Unity name of object
	public string getStoredName(int index=-1){
		if (index < 0){
			if (myScript != null){
				return myScript.gameObject.name;
			}
		}else{
			if (storedObjs.Count > index){
				return storedObjs[index].name;
			}
		}

		return "";
	}

	///set the Unity name of object
	public void setStoredName(int index=-1, string name=""){
		if (index < 0){
			if (myScript != null){
				myScript.gameObject.name = name;
			}
		}else{
			if (storedObjs.Count > index){
				storedObjs[index].name = name;
			}
		}
	}

	///get the tag of an object
	public string getStoredTag(int index=-1){
		if (index < 0){
			if (myScript != null){
				return myScript.gameObject.tag;
			}
		}else{
			if (storedObjs.Count > index){
				return storedObjs[index].tag;
			}
		}

		return "";
	}

	///set the tag of an object
	public void setStoredTag(int index=-1, string tag="", bool affectCollider=false, bool forceTag=false){
		// The tag is matched against LevelHandler.validTags ignoring case and takes that entry's
		// spelling; no match gives "Untagged". forceTag uses the text as given, and Unity rejects
		// a tag that is not defined.
		string _setTag = "Untagged";
		foreach(string _t in LevelHandler.validTags){
			if (_t.ToLower() == tag.ToLower()){
				_setTag = _t;
			}
		}

		if (forceTag){
			_setTag = tag;
		}

		if (index < 0){
			if (myScript != null){
				myScript.gameObject.tag = _setTag;
				// With affectCollider the tag also goes onto the collider's object, which can be a
				// different GameObject from the script's.
				if (affectCollider && myScript.m_Collider != null){
					myScript.m_Collider.gameObject.tag = _setTag;
				}
			}
		}else{
			if (storedObjs.Count > index){
				GameObject _so = storedObjs[index];
				_so.tag = _setTag;
				if (affectCollider){
					RunLUA _script = _so.GetComponent<RunLUA>();
					if (_script != null){
						if (_script.m_Collider != null){
							_script.m_Collider.gameObject.tag = _setTag;
						}
					}
				}
			}
		}
	}

	///set tag on all stored objects
	public void setAllTags(string tag, bool forceTag=false){
		string _setTag = "Untagged";
		foreach(string _t in LevelHandler.validTags){
			if (_t.ToLower() == tag.ToLower()){
				_setTag = _t;
			}
		}

		if (forceTag){
			_setTag = tag;
		}

		foreach(GameObject _o in storedObjs){
			_o.tag = _setTag;
		}
	}

	///set active state of stored object
	public void setStoredActive(int index=-1, bool _tf=true){
		if (index < 0){
			if (myScript != null){
				myScript.gameObject.SetActive(_tf);
			}
		}else{
			if (index >= 0 && storedObjs.Count > index){
				storedObjs[index].SetActive(_tf);
			}
		}
	}
	///set the active state of all stored objects
	public void setAllActive(bool _tf){
		foreach(GameObject _o in storedObjs){
			_o.SetActive(_tf);
		}
	}

	///destroy the object in scene and its associated information in dataholder
	public void destroyStored(int index=-1){
		if (index < 0){
			if (myScript != null){
				// Destroying this script's own object leaves the stored lists as they are.
				GameObject.Destroy(myScript.gameObject);
			}
		}else{
			if (index >= 0 && storedObjs.Count > index){
				UnityEngine.Object _destroy = storedObjs[index];
				// The saved state is dropped first because it is keyed by the instance id of the
				// object about to go.
				string _key = _destroy.GetInstanceID().ToString();
				if (storedStates.ContainsKey(_key)){
					storedStates.Remove(_key);
				}
				// Removing the same position from all four lists keeps them parallel; every later
				// index moves down by one.
				storedObjs.RemoveAt(index);
				storedIndexes.RemoveAt(index);

				myScript.storedObjs.RemoveAt(index);				
				myScript.storedIndexes.RemoveAt(index);


				// Unity runs Destroy at the end of the frame, so the object leaves the lists at
				// once but stays in the scene until then.
				GameObject.Destroy(_destroy);
			}
		}
	}

	///destroy every object stored in this dataholder
	public void destroyAll(){
		for (int i = storedObjs.Count -1; i >= 0; i--){
			GameObject.Destroy(storedObjs[i]);
		}

		storedObjs.Clear();
		storedIndexes.Clear();

		myScript.storedObjs.Clear();				
		myScript.storedIndexes.Clear();

		storedStates.Clear();
	}

	///delete the object from the list of stored objects
	public void deleteStored(int index){
		// Unlike destroyStored, the object stays in the scene; only this holder forgets it and its
		// saved state.
		if (index >= 0 && storedObjs.Count > index){
			string _key = storedObjs[index].GetInstanceID().ToString();
			if (storedStates.ContainsKey(_key)){
				storedStates.Remove(_key);
			}
			storedObjs.RemoveAt(index);
			storedIndexes.RemoveAt(index);

			myScript.storedObjs.RemoveAt(index);				
			myScript.storedIndexes.RemoveAt(index);
		}
	}

	///store an object that the script collided with (this function does the finding and the script just calls storeCollision)
	public int storeCollision(){
		if (myScript != null){
			if (myScript.collideObjects.Count > 0){
				// lastCollideObj selects which entry of collideObjects was hit last; -1 means
				// none.
				if (myScript.lastCollideObj > -1){
					GameObject _gObj = myScript.collideObjects[myScript.lastCollideObj];
					RunLUA comp = _gObj.GetComponent<RunLUA>();
					if (comp == null){
						// The parent chain is climbed to the nearest object with a RunLUA so a hit
						// on a child collider stores the scripted owner; the loop ends once one is
						// found or at the root.
						Transform parentFind = _gObj.transform.parent;
						while (parentFind != null){
							comp = parentFind.gameObject.GetComponent<RunLUA>();
							parentFind = parentFind.parent;
							if (comp != null){
								parentFind = null;
							}
						}
					}
					if (comp != null){
						_gObj = comp.gameObject;
					}
					// An object already stored returns its current index instead of being added
					// again.
					if (!storedIndexes.Contains(_gObj.GetInstanceID())){
						storedObjs.Add(_gObj);
						storedIndexes.Add(_gObj.GetInstanceID());

						myScript.storedObjs.Add(_gObj);				
						myScript.storedIndexes.Add(_gObj.GetInstanceID());

						return storedObjs.Count-1;
					}else{
						for (int i = 0; i < storedIndexes.Count;i++){
							if (storedIndexes[i] == _gObj.GetInstanceID()){
								return i;
							}
						}
					}
				}
			}
		}

		return -1;
	}

	///store the object that the script just triggered with (a trigger zone collider)
	public int storeTrigger(){
		if (myScript != null){
			if (myScript.triggerObjects.Count > 0){
				if (myScript.lastTriggerObj > -1){
					GameObject _gObj = myScript.triggerObjects[myScript.lastTriggerObj];
					RunLUA comp = _gObj.GetComponent<RunLUA>();
					if (comp == null){
						// Same owner lookup as for collisions: climb to the closest parent that
						// has a RunLUA.
						Transform parentFind = _gObj.transform.parent;
						while (parentFind != null){
							comp = parentFind.gameObject.GetComponent<RunLUA>();
							parentFind = parentFind.parent;
							if (comp != null){
								parentFind = null;
							}
						}
					}
					if (comp != null){
						_gObj = comp.gameObject;
					}
					if (!storedIndexes.Contains(_gObj.GetInstanceID())){
						storedObjs.Add(_gObj);
						storedIndexes.Add(_gObj.GetInstanceID());

						myScript.storedObjs.Add(_gObj);				
						myScript.storedIndexes.Add(_gObj.GetInstanceID());

						return storedObjs.Count-1;
					}else{
						for (int i = 0; i < storedIndexes.Count;i++){
							if (storedIndexes[i] == _gObj.GetInstanceID()){
								return i;
							}
						}
					}
				}
			}
		}

		return -1;
	}

	///try to find an object with the tag, with optional desired UID
	public int tryStore(string tag, int compareUID=-1){
		if (tag != ""){
			// FindGameObjectsWithTag returns only active objects; the first match that passes the
			// UID test is used, stored or not.
			GameObject[] _objs = GameObject.FindGameObjectsWithTag(tag);

			foreach(GameObject _gObj in _objs){
				// compareUID of -1 takes the first tagged object; any other value needs an ObjUID
				// with that exact UID.
				if (compareUID == -1){
					if (storedIndexes.Contains(_gObj.GetInstanceID())){
						for (int i = 0; i < storedIndexes.Count; i++){
							if (storedIndexes[i] == _gObj.GetInstanceID()){
								return i;
							}
						}
					}else{
						storedObjs.Add(_gObj);
						storedIndexes.Add(_gObj.GetInstanceID());
						myScript.storedObjs.Add(_gObj);				
						myScript.storedIndexes.Add(_gObj.GetInstanceID());
						return storedObjs.Count-1;
					}
				}else{
					ObjUID _uid = _gObj.GetComponent<ObjUID>();
					if (_uid != null){
						if (_uid.myUID == compareUID){		
							if (storedIndexes.Contains(_gObj.GetInstanceID())){
								for (int i = 0; i < storedIndexes.Count; i++){
									if (storedIndexes[i] == _gObj.GetInstanceID()){
										return i;
									}
								}
							}else{
								storedObjs.Add(_gObj);
								storedIndexes.Add(_gObj.GetInstanceID());
								myScript.storedObjs.Add(_gObj);				
								myScript.storedIndexes.Add(_gObj.GetInstanceID());
								return storedObjs.Count-1;
							}
						}
					}
				}
			}

		}
		return -1;
	}

	///store the object this script is on into the index with optional UID comparison
	public int storeSelf(int compareUID=-1){
		int idx = -1;
		if (myScript != null){
			GameObject _gObj = myScript.gameObject;
			if (_gObj != null){
				// The UID test only rejects when the object has an ObjUID with another value; an
				// object without ObjUID is still stored.
				if (compareUID > -1){
					ObjUID _uid = _gObj.GetComponent<ObjUID>();
					if (_uid != null && _uid.myUID != compareUID){
						_gObj = null;
					}
				}
				if (_gObj != null){
					if (storedIndexes.Contains(_gObj.GetInstanceID())){
						for (int i = 0; i < storedIndexes.Count;i++){
							if (storedIndexes[i] == _gObj.GetInstanceID()){
								idx = i;
								// Clearing the reference marks that the object was found, so the
								// add below is skipped.
								_gObj = null;
								break;
							}
						}
					}
					if (_gObj != null){
						storedObjs.Add(_gObj);
						storedIndexes.Add(_gObj.GetInstanceID());
						myScript.storedObjs.Add(_gObj);				
						myScript.storedIndexes.Add(_gObj.GetInstanceID());
						idx = storedObjs.Count-1;
					}
				}
			}
		}

		return idx;
	}

	///find a child of stored objects at the index (or itself if index is -1)
	public int findChild(string child, int index=-1){
		int idx = -1;

		Transform _tr = null;

		if (index < 0){
			// Transform.Find looks at direct children by name, or follows a path with slashes.
			_tr = myScript.gameObject.transform.Find(child);
		}else{
			if (index < storedObjs.Count){
				_tr = storedObjs[index].transform.Find(child);
			}
		}

		if (_tr != null){
			GameObject _gObj = _tr.gameObject;

			int _idx = storedIndexes.IndexOf(_gObj.GetInstanceID());

			if (_idx > -1){
				idx = _idx;
			}else{
				storedObjs.Add(_gObj);
				storedIndexes.Add(_gObj.GetInstanceID());
				myScript.storedObjs.Add(_gObj);				
				myScript.storedIndexes.Add(_gObj.GetInstanceID());
				idx = storedObjs.Count-1;
			}
		}

		return idx;
	}

	///store the parent to an object to the index (will use this script's object if index is -1)
	public int storeParent(int index=-1){
		GameObject _gObj = null;

		if (index < 0 && myScript != null){
			_gObj = myScript.gameObject;
		}
		if (index >= 0 && storedObjs.Count > index){
			_gObj = storedObjs[index];
		}

		// Unlike the other store calls, the parent is always appended, so asking twice stores it
		// twice.
		if (_gObj != null && _gObj.transform.parent != null){
			GameObject _pObj = _gObj.transform.parent.gameObject;

			storedObjs.Add(_pObj);
			storedIndexes.Add(_pObj.GetInstanceID());
			myScript.storedObjs.Add(_pObj);				
			myScript.storedIndexes.Add(_pObj.GetInstanceID());
			return storedObjs.Count-1;
		}

		return -1;
	}

	///set the parent to the index's object
	public void setParent(int indexA, int indexB){
		Transform _trA = null;
		Transform _trB = null;

		// Only one side can mean this script's object: when indexA is negative, a negative indexB
		// is not mapped and nothing is reparented.
		if (indexA < 0 && myScript != null){
			_trA = myScript.gameObject.transform;
		}else if (indexB < 0 && myScript != null){
			_trB = myScript.gameObject.transform;
		}
		if (_trA == null && indexA >= 0 && indexA < storedObjs.Count){
			_trA = storedObjs[indexA].transform;
		}
		if (_trB == null && indexB >= 0 && indexB < storedObjs.Count){
			_trB = storedObjs[indexB].transform;
		}

		if (_trA != null && _trB != null){
			Transform oldP = _trA.parent;
			_trA.parent = _trB;

			// If the parent still equals the old one and the move did not take, the change is
			// logged instead of failing silently.
			if (_trA.parent == oldP && _trA.parent != _trB){
				Debug.Log("Unable to change parent on: "+_trA.name+" to: "+_trB.name+". This could be due to physics engine errors on attempting change! Try removing the collider(s) on: "+_trA.name);
			}
		}
	}

	///make the object have no parent (set the object's parent to null)
	public void nullParent(int index=-1){
		Transform _trA = null;
		if (index < 0 && myScript != null){
			_trA = myScript.gameObject.transform;
			_trA.parent = null;
		}else if (index >= 0 && index < storedObjs.Count){
			_trA = storedObjs[index].transform;
			_trA.parent = null;
		}
	}

	///push a particular object to its own ObjState
	public void pushState(int index=-1){
		GameObject obj = null;
		if (index < 0 && myScript != null){
			obj = myScript.gameObject;
		}else if (index >= 0 && index < storedObjs.Count){
			obj = storedObjs[index];
		}

		if (obj != null){
			string _key = obj.GetInstanceID().ToString();
			if (storedStates.ContainsKey(_key)){
				// An entry can outlive its object reference, so the current object is put back
				// before push or pop.
				if (storedStates[_key].obj == null){
					storedStates[_key].obj = obj;
				}
				storedStates[_key].push();
			}else{
				ObjState newState = new ObjState(obj);
				newState.push();
				storedStates.Add(_key, newState);
			}
		}
	}
	///pop the object's state from its own ObjState
	public void popState(int index=-1){
		GameObject obj = null;
		if (index < 0 && myScript != null){
			obj = myScript.gameObject;
		}else if (index >= 0 && index < storedObjs.Count){
			obj = storedObjs[index];
		}

		if (obj != null){
			string _key = obj.GetInstanceID().ToString();
			if (storedStates.ContainsKey(_key)){
				if (storedStates[_key].obj == null){
					storedStates[_key].obj = obj;
				}
				storedStates[_key].pop();
			}
		}
	}
	///clear the object's state from its own ObjState
	public void clearStates(int index=-1){
		GameObject obj = null;
		if (index < 0 && myScript != null){
			obj = myScript.gameObject;
		}else if (index >= 0 && index < storedObjs.Count){
			obj = storedObjs[index];
		}

		if (obj != null){
			string _key = obj.GetInstanceID().ToString();
			if (storedStates.ContainsKey(_key)){
				storedStates.Remove(_key);
			}
		}
	}
	///clear all ObjState references in this dataholder
	public void clearAllStates(){
		storedStates.Clear();
	}


	///set the layer of the object, uses string constant
	public void setLayer(string layer, int index=-1){
		if (index < 0){
			if (myScript != null){
				// NameToLayer gives -1 for an unknown name, and Unity does not accept a layer of
				// -1.
				myScript.gameObject.layer = LayerMask.NameToLayer(layer);
			}
		}else if (index < storedObjs.Count){
			storedObjs[index].layer = LayerMask.NameToLayer(layer);
		}
	}

	///get the layer string name of the object
	public string getLayer(int index=-1){
		if (index < 0){
			if (myScript != null){
				return LayerMask.LayerToName(myScript.gameObject.layer);
			}
		}else if (index < storedObjs.Count){
			// LayerToName gives an empty string for a layer without a name.
			return LayerMask.LayerToName(storedObjs[index].layer);
		}
		return "";
	}

}
