using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The objects of the persistent scene ClassroomMain, on its child of the persistent-container
    /// prefab: the ClassroomControl (whose classroom reports to the child), its camera and the
    /// ClassroomResetter. The room comes from
    /// the classroom bundles.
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

            var resetter = new GameObject("ClassroomResetter");
            resetter.transform.SetParent(sceneRoot, false);
            resetter.AddComponent<ClassroomResetter>();
        }
    }
}
