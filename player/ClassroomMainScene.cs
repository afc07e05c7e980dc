using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The objects of the persistent scene ClassroomMain, under its child of the persistent-container
    /// prefab: the ClassroomControl with its camera, and the ClassroomResetter. The room comes from
    /// the classroom bundles.
    /// </summary>
    public static class ClassroomMainScene
    {
        public const string NAME = "ClassroomMain";

        public static void Build(Transform sceneRoot)
        {
            var control = new GameObject("ClassroomControl", typeof(RectTransform));
            control.transform.SetParent(sceneRoot, false);
            var camera = new GameObject("Camera");
            camera.transform.SetParent(control.transform, false);
            camera.AddComponent<Camera>();
            control.AddComponent<ClassroomControl>();

            var resetter = new GameObject("ClassroomResetter");
            resetter.transform.SetParent(sceneRoot, false);
            resetter.AddComponent<ClassroomResetter>();
        }
    }
}
