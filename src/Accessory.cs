using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// An accessory attached to a scene object; it keeps itself and its nested accessory children in
/// sync through the myParent and myChildren links, and applies its offsets, visibility, shadows,
/// colour and texture each frame.
/// </summary>
public class Accessory : MonoBehaviour {
    public string accessoryName = "";
    public string materialName = "";
    public bool unlit;
    public bool castShadows = true;
    public Color color = Color.white;
    public bool visible = true;
    public bool flipBackside = true;
    public List<Accessory> myChildren = new List<Accessory>();
    public Vector3 startPos;
    public Vector3 offsetPos;
    public Vector3 startRot;
    public Vector3 offsetRot;
    public Vector3 localScale;
    public Vector3 scaleOffset;
    [SerializeField] private GameObject obj_lit;
    [SerializeField] private GameObject obj_unlit;
    [SerializeField] private List<Renderer> obj_renderers;
    [SerializeField] private List<FlipTexture> obj_backsides;
    [SerializeField] private GameObject myObject;
    [SerializeField] private RunLUA myScript;
    public Accessory myParent;

    private string lastMaterialName = "";
    /// <summary>
    /// Starts at -1 so the first shadow comparison can be told apart from both real states.
    /// </summary>
    private int lastShadowCastMode = -1;   //1 = On, 0 = Off
    private Color lastColor = Color.white;
    private bool customTex;

	void Awake () {
        //if this object has a parent, it must be an accessory
        if (transform.parent != null) {
            // The name also serves as the lowercase key removed from myScript.myAccessories on
            // delete, so two accessories with the same name share one entry.
            if (accessoryName == "") accessoryName = gameObject.name;                //set name if empty
            if (myObject == null) myObject = transform.parent.gameObject;           //set parent if empty
            if (myScript == null) myScript = myObject.GetComponent<RunLUA>();
            //store starting values, so we can use offsets
            startPos = transform.localPosition;
            startRot = transform.localEulerAngles;
            localScale = transform.localScale;
            lastColor = color;

            if (castShadows) lastShadowCastMode = 1;
            if (!castShadows) lastShadowCastMode = 0;

            //if our parent has an accessory script on itself, then that script is our parent
            Accessory parentScript = transform.parent.gameObject.GetComponent<Accessory>();
            if (parentScript != null) {
                myParent = parentScript;

                //make sure parent knows we are its child
                bool alreadyHaveMe = false;
                foreach (Accessory child in myParent.myChildren) {
                    if (child.gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                        alreadyHaveMe = true;
                        break;
                    }
                }
                if (!alreadyHaveMe) myParent.myChildren.Add(this);
            }

            //check my existing children to make sure they know I'm their parent
            foreach (Transform t in transform) {
                Accessory childScript = t.gameObject.GetComponent<Accessory>();
                if (childScript != null) childScript.myParent = this;
            }
        } else {
            //no parent, could be a reference object
            color = Color.white;
        }
	}

    /// <summary>
    /// Children are deleted with calledByParent set, so they skip removing themselves from this
    /// list while it is being iterated; it is then cleared in one step.
    /// </summary>
    public void deleteObject(bool calledByParent = false) {
        //call delete on my children
        foreach (Accessory child in myChildren) child.deleteObject(true);
        //clear the list
        myChildren.Clear();
        //if I have a parent, it needs to know that I'm about to delete myself
        if (myParent != null && !calledByParent) {
            // Walking backwards and stopping after one removal keeps the indices valid.
            for (int i = myParent.myChildren.Count - 1; i >= 0; i--) {
                if (myParent.myChildren[i].gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                    myParent.myChildren.RemoveAt(i);
                    break;
                }
            }
        }
        //Tell main script that we are no longer in the accessories list
        if (myScript != null) {
            myScript.myAccessories.Remove(accessoryName.ToLower());
        }
        //destroy this object
        Destroy(gameObject);
    }

    /// <summary>
    /// Attaches this accessory to obj; when obj itself carries an Accessory, this becomes that
    /// accessory's child.
    /// </summary>
    public void SetObject(GameObject obj, RunLUA script = null) {
        myObject = obj;

        if (script != null) {
            myScript = script;
        } else {
            myScript = obj.GetComponent<RunLUA>();
        }

        transform.parent = myObject.transform;
        //if our parent has an accessory script on itself, then that script is our parent
        Accessory parentScript = transform.parent.gameObject.GetComponent<Accessory>();
        if (parentScript != null) {
            myParent = parentScript;
            transform.parent = parentScript.transform;

            //make sure parent knows we are its child
            bool alreadyHaveMe = false;
            foreach (Accessory child in myParent.myChildren) {
                if (child.gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                    alreadyHaveMe = true;
                    break;
                }
            }
            if (!alreadyHaveMe) myParent.myChildren.Add(this);
        }
    }

    /// <summary>
    /// Detaches from any parent accessory and reattaches directly to the owning object; myObject
    /// must already be set.
    /// </summary>
    public void UnparentAccessory() {
        if (myParent != null) {
            for (int i = myParent.myChildren.Count - 1; i >= 0; i--) {
                if (myParent.myChildren[i].gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                    myParent.myChildren.RemoveAt(i);
                    break;
                }
            }
        }

        myParent = null;
        transform.parent = myObject.transform;
    }

    /// <summary>
    /// Moves this accessory under newParent, first taking it out of the old parent's child list so
    /// it never appears in two lists.
    /// </summary>
    public void ParentToAccessory(Accessory newParent) {
        if (myParent != null) {
            for (int i = myParent.myChildren.Count - 1; i >= 0; i--) {
                if (myParent.myChildren[i].gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                    myParent.myChildren.RemoveAt(i);
                    break;
                }
            }
        }

        transform.parent = newParent.gameObject.transform;
        myParent = newParent;

        //make sure parent knows we are its child
        bool alreadyHaveMe = false;
        foreach (Accessory child in myParent.myChildren) {
            if (child.gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
                alreadyHaveMe = true;
                break;
            }
        }
        if (!alreadyHaveMe) myParent.myChildren.Add(this);
    }

    void Update() {
        //check for texture change
        if (materialName != lastMaterialName) {
            StartCoroutine(LoadTexture(materialName));
            lastMaterialName = materialName;
        }

        //kill self if my parent is gone
        if (myObject == null) { deleteObject(); return; }

        //follow position and rotation
        transform.localPosition = (startPos + offsetPos);
        transform.localEulerAngles = (startRot + offsetRot);
        transform.localScale = (localScale + scaleOffset);

        // When invisible, both variants are turned off whatever the unlit flag says.
        if (visible) {
            //make sure the right unlit/lit children are active, if they are specified
            if (obj_lit != null) {
                if (unlit && obj_lit.activeInHierarchy) {
                    obj_lit.SetActive(false);
                } else if (!unlit && !obj_lit.activeInHierarchy) {
                    obj_lit.SetActive(true);
                }
            }
            if (obj_unlit != null) {
                if (unlit && !obj_unlit.activeInHierarchy) {
                    obj_unlit.SetActive(true);
                } else if (!unlit && obj_unlit.activeInHierarchy) {
                    obj_unlit.SetActive(false);
                }
            }
        } else {
            if (obj_lit != null) {
                if (obj_lit.activeInHierarchy) {
                    obj_lit.SetActive(false);
                }
            }
            if (obj_unlit != null) {
                if (obj_unlit.activeInHierarchy) {
                    obj_unlit.SetActive(false);
                }
            }
        }

        //reset renderer if shadow has changed
        int nowCastShadows = 0;   //0 = Off, 1 = On
        if (castShadows) nowCastShadows = 1;
        // Renderers are touched only when shadows or colour have changed, so the material is not
        // written every frame.
        if (nowCastShadows != lastShadowCastMode || color != lastColor) {
            foreach (Renderer render in obj_renderers) {
                if (nowCastShadows != lastShadowCastMode) {
                    if (castShadows) {
                        render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                    } else {
                        render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    }
                }

                //apply the color to renderers whose material has a main color
                try {
                    if (color != lastColor) {
                        if (render.material != null && render.material.HasProperty("_Color")) {
                            render.material.color = color;
                        }
                    }
                } catch {
                    //ignore
                }
            }

            lastShadowCastMode = nowCastShadows;
            lastColor = color;
        }

        foreach (FlipTexture back in obj_backsides) back.setFlipX(flipBackside);
	}

    /// <summary>
    /// Looks for the image first as a web address, then in the editor level folder, then in the
    /// data folder; if none matches, nothing happens and the current texture stays.
    /// </summary>
    private IEnumerator LoadTexture(string imagePath) {
        string file = "";
        //check http path prefixe first
        if (imagePath.ToLower().Contains("http://") || imagePath.ToLower().Contains("https://")) {
            file = imagePath;
        //check editor level dir if set
        } else if (LevelHandler.EditorSaveLevel != "" &&
            Directory.Exists(Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel)) &&
            File.Exists(Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel, imagePath))) {
            file = "file://" + Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel, imagePath);
        }
        //check level dir if not set
        if (file == "" && File.Exists(Path.Combine(LevelHandler.GetDataDir(false), imagePath))) {
            file = "file://" + Path.Combine(LevelHandler.GetDataDir(false), imagePath);
        }
        //load file/url into texture
        if (file != "") {
            using (WWW localFile = new WWW(file)) {
                yield return localFile;
                if (localFile.error == null && localFile != null) {
                    // The 4x4 size is only a starting size; LoadImageIntoTexture resizes the
                    // texture to fit the image.
                    Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT5, false);
                    localFile.LoadImageIntoTexture(tex);
                    foreach (Renderer render in obj_renderers) {
                        //if custom tex exists, delete it first otherwise memory leak
                        if (render.material.mainTexture != null && customTex) {
                            Destroy(render.material.mainTexture);
                        }
                        render.material.SetTexture("_MainTex", tex);
                    }
                    customTex = true;
                }
            }
        }
    }
}
