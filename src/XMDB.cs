using System.Collections.Generic;

/// <summary>
/// The training database: users, test modules, their results and classes with their level order.
/// DebugXML writes it out as XML; plain public classes and lists, so XmlSerializer takes them too.
/// </summary>
public class XMDB
{
    public List<XMUser> users = new List<XMUser>();
    public List<XMTestModule> tests = new List<XMTestModule>();
    public List<XMTestResult> results = new List<XMTestResult>();
    public List<XMClass> classes = new List<XMClass>();
}

public class XMUser
{
    public string testID = "";
    public string name = "";
    public string dob = "";
    public string gender = "";
    public string passHash = "";
    public string className = "";
}

/// <summary>
/// One test module; type ("mc", "bp", "fc" or "lm") says which of the four parts holds it.
/// </summary>
public class XMTestModule
{
    public string moduleID = "";
    public string type = "";
    public XMMultipleChoice mc = new XMMultipleChoice();
    public XMBranchingPath bp = new XMBranchingPath();
    public XMFlowchart fc = new XMFlowchart();
    public XMLabelMatch lm = new XMLabelMatch();
    public float passRate;
    public bool allowRetake;
}

public class XMMultipleChoice
{
    public List<MCQuestion> questions = new List<MCQuestion>();
}

public class MCQuestion
{
    public string label = "";
    public List<string> options = new List<string>();
    public string answer = "";
}

public class XMBranchingPath
{
    public List<BPPoint> points = new List<BPPoint>();
    public List<string> correctPath = new List<string>();
}

public class BPPoint
{
    public string name = "";
    public string task = "";
    public List<BPExit> exits = new List<BPExit>();
}

public class BPExit
{
    public string label = "";
    public string point = "";
}

public class XMFlowchart
{
    public List<string> correctOrder = new List<string>();
}

public class XMLabelMatch
{
    public List<LMQuestion> questions = new List<LMQuestion>();
}

public class LMQuestion
{
    public string label = "";
    public List<string> terms = new List<string>();
    public List<string> descriptions = new List<string>();
}

public class XMTestResult
{
    public string testID = "";
    public string moduleID = "";
    public bool completed;
    public float result;
}

public class XMClass
{
    public string name = "";
    public List<string> levels = new List<string>();
}
