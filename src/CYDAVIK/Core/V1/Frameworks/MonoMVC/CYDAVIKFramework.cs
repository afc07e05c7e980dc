/*
 * Defines the pieces that start and end an activity. ActivitySceneInfo carries which scene and
 * document to open and the starting difficulty, and its container builds one from a URL and an
 * activity type. The input commands turn a Model into lists of output commands for a View.
 * Starting yields StartActivityOC before the document's start commands, and ending yields the
 * document's end commands followed by EndActivityOC. The two output commands do nothing to the
 * view and return 0.
 */
using CYDAVIK.Core.Frameworks.V1;
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  #region SerializableObject
  /// <summary> Object with automotically construct by  properties and allow storage the children   
  /// All clild must be Serializable</summary>  
  public class ActivitySceneInfo : SerializableObject
  {
    #region Constructors

    public ActivitySceneInfo()
    {

    }

    #endregion Constructors

    #region Properties

    public string sceneName { get; set; }

    public string documentName { get; set; }
    public int startLevelDicicfulty { get; set; }

    #endregion Properties
   }
  #endregion SerializableObject
  #region SerializableContainer
  public partial class ActivitySceneInfoContainer : SerializableContainer<ActivitySceneInfo>
  {
    #region Constructors

    #endregion Constructors

    #region fields

    /// <summary>
    /// Shared by all callers; InitSceneMap fills it with Add, so running it twice throws on the
    /// duplicate keys.
    /// </summary>
    private static Dictionary<string, string> sceneNameMap = new Dictionary<string, string>();
    #endregion fields

    public static ActivitySceneInfo GetActivitySceneInfoByUrlAndType(string url,string type)
    {
      ActivitySceneInfo activitySceneInfo = new ActivitySceneInfo();

      // The document id is the text after the last '=': "...?doc=42" gives doc_42, and a URL
      // without '=' is used whole.
      string[] urlSplited = url.Split(new char[] { '=' });
      string docId = urlSplited[urlSplited.Length - 1];

      activitySceneInfo.documentName = "doc_" + docId;
      activitySceneInfo.sceneName = GetSceneNameByType(type);
      // Runs after sceneName and documentName are set, so the lookup sees a filled object; it
      // returns 0 for every input.
      activitySceneInfo.startLevelDicicfulty = GetStartLevelDicicfultyForCurrentActivityAndUser(activitySceneInfo);

      return activitySceneInfo;
    }

    private static int GetStartLevelDicicfultyForCurrentActivityAndUser(ActivitySceneInfo activitySceneInfo)
    {
      return 0;
    }
    private static void InitSceneMap()
    {
      sceneNameMap.Add("dottodot", "DotToDotDrawingExampleScene");
      sceneNameMap.Add("drawing", "DrawingExampleScene");
      // Two activity types, dottodot and navigation, open the same scene.
      sceneNameMap.Add("navigation", "DotToDotDrawingExampleScene");
      sceneNameMap.Add("paintby", "PaintByExampleScene");
      sceneNameMap.Add("questions", "QuestionCardExampleScene");
    }
  }


  #endregion SerializableContainer
  #region response Commands
  public class EndActivityIC : InputCommand
  {
    #region Constructors

    public EndActivityIC()
    {
    }

    #endregion Constructors

    #region I/O-Commands

    #endregion I/O-Commands

    #region Methods

    public override string ToString()
    {
      return string.Format("{0}", GetType().Name);
    }

    #endregion Methods

    protected override List<OutputCommand> Execute(Model modelBase)
    {
      // The end marker is appended after the document's own end commands, so the view receives it
      // last.
      List<OutputCommand> list = modelBase.GetEndDocumentCommands();
      list.Add(new EndActivityOC());
      return list;
    }

  }
  public class StartActivityIC : InputCommand
  {
    #region Constructors

    public StartActivityIC()
    {
    }

    #endregion Constructors

    #region I/O-Commands

    #endregion I/O-Commands

    #region Methods

    public override string ToString()
    {
      return string.Format("{0}", GetType().Name);
    }

    #endregion Methods

    protected override List<OutputCommand> Execute(Model modelBase)
    {
      List<OutputCommand> list = new List<OutputCommand>();
      // The start marker comes first and carries the model's active document, ahead of the
      // document's start commands.
      list.Add(new StartActivityOC(modelBase.activeDocument));
      list.AddRange(modelBase.GetStartDocumentCommands());
      return list;
    }

  }
  #endregion response Commands
  #region View Commands
  public class EndActivityOC : OutputCommand
  {
    #region Constructors

    ///<summary> Empty constructor for serializers</summary>
    public EndActivityOC()
    {
    }
    #endregion Constructors
    #region Methods

    protected override float Execute(View view)
    {
      return 0;
    }

    #endregion Methods
  }
  public class StartActivityOC : OutputCommand
  {
    #region Constructors

    ///<summary> Empty constructor for serializers</summary>
    public StartActivityOC()
    {

    }
    public StartActivityOC(Document document)
    {
      this.document = document;
    }
    #endregion Constructors

    /// <summary>
    /// Set through the constructor or, for serializers, through this property after the empty
    /// constructor.
    /// </summary>
    public Document document { get; set; }
    #region Methods

    protected override float Execute(View view)
    {
      return 0;
    }

    #endregion Methods
  }
  #endregion View Commands
}
