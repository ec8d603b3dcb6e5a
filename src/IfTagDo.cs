using System.Collections.Generic;

/// <summary>
/// A tag action of a RunLUA (setAction): when the object collides with, or with onTrigger
/// triggers on, an object whose tag is in tags, tagScript runs on this object (affectSelf) or on
/// the other object's RunLUA.
/// </summary>
public class IfTagDo
{
    public List<string> tags;
    public string tagScript;
    public bool affectSelf;
    public bool onTrigger;

    public IfTagDo(List<string> tags, string tagScript, bool affectSelf, bool onTrigger)
    {
        // Its own list, so copied actions do not share their tags.
        this.tags = new List<string>(tags);
        this.tagScript = tagScript;
        this.affectSelf = affectSelf;
        this.onTrigger = onTrigger;
    }
}
