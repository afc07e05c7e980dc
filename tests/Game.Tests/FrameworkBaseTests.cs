using System.Collections;
using CYDAVIK.Core.Frameworks.V1;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkBaseTests : SceneTest
    {
        static IEnumerator Answer()
        {
            yield return new WaitForSeconds(1f);
            yield return 42;
        }

        [Fact]
        public void CYDAVIKCoroutine_GivesItsValueAfterTheWait()
        {
            var behaviour = new GameObject("Behaviour").AddComponent<CYDAVIKBehaviour>();
            var routine = behaviour.CYDAVIKStartCoroutine<int>(Answer());

            Engine.RunFrames(49);
            Assert.True(routine.isRunning);
            Assert.Equal(0, routine.Value);
            Engine.RunFrames(1);
            Assert.Equal(42, routine.Value);
        }

        public class Registry : MonoBehaviour { }

        [Fact]
        public void CYDAVIKMonoSingleton_UsesTheSceneObjectOrMakesAPersistentOne()
        {
            var made = CYDAVIKMonoSingleton<Registry>.instance;
            Assert.Equal("(Singleton) " + typeof(Registry), made.name);
            Application.LoadLevel("Other");
            Engine.Step();
            Assert.True(made != null);
            Assert.Same(made, CYDAVIKMonoSingleton<Registry>.instance);
        }
    }
}
