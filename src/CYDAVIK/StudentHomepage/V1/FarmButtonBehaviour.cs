/*
 * Homepage button that adds nothing to the shared button behaviour.
 */
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class FarmButtonBehaviour : StudentHomepageButtonBehaviour
    {
    }
}
