/*
 * Homepage button that adds nothing to the shared button behaviour.
 */
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class MapButtonBehaviour : StudentHomepageButtonBehaviour
    {
    }
}
