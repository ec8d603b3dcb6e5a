/*
 * Writes the whole level database to an XML file under the streaming assets folder when doSave is
 * ticked in the inspector. Update checks the flag each frame and clears it so the save runs once.
 * It then fetches the data from LevelHandler.XMDB() and writes users, test modules, test results
 * and classes, in that order, as hand-built tags. Each text value goes through
 * SecurityElement.Escape, so a name such as "A & B" is written as "A &amp; B". The log field then
 * shows "done" or "error" in the inspector.
 */
using UnityEngine;
using System.IO;
using System.Security;

/// <summary>
/// Used for saving the level variables to xml.
/// For debugging.
/// </summary>
public class DebugXML : MonoBehaviour
{
    /// <summary>
    /// Inspector switch; ticking it causes exactly one save on the next frame, after which Update
    /// resets it to false.
    /// </summary>
    [SerializeField]
    private bool doSave;
    [SerializeField]
    private string XMLFile = "XML/database2.xml";
    [SerializeField]
    private string log = "";
    // Update is called once per frame
    void Update()
    {
        if (doSave)
        {
            log = "";
            // Cleared before any writing starts, so a save that throws is not retried every frame;
            // the user must tick it again.
            doSave = false;
            //save here
            XMDB db = new XMDB();
            // Any exception in the block, including one thrown by LevelHandler.XMDB(), lands in
            // the catch below and only sets log to "error"; nothing is rethrown.
            try
            {
                // Opening with append set to false creates or empties the file before the data is
                // fetched, so after an exception the file holds only what was written up to that
                // point.
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, XMLFile), false))
                {
                    // Replaces the empty XMDB created above with the current data.
                    db = LevelHandler.XMDB();
                    writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    writer.WriteLine("<XMLDB>");

                    //write users
                    writer.WriteLine("<Users>");
                    // One User element per entry, with its child tags always in the same order:
                    // TestID, Name, DateOfBirth, Gender, PassHash, Class.
                    foreach (XMUser user in db.users)
                    {
                        writer.WriteLine("<User>");
                        //ID
                        writer.WriteLine("<TestID>" + SecurityElement.Escape(user.testID) + "</TestID>");
                        //NAME
                        writer.WriteLine("<Name>" + SecurityElement.Escape(user.name) + "</Name>");
                        //DATEOFBIRTH
                        writer.WriteLine("<DateOfBirth>" + SecurityElement.Escape(user.dob) + "</DateOfBirth>");
                        //GENDER
                        writer.WriteLine("<Gender>" + SecurityElement.Escape(user.gender) + "</Gender>");
                        //PASSWOED HASH
                        writer.WriteLine("<PassHash>" + SecurityElement.Escape(user.passHash) + "</PassHash>");
                        //CLASS
                        writer.WriteLine("<Class>" + SecurityElement.Escape(user.className) + "</Class>");
                        writer.WriteLine("</User>");
                    }
                    writer.WriteLine("</Users>");

                    //write tests
                    writer.WriteLine("<TestModules>");
                    foreach (XMTestModule test in db.tests)
                    {
                        writer.WriteLine("<TestModule>");
                        writer.WriteLine("<ModuleID>" + SecurityElement.Escape(test.moduleID) + "</ModuleID>");

                        // ToLower makes the match case-insensitive, so "BP" and "bp" both write a
                        // branching path block; a type matching none of the four cases writes only
                        // ModuleID, PassRate and AllowRetake.
                        switch (test.type.ToLower())
                        {
                            case "mc": //multiple choice
                                writer.WriteLine("<ModuleType>MC</ModuleType>");
                                writer.WriteLine("<Questions>");
                                // For MC modules only test.mc is read; the bp, fc and lm fields
                                // are not touched in this case.
                                foreach (MCQuestion question in test.mc.questions)
                                {
                                    writer.WriteLine("<Question>");
                                    //label
                                    writer.WriteLine("<Label>" + SecurityElement.Escape(question.label) + "</Label>");
                                    //options
                                    writer.WriteLine("<Options>");
                                    foreach (string option in question.options)
                                    {
                                        writer.WriteLine("<Option>" + SecurityElement.Escape(option) + "</Option>");
                                    }
                                    writer.WriteLine("</Options>");
                                    //answer
                                    writer.WriteLine("<Answer>" + SecurityElement.Escape(question.answer) + "</Answer>");
                                    writer.WriteLine("</Question>");
                                }
                                writer.WriteLine("</Questions>");
                                break;

                            case "bp": //branching path
                                writer.WriteLine("<ModuleType>BRANCHINGPATH</ModuleType>");
                                //points
                                writer.WriteLine("<Points>");
                                foreach (BPPoint point in test.bp.points)
                                {
                                    writer.WriteLine("<Point>");
                                    //name
                                    writer.WriteLine("<Name>" + SecurityElement.Escape(point.name) + "</Name>");
                                    //TASK
                                    writer.WriteLine("<Task>" + SecurityElement.Escape(point.task) + "</Task>");
                                    //exits
                                    writer.WriteLine("<Exits>");
                                    // Exits are nested inside their own point, so each Point
                                    // element carries its own Exits list.
                                    foreach (BPExit exit in point.exits)
                                    {
                                        writer.WriteLine("<Exit>");
                                        writer.WriteLine("<Label>" + SecurityElement.Escape(exit.label) + "</Label>");
                                        writer.WriteLine("<ExitPoint>" + SecurityElement.Escape(exit.point) + "</ExitPoint>");
                                        writer.WriteLine("</Exit>");
                                    }
                                    writer.WriteLine("</Exits>");
                                    writer.WriteLine("</Point>");
                                }
                                writer.WriteLine("</Points>");
                                //CORRECT PATH
                                writer.WriteLine("<CorrectPath>");
                                // The correct path is written after all points as a flat list of
                                // strings, kept in list order.
                                foreach(string point in test.bp.correctPath)
                                {
                                    writer.WriteLine("<CorrectPoint>" + SecurityElement.Escape(point) + "</CorrectPoint>");
                                }
                                writer.WriteLine("</CorrectPath>");
                                break;

                            case "fc": //flowchart
                                writer.WriteLine("<ModuleType>FLOWCHART</ModuleType>");
                                //stages
                                writer.WriteLine("<Stages>");
                                // Flowchart modules write only their correctOrder list, and the
                                // Stage elements appear in the same order as that list.
                                foreach (string stage in test.fc.correctOrder)
                                {
                                    writer.WriteLine("<Stage>" + SecurityElement.Escape(stage) + "</Stage>");
                                }
                                writer.WriteLine("</Stages>");
                                break;

                            case "lm": //label match
                                writer.WriteLine("<ModuleType>LABELMATCH</ModuleType>");
                                writer.WriteLine("<Questions>");
                                foreach (LMQuestion question in test.lm.questions)
                                {
                                    writer.WriteLine("<Question>");
                                    //label
                                    writer.WriteLine("<Label>" + SecurityElement.Escape(question.label) + "</Label>");
                                    //terms
                                    writer.WriteLine("<Terms>");
                                    // Terms and descriptions are written as two separate lists,
                                    // each in its own order; nothing here checks that they have
                                    // the same length.
                                    foreach (string term in question.terms)
                                    {
                                        writer.WriteLine("<Term>" + SecurityElement.Escape(term) + "</Term>");
                                    }
                                    writer.WriteLine("</Terms>");
                                    //descriptions
                                    writer.WriteLine("<Descriptions>");
                                    foreach (string description in question.descriptions)
                                    {
                                        writer.WriteLine("<Description>" + SecurityElement.Escape(description) + "</Description>");
                                    }
                                    writer.WriteLine("</Descriptions>");
                                    writer.WriteLine("</Question>");
                                }
                                writer.WriteLine("</Questions>");
                                break;
                        }

                        //passrate (ALL)
                        writer.WriteLine("<PassRate>" + test.passRate.ToString() + "</PassRate>");
                        //allowRetake (ALL)
                        if (test.allowRetake == true)
                        {
                            // allowRetake is stored as 1 or 0, not as true or false.
                            writer.WriteLine("<AllowRetake>1</AllowRetake>");
                        }
                        else
                        {
                            writer.WriteLine("<AllowRetake>0</AllowRetake>");
                        }

                        writer.WriteLine("</TestModule>");
                    }
                    writer.WriteLine("</TestModules>");


                    //write test results
                    writer.WriteLine("<TestResults>");
                    foreach (XMTestResult result in db.results)
                    {
                        writer.WriteLine("<TestResult>");
                        writer.WriteLine("<TestID>" + SecurityElement.Escape(result.testID) + "</TestID>");
                        writer.WriteLine("<ModuleID>" + SecurityElement.Escape(result.moduleID) + "</ModuleID>");
                        // completed and result are written through their default string conversion
                        // without SecurityElement.Escape, unlike the text fields.
                        writer.WriteLine("<Completed>" + result.completed + "</Completed>");
                        writer.WriteLine("<Result>" + result.result + "</Result>");
                        writer.WriteLine("</TestResult>");
                    }
                    writer.WriteLine("</TestResults>");

                    //Class information
                    writer.WriteLine("<Classes>");
                    // The variable is named _class because class is a C# keyword; each class's
                    // levels are written in list order under LevelOrder.
                    foreach(XMClass _class in db.classes)
                    {
                        writer.WriteLine("<ClassInfo>");
                        writer.WriteLine("<ClassName>" + SecurityElement.Escape(_class.name) + "</ClassName>");
                        writer.WriteLine("<LevelOrder>");
                        foreach(string level in _class.levels)
                        {
                            writer.WriteLine("<Level>" + SecurityElement.Escape(level) + "</Level>");
                        }
                        writer.WriteLine("</LevelOrder>");
                        writer.WriteLine("</ClassInfo>");
                    }
                    writer.WriteLine("</Classes>");

                    // Closing root tag; log becomes "done" only if every write above succeeded.
                    writer.WriteLine("</XMLDB>");
                    log = "done";
                }
            }
            catch
            {
                log = "error";
            }
        }
    }
}
