/*
 * Registers builders for two shared UI prefabs under their classes' PREFAB_NAME keys. The dot's
 * number Text and the gizmo's ring, thumb and sensitivity are set through private fields.
 */
using CYDAVIK.Core.V1.Input;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using static Player.SceneParts;

namespace Player
{
    /// <summary>The Resources prefabs of the UI pieces any scene may create: a dot with its number, the rotation gizmo with its ring and thumb.</summary>
    public static class UiPiecePrefabs
    {
        public static void Register()
        {
            Engine.ResourcePrefabs[Dot.PREFAB_NAME] = () =>
            {
                var prefab = Engine.CreatePrefab(Dot.PREFAB_NAME);
                prefab.AddComponent<RectTransform>();
                prefab.AddComponent<Image>();
                Set(prefab.AddComponent<Dot>(), "m_text", Child(prefab.transform, "Number").AddComponent<Text>());
                return prefab;
            };
            Engine.ResourcePrefabs[RotationGizmo.PREFAB_NAME] = () =>
            {
                var prefab = Engine.CreatePrefab(RotationGizmo.PREFAB_NAME);
                prefab.AddComponent<RectTransform>();
                var ring = Child(prefab.transform, "Ring").AddComponent<Image>();
                ((RectTransform)ring.transform).sizeDelta = new Vector2(200, 200);
                Set(prefab.AddComponent<RotationGizmo>(), "m_gizmoGraphic", ring, "m_thumbImage", Child(ring.transform, "Thumb").AddComponent<Image>(), "m_rotationSensitivity", 1f);
                return prefab;
            };
        }
    }
}
