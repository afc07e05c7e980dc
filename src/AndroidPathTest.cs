/*
 * A debug IMGUI panel that tries different ways of reading files from the streaming assets folder
 * and shows the results on screen. It shows the last path tried, a text result and the last loaded
 * texture. Most buttons build a path, start a WWW request and spin until it is done, then decode
 * the bytes as UTF-8 text or as a PNG. The last three buttons call the FileSystem singleton
 * instead, so its results can be compared with the raw WWW reads.
 */
using UnityEngine;
using System.IO;
using System.Text;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
public class AndroidPathTest : MonoBehaviour {

    Texture tex;
    string sss = "no data";
    string fullPath = "??";
    /// <summary>
    /// STREAMING_ASSETS maps to Application.streamingAssetsPath; every other folder type maps to
    /// Application.persistentDataPath.
    /// </summary>
    public string GetPath(DocumentFolderType documentFolderType)
    {
        if (documentFolderType == DocumentFolderType.STREAMING_ASSETS)
        {
            return Application.streamingAssetsPath;
        }
        return Application.persistentDataPath;
    }

    void OnGUI()
    {
        var i = 1;
        var step = 50;
        // A tenth of the screen height, used only as the height of the top-left scene-switch
        // button.
        var back_size = Screen.height / 10;
        // Rows are placed at step * i, and i starts at 1 so row 0 stays free for the "to locale"
        // button; the labels land at y=50 and y=100 and the first button at y=150.
        GUI.Label(new Rect(5, step * i++, 410, step), fullPath);
        GUI.Label(new Rect(5, step * i++, 410, step), sss);
        if (GUI.Button(new Rect(0, 0, step, back_size), "to locale"))
        {
            Application.LoadLevel("TestLFHandler");
        }
        if (GUI.Button(new Rect(5, step * i++, 410, step), "load png"))
        {
            sss = "empty";
            fullPath = Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/initialdocs/doc_1/painthole_1.png");
            WWW www = new WWW(fullPath);
            // The empty loop keeps this OnGUI call busy until the request finishes, so the bytes
            // are ready on the next line.
            while(!www.isDone)
            {
            }
            // The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
            // image's size.
            Texture2D texture2d = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture2d.LoadImage(www.bytes);
            tex = texture2d;
        }
        // Uses the last loaded texture as the button's content; pressing it does nothing.
        if (GUI.Button(new Rect(5, step * i++, 410, step), tex))
        {
            
        }
        if (GUI.Button(new Rect(5, step * i++, 410, step), "load xml"))
        {
            sss = "empty";
            fullPath = Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/initialdocs/doc_1/main.json");
            WWW www = new WWW(fullPath);
            while(!www.isDone)
            {

            }
            sss = UTF8Encoding.UTF8.GetString(www.bytes);
        }
        // The label names a missing file; the decoded text is tested for null and then for empty,
        // so the label shows which case happened.
        if (GUI.Button(new Rect(5,step*i++,410,step),"load not  existed file"))
        {
            sss = "empty";
            fullPath = Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/b.txt");
            WWW www = new WWW(fullPath);
            while(!www.isDone)
            {

            }
            sss = UTF8Encoding.UTF8.GetString(www.bytes);
            if(sss == null)
            {
                sss = "null";
            }
            if(sss == string.Empty)
            {
                sss = "empty string";
            }
        }
        if (GUI.Button(new Rect(5, step * i++, 410, step), "load file in editor(win)"))
        {
            sss = "empty";
            fullPath = "file://" +GetPath(DocumentFolderType.STREAMING_ASSETS)  + "/drawingmodel/initialdocs/model/main.json";

            WWW www = new WWW(fullPath);
            while (!www.isDone)
            {

            }
            sss = UTF8Encoding.UTF8.GetString(www.bytes);
        }
        // Same label, path and load as the button above.
        if (GUI.Button(new Rect(5, step * i++, 410, step), "load file in editor(win)"))
        {
            sss = "empty";
            fullPath = "file://" + GetPath(DocumentFolderType.STREAMING_ASSETS) + "/drawingmodel/initialdocs/model/main.json";

            WWW www = new WWW(fullPath);
            while (!www.isDone)
            {

            }
            sss = UTF8Encoding.UTF8.GetString(www.bytes);
        }
        if (GUI.Button(new Rect(5, step * i++, 410, step), "FileSystem GetFileContent"))
        {
            sss = "empty";
            // The FileSystem helper takes the folder type followed by separate path segments, and
            // the returned text replaces the label.
            sss = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem.instance.GetFileContent(DocumentFolderType.STREAMING_ASSETS, "drawingmodel", "initialdocs","model", "main.json");

        }
        if (GUI.Button(new Rect(5, step * i++, 410, step), "FileSystem GetFileContent Up"))
        {
            sss = "empty";
            // Same call with the segments "Drawingmodel" and "Model" capitalized differently.
            sss = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem.instance.GetFileContent(DocumentFolderType.STREAMING_ASSETS, "Drawingmodel", "initialdocs", "Model", "main.json");
        }
        if(GUI.Button(new Rect(5,step*i++,410,step),"FileSystem png"))
        {
            // The texture is requested by folder and a name without an extension; the result
            // appears in the texture button above.
            tex = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, "drawingmodel/initialdocs/doc_1", "painthole_1");
        }
    }
}
