/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;

namespace CYDAVIK.Sprites {

    public class SpritesManagerCreator : MonoBehaviour { }
}
