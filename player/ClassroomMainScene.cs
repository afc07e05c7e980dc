using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The objects of the persistent scene ClassroomMain, on its child of the persistent-container
    /// prefab: the ClassroomControl (whose classroom reports to the child) and its camera; with them,
    /// the ClassroomResetter at the root. The room comes from the classroom bundles.
    /// </summary>
    public static class ClassroomMainScene
    {
        public const string NAME = "ClassroomMain";

        public static void Build(Transform sceneRoot)
        {
            var camera = new GameObject("Camera");
            camera.transform.SetParent(sceneRoot, false);
            camera.AddComponent<Camera>();
            sceneRoot.gameObject.AddComponent<ClassroomControl>();

            // A root object: it keeps itself across scenes, and hears a pause whichever scene is shown.
            new GameObject("ClassroomResetter").AddComponent<ClassroomResetter>();
        }
    }
}
